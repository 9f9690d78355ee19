/*
 * Two parallel landing page shapes, each grouping offers by state: SportsBettingRootObject lists
 * per-state offers with image and offer links, a site and features, and FreePremiumRootObject
 * lists per-state offers that each carry a title, a description and several sites.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    /// <summary>
    /// object to get sportsbetting landing page
    /// </summary>
    public class SportsBettingRootObject
    {
        public List<SportsBettingStateObject> stateOffers { get; set; }
    }

    public class SportsBettingStateObject
    {
        public string state { get; set; }
        public List<SportsBettingOffer> offers { get; set; }
    }

    public class SportsBettingOffer
    {
        public string imageLink { get; set; }
        public string offerLink { get; set; }
        public string offer { get; set; }
        public string site { get; set; }
        public List<string> features { get; set; }
    }

    /// <summary>
    /// object to get free premium landing page
    /// </summary>
    public class FreePremiumRootObject
    {
        public List<FreePremiumStateObject> stateOffers { get; set; }
    }

    public class FreePremiumStateObject
    {
        public string state { get; set; }
        public List<FreePremiumOffer> offers { get; set; }
    }

    public class FreePremiumOffer
    {
        public string offerTitle { get; set; }
        public string offerDescription { get; set; }
        /// <summary>
        /// A free premium offer keeps its links per site, each FreePremiumSite with its own
        /// gradient, while a sports betting offer carries a single link pair directly.
        /// </summary>
        public List<FreePremiumSite> sites { get; set; }

    }

    public class FreePremiumSite
    {
        public string imageLink { get; set; }
        public string offerLink { get; set; }
        public string bgGradient { get; set; }
    }
}
