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
        public List<Slate> sportList = new List<Slate>();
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
                    sportList = task.Status == TaskStatus.RanToCompletion
                        ? (JsonConvert.DeserializeObject<List<Slate>>(task.Result) ?? new List<Slate>()).Where(s => !s.hidden).ToList()
                        : new List<Slate>();
                }
                catch (JsonException)
                {
                    sportList = new List<Slate>();
                }
                showError = sportList.Count == 0;
                if (showError)
                {
                    slate = null;
                    isLoading.PostValue(false);
                    return;
                }
                FinishThisSlateSetup(sportList.FirstOrDefault(s => s.@default) ?? sportList[0]);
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
