using System;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Net;


using FlowLib.Containers;


namespace SmartDC.Controls
{
	/// <summary>
	/// Represents the orientation of the side panel.
	/// Side panel can either be vertical or horizontal.
	/// </summary>
	public enum SidePanelOrientation
	{
		Vertical,
		Horisontal
	}
}


namespace SmartDC
{
	public static class Util
	{

		#region Vital for DeviceModel
        private const uint SPI_GETOEMINFO = 258;
		[DllImport("coredll.dll")]
		private static extern bool SystemParametersInfo(uint uiAction, uint uiParam,
			StringBuilder pvParam, uint fWinIni);
		#endregion

		public static string FormatBytes(long value)
		{
			// Routes through FileSizeFormatProvider. For example, 1536 is scaled to 1.5 and shown
			// with two decimals and " KB".
			return string.Format(FileSizeFormatProvider.Instance, "{0:fs}", value);
		}

		public static string FormatBytes(double value)
		{
			return string.Format(FileSizeFormatProvider.Instance, "{0:fs}", value);
		}


		static string _deviceModel;

		/// <summary>
		/// Gets the device model
		/// </summary>
		/// <returns>The current device.</returns>
		public static string DeviceModel
		{
			get
			{
				// The value is cached after the first non-empty read. An empty result is queried
				// again on the next access.
				if (string.IsNullOrEmpty(_deviceModel))
				{
					StringBuilder sb = new StringBuilder(100);
					// The capacity is passed as the buffer size, so the OEM string is limited to
					// 100 characters.
					SystemParametersInfo(SPI_GETOEMINFO, (uint)sb.Capacity, sb, 0);
					_deviceModel = sb.ToString();
				}

				return _deviceModel;
			}
		}

		static string _clientIp;

		/// <summary>
		/// Gets, and if necessary calculates the Client IP
		/// </summary>
        public static string ClientIP
        {
            get
            {
                // Resolved once through DNS and then cached. Only the first address of the host
                // entry is used.
                if (string.IsNullOrEmpty(_clientIp))
                {
                    string name = Dns.GetHostName();


                    IPHostEntry iphe = Dns.GetHostEntry(name);
                    _clientIp = iphe.AddressList[0].ToString();

                }
                return _clientIp;
            }
        }
		

		

		/// <summary>
		/// Allows to run another procress without risc of an annoying exception
		/// being thrown.
		/// </summary>
		/// <param name="argument">Argument passed to Command execute</param>
		public static void SafeStart(string argument)
		{
			// Any exception from Process.Start is swallowed, so a failed launch goes unreported.
			try
			{
				Process.Start(argument, "");
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Finds an element of a XmlDocument.
		/// </summary>
		/// <param name="doc">Document to search trough</param>
		/// <param name="nodeName">The name of the element to find</param>
		/// <returns>If succesfull, the element with the specified name. Otherwise null.</returns>
		public static XmlNode FindNode(XmlDocument doc, string nodeName)
		{
			XmlNodeList nl = doc.GetElementsByTagName(nodeName);
			if (nl.Count > 0)
			{
				// Only the first matching element in document order is returned.
				return nl[0];
			}
			return null;
		}

		/// <summary>
		/// Uses native windows call to measure the size of a text,
		/// given a drawing context.
		/// </summary>
		/// <param name="control">The control which is to measure its text.</param>
		/// <param name="font">The font to base measurement on.</param>
		/// <param name="text">The text to measure.</param>
		/// <param name="rect">Restrain area of text to wrap at.</param>
		/// <returns>A Size object containing the width and height of the measured text.</returns>
		public static Size MeasureString(Control control, Font font, string text, Rectangle rect)
		{
			Size sz = Size.Empty;

			// The font is selected into the control's DC so that DrawText measures with it.
			IntPtr hFont = font.ToHfont();
			IntPtr hDC = GetDC(control.Handle);

			using (Graphics g = Graphics.FromHdc(hDC))
			{
				IntPtr hOldFont = SelectObject(hDC, hFont);
				sz = MeasureString(g, text, rect, control is TextBox);
				// The DC's previous font is selected back before the Graphics is disposed.
				SelectObject(hDC, hOldFont);
			}
			ReleaseDC(control.Handle, hDC);
			DeleteObject(hFont);

			return sz;
		}

		[DllImport("coredll.dll")]
		private static extern int DrawText(IntPtr hdc, string lpStr, int nCount, ref Rect lpRect, int wFormat);

		[DllImport("coredll.dll")]
		private static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("coredll.dll")]
		private static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

		[DllImport("coredll.dll")]
		private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("coredll.dll")]
		private static extern bool DeleteObject(IntPtr hObject);

