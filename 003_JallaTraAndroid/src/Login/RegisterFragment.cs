/*
 * Collects username, email and password, validates them, and creates an account by posting a JSON
 * payload to a users endpoint, then logs in and navigates on. All handlers are attached in
 * OnViewCreated. The register button shows the progress bar and runs register on a background
 * task, blocking that task on its result. register stores the new user and credentials, logs in
 * through Utils.Login, and after a successful login posts default user settings. The success
 * dialog uses this fragment as its dismiss listener, so OnDismiss picks the next screen by package
 * name.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using Java.Util;
using RestSharp;

using Newtonsoft.Json;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.ComponentModel.DataAnnotations;

using JallaTra.Android.Network;
using JallaTra.Android.Models;

using UserMetaData = JallaTra.Core.Models.UserMetaData;
using UserMetaDataUser = JallaTra.Core.Models.UserMetaDataUser;
using AndroidX.AppCompat.App;
using Android.Content;

using AndroidUri = Android.Net.Uri;

using static JallaTra.Android.Logging;
using EventLogger = JallaTra.Android.EventLogger;

using SharedQB;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;

namespace JallaTra.Android.Login
{
    public class RegisterFragment : Fragment, IDialogInterfaceOnDismissListener
    {

        EditText password;
        EditText email;
        EditText userName;
        Button registerButton;

        TextView termsButton;
        TextView signIn;

        ProgressBar progressBar;

        NavController navController;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_register, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            progressBar = Activity.FindViewById<ProgressBar>(Resource.Id.progress_bar);

            registerButton = view.FindViewById<Button>(Resource.Id.register_button);

            password = view.FindViewById<EditText>(Resource.Id.register_password);
            email = view.FindViewById<EditText>(Resource.Id.register_email);
            userName = view.FindViewById<EditText>(Resource.Id.register_username);

            termsButton = view.FindViewById<TextView>(Resource.Id.terms_link);

            signIn = view.FindViewById<TextView>(Resource.Id.sign_in);

            // Sign in simply goes back to the previous screen.
            signIn.Click += (sender, args) =>
            {
                Activity.OnBackPressed();
            };

            registerButton.Click += (sender, e) =>
            {
                // Shown here on the UI thread. Every false path in register hides it again, and
                // the success path hides it inside register before returning.
                progressBar.Visibility = ViewStates.Visible;
                System.Threading.Tasks.Task.Run(() =>
                {
                    // .Result blocks this thread-pool thread until register finishes, and only a
                    // true result opens the success dialog.
                    if (register(userName.Text, email.Text, password.Text).Result)
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            AlertDialog alertDialog = null;
                            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                            builder.SetTitle("Registration successful!");
                            // The Ok handler reads alertDialog through the closure; it is assigned
                            // by builder.Show below before the user can tap.
                            builder.SetPositiveButton("Ok", delegate (object senderAlert, DialogClickEventArgs args)
                            {
                                alertDialog?.Dismiss();

                            });
                            alertDialog = builder.Show();
                            // Closing the dialog by Ok or by cancelling calls OnDismiss, which
                            // does the navigation.
                            alertDialog.SetOnDismissListener(this);
                        });
                    }
                    
                });
            };

            

            // On the keyboard's Done action, a non-empty email moves focus to password and leaves
            // the event unhandled. An empty email marks it handled and hides the keyboard. Other
            // actions return with the event unhandled.
            email.EditorAction += (sender, args) =>
            {
                InputMethodManager inputManager = InputMethodManager.FromContext(Activity);
                args.Handled = false;

                if (args.ActionId != ImeAction.Done)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(email.Text))
                {
                    password.RequestFocus();
                }
                else
                {
                    args.Handled = true;
                    inputManager.HideSoftInputFromWindow(email.WindowToken, HideSoftInputFlags.None);
                }
            };

            termsButton.Click += (sender, e) =>
            {
                showTerms();
            };

        }

        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "registration_fragment");
            // Refreshed on every resume; OnDismiss navigates with it.
            navController = Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment);
        }

        /// <summary>
        /// Returns true once the account is created, even if the follow-up login fails. It returns
        /// false for a bad username or email, an error reply or an exception, each after hiding the
        /// progress bar; bad input and error replies also show a dialog.
        /// </summary>
        public async Task<bool> register(string username, string email, string password)
        {
            if (!validateUsername(username))
            {
                Activity.RunOnUiThread(() =>
                {
                    progressBar.Visibility = ViewStates.Gone;

                    var builder = new AlertDialog.Builder(Activity);
                    builder.SetTitle("Error");
                    builder.SetMessage("Username can only include letters, numbers, and underscores");
                    builder.SetCancelable(true);
                    builder.SetPositiveButton("Ok", delegate (object? sender, DialogClickEventArgs args)
                    {

                    });
                    builder.Show();
                });
                return false;
            }

            if (!IsValidEmail(email))
            {

                Activity.RunOnUiThread(() =>
                {
                    progressBar.Visibility = ViewStates.Gone;

                    var builder = new AlertDialog.Builder(Activity);
                    builder.SetTitle("Error");
                    builder.SetMessage("Invalid email format. Please check it and try again.");
                    builder.SetCancelable(true);
                    builder.SetPositiveButton("Ok", delegate (object? sender, DialogClickEventArgs args)
                    {

                    });
                    builder.Show();
                });
                return false;
            }



            var url = "https://api.lineups.example/users";
            // The API key comes from a string resource and is sent in the body beside the payload,
            // not in the URL.
            var key = Activity.GetString(Resource.String.jallatra_api_key);
            // Create JSON object
            int source_id;
            // source_id marks which app build signed up: 11 for the _dk package, 12 for _fd, and
            // 10 for the plain package and every other name.
            switch (Activity.PackageName)
            {
                case "com.jallatra.rg_lineups_dk":
                    source_id = 11;
                    break;
                case "com.jallatra.rg_lineups_fd":
                    source_id = 12;
                    break;
                case "com.jallatra.rg_lineups":
                    source_id = 10;
                    break;
                default:
                    source_id = 10;
                    break;
            }

            // password_repeat gets the same value, since the form has one password field. The
            // nested initializer sets add on the groups object Payload already holds rather than
            // creating a new one.
            var payload = new Payload
            {
                username = username,
                email = email,
                password = password,
                password_repeat = password,
                source_id = source_id,
                groups = { add = "1" }
            };

            var bigPayload = new BigPayload { payload = payload, key = key };
            var jsonModel = JsonConvert.SerializeObject(bigPayload, Utils.DefaultSerializerSettings);
            
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                HttpContent httpContent = new StringContent(jsonModel, Encoding.UTF8, "application/json");
                try
                {
                    var response = await httpClient.PostAsync(url, httpContent);

                    var result = await response.Content.ReadAsStringAsync();

                    System.Console.WriteLine("result = " + result);



                    // Failure is a non-success status or a body containing "error". The dialog
                    // shows the reason phrase and status code, not the body.
                    if (!response.IsSuccessStatusCode || result.Contains("error"))
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            progressBar.Visibility = ViewStates.Gone;

                            var builder = new AlertDialog.Builder(Activity);
                            builder.SetTitle("Error");
                            builder.SetMessage($"{response.ReasonPhrase}: {response.StatusCode}");
                            builder.SetCancelable(true);
                            builder.SetPositiveButton("Ok", delegate (object? sender, DialogClickEventArgs args)
                            {

                            });
                            builder.Show();
                        });
                        EventLogger.Logger.logEvent("sign_up_failed", null, null);
                        return false;
                    }
                    else
                    {
                        EventLogger.Logger.logEvent("sign_up", null, null);
                        // If the body deserializes to null, userObject is null and the settings
                        // call below is skipped.
                        var userObject = JsonConvert.DeserializeObject<UserObject>(result, Utils.DefaultSerializerSettings);
                        DataManager.Manager.thisUser = userObject;
                        new SettingsManager().Write("USERNAME", username);
                        await Microsoft.Maui.Storage.SecureStorage.Default.SetAsync("PASSWORD", password);

                       

                        // Logs in with the email field's text as the login name together with the
                        // same password.
                        var login_success = await Utils.Login(this.email.Text, password);
                        if(login_success == true)
                        {
                            if (userObject != null)
                            {
                                // Sends the new account id with both subscriptions off and no
                                // name. It runs synchronously on this background thread.
                                UpdateUserSettings(false, false, (int)userObject.data.results.id, null);
                            }
                        }
                        EventLogger.Logger.logEvent(login_success ? "registration_login_successful" : "registration_login_failed", null, null);
                        Activity.RunOnUiThread(() =>
                        {
                            progressBar.Visibility = ViewStates.Gone;
                        });

                        return true;
                    }
                }
                catch (Exception ex)
                {
                    EventLogger.Logger.logEvent("registration_exception", null, null);
                    // For a WebException that carries a response, the body is read to the end and
                    // discarded.
                    if (ex is WebException webException && webException.Response != null)
                    {
                        using (var streamReader = new StreamReader(webException.Response.GetResponseStream()))
                        {
                            streamReader.ReadToEnd();
                        }
                    }
                    Activity.RunOnUiThread(() =>
                    {
                        progressBar.Visibility = ViewStates.Gone;
                    });
                    return false;
                }
            }
        }

        /// <summary>
        /// Builds user_meta as its own JSON string holding User.email_subs and User.sports, then
        /// posts {name, user_meta}, so user_meta travels as a string inside the outer JSON.
        /// Example: newsletter true and offers false give email_subs ["Newsletter"] and an empty
        /// sports list. Errors while getting or reading the response are swallowed. Errors while
        /// writing the body are not caught here, but register's try catches them.
        /// </summary>
        public void UpdateUserSettings(bool newsletter, bool offers, int user_id, string? name)
        {
            var request = (HttpWebRequest)WebRequest.Create("https://api.lineups.example/users/" + user_id.ToString() + "?key=YOUR_API_KEY");

            request.ContentType = "application/json";
            request.Method = "POST";

            var userMetaData = new UserMetaData();
            userMetaData.User = new UserMetaDataUser();
            userMetaData.User.email_subs = new List<string>();
            userMetaData.User.sports = new List<string>();

            if (newsletter)
                userMetaData.User.email_subs.Add("Newsletter");

            if (offers)
                userMetaData.User.email_subs.Add("Offers");

            var metaJson = JsonConvert.SerializeObject(new { userMetaData.User }, Utils.DefaultSerializerSettings);
            // The shared serializer settings may rename the User property, and Replace forces it
            // back to User. It changes every lowercase "user" anywhere in the text, so a key such
            // as user_x would also become User_x.
            metaJson = metaJson.Replace("user", "User");

            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
            {
                var dataObj = new { name = name, user_meta = metaJson };
                string json = JsonConvert.SerializeObject(dataObj, Utils.DefaultSerializerSettings);

                streamWriter.Write(json);
                streamWriter.Flush();
                streamWriter.Close();
            }

            try
            {

                var httpResponse = (HttpWebResponse)request.GetResponse();

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var response = streamReader.ReadToEnd();
                    var isError = response.Contains("error");
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Accepts one or more ASCII letters, digits or underscores and nothing else: "joe_99"
        /// passes, while "joe.99" and "" fail.
        /// </summary>
        private bool validateUsername(string login)
        {

            //  /^[a-z0-9_]+$/i
            Regex regex = new Regex(@"^[a-zA-Z0-9_]+$");
            if (regex.IsMatch(login))
                return true;

            return false;
        }

        public bool IsValidEmail(string source) => new EmailAddressAttribute().IsValid(source);

        //Method to show the terms in browser view
        public void showTerms()
        {
            //url string Terms and Conditions full URL
            var url = "https://www.lineups.example/static/terms";
            StartWebViewActivity(url);
        }

        public void StartWebViewActivity(string url)
        {
            // ActionView hands the URL to whichever installed app handles viewing it, normally a
            // browser.
            var intent = new Intent(Intent.ActionView, AndroidUri.Parse(url));
            StartActivity(intent);
        }

        /// <summary>
        /// Runs when the success dialog closes. The _dk and _fd packages go to the lhq start
        /// screen, two other names go home, and any other stays here.
        /// </summary>
        public void OnDismiss(IDialogInterface dialog)
        {
            switch (Activity.PackageName)
            {
                case "com.jallatra.rg_lineups_dk":
                    navController.Navigate(Resource.Id.lhqStartFragment);
                    break;
                case "com.jallatra.rg_lineups_fd":
                    navController.Navigate(Resource.Id.lhqStartFragment);
                    break;
                case "com.velridor.parlayiq":
                case "com.jallatra.rg_lineups":
                    navController.Navigate(Resource.Id.homeFragment);
                    break;
                default: break;
            }
        }
    }

}
