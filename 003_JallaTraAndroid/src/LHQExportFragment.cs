/*
 * Turns lineups handed to this screen into a CSV file that the user can share, and gives
 * directions and a link for uploading it to the chosen fantasy site. OnCreate reads the JSON
 * arguments into an activity-scoped view model. It then builds the CSV in one of two ways: locally
 * through the lineup manager in manage mode, or by posting to a web service through getCSV and
 * GetCsvFromService. Either way the text goes to writeCSV, which saves the file and records its
 * path in the view model. ShareCsv later reads that path when the export button is tapped, and
 * OnResume and OnPause attach and detach the button handlers in pairs.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using JallaTra.Core.Models;
using Java.Lang;
using System.Collections.Generic;
using System.Net;
using Uri = Android.Net.Uri;
using AlertDialog = Android.App.AlertDialog;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using System;
using Java.IO;
using JallaTra.Core.Data;
using System.IO;
using AndroidX.Core.Content;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SharedQB;

namespace JallaTra.Android
{
    public class LHQExportFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Maps JSON camelCase keys onto the model's properties; it is used for the position list
        /// and the service reply, but not for the lineups, which need ProjectionConverter.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        public const string LINEUPS_KEY = "LINEUPS_KEY";
        public const string POSITIONS_KEY = "POSITIONS_KEY";

        private LHQMultiLineupViewModel? viewModel;

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The view model is scoped to the activity rather than to the fragment, so the JSON
            // strings and parsed lists stored on it are shared with other fragments of that
            // activity.
            viewModel = new ViewModelProvider(RequireActivity()).Get(Class.FromType(typeof(LHQMultiLineupViewModel))) as LHQMultiLineupViewModel;

            // Arguments overwrite any JSON already on the view model; without arguments, values
            // left there earlier are parsed again below.
            if (Arguments != null && viewModel != null)
            {
                viewModel.mLineupListJson = Arguments.GetString(LINEUPS_KEY);
                viewModel.mPositionListJson = Arguments.GetString(POSITIONS_KEY);
            }
            if (viewModel?.mLineupListJson != null)
            {
                var converter = new JsonSerializerSettings();
                // The lineup JSON holds IProjection entries, which Json.NET cannot create from an
                // interface; the converter makes a concrete Projection for each one.
                converter.Converters.Add(new ProjectionConverter());
                viewModel.lineupList = JsonConvert.DeserializeObject<List<List<IProjection>>>(viewModel.mLineupListJson, converter);
            }

            if (viewModel?.mPositionListJson != null)
            {
                viewModel.positionList = JsonConvert.DeserializeObject<List<List<string>>>(viewModel.mPositionListJson, DefaultSerializerSettings);
            }

            // In manage mode the CSV is built on the device and written at once; otherwise it is
            // fetched asynchronously from the service, and the file appears only after the reply
            // arrives.
            if (LHQManager.Manager.isManage)
            {
                string csv = LHQManager.Manager.getManageEntryCSV(viewModel?.lineupList);
                writeCSV(csv);
            }
            else
            {
                getCSV();
            }
        }

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LHQExportFragment, container, false);
        }

        /// <summary>
        /// Only the IProjection type is claimed; whatever type is requested, ReadJson deserializes
        /// the token as Projection, and writing is passed straight back to the serializer.
        /// </summary>
        private class ProjectionConverter : JsonConverter
        {
            public override bool CanConvert(System.Type objectType)
            {
                return objectType == typeof(IProjection);
            }

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
            {
                return serializer.Deserialize(reader, typeof(Projection));
            }

            public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
            {
                serializer.Serialize(writer, value);
            }
        }

        public override void OnViewCreated(View view, Bundle? savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            EventLogger.Logger.setCurrentScreen(this.Activity, "LHQX Export");
            // The toolbar and the three views are looked up only when the host is an
            // AppCompatActivity, and OnResume and OnPause use these fields later.
            if (Activity is AppCompatActivity appCompatActivity)
            {
                appCompatActivity.SetSupportActionBar(view.FindViewById<Toolbar>(Resource.Id.toolbar));
                appCompatActivity.SupportActionBar.SetHomeButtonEnabled(false);
                appCompatActivity.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
                appCompatActivity.SupportActionBar.SetDisplayShowTitleEnabled(false);

                mCsvButton = view.FindViewById<Button>(Resource.Id.csv_export);
                mWebsiteDirections = view.FindViewById<TextView>(Resource.Id.second_step);
                mStepTwoButton = view.FindViewById<Button>(Resource.Id.enter_on_site);
            }
        }

        private Button mCsvButton;
        private TextView mWebsiteDirections;
        private Button mStepTwoButton;
        private EventHandler? mStepTwoClickHandler;

        /// <summary>
        /// Detaches the same delegates that OnResume attached, so a pause and resume cycle leaves
        /// one handler on each button instead of stacking them.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            mCsvButton.Click -= SaveCsvButtonClick;
            if (mStepTwoClickHandler != null)
            {
                mStepTwoButton.Click -= mStepTwoClickHandler;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // A new lambda is made on each resume and kept in mStepTwoClickHandler, because an
            // anonymous lambda could not be detached again in OnPause.
            mCsvButton.Click += SaveCsvButtonClick;

            string text = "";
            string site = "https://www.fanduel.com/contests";
            // The preferred site id chooses the upload URL, the directions and the button caption.
            // For an id with no case, the default URL above is kept, the directions stay empty and
            // the button keeps its earlier caption.
            switch (DataManager.Manager.PreferredSite.Id)
            {
                case 2: //FANDUEL
                    site = "https://www.fanduel.com/contests";
                    text = "Go to FanDuel, login, pick your contest, then tap on the \"Upload Lineups from CSV\" button, and browse for the saved file.";
                    mStepTwoButton.Text = "GO TO FANDUEL SITE";
                    break;
                case 20: //DRAFTKINGS
                    // Manage mode uploads entries to an existing contest rather than new lineups,
                    // so this site gets a different upload page.
                    site = LHQManager.Manager.isManage ? "https://www.draftkings.com/entry/upload" : "https://www.draftkings.com/lineup/upload";
                    text = "Go to DraftKings, login, tap on the \"Upload CSV\" button, and browse for the saved file.";
                    mStepTwoButton.Text = "GO TO DRAFTKINGS SITE";
                    break;
                case 43: //FANTASYDRAFT
                    site = "https://www.fantasydraft.com/contests/";
                    text = "Go to FantasyDraft on desktop to upload your CSV.";
                    mStepTwoButton.Text = "GO TO FANTASYDRAFT SITE";
                    break;
                case 50: //YAHOO
                    site = "https://sports.yahoo.com/dailyfantasy";
                    text = "Go to Yahoo, login, pick your contest, then click UPLOAD.";
                    mStepTwoButton.Text = "GO TO YAHOO SITE";
                    break;
                case 71: //SUPERDRAFT
                    site = "https://superdraft.io/";
                    text = "Go to Superdraft, login, pick your contest, then click UPLOAD.";
                    mStepTwoButton.Text = "GO TO SUPERDRAFT SITE";
                    break;
                case 79: //OWNERSBOX
                    site = "https://ownersbox.com/home/";
                    text = "Go to OwnersBox, login, pick your contest, then click UPLOAD.";
                    mStepTwoButton.Text = "GO TO OWNERSBOX SITE";
                    break;
            }
            mWebsiteDirections.Text = text;
            // The lambda captures the local site, so the URL is fixed when the view resumes and a
            // later change of preferred site takes effect on the next resume.
            mStepTwoClickHandler = (sender, args) => OpenWebSite(sender, args, site);
            mStepTwoButton.Click += mStepTwoClickHandler;
        }

        private void SaveCsvButtonClick(object? sender, EventArgs args)
        {
            ShareCsv();
        }

        private void OpenWebSite(object sender, EventArgs args, string url)
        {
            StartWebViewActivity(url);
        }

        private void ShareCsv()
        {
            try
            {
                // If the package name is unavailable, the intent is started with no type and no
                // file stream attached.
                Intent sendIntent = new Intent(Intent.ActionSend);
                if (Context?.ApplicationContext?.PackageName != null)
                {
                    // The content URI comes from the FileProvider whose authority is the package
                    // name plus ".provider", and it points at the last path recorded by writeCSV.
                    Uri contentUri = FileProvider.GetUriForFile(Context, Context.ApplicationContext.PackageName + ".provider", new Java.IO.File(viewModel.mCurrentFilename));
                    sendIntent.SetType("text/comma_separated_values/csv");
                    sendIntent.PutExtra(Intent.ExtraStream, contentUri);
                }
                StartActivity(sendIntent);
            }
            catch (System.Exception e)
            {
                EventLogger.Logger.logEvent(Logging.GetStackTrace(e, Class.SimpleName), null, null);
                makeAlert("Cannot share csv file", "Please check back later");
            }
        }

        private void getCSV()
        {
            // Both parsed lists are needed to build the request; if either is missing, no request
            // is made and only the alert is shown.
            if (viewModel?.lineupList != null)
            {
                if (viewModel?.positionList != null)
                {
                    string sendString = LHQManager.Manager.getCSV(DataManager.Manager.PreferredSport, DataManager.Manager.PreferredSite, viewModel?.lineupList, viewModel?.positionList);
                    GetCsvFromService(sendString);
                    return;
                }
            }
            makeAlert("Cannot retrieve csv file", "Please check back later");
        }

        /// <summary>
        /// The method is async void, so OnCreate returns before the network work ends, and
        /// exceptions are handled only by the catch below.
        /// </summary>
        private async void GetCsvFromService(string sendString)
        {
            var request = (HttpWebRequest)WebRequest.Create(DataManager.Manager.csvUrl);
            request.ContentType = "application/json";
            request.Method = "POST";

            try
            {
                using (var streamWriter = new StreamWriter(await request.GetRequestStreamAsync()))
                {
                    streamWriter.Write(sendString);
                    streamWriter.Flush();
                    streamWriter.Close();
                }

                var httpResponse = (HttpWebResponse)await request.GetResponseAsync();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var result = streamReader.ReadToEnd();
                    viewModel.mCsvLineupsString = result;

                    // A non-empty reply is expected to be JSON whose csv field holds the file
                    // text; an empty reply is kept as an empty string.
                    if (!viewModel.mCsvLineupsString.Equals(""))
                    {
                        CSVReturnObject csvResult = JsonConvert.DeserializeObject<CSVReturnObject>(viewModel.mCsvLineupsString, DefaultSerializerSettings);
                        viewModel.mCsvLineupsString = csvResult.csv;
                    }
                }
            }
            catch (System.Exception e)
            {
                EventLogger.Logger.logEvent(Logging.GetStackTrace(e, Class.SimpleName), null, null);
                viewModel.mCsvLineupsString = "";
                makeAlert();
            }
            // This runs after both the success and the failure paths, so a file is written even
            // when the request fails; in that case it has empty content.
            writeCSV(viewModel.mCsvLineupsString);
        }

        private void writeCSV(string? csv)
        {
            try
            {
                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

                // The name is built from the site name, the month and day, the sport name, and the
                // 12-hour time with an AM/PM marker. For example, site "S" and sport "B" at 3:07
                // PM on 5 March give "S_03_05_B_03_07PM.csv", so two exports in the same minute
                // share one name.
                string filename = DataManager.Manager.PreferredSite.Name + "_" + DateTime.Now.ToLocalTime().ToString("MM_dd") + "_" + DataManager.Manager.PreferredSport.Name + "_" + DateTime.Now.ToLocalTime().ToString("hh_mmtt") + ".csv";

                // ShareCsv reads this path, so it always points at the most recently written file.
                viewModel.mCurrentFilename = System.IO.Path.Combine(path, filename);
                System.IO.File.WriteAllText(viewModel.mCurrentFilename, csv);
            }
            catch (System.Exception e)
            {
                EventLogger.Logger.logEvent(Logging.GetStackTrace(e, Class.SimpleName), null, null);
                makeAlert("Cannot write csv file", "Please check back later");
            }

        }

        private void makeAlert()
        {
            string message = "Error creating csv.";
            // The dialog variable is assigned only after Show returns; the button callback
            // captures it and checks for null.
            AlertDialog? alertDialog = null;
            AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
            alert.SetTitle("Check Back Later");
            alert.SetMessage(message);
            alert.SetNeutralButton("Ok", (senderAlert, args) =>
            {
                alertDialog?.Dismiss();
            });
            alertDialog = alert.Show();
        }

        private void makeAlert(string title, string message)
        {
            AlertDialog? alertDialog = null;
            AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
            alert.SetTitle(title);
            alert.SetMessage(message);
            alert.SetNeutralButton("Ok", (senderAlert, args) =>
            {
                alertDialog?.Dismiss();
            });
            alertDialog = alert.Show();

        }

        private void StartWebViewActivity(string url)
        {
            // A view intent for the URL lets the system choose the app that opens the page.
            Intent browserIntent = new Intent(Intent.ActionView, Uri.Parse(url));
            StartActivity(browserIntent);
        }
    }
}
