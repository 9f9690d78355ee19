using System;
namespace JallaTra.Core.Models
{
    /// <summary>
    /// object to determine if we show in-app ads
    /// </summary>
    public class ShowAdsObject
    {
        /// <summary>
        /// The key spelling differs from show_ads below. Each property must match its own payload's
        /// key, so keep both spellings.
        /// </summary>
        public Boolean showAds { get; set; }
    }

    /// <summary>
    /// object to determine if we can show Sharpside Ads to a user and asset links if we should
    /// </summary>
    public class ShowSharpsideAdsObject
    {
        public Boolean show_ads { get; set; }
        public string url { get; set; }
        public string iphone_ad_image_url { get; set; }
        public string android_ad_image_url { get; set; }
    }
}
