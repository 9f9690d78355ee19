/*
 * Holds login and promo state for the Android UI. Login posts credentials as JSON to an auth
 * endpoint, filling a missing username or password from stored values. On success it saves the
 * credentials, sets the shared DataManager user and posts a new user value. isLoading is posted
 * true at the start of Login and false on each of its return paths. The promo date and version
 * fields are public and are only read in this class, by IsProductFree and ShouldPromptUpdate.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using AndroidX.Lifecycle;
using JallaTra.Core.Models;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net.Http;
using System.Collections.Generic;
using JallaTra.Android.Models;
using Javax.Xml.Transform;
using SharedQB;

namespace JallaTra.Android
{
    public class MainViewModel : AndroidX.Lifecycle.ViewModel
    {
        /// <summary>
        /// Holds a Models.User that wraps the UserObject, so GetUser unwraps it and returns null
        /// when nothing is posted.
        /// </summary>
        public MutableLiveData user = new MutableLiveData();

        public MutableLiveData isLoading = new MutableLiveData(new Java.Lang.Boolean(false));


        private SettingsManager settingsManager = new SettingsManager();


        public string mPromoStartDate;
        public string mPromoEndDate;
        public bool mForceUpdate;

        public int mCurrentVersion = 0;
        public int mNewVersion = 0;

        public MainViewModel()
        {
           
        }

        /// <summary>
        /// PostValue applies on the main thread later, so GetUser can still return the previous
        /// user right after this call. A null user also clears the shared DataManager user at once.
        /// </summary>
        public void SetUser(UserObject rgUser)
        {
          
            user.PostValue(new Models.User() { userObject = rgUser });

            if (rgUser == null)
            {
                DataManager.Manager.thisUser = null;
            }
        }

        public UserObject GetUser()
        {
            return (user.Value as Models.User)?.userObject;
        }

        /// <summary>
        /// Access is checked for the preferred sport, with the static multi-builder flag passed
        /// along.
        /// </summary>
        public bool hasLHQAccess()
        {
            return DataManager.Manager.checkForAccessBySport(DataManager.Manager.PreferredSport.Id, LHQManager.isMultiBuilder);
        }

        /// <summary>
        /// Both strings must be year-month-day parts separated by hyphens; fewer than three parts,
        /// or a non-number part, throws. Both bounds are local midnight of their day, so any time
        /// after midnight on the end day falls outside the window.
        /// </summary>
        public bool IsProductFree()
        {
            if (mPromoStartDate == null || mPromoEndDate == null) {
                return false;
            }

            DateTime now = DateTime.Now;
            string[] pStartDateComponents = mPromoStartDate.Split('-');
            string[] pEndDateComponents = mPromoEndDate.Split('-');

            var iYear = Java.Lang.Integer.ValueOf(pStartDateComponents[0]);
            var iMonth = Java.Lang.Integer.ValueOf(pStartDateComponents[1]);
            var iDay = Java.Lang.Integer.ValueOf(pStartDateComponents[2]);

            var iEndYear = Java.Lang.Integer.ValueOf(pEndDateComponents[0]);
            var iEndMonth = Java.Lang.Integer.ValueOf(pEndDateComponents[1]);
            var iEndDay = Java.Lang.Integer.ValueOf(pEndDateComponents[2]);

            DateTime startDate = new DateTime(iYear.IntValue(), iMonth.IntValue(), iDay.IntValue());
            DateTime endDate = new DateTime(iEndYear.IntValue(), iEndMonth.IntValue(), iEndDay.IntValue());


            if (now >= startDate && now <= endDate) {
                return true;
            }
            return false;
        }


        public void CheckForUpdate(string packageName)
        {
            var context = global::Android.App.Application.Context;
            if (context.PackageManager == null)
            {
                return;
            }

            var pkgInfo = context.PackageManager?.GetPackageInfo(packageName, 0);
            if (pkgInfo == null)
            {
                return;
            }

            var version = pkgInfo.VersionName;
        }

        /// <summary>
        /// True only when the force flag is set and the current version is below the new one, so
        /// with both versions at their default 0 it is false.
        /// </summary>
        public bool ShouldPromptUpdate()
        {
            return mCurrentVersion < mNewVersion && mForceUpdate;
        }

        /// <summary>
        /// A null username comes from settings, and a null password comes from secure storage
        /// first. Any response body containing the text "error" counts as a failure whatever the
        /// status code. The first message in its errors map, or the whole body, is logged.
        /// </summary>
        public async Task<bool> Login(String username = null, String password = null)
        {
            isLoading.PostValue(new Java.Lang.Boolean(true));

            if (username == null)
            {
                username = settingsManager.Read<String>("USERNAME");
            }

            if (password == null)
            {
                password = await ReadStoredPassword();
            }

            string authUri = "https://api-p.fantasy-data.example/auth-external";

            var rg_api_key = global::Android.App.Application.Context.GetString(Resource.String.jallatra_api_key);
            var credentials = new { username, password, rg_api_key, bridge_tag = "" };

            var jsonString = JsonConvert.SerializeObject(credentials, DefaultSerializerSettings);

            using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
            {
                HttpContent c = new StringContent(jsonString, System.Text.Encoding.UTF8, "application/json");

                try
                {
                    HttpResponseMessage response = await client.PostAsync(authUri, c);
                    string result = await response.Content.ReadAsStringAsync();
                    System.Console.WriteLine("result = " + result);


                    if (result.Contains("error"))
                    {
                        ErrorObject errorObj = JsonConvert.DeserializeObject<ErrorObject>(result,
                                DefaultSerializerSettings);
                        String errorMsg = result;
                        if (errorObj?.errors?.Values.Count > 0)
                        {
                            errorMsg = errorObj.errors.Values.ToList()[0];
                        }

                        var name = new List<string>();
                        var eventParams = new List<string>();
                        name.Add("Login Error");
                        eventParams.Add(errorMsg);
                        EventLogger.Logger.logEvent("auto_login error", name, eventParams);
                        isLoading.PostValue(new Java.Lang.Boolean(false));
                        return false;
                    }
                    else
                    {
                        UserObject rgUser = JsonConvert.DeserializeObject<UserObject>(result,
                            DefaultSerializerSettings);

                        // The shared user is set before the credentials are saved and before
                        // SetUser posts the new value.
                        DataManager.Manager.thisUser = rgUser;

                        settingsManager.Write("USERNAME", username);
                        await StorePassword(password);

                        
                        EventLogger.Logger.logEvent("login_page_login_success", null, null);
                        SetUser(rgUser);
                        isLoading.PostValue(new Java.Lang.Boolean(false));

                        return true;
                    }
                }
                catch (Exception e)
                {
                    // After an exception, the same request is posted once more only to log its
                    // error message. Login returns false either way.
                    String exceptionString = Logging.GetStackTrace(e, Class.SimpleName);
                    EventLogger.Logger.logEvent(exceptionString, null, null);

                    try
                    {
                        HttpResponseMessage response = await client.PostAsync(authUri, c);
                        string result = await response.Content.ReadAsStringAsync();
                        Console.WriteLine("result = " + result);

                        ErrorObject errorObj = JsonConvert.DeserializeObject<ErrorObject>(result,
                                DefaultSerializerSettings);
                        String errorMsg = result;
                        if (errorObj?.errors?.Values.Count > 0)
                        {
                            errorMsg = errorObj.errors.Values.ToList()[0];
                        }

                        var name = new List<string>();
                        var eventParams = new List<string>();
                        name.Add("Login Error");
                        eventParams.Add(errorMsg);
                        EventLogger.Logger.logEvent("auto_login error", name, eventParams);
                    }
                    catch (Exception)
                    {
                    }
                    isLoading.PostValue(new Java.Lang.Boolean(false));
                    return false;
                }
            }
        }

        /// <summary>
        /// Prefers secure storage. If that throws or holds nothing, it falls back to the settings
        /// entry.
        /// </summary>
        private async Task<string> ReadStoredPassword()
        {
            string stored = null;
            try
            {
                stored = await Microsoft.Maui.Storage.SecureStorage.Default.GetAsync("PASSWORD");
            }
            catch (Exception)
            {
            }
            return stored ?? settingsManager.Read<String>("PASSWORD");
        }

        /// <summary>
        /// After attempting secure storage, the settings entry is overwritten with null, so later
        /// reads are served by secure storage. A null password leaves both stores untouched.
        /// </summary>
        private async Task StorePassword(string password)
        {
            if (password == null)
            {
                return;
            }
            try
            {
                await Microsoft.Maui.Storage.SecureStorage.Default.SetAsync("PASSWORD", password);
            }
            catch (Exception)
            {
            }
            settingsManager.Write<String>("PASSWORD", null);
        }

        public class ErrorObject
        {
            public Dictionary<string, string> errors { get; set; }

            public ErrorObject()
            {

            }
        }

        /// <summary>
        /// Used both to serialize the credentials body and to parse every response in Login.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

    }
}