		private const int DT_CALCRECT = 0x400;
		private const int DT_WORDBREAK = 0x10;
		private const int DT_EDITCONTROL = 0x2000;

		/// <summary>
		/// Uses native windows call to measure the size of a text,
		/// given a drawing context.
		/// </summary>
		/// <param name="gr">The drawing context to measure on.</param>
		/// <param name="text">The text to measure.</param>
		/// <param name="rect">Restrain area of text to wrap at.</param>
        /// <param name="textboxControl">Make the text measurement exactly as if the text represented a textbox control.</param>
		/// <returns>A Size object containing the width and height of the measured text.</returns>
		public static Size MeasureString(Graphics gr, string text, Rectangle rect, bool textboxControl)
		{
			Rect r = new Rect(rect);
			IntPtr hDC = gr.GetHdc();

            // DT_CALCRECT only computes the rectangle and draws nothing. DT_WORDBREAK wraps at the
            // rectangle's width, so long text grows in height.
            int opt = DT_CALCRECT | DT_WORDBREAK;
            // DT_EDITCONTROL measures text the way an edit control lays it out.
            if (textboxControl) opt |= DT_EDITCONTROL;

			DrawText(hDC, text, text.Length, ref r, opt);

			gr.ReleaseHdc(hDC);

			// Textbox measurements get 6 extra pixels of height.
			return new Size(r.Right - r.Left, r.Bottom - r.Top + (textboxControl ? 6 : 0));
		}


		/// <summary>
		/// Field order follows the native RECT layout of left, top, right, bottom, which DrawText
		/// reads by reference.
		/// </summary>
		private struct Rect
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;

			public Rect(Rectangle r)
			{
				this.Left = r.Left;
				this.Top = r.Top;
				this.Bottom = r.Bottom;
				this.Right = r.Right;
			}
		}



		public class FileSizeFormatProvider : IFormatProvider, ICustomFormatter
		{
			const string fileSizeFormat = "fs";

			public static FileSizeFormatProvider Instance
			{
				get
				{
					if (instance == null)
						instance = new FileSizeFormatProvider();
					return instance;
				}
			}

			private static FileSizeFormatProvider instance = null;

			static readonly string[] letters = new string[] { " B", " KB", " MB", " GB", " TB", " PB" };

			public object GetFormat(Type formatType)
			{
				if (typeof(ICustomFormatter).IsAssignableFrom(formatType))
					return this;
				return null;
			}

			public string Format(string format, object arg, IFormatProvider formatProvider)
			{

				// Null formats and formats not starting with "fs" get default formatting.
				if (format == null || !format.StartsWith(fileSizeFormat))
				
					return defaultFormat(format, arg, formatProvider);

				decimal size;
				try
				{
					size = Convert.ToDecimal(arg);
				}
				catch (InvalidCastException)
				{
					return defaultFormat(format, arg, formatProvider);
				}

				byte i = 0;
				// Divides by 1024 until the value is below 1024 or the units run out. For example,
				// 5,242,880 is divided twice to 5 with " MB"; larger values stop at " PB".
				for (; size >= 1024 && i < letters.Length - 1; i++, size /= 1024) ;

				// Digits after "fs" set the decimal places, so "fs1" gives one. Plain "fs"
				// defaults to two.
				string appendix = format.Substring(2);
				if (string.IsNullOrEmpty(appendix)) appendix = "2";

				return string.Format("{0:N" + appendix + "}{1}", size, letters[i]);
			}

			private static string defaultFormat(string format, object arg, IFormatProvider formatProvider)
			{
				IFormattable formattableArg = arg as IFormattable;
				if (formattableArg != null)
					return formattableArg.ToString(format, formatProvider);
				// Arguments that are not IFormattable use plain ToString, and the format is
				// ignored.
				return arg.ToString();
			}
		}
	}
}
