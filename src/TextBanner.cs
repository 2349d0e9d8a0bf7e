/*
 * Holds a headline, body text and link URL as plain strings, with no checks on their values.
 */
namespace SmartDC
{
	public class TextBanner
	{
		string body;

		public string BodyText {
			get { return body; }
			set { body = value; }
		}

		string headline;

		public string HeadLine {
			get { return headline; }
			set { headline = value; }
		}

		string url;

		public string LinkUrl {
			get { return url; }
			set { url = value; }
		}
		
	}
}
