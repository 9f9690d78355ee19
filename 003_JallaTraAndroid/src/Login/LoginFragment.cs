/*
 * Shows the login form, sends the entered credentials through the activity's MainViewModel on a
 * background task, and navigates to a start screen chosen by the app's package name. Views are
 * looked up in OnViewCreated. Click listeners are attached in OnResume and removed in OnPause, so
 * taps reach OnClick only while the fragment is resumed. OnClick dispatches on the tapped view's
 * Tag. A separate static Login posts the credentials as JSON and, when the reply text lacks
 * "error", stores the parsed user, the username and the password.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Navigation;
using Newtonsoft.Json;
using RestSharp;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using System.Net.Http;
using AndroidX.AppCompat.App;
using JallaTra.Android.Main;
using JallaTra.Android.Models;
using JallaTra.Android.Network;
using static JallaTra.Android.Logging;

using System.ComponentModel.DataAnnotations;


using Uri = Android.Net.Uri;
using AndroidX.Fragment.App;

using AndroidX.Lifecycle;
using JallaTra.Core.Models;

using EventLogger = JallaTra.Android.EventLogger;

using SharedQB;
using JallaTra.Core.Networking;

namespace JallaTra.Android.Login
{
    public class LoginFragment : Fragment, View.IOnClickListener
    {

        EditText userName;
        EditText password;
        Button loginBtn;
        TextView register;
        TextView forgotPassword;

        ProgressBar progressBar;

        MainViewModel mainViewModel;

        NavController navController;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The view model is scoped to the hosting activity, so fragments that ask for it from
            // the same activity share one instance.
            mainViewModel = new ViewModelProvider(RequireActivity()).Get(Java.Lang.Class.FromType(typeof(MainViewModel))) as MainViewModel;

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_login, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            userName = view.FindViewById<EditText>(Resource.Id.username);
            password = view.FindViewById<EditText>(Resource.Id.password);
            loginBtn = view.FindViewById<Button>(Resource.Id.loginButton);
            register = view.FindViewById<TextView>(Resource.Id.register);
            forgotPassword = view.FindViewById<TextView>(Resource.Id.forgot_password);
            // The progress bar lives in the activity's layout rather than this fragment's view, so
            // it is looked up on Activity and may be null, which the later null checks allow for.
            progressBar = Activity.FindViewById<ProgressBar>(Resource.Id.progress_bar);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Fetched again on each resume from the activity's nav host; AttemptLogin uses it to
            // navigate after a successful login.
            navController = Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment);
            EventLogger.Logger.setCurrentScreen(Activity, "login_fragment");
            loginBtn.SetOnClickListener(this);
            register.SetOnClickListener(this);
            forgotPassword.SetOnClickListener(this);
        }

        public override void OnPause()
        {
            base.OnPause();
            loginBtn.SetOnClickListener(null);
            register.SetOnClickListener(null);
            forgotPassword.SetOnClickListener(null);
        }

        private void HideKeyboard()
        {
            InputMethodManager inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            View activityFocusView = Activity.CurrentFocus;

            if (activityFocusView != null)
            {
                inputMethodManager?.HideSoftInputFromWindow(activityFocusView.WindowToken, 0);
            }
        }

        /// <summary>
        /// Declared async void because the click listener interface returns void.
        /// </summary>
        public async void OnClick(View? v)
        {

            // Tags are set on the views in the layout. A null view, a null tag or any other tag
            // matches no case and does nothing.
            switch (v?.Tag?.ToString())
            {
                case "LOGIN":
                    await AttemptLogin();
                    break;
                case "FORGOT":
                    Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment).Navigate(Resource.Id.passwordResetFragment);
                    break;
                case "REGISTER":
                    Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment).Navigate(Resource.Id.registerFragment);
                    break;
            }

        }

        private async Task AttemptLogin()
        {
            // The keyboard is hidden and the progress bar raised on the UI thread before the login
            // call starts.
            Activity.RunOnUiThread(() =>
                    {
                        HideKeyboard();
                        if (progressBar != null)
                        {
                            progressBar.BringToFront();
                            progressBar.Visibility = ViewStates.Visible;
                        }
                    });
            // Login runs on a thread-pool thread so the UI thread stays free while it waits; its
            // bool result picks the branch below.
            var logged_in = await Task.Run(() => mainViewModel.Login(userName.Text, password.Text));
            if (logged_in)
            {
                EventLogger.Logger.logEvent("login", null, null);
                Activity.RunOnUiThread(() =>
                {
                    if(progressBar != null)
                    {
                        progressBar.Visibility = ViewStates.Gone;
                    }
                });
                // The _dk and _fd packages both go to the lhq start screen, and two other package
                // names go home. Any other package stays on this screen with the progress bar
                // already hidden.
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
            else
            {
                EventLogger.Logger.logEvent("login_fail", null, null);
                Activity.RunOnUiThread(() =>
                {
                    if (progressBar != null)
                    {
                        progressBar.Visibility = ViewStates.Gone;
                    }

                    Toast.MakeText(Activity, "Login Failed", ToastLength.Short)?.Show();
                });
            }
        }

        /// <summary>
        /// Posts {username, password} as UTF-8 JSON using the shared serializer settings. Success
        /// is judged by whether the body contains "error", not by the HTTP status. On success it
        /// deserializes the body into UserObject, sets DataManager.Manager.thisUser, writes the
        /// username to settings and stores the password in secure storage. Any exception from the
        /// network, parsing or storage returns false.
        /// </summary>
        public static async Task<bool> Login(string username, string password)
        {

            var url = "https://api.lineups.example/auth-external?key=YOUR_API_KEY";

            var payload = new { username, password, };

            var jsonModel = JsonConvert.SerializeObject(payload, Utils.DefaultSerializerSettings);

            // The client is disposed only after the awaited post and read finish, because the
            // using block spans them.
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                HttpContent httpContent = new StringContent(jsonModel, Encoding.UTF8, "application/json");

                try
                {
                    var response = await httpClient.PostAsync(url, httpContent);
                    var result = await response.Content.ReadAsStringAsync();

                    System.Console.WriteLine("result = " + result);

                    if (result.Contains("error") == true)
                    {
                        return false;
                    } else
                    {
                        var success_res = JsonConvert.DeserializeObject<UserObject>(result, Utils.DefaultSerializerSettings);

                        DataManager.Manager.thisUser = success_res;

                        new SettingsManager().Write("USERNAME", username);
                        await Microsoft.Maui.Storage.SecureStorage.Default.SetAsync("PASSWORD", password);

                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

    }
}
