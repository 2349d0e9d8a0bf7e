/*
 * Serves the embedded pictures: each property passes its resource name to Load, which builds a
 * bitmap from the assembly's manifest resource stream of that name, with nothing cached between
 * reads.
 */
using System.Drawing;

namespace SmartDC.Properties
{
    /// <summary>
    /// The pictures embedded in the exe (Properties/*.png), each read by its file name.
    /// </summary>
    internal class Resources
    {
        static Bitmap Load(string name)
        {
            // Each read builds a new Bitmap, so the caller owns and disposes it. The stream stays
            // open because GDI+ needs it for the bitmap's lifetime; a name with no resource gives
            // a null stream, and Bitmap then throws.
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream(name));
        }

        internal static Bitmap searchBar { get { return Load("searchBar"); } }
        internal static Bitmap searchBar_small { get { return Load("searchBar_small"); } }
        internal static Bitmap searchPressed { get { return Load("searchPressed"); } }
        internal static Bitmap searchPressed_small { get { return Load("searchPressed_small"); } }
        internal static Bitmap sortPressed { get { return Load("sortPressed"); } }
        internal static Bitmap sortPressed_small { get { return Load("sortPressed_small"); } }
        internal static Bitmap chatBar1 { get { return Load("chatBar1"); } }
        internal static Bitmap chatBar2 { get { return Load("chatBar2"); } }
        internal static Bitmap chatBar1small { get { return Load("chatBar1small"); } }
        internal static Bitmap chatBar2small { get { return Load("chatBar2small"); } }
        internal static Bitmap mimeBlank24 { get { return Load("mimeBlank24"); } }
        internal static Bitmap mimeBlankSelected24 { get { return Load("mimeBlankSelected24"); } }
        internal static Bitmap mimeBlank48 { get { return Load("mimeBlank48"); } }
        internal static Bitmap mimeBlankSelected48 { get { return Load("mimeBlankSelected48"); } }
    }
}
