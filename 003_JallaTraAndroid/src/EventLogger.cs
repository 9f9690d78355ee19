using Android.App;
using Android.OS;
using Android.Util;

using Firebase.Analytics;

using System.Collections.Generic;

using JallaTra.Core.Data;

namespace JallaTra.Android {
    /// <summary>
    /// Event Logger is going to be used for tracking events that occur in our app
    /// please place all logEvent() calls inside here so we can centralize our events
    /// </summary>
    public class EventLogger {

        /// <summary>
        /// Key used for sport
        /// </summary>
        public const string SPORT_KEY = "sport";
        /// <summary>
        /// Key used for site
        /// </summary>
        public const string SITE_KEY = "site";
        /// <summary>
        /// Key used for logged_in
        /// </summary>
        public const string LOGGED_IN_KEY = "logged_in";
        /// <summary>
        /// Key used for premium
        /// </summary>
        public const string PREMIUM_KEY = "is_premium_user";
        /// <summary>
        /// Key used for additional lhqx premium
        /// </summary>
        public const string LHQX_PREMIUM_KEY = "is_lhqx_premium_user";

        /// <summary>
        /// Singleton instance of this class
        /// </summary>
        static EventLogger Instance;


        /// <summary>
        /// Private Constructor for Singleton class
        /// </summary>
        private EventLogger() { }

        /// <summary>
        /// Shared instance of EventLogger class
        /// </summary>
        public static EventLogger Logger {
            // Created on first access and reused afterwards.
            get {
                if (null == Instance) {
                    Instance = new EventLogger();
                }
                return Instance;
            }
        }

        /// <summary>
        /// General event logging function
        /// Specific events should call this function
        /// </summary>
        /// <param name="event_name">name of event</param>
        /// <param name="otherkeys">you can pass in paralell arrays of keys and values</param>
        /// <param name="othervalues">paralell aray to keys</param>
        public void logEvent(string event_name, List<string> otherkeys = null, List<string> othervalues = null) {
            Bundle feature_user_Info = new Bundle();

            //all extra logging information you want to send
            string sport = DataManager.Manager.PreferredSport.Hashtag;
            // Every event carries the current sport, site, login and premium flags, read from
            // DataManager at call time; PreferredSport and PreferredSite are dereferenced
            // directly, so both need to be set.
            string site = DataManager.Manager.PreferredSite.Name;

            bool loggedIn = DataManager.Manager.thisUser != null;

            bool isPremium = DataManager.Manager.hasAnyIncentives();

            bool isLHQX = DataManager.Manager.hasLHQproductBySiteAndSport((int)DataManager.Manager.PreferredSite.Id, (int)DataManager.Manager.PreferredSport.Id);

            feature_user_Info.PutString(SPORT_KEY, sport);
            feature_user_Info.PutString(SITE_KEY, site);
            feature_user_Info.PutBoolean(LOGGED_IN_KEY, loggedIn);
            feature_user_Info.PutBoolean(PREMIUM_KEY, isPremium);
            feature_user_Info.PutBoolean(LHQX_PREMIUM_KEY, isLHQX);

            //add in the passed in keys and values
            if (otherkeys != null) {
                for (int keyIndex = 0; keyIndex < otherkeys.Count; keyIndex++) {
                    // Extra keys pair with values by index, so othervalues needs at least as many
                    // entries as otherkeys; with no values list the extras are skipped. They are
                    // added after the standard keys, so an extra named "sport" replaces the
                    // standard sport value.
                    if (othervalues != null) {
                        feature_user_Info.PutString(otherkeys[keyIndex], othervalues[keyIndex]);
                    }
                }
            }

            // The application context is passed, so the analytics instance holds no activity
            // reference.
            FirebaseAnalytics.GetInstance(Application.Context).LogEvent(event_name, feature_user_Info);
            Log.Debug("Event Logger", event_name + " logged in Firebase");
        }


        /// <summary>
        /// Set's the current screen of the app
        /// strings are the activity and the screen name, screen name is optional
        /// </summary>
        /// <param name="activity">the activity</param>
        /// <param name="screen_name">the optional screen name</param>
        public void setCurrentScreen(Activity activity, string screen_name) {
            // The null third argument leaves the screen class override unset.
            FirebaseAnalytics.GetInstance(Application.Context).SetCurrentScreen(activity, screen_name, null);
        }

    }
}
