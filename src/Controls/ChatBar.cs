/*
 * Shows a two-state switch between the chat and the user list by drawing one of two images. A tap
 * in the other half of the panel raises ModeChanged. OnMouseUp picks the mode from the tap's
 * x-position, stores it, invalidates the panel so it repaints, and then notifies handlers. The
 * first OnPaint measures the DPI factor and loads the images into static fields, which all ChatBar
 * instances share. Background painting is suppressed, so only the drawn image covers the control.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SmartDC.Properties;

namespace SmartDC.Controls
{
	public enum ChatBarMode {
		Chat, Userlist
	}

	public class ChatBarEventArgs : EventArgs {
		protected ChatBarMode mode;
		public ChatBarMode Mode {
			get { return mode; }
			set { mode = value; }
		}
	}
		
	public class ChatBar : Panel {

		private static Image _chatImage;
		private static Image _usersImage;

		
		/// <summary>
		/// -1.0 means not yet measured; the first paint sets DpiX / 96, so 192 dpi gives 2.0.
		/// </summary>
		double dpiFactor = -1.0;
		
		public event EventHandler<ChatBarEventArgs> ModeChanged;

		protected void OnModeChanged(ChatBarEventArgs e) {
			// Copying to a local keeps a handler removed between the check and the call from
			// causing a null call.
			EventHandler<ChatBarEventArgs> eh = ModeChanged;
			if (eh != null)
				eh(this, e);
		}


		ChatBarMode mode = ChatBarMode.Chat;
		/// <summary>
		/// Setting this directly neither repaints nor raises ModeChanged.
		/// </summary>
		public ChatBarMode ChatBarMode {
			get { return mode; }
			set { mode = value; }
		}
		
		protected override void OnMouseUp(MouseEventArgs e) {
			
			ChatBarMode newMode;
			
			// With width 240, x = 121 selects Userlist and x = 120 selects Chat.
			if (e.X > (this.Width / 2))
				newMode = ChatBarMode.Userlist;
			else
				newMode = ChatBarMode.Chat;
			

			if (newMode != this.ChatBarMode) {
				this.ChatBarMode = newMode;
				this.Invalidate();

				ChatBarEventArgs args = new ChatBarEventArgs();
				args.Mode = this.ChatBarMode;
				OnModeChanged(args);
			}
				
			base.OnMouseUp (e);
		}

		protected override void OnPaintBackground(PaintEventArgs e) {
			//Don't paint background
		}



		protected override void OnPaint(PaintEventArgs e) {


			if (dpiFactor == -1.0)
				dpiFactor = e.Graphics.DpiX / 96.0f;

			if (_chatImage == null) {
				// The image size is chosen once from the first painted bar's factor, because the
				// fields are static.
				if (dpiFactor < 2.0) {
					_chatImage = Resources.chatBar1small;
					_usersImage = Resources.chatBar2small;
				}
				else {
					_chatImage = Resources.chatBar1;
					_usersImage = Resources.chatBar2;
				}
			}

			switch(this.ChatBarMode) {
				case ChatBarMode.Chat:
					e.Graphics.DrawImage(_chatImage, 0, 0);
					break;
				case ChatBarMode.Userlist:
					e.Graphics.DrawImage(_usersImage, 0, 0);
					break;
			}
		}
	}
}
