/*
 * Collects an email address, checks its format locally, and posts it as a form field to a
 * password-reset endpoint, then shows a dialog with the outcome. Views are found in OnViewCreated,
 * and the send button's listener is set in OnResume and cleared in OnPause. OnClick validates
 * first and starts the request on a background task only for a well-formed address.
 */
using AndroidX.Fragment.App;

using System;

using Android.OS;
using Android.Views;
using Android.Widget;
using RestSharp;
using Android.Content;
using System.Threading.Tasks;
using AndroidX.AppCompat.App;
using System.Diagnostics;
using System.ComponentModel.DataAnnotations;
using AndroidX.Navigation;

namespace JallaTra.Android.Login
{
    public class PasswordResetFragment : Fragment, View.IOnClickListener
    {

        private EditText emailField;
        private Button send;

        ProgressBar progressBar;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_password_reset, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The progress bar belongs to the activity's layout, not this fragment's view.
            progressBar = Activity.FindViewById<ProgressBar>(Resource.Id.progress_bar);
            emailField = view.FindViewById<EditText>(Resource.Id.email);
            send = view.FindViewById<Button>(Resource.Id.send_button);
        }

        public override void OnResume()
        {
            base.OnResume();
            send.SetOnClickListener(this);
        }

        public override void OnPause()
        {
            base.OnPause();
            send.SetOnClickListener(null);
        }

        private async Task RequestPasswordReset(string email)
        {
            try
            {
                var client = new RestClient("https://www.lineups.example/forgot-password");
                var request = new RestRequest()
                {
                    Method = RestSharp.Method.Post
                };
                request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                request.AddParameter("email", email);
                // ThrowIfError turns a failed response into an exception, so the catch shows the
                // error dialog. On success, a confirmation dialog appears, and its Ok clears the
                // field and goes back.
                RestResponse response = await client.ExecuteAsync(request);
                Console.WriteLine(response.Content);
                response.ThrowIfError();
                Activity.RunOnUiThread(() =>
                {
                    var builder = new AlertDialog.Builder(Activity);
                    builder.SetTitle("Sent");
                    builder.SetMessage("Check your email");
                    builder.SetCancelable(true);
                    builder.SetPositiveButton("Ok", delegate (object? sender, DialogClickEventArgs args)
                    {
                        emailField.Text = "";
                        Activity.OnBackPressed();
                    });
                    builder.Show();
                });
                
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Activity may be null if the fragment detached while the request ran, and the ?.
                // then skips the dialog entirely.
                Activity?.RunOnUiThread(() =>
                {
                    var builder = new AlertDialog.Builder(Activity);
                    builder.SetTitle("Error");
                    builder.SetMessage(ex.ToString());
                    builder.SetCancelable(true);
                    builder.SetPositiveButton("Ok", delegate (object? sender, DialogClickEventArgs args)
                    {

                    });
                    builder.Show();
                });
            }
        }

        /// <summary>
        /// Checks only the string's format with the DataAnnotations email rule; no lookup or
        /// network call is made.
        /// </summary>
        public bool IsValidEmail(string source) => new EmailAddressAttribute().IsValid(source);

        public void OnClick(View? v)
        {
            var email = emailField.Text;
            // An invalid address shows an error dialog and returns before any request is made. The
            // progress bar is hidden in case it was showing.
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
                return;
            }
            // The task is started without being awaited, so OnClick returns at once and results
            // reach the screen only through RunOnUiThread.
            Task.Run(() =>
            {
                RequestPasswordReset(email);
            });
        }
    }
}
