/*
 * Loads the slates of the preferred site and sport and picks the one the lineup builder works on.
 * InitializeSlateData stores the site and sport ids on LHQManager.Manager and starts the fetch.
 * When the fetch completes, its continuation drops hidden slates and either shows the error or
 * passes a slate to FinishThisSlateSetup. That method stores the slate both here and in
 * LHQManager.Manager.currentSlate, which other code such as ProjectionUtils.GetSalaryFloat reads.
 * isLoading goes true at the start and is posted false at the end of either path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.Lifecycle;
using Newtonsoft.Json;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    /// <summary>
    /// The slates of the preferred site and sport and the one being built on (LHQManager.Manager.currentSlate).
    /// </summary>
    public class LHQBuilderViewModel : AndroidX.Lifecycle.ViewModel
    {
        public MutableLiveData isLoading = new MutableLiveData();
        public List<string> games = new List<string>();
        public Slate slate;
        public List<Slate> slateList = new List<Slate>();
        public bool showError;

        /// <summary>loads the day's slates and sets up the default one; no slate (or a body that is no slate list) shows the error.</summary>
        public void InitializeSlateData()
        {
            isLoading.PostValue(true);
            var site = DataManager.Manager.PreferredSite;
            var sport = DataManager.Manager.PreferredSport;
            LHQManager.Manager.currentSite = site.Id;
            LHQManager.Manager.currentSport = sport.Id;
            DataManager.Manager.getLHQXSlates(site, sport).ContinueWith(task =>
            {
                try
                {
                    // task.Result is read only after RanToCompletion; a faulted or cancelled
                    // fetch, or a JSON "null" body, gives an empty list instead of an exception.
                    slateList = task.Status == TaskStatus.RanToCompletion
                        ? (JsonConvert.DeserializeObject<List<Slate>>(task.Result) ?? new List<Slate>()).Where(s => !s.hidden).ToList()
                        : new List<Slate>();
                }
                catch (JsonException)
                {
                    slateList = new List<Slate>();
                }
                // An empty list includes the case where every slate is hidden: three slates all
                // hidden leave a count of 0, so the error shows and slate becomes null.
                showError = slateList.Count == 0;
                if (showError)
                {
                    slate = null;
                    isLoading.PostValue(false);
                    return;
                }
                // The slate flagged default is preferred, else the first visible one; the list has
                // at least one element here, so index 0 exists.
                FinishThisSlateSetup(slateList.FirstOrDefault(s => s.@default) ?? slateList[0]);
            });
        }

        public void FinishThisSlateSetup(Slate slate)
        {
            isLoading.PostValue(true);
            this.slate = slate;
            LHQManager.Manager.currentSlate = slate;
            isLoading.PostValue(false);
        }
    }
}
