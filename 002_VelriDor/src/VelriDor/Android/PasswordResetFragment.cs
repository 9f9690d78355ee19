/*
 * Lets a user ask for a password-reset email. A click checks the typed address with
 * EmailAddressAttribute, and only a valid address is sent: a thread-pool task posts it as a form
 * field. On success a dialog tells the user to check their email, then clears the field and goes
 * back. On any exception a dialog shows the exception text. The click listener is attached in
 * OnResume and removed in OnPause, so clicks are only handled while the screen is resumed.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using VelriDor.Android.DataLib;
using RestSharp;
using SharedParlayIQ;

using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using AppCompatButton = AndroidX.AppCompat.Widget.AppCompatButton;
using System.ComponentModel.DataAnnotations;
using JallaTra.Core.Networking;

namespace VelriDor.Android
{
    public class PasswordResetFragment : Fragment, View.IOnClickListener
    {
        private EditText emailField;
        private AppCompatButton send;
        private ProgressBar progressBar;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_password_reset, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The progress bar lives in the activity layout, not this fragment's view. This class
            // only ever hides it, in the invalid-email branch.
            progressBar = Activity.FindViewById<ProgressBar>(Resource.Id.progress_bar);

            emailField = view.FindViewById<EditText>(Resource.Id.email);

            send = view.FindViewById<AppCompatButton>(Resource.Id.send_button);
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

        private async Task RequestPasswordReset(String email)
        {
            try
            {
                RestClient client = new RestClient("https://www.velridor.com/forgot-password");
                RestRequest request = new RestRequest();
                request.Method = Method.Post;
                // The email is sent as a form-encoded POST body field named "email".
                request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                request.AddParameter("email", email);

                var response = await client.ExecuteAsync(request);
                System.Console.WriteLine(response.Content);
                // ThrowIfError runs before the success dialog is queued, so "Sent" only appears if
                // it returns without throwing; anything thrown goes to the catch below.
                response.ThrowIfError();
                // This code runs on a thread-pool thread, not the UI thread, so the dialog work is
                // sent to the UI thread through RunOnUiThread.
                Activity.RunOnUiThread(() => {
                    AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                    builder.SetTitle("Sent");
                    builder.SetMessage("Check your email");
                    builder.SetCancelable(true);
                    builder.SetPositiveButton("Ok", delegate {
                        emailField.Text = "";
                        // Pressing Ok clears the field and leaves the screen as if Back had been
                        // pressed.
                        Activity.OnBackPressed();
                        return;
                    });
                    builder.Show();
                });
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                Activity.RunOnUiThread(() => {
                    AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                    builder.SetTitle("Error");
                    // The message is the full exception text, including its type and stack trace,
                    // not just the Message property.
                    builder.SetMessage(e.ToString());
                    builder.SetCancelable(true);
                    builder.SetPositiveButton("Ok", delegate {
                        return;
                    });
                    builder.Show();
                });
            }

        }

        /// <summary>
        /// EmailAddressAttribute only checks the shape of the text: it wants exactly one '@' that
        /// is neither first nor last. So "name@host" passes and "name@" or "namehost" fail; no
        /// network check is made.
        /// </summary>
        public bool IsValidEmail(string source)
        {
            return new EmailAddressAttribute().IsValid(source);
        }

        public void OnClick(View v)
        {
            var email = emailField.Text;
            if (!IsValidEmail(email))
            {
                Activity.RunOnUiThread(() => {
                    progressBar.Visibility = ViewStates.Gone;

                    AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                    builder.SetTitle("Error");
                    builder.SetMessage("Invalid email format. Please check it and try again.");
                    builder.SetCancelable(true);
                    builder.SetPositiveButton("Ok", delegate
                    {
                        return;
                    });
                    builder.Show();
                });
                return;
            }


            // The request runs on a thread-pool thread, and OnClick returns at once without
            // waiting for the result.
            Task.Run(() => { RequestPasswordReset(email); });
        }
    }
}
