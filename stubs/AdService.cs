// Stand-in for the advert service, which is outside code and not rebuilt here. Each Start hands
// on the text banner of a banner file: its headline, body text and link, one a line.
using System;
using System.IO;

namespace SmartDC
{
    public class AdService
    {
        readonly string bannerFile;

        public AdService(string bannerFile)
        {
            this.bannerFile = bannerFile;
        }

        public event EventHandler<AdvertisingTextEventArgs> TextAdvert;

        public void Start()
        {
            string[] lines = File.ReadAllLines(bannerFile);
            TextBanner banner = new TextBanner();
            banner.HeadLine = lines[0];
            banner.BodyText = lines[1];
            banner.LinkUrl = lines[2];
            if (TextAdvert != null)
                TextAdvert(this, new AdvertisingTextEventArgs(banner));
        }
    }
}
