/*
 * Event data that carries one TextBanner to handlers; the constructor sets it, and the property
 * can replace it later.
 */
using System;

namespace SmartDC
{
    public class AdvertisingTextEventArgs : EventArgs
    {
        #region Properties
        TextBanner ad;

        public TextBanner Banner
        {
            get { return ad; }
            set { ad = value; }
        }
        #endregion
        #region Constructors
        public AdvertisingTextEventArgs(TextBanner banner)
        {
            Banner = banner;
        }
        #endregion
    }
}
