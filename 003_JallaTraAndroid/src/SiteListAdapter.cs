/*
 * Adapts the site list held by DataManager.Manager for a list or spinner, reading that list on
 * every access instead of keeping its own, and maps between rows and sites.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using JallaTra.Core.Models;
using System.Collections.Generic;

namespace JallaTra.Android
{
    public class SiteListAdapter : BaseModelListAdapter<ISite, SiteListCellHolder>
    {
        public SiteListAdapter(Context context, int resource) :
            base(context, resource)
        {
        }

        public override IList<ISite> ModelObjects { get => Sites; }

        public IList<ISite> Sites
        {
            get => DataManager.Manager.Sites;
        }

        public ISite CurrentSite { get; private set; }

        public ISite GetSite(int index)
        {
            // Indexes at or past the end give null. IndexOf in GetRowForSite gives -1 for a site
            // not in the list.
            if (index >= Sites.Count) { return null; }
            return Sites[index];
        }

        public int GetRowForSite(ISite site)
        {
            return Sites.IndexOf(site);
        }
    }
}
