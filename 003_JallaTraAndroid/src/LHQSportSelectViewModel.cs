/*
 * Loads the sports offered for the preferred site on the current Eastern-time date and publishes
 * them through sportList. It also checks whether now falls inside a promo date window.
 */
using System;
using AndroidX.Lifecycle;
using Newtonsoft.Json;
using JallaTra.Core.Models;
using JallaTra.Android.Models;
using System.Collections.Generic;
using System.Linq;
using Android.Util;
using Java.Lang;
using System.Threading.Tasks;
using static Android.Provider.Settings;
using Java.Time.Temporal;
using Android.Media;

namespace JallaTra.Android
{
    public class LHQSportSelectViewModel : AndroidX.Lifecycle.ViewModel
    {
        public MutableLiveData sportList = new MutableLiveData();
        public string mPromoStartDate, mPromoEndDate;
        public LHQSportSelectViewModel()
        {

        }

        /// <summary>
        /// Returns null when nothing has been posted yet or when the posted list carries null
        /// sports.
        /// </summary>
        public List<ISport> GetCurrentSports()
        {
            if (sportList != null)
            {
                return (sportList.Value as LHQDynamicSportList)?.sports;
            }
            else
            {
                return new List<ISport>();
            }
        }

        /// <summary>
        /// The date is formatted as yyyy/MM/dd in the America/New_York zone, so the requested day
        /// changes at Eastern midnight rather than at device midnight.
        /// </summary>
        public Task getLHQXSports()
        {
            TimeZoneInfo tzi = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
            DateTime easternTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, tzi);
            string dateString = easternTime.ToString("yyyy") + "/" + easternTime.ToString("MM") + "/" + easternTime.ToString("dd");

            return DataManager.Manager.getLHQXSports(dateString).ContinueWith((task) =>
            {
                // A faulted or cancelled request yields a null result. An exception raised while
                // parsing or looking up sports posts a list with null sports.
                string result = task.IsCompletedSuccessfully ? task.Result : null;
                global::Android.Util.Log.Debug(Class.SimpleName, "LHQX sports: " + result);

                try
                {
                    var sports = new List<ISport>();
                    // The response is read as a map from lowercase site name to sport names; when
                    // the preferred site's key is absent or null, nothing is posted.
                    Dictionary<string, List<string>> currentSports = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(result);

                    if (currentSports != null
                        && currentSports.ContainsKey(DataManager.Manager.PreferredSite.Name.ToLower())
                        && currentSports[DataManager.Manager.PreferredSite.Name.ToLower()] != null)
                    {
                        foreach (var sport in currentSports[DataManager.Manager.PreferredSite.Name.ToLower()])
                        {
                            // Each name matches a known LHQX sport by name or hashtag, ignoring
                            // case. Only the first match is kept and unmatched names are skipped,
                            // so two names with one unknown yield one sport.
                            var tempSport = DataManager.Manager.LHQXSports.Where(arg => arg.Name.ToLower().Equals(sport.ToLower())
                                    || arg.Hashtag.ToLower().Equals(sport.ToLower())).ToList();
                            if (tempSport.Count > 0)
                            {
                                sports.Add(tempSport[0]);
                            }
                        }
                        // PostValue is used because the continuation can run off the main thread;
                        // the result is ordered by sport Id.
                        sports = sports.OrderBy(arg => arg.Id).ToList();
                        this.sportList.PostValue(new LHQDynamicSportList
                        {
                            sports = sports
                        });
                    }
                }
                catch (System.Exception)
                {
                    this.sportList.PostValue(new LHQDynamicSportList
                    {
                        sports = null
                    });
                }
            });
        }

        /// <summary>
        /// Both dates must be set and split on '-' into year, month and day. Each bound becomes
        /// midnight of that day, and local now must lie between them inclusive.
        /// </summary>
        public bool isProductFree()
        {
            if (mPromoStartDate == null || mPromoEndDate == null) return false;

            var dfmt = DateTime.Now;

            var start_date = mPromoStartDate.Split('-');
            var end_date = mPromoEndDate.Split('-');

            DateTime start = new DateTime(Integer.ValueOf(start_date[0]).IntValue(), Integer.ValueOf(start_date[1]).IntValue(), Integer.ValueOf(start_date[2]).IntValue());
            DateTime end = new DateTime(Integer.ValueOf(end_date[0]).IntValue(), Integer.ValueOf(end_date[1]).IntValue(), Integer.ValueOf(end_date[2]).IntValue());

            if (dfmt >= start && dfmt <= end)
            {
                return true;
            }
            return false;
        }
    }
}
