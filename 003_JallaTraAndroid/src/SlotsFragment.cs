/*
 * Shows the current slate's lineup as a row of player headshots or position circles, with salary
 * figures, a cap warning and buttons to build, clear or export the lineup. State comes from the
 * shared LHQManager and DataManager singletons and from a view model scoped to the activity.
 * OnViewCreated finds the views, OnResume wires the click handlers, the slate header and the slot
 * row and starts observing the view model, and OnPause removes the handlers. Optimize and
 * Randomize post a request built by formatOptimal on a background task, then parse the reply into
 * the manager and refresh the view model on the UI thread. Each view model change returns through
 * OnChanged, which patches the slot row and recomputes the footer and salary views.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Request;
using Google.Android.Material.BottomSheet;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using JallaTra.Core.Models;
using Debug = System.Diagnostics.Debug;
using ImageUtils = SharedQB.ImageUtils;
using Resource = SharedQB.Resource;

namespace JallaTra.Android {
    public class SlotsFragment : AndroidX.Fragment.App.Fragment, IObserver {
        /// <summary>
        /// Built only in SetupBottomSheet, so it stays null when the multi builder hides the sheet;
        /// callers use ?. for that reason.
        /// </summary>
        private LHQSlotsRecyclerAdapter slotsAdapter;

        private RecyclerView slotRecyclerView;

        private global::Android.Widget.Button optimizeButton;

        private global::Android.Widget.Button randomizeButton;

        private global::Android.Widget.Button enterButton;

        private global::Android.Widget.TextView slate_text;

        private global::Android.Widget.TextView capExceededTv;

        private global::Android.Widget.TextView replaceTv;

        private global::Android.Widget.ImageView mSiteIcon;

        private global::Android.Widget.LinearLayout capExceededContainer;

        private global::Android.Widget.ImageButton clearButton;

        private global::Android.Widget.ProgressBar progressBar;

        private BottomSheetBehavior bottomSheetBehavior;

        private BottomSheetBehavior.BottomSheetCallback bottomSheetCallback;

        private AndroidX.ConstraintLayout.Widget.ConstraintLayout bottomSheet;

        private global::Android.Widget.TextView remainingSalaryValue;

        private global::Android.Widget.TextView averageSalaryValue;

        private global::Android.Widget.TextView averageSalaryLabel;

        private global::Android.Widget.ImageView arrow;

        private global::Android.Widget.LinearLayout slotHolder;

        private LHQExpertFiltersViewModel viewModel;

        private AndroidX.Navigation.NavController navController;

        /// <summary>
        /// The handlers are kept in fields so OnPause can remove the same delegate instances that
        /// OnResume attached, and resuming again does not stack duplicate handlers.
        /// </summary>
        private EventHandler optimizeClickHandler, randomizeClickHandler, clearClickHandler, enterClickHandler, arrowClickHandler;

        /// <summary>
        /// Maps property names to camelCase. It is used both to read the optimizer reply and to
        /// write the export lists.
        /// </summary>
        public static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings() {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            // Scoping the provider to the activity returns one view model instance shared by every
            // fragment of that activity, so slot and lineup data set elsewhere are visible here.
            viewModel = new ViewModelProvider(RequireActivity()).Get(Java.Lang.Class.FromType(typeof(LHQExpertFiltersViewModel))) as LHQExpertFiltersViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            return inflater.Inflate(Resource.Layout.fragment_slots, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);

            mSiteIcon = view.FindViewById<global::Android.Widget.ImageView>(Resource.Id.site_icon);

            optimizeButton = view.FindViewById<global::Android.Widget.Button>(Resource.Id.optimize_button);
            randomizeButton = view.FindViewById<global::Android.Widget.Button>(Resource.Id.randomize_button);
            enterButton = view.FindViewById<global::Android.Widget.Button>(Resource.Id.enter_contest_button);
            // The progress bar is looked up on the activity, not in this fragment's layout, so it
            // is shared with the rest of the screen.
            progressBar = Activity.FindViewById<global::Android.Widget.ProgressBar>(Resource.Id.progress_bar);
            clearButton = view.FindViewById<global::Android.Widget.ImageButton>(Resource.Id.x_button);
            slate_text = view.FindViewById<global::Android.Widget.TextView>(Resource.Id.slate_name_view);

            capExceededTv = view.FindViewById<global::Android.Widget.TextView>(Resource.Id.cap_exceeded_tv);
            replaceTv = view.FindViewById<global::Android.Widget.TextView>(Resource.Id.replace_tv);
            // The resource id is used exactly as the layout declares it.
            capExceededContainer = view.FindViewById<global::Android.Widget.LinearLayout>(Resource.Id.cap_exceeded_conatainer);
            slotRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.slot_recycler);

            bottomSheet = view.FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.bottom_sheet);
            remainingSalaryValue = view.FindViewById<global::Android.Widget.TextView>(Resource.Id.remaining_salary_value);
            averageSalaryLabel = view.FindViewById<global::Android.Widget.TextView>(Resource.Id.average_salary_label);
            averageSalaryValue = view.FindViewById<global::Android.Widget.TextView>(Resource.Id.average_salary_value);
            arrow = view.FindViewById<global::Android.Widget.ImageView>(Resource.Id.arrow);
            slotHolder = view.FindViewById<global::Android.Widget.LinearLayout>(Resource.Id.position_holder);
        }

        public override void OnResume() {
            base.OnResume();
            // Resolved on every resume from the activity's nav host, so navigation always uses the
            // host that is current.
            navController = Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment);
            // In multi builder mode the bottom sheet is hidden and never set up, which leaves
            // slotsAdapter null and the arrow handler unattached.
            if (LHQManager.isMultiBuilder) {
                if (bottomSheet != null) {
                    bottomSheet.Visibility = ViewStates.Gone;
                }
            }
            else {
                SetupBottomSheet();
            }
            // Null-conditional access means a missing manager or site yields an empty name in the
            // text.
            enterButton.Text = "Enter this lineup on " + DataManager.Manager?.PreferredSite?.Name;
            optimizeButton.Click += optimizeClickHandler = delegate (object a, EventArgs c) {
                // On the LHQSite.DK site a build needs at least 2 locked, liked or excluded
                // players combined; for example 1 locked plus 0 liked plus 1 excluded gives 2 and
                // passes.
                if (LHQManager.Manager.lockedPlayers.Count + LHQManager.Manager.likedPlayers.Count + LHQManager.Manager.excludedPlayers.Count < 2 &&
                    DataManager.Manager.PreferredSite.Id == LHQSite.DK) {
                    Toast.MakeText(Activity, "Can't build without at least 2 player pool modifications (lock or exclude).", ToastLength.Short)?.Show();
                }
                else {
                    // The spinner is shown before the background task starts so it is already
                    // visible while the request runs.
                    this.Activity.RunOnUiThread(() => { progressBar.SetVisibility(ViewStates.Visible); });
                    // Optimize runs off the UI thread because it ends in a network call; any UI
                    // update it makes goes back through RunOnUiThread.
                    Task.Run(Optimize);
                }
            };
            randomizeButton.Click += randomizeClickHandler = delegate (object a, EventArgs c) {
                // The lists are read with ?., so if any of them is null the lifted sum is null,
                // the comparison is false and the LHQSite.DK check is not applied.
                if ((LHQManager.Manager.lockedPlayers?.Count + LHQManager.Manager.likedPlayers?.Count +
                     LHQManager.Manager.excludedPlayers?.Count) < 2) {
                    if (DataManager.Manager.PreferredSite?.Id == LHQSite.DK) {
                        Toast.MakeText(Activity, "Can't build without at least 2 player pool modifications (lock or exclude).",
                            ToastLength.Short)?.Show();
                        return;
                    }
                }
                this.Activity.RunOnUiThread(() => { progressBar?.SetVisibility(ViewStates.Visible); });
                Task.Run(Randomize);
            };
            if (clearButton != null) {
                clearButton.Click += clearClickHandler = delegate (object a, EventArgs c) {
                    // Collects the projections of slots that already hold a player; it decides
                    // whether there is anything to clear.
                    var unlocked = LHQManager.Manager?.current_slots.Where(slot => slot.proj != null)
                        .Select(slot => slot.proj).ToList();
                    // A toast is shown, and no dialog, only when no player is locked or liked and
                    // no slot is filled.
                    if (LHQManager.Manager?.lockedPlayers?.Count == 0 && LHQManager.Manager?.likedPlayers?.Count == 0) {
                        if (unlocked.Count == 0) {
                            Toast.MakeText(Activity, "No Locked Players", ToastLength.Short)?.Show();
                            return;
                        }
                    }

                    global::Android.App.AlertDialog alert = null;
                    // The alert variable is declared first so the negative button's lambda can
                    // refer to it and dismiss the dialog.
                    alert = new global::Android.App.AlertDialog.Builder(this.Activity).SetTitle("Clear Lineup?")
                        .SetPositiveButton("Clear",
                            (senderAlert, args) => {
                                // After the manager clears the lineup, the view model reloads
                                // slots and included players; that triggers the observer and so
                                // OnChanged.
                                LHQManager.Manager.clearLineup();
                                viewModel?.SetSlots();
                                viewModel?.SetIncludedPlayers();
                            })
                        .SetNegativeButton("Cancel", (senderAlert, args) => { alert?.Dismiss(); }).Show();
                };
            }

            if (enterButton != null) {
                enterButton.Click += enterClickHandler = delegate (object a, EventArgs c) {
                    // Saved lineups are requested before either navigation branch runs.
                    viewModel?.RetrieveSavedLineups();
                    // For LHQSite.FD the contest screen is opened directly and the export JSON is
                    // not passed.
                    if (DataManager.Manager?.PreferredSite?.Id == LHQSite.FD) {
                        navController?.Navigate(Resource.Id.lhqContestFragment);
                        return;
                    }

                    Bundle bundle = new Bundle();
                    // lineupJson and positionJson are filled by setupDKExport after a build on the
                    // LHQSite.DK site; if no such build ran, whatever the view model already holds
                    // is passed.
                    bundle.PutString("LINEUPS_KEY", viewModel.lineupJson);
                    bundle.PutString("POSITIONS_KEY", viewModel.positionJson);
                    navController?.Navigate(Resource.Id.lhqExportFragment, bundle);
                };
            }


            // Each case writes a header of the form "SITE / sport hashtag / SLATE NAME" in upper
            // case and sets the matching icon; a site id with no case leaves both unchanged.
            switch (DataManager.Manager?.PreferredSite?.Id) {
                case LHQSite.FD:
                    slate_text.Text = $"FANDUEL / {DataManager.Manager?.PreferredSport?.Hashtag} / " +
                                      (LHQManager.Manager?.currentSlate?.name?.ToUpper());
                    mSiteIcon.SetImageResource(Resource.Drawable.fd);

                    break;
                case LHQSite.DK:
                    slate_text.Text = $"DRAFTKINGS / {DataManager.Manager?.PreferredSport?.Hashtag} / " +
                                      (LHQManager.Manager?.currentSlate?.name?.ToUpper());
                    mSiteIcon.SetImageResource(Resource.Drawable.dk);
                    break;
                case LHQSite.FANTASYDRAFT:
                    slate_text.Text = $"FANTASYDRAFT / {DataManager.Manager?.PreferredSport?.Hashtag} / " +
                                      (LHQManager.Manager?.currentSlate?.name?.ToUpper());
                    mSiteIcon.SetImageResource(Resource.Drawable.fdft);
                    break;
                case 50:
                    slate_text.Text = $"YAHOO / {DataManager.Manager?.PreferredSport?.Hashtag} / " +
                                      (LHQManager.Manager?.currentSlate?.name?.ToUpper());
                    mSiteIcon.SetImageResource(Resource.Drawable.yahoo_white);
                    break;
                case 71:
                    slate_text.Text = $"SUPERDRAFT / {DataManager.Manager?.PreferredSport?.Hashtag} / " +
                                      (LHQManager.Manager?.currentSlate?.name?.ToUpper());
                    mSiteIcon.SetImageResource(Resource.Drawable.superdraft);
                    break;
            }


            // Slots are loaded before the footer, salary and slot row are drawn, because those
            // read the slot lists.
            viewModel?.SetSlots();
            UpdateFooterView();
            UpdateAverageSalary();
            UpdateRemainingSalary();
            // The fragment is both the lifecycle owner and the observer, so updates stop
            // delivering when its lifecycle is no longer active.
            viewModel?.observableSlots?.Observe(this, this);
            // Builds the slot row from scratch; later changes go through UpdateSlot, which relies
            // on the child order made here.
            SetupSlots();
        }

        public override void OnPause() {
            base.OnPause();
            // Removes the handlers added in OnResume so the next resume does not attach a second
            // copy.
            optimizeButton.Click -= optimizeClickHandler;
            randomizeButton.Click -= randomizeClickHandler;
            if (clearButton != null) {
                clearButton.Click -= clearClickHandler;
            }
            if (enterButton != null) {
                enterButton.Click -= enterClickHandler;
            }
            arrow.Click -= arrowClickHandler;
        }

        /// <summary>
        /// Attaches the slot list adapter, sets up the bottom sheet to start collapsed with an up
        /// arrow, and makes the arrow toggle the sheet.
        /// </summary>
        private void SetupBottomSheet() {
            bottomSheet.Visibility = ViewStates.Visible;
            slotsAdapter = new LHQSlotsRecyclerAdapter(Activity);
            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(this.Context);

            slotRecyclerView.SetLayoutManager(layoutManager);
            slotRecyclerView.SetAdapter(slotsAdapter);

            bottomSheetBehavior = BottomSheetBehavior.From(bottomSheet);
            // The callback only swaps the arrow image when the sheet changes state; the starting
            // image is loaded below for that reason.
            var sheetCallback = new SlateSheetCallBack();

            bottomSheetBehavior.SetBottomSheetCallback(sheetCallback);
            bottomSheetBehavior.State = BottomSheetBehavior.StateCollapsed;
            Glide.With(arrow.Context)
                .Load(Resource.Drawable.footer_arw_up)
                .CircleCrop()
                .Into(arrow);

            arrow.Click += arrowClickHandler = delegate (object sender, EventArgs args) {
                // Only the expanded and collapsed states toggle; a tap while the sheet is
                // dragging, settling or in any other state does nothing.
                switch (bottomSheetBehavior.State) {
                    case BottomSheetBehavior.StateExpanded:
                        bottomSheetBehavior.State = BottomSheetBehavior.StateCollapsed;

                        break;
                    case BottomSheetBehavior.StateCollapsed:
                        bottomSheetBehavior.State = BottomSheetBehavior.StateExpanded;
                        break;
                }
            };
        }

        /// <summary>
        /// Picks which footer buttons show from the manager's slot and lock counts and its salary
        /// balance; the salary check runs second and overrides the first choice.
        /// </summary>
        public void UpdateFooterView() {
            // When every slot is locked there is nothing left to build, so only the enter button
            // shows.
            if (LHQManager.Manager.current_slots.Count == LHQManager.Manager.lockedPlayers.Count) {
                optimizeButton.Visibility = ViewStates.Gone;
                randomizeButton.Visibility = ViewStates.Gone;
                enterButton.Visibility = ViewStates.Visible;
            }
            else {
                optimizeButton.Visibility = ViewStates.Visible;
                randomizeButton.Visibility = ViewStates.Visible;
                enterButton.Visibility = ViewStates.Gone;
            }

            // A negative balance hides all three buttons and shows the cap message; for example a
            // salaryRemaining of -350 gives "Cap Exceeded by $350".
            if (LHQManager.Manager.salaryRemaining < 0) {
                optimizeButton.Visibility = ViewStates.Gone;
                randomizeButton.Visibility = ViewStates.Gone;
                enterButton.Visibility = ViewStates.Gone;
                replaceTv.Visibility = ViewStates.Visible;
                capExceededTv.Visibility = ViewStates.Visible;
                capExceededTv.Text = "Cap Exceeded by $" + Math.Abs(LHQManager.Manager.salaryRemaining);
                capExceededContainer.Visibility = ViewStates.Visible;
            }
            else {
                replaceTv.Visibility = ViewStates.Gone;
                capExceededTv.Visibility = ViewStates.Gone;
                capExceededContainer.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Hides the average salary when every slot in the view model is locked; the text is
        /// updated either way.
        /// </summary>
        public void UpdateAverageSalary() {
            if (viewModel.lockedPlayers.Count == viewModel.slots.Count) {
                averageSalaryLabel.Visibility = ViewStates.Gone;
                averageSalaryValue.Visibility = ViewStates.Gone;
            }
            else {
                averageSalaryLabel.Visibility = ViewStates.Visible;
                averageSalaryValue.Visibility = ViewStates.Visible;
            }

            averageSalaryValue.Text = LHQManager.Manager.avgRemaining.ToString();
        }

        public void UpdateRemainingSalary() {
            remainingSalaryValue.Text = LHQManager.Manager.salaryRemaining.ToString();
        }

        /// <summary>
        /// Clears the row, then adds one 45 dp view per slot: a round headshot for a filled slot,
        /// or a circle with the position name for an empty one.
        /// </summary>
        private void SetupSlots() {
            slotHolder.RemoveAllViews();
            // The size depends on screen density; for example a density of 2.0 gives 45 × 2.0 = 90
            // pixels.
            int px = (int)ConvertDpToPx(this.Context, 45);

            // The count comes from the manager while the items come from viewModel.slots, so both
            // lists must have the same length for indexes to line up.
            for (int i = 0; i < LHQManager.Manager.current_slots.Count; i++) {
                LHQSlots slot = viewModel.slots[i];
                // Every view after the first gets a negative start margin of 20 raw pixels, so the
                // circles overlap; the first starts flush.
                int marginStart = -20;
                if (i == 0) {
                    marginStart = 0;
                }
                if (slot.proj != null) {
                    string xmlId = slot.proj.player.xml_id;

                    LinearLayout.LayoutParams layout = new LinearLayout.LayoutParams(px, px) {
                        MarginStart = marginStart,
                        Gravity = GravityFlags.CenterHorizontal | GravityFlags.CenterVertical
                    };

                    ImageView playerImage = new ImageView(Activity) {
                        LayoutParameters = layout
                    };
                    playerImage.SetAdjustViewBounds(true);
                    playerImage.SetScaleType(ImageView.ScaleType.FitXy);

                    // Glide loads the headshot URL built from the player's xml_id and the
                    // lower-cased sport hashtag, showing the circular placeholder until it arrives
                    // and cropping the result to a circle.
                    Glide.With(playerImage.Context)
                        .Load(
                            ImageUtils.createHeadshotUrlString(
                                xmlId,
                                DataManager.Manager.PreferredSport.Hashtag.ToLower()
                            )
                        )
                        .Placeholder(Resource.Drawable.player_portrait_circle)
                        .CircleCrop()
                        .Into(playerImage);
                    slotHolder.AddView(playerImage);
                }
                else {
                    LinearLayout.LayoutParams layout = new LinearLayout.LayoutParams(px, px) {
                        MarginStart = marginStart
                    };

                    TextView playerText = new TextView(Activity) {
                        LayoutParameters = layout,
                        Gravity = GravityFlags.CenterHorizontal | GravityFlags.CenterVertical
                    };

                    playerText.SetBackgroundResource(Resource.Drawable.circle);
                    // Names longer than 4 characters are cut to their first 2; for example a
                    // 5-character name shows only its first two letters. Both branches use a 12
                    // dip text size.
                    if (slot.posName.Length > 4) {
                        playerText.Text = slot.posName.Substring(0, 2);
                        playerText.SetTextSize(ComplexUnitType.Dip, 12);
                    }
                    else {
                        playerText.Text = slot.posName;
                        playerText.SetTextSize(ComplexUnitType.Dip, 12);
                    }
                    slotHolder.AddView(playerText);
                }
            }
        }

        /// <summary>
        /// Patches the row made by SetupSlots in place: child i is replaced only when its view type
        /// no longer matches slot i, so unchanged slots keep their views and loaded images.
        /// </summary>
        private void UpdateSlot() {
            int px = (int)ConvertDpToPx(this.Context, 45);

            for (int i = 0; i < viewModel.slots.Count; i++) {
                LHQSlots slot = viewModel.slots[i];
                // Assumes the children are still in slot order from SetupSlots; if no child exists
                // at i, GetChildAt returns null and neither branch runs.
                var playerView = slotHolder.GetChildAt(i);
                int marginStart = -20;
                if (i == 0) {
                    marginStart = 0;
                }
                // A filled slot still shown as a text circle is swapped for a headshot at the same
                // index.
                if (slot.proj != null && playerView is TextView) {
                    slotHolder.RemoveViewAt(i);
                    string xmlId = slot.proj.player.xml_id;

                    LinearLayout.LayoutParams layout = new LinearLayout.LayoutParams(px, px) {
                        MarginStart = marginStart,
                        Gravity = GravityFlags.CenterHorizontal | GravityFlags.CenterVertical
                    };

                    ImageView playerImage = new ImageView(Activity) {
                        LayoutParameters = layout
                    };
                    playerImage.SetAdjustViewBounds(true);
                    playerImage.SetScaleType(ImageView.ScaleType.FitXy);

                    Glide.With(playerImage.Context)
                        .Load(
                            ImageUtils.createHeadshotUrlString(
                                xmlId,
                                DataManager.Manager.PreferredSport.Hashtag.ToLower()
                            )
                        )
                        .Placeholder(Resource.Drawable.player_portrait_circle)
                        .CircleCrop()
                        .Into(playerImage);
                    slotHolder.AddView(playerImage, i);
                }
                else if (slot.proj == null && playerView is ImageView) {
                    slotHolder.RemoveViewAt(i);
                    LinearLayout.LayoutParams layout = new LinearLayout.LayoutParams(px, px) {
                        MarginStart = marginStart
                    };

                    TextView playerText = new TextView(Activity) {
                        LayoutParameters = layout,
                        Gravity = GravityFlags.CenterHorizontal | GravityFlags.CenterVertical
                    };
                    playerText.SetBackgroundResource(Resource.Drawable.circle);
                    if (slot.posName.Length > 4) {
                        playerText.Text = slot.posName.Substring(0, 2);
                        playerText.SetTextSize(ComplexUnitType.Dip, 12);
                    }
                    else {
                        playerText.Text = slot.posName;
                        playerText.SetTextSize(ComplexUnitType.Dip, 12);
                    }
                    slotHolder.AddView(playerText, i);
                }
            }
        }

        /// <summary>
        /// Multiplies dp by the display density with no rounding; callers cast the result to int,
        /// which drops the fraction.
        /// </summary>
        public static float ConvertDpToPx(Context context, float dp) {
            if (context.Resources?.DisplayMetrics != null) {
                return dp * context.Resources.DisplayMetrics.Density; // return float no rounding need for size width/height
            }

            // With no display metrics the size becomes 0, so the views built from it have zero
            // size.
            return 0;
        }

        /// <summary>
        /// Builds the request for the preferred sport and site and sends it; runs on a background
        /// task started from the optimize button.
        /// </summary>
        private void Optimize() {
            string json = LHQManager.Manager.formatOptimal(
                (Sport)DataManager.Manager.PreferredSport,
                (Site)DataManager.Manager.PreferredSite,
                0,
                1,
                false
            );
            GetOptimalLineup(json);
        }

        /// <summary>
        /// Identical to Optimize except that it passes 100 instead of 0 as the third argument to
        /// formatOptimal.
        /// </summary>
        private void Randomize() {
            string json = LHQManager.Manager.formatOptimal(
                (Sport)DataManager.Manager.PreferredSport,
                (Site)DataManager.Manager.PreferredSite,
                100,
                1,
                false
            );
            GetOptimalLineup(json);
        }

        /// <summary>
        /// Posts the request JSON to the optimizer URL and applies the reply. Callers run it from
        /// Task.Run, so each UI change is sent back through RunOnUiThread. An empty reply, a reply
        /// that parseLineup rejects, or any exception ends with a toast and a hidden spinner.
        /// </summary>
        public async void GetOptimalLineup(string json) {
            string url = DataManager.Manager.optimalUrl;

            // A new client is made for each call and disposed when the request ends.
            using (var httpClient = new System.Net.Http.HttpClient()) {
                var content = new System.Net.Http.StringContent(json, Encoding.UTF8, "application/json");

                try {

                    var response = await httpClient.PostAsync(url, content);

                    string loadedMessage = await response.Content.ReadAsStringAsync();

                    if (loadedMessage.Equals("")) {
                        this.Activity.RunOnUiThread(() => {
                            Toast.MakeText(this.Activity, "Can't optimize Right Now", ToastLength.Long)?.Show();
                            progressBar.Visibility = ViewStates.Gone;
                        });
                        return;
                    }
                    // parseLineup loads the reply into the manager; a false result means no lineup
                    // could be built and nothing else is applied.
                    if (!LHQManager.Manager.parseLineup(loadedMessage)) {
                        this.Activity.RunOnUiThread(() => {
                            this.Activity.RunOnUiThread(() => { progressBar.SetVisibility(ViewStates.Gone); });
                            Toast.MakeText(this.Activity,
                                "Unable to make a lineup with these settings. Please change your settings and try again.",
                                ToastLength.Long).Show();
                        });
                        return;
                    }

                    // Only for the LHQSite.DK site the same reply is also read as an LBResult and
                    // turned into the export lists the enter button passes on.
                    if (DataManager.Manager.PreferredSite.Id == LHQSite.DK) {
                        var lbResult = JsonConvert.DeserializeObject<LBResult>(loadedMessage, DefaultSerializerSettings);
                        setupDKExport(lbResult);
                    }

                    // Refreshing the view model fires the observer, which redraws slots and
                    // salaries through OnChanged.
                    this.Activity.RunOnUiThread(() => {
                        progressBar.SetVisibility(ViewStates.Gone);
                        viewModel.SetSlots();
                        viewModel.SetIncludedPlayers();
                    });
                }
                catch (Exception e) {
                    // The exception message is logged under the class's simple name before the
                    // user sees the generic toast.
                    Log.Debug(this.Class.SimpleName, e.Message);
                    this.Activity.RunOnUiThread(() => {
                        Toast.MakeText(this.Activity, "Can't optimize Right Now", ToastLength.Long)
                            ?.Show();
                        progressBar.Visibility = ViewStates.Gone;
                    });
                }
            }
        }

        /// <summary>
        /// Turns each returned lineup into two parallel lists, projections and position names, by
        /// matching every position against the manager's optimalList, and stores both as JSON on
        /// the view model for the export screen.
        /// </summary>
        private void setupDKExport(ILBResult result) {
            List<List<IProjection>> lineupList = new List<List<IProjection>>();
            List<List<string>> positionList = new List<List<string>>();

            foreach (var lb in result.lineups) {
                List<IProjection> projs = new List<IProjection>();
                List<string> pos = new List<string>();
                foreach (var position in lb.positions) {
                    List<IProjection> filteredList;
                    // Without a multiplier, a projection matches when its position text equals the
                    // position's player value.
                    if (!LHQManager.Manager.hasMultiplier) {
                        filteredList = LHQManager.Manager.optimalList.Where(proj => proj.player.position.ToString().Equals(position.player)).ToList();
                    }
                    else {
                        filteredList = LHQManager.Manager.optimalList.Where(proj => proj.player.position.ToString().Equals(position.player)).ToList();
                        // With a multiplier, showdown projections also match when showdownid
                        // joined to the lower-cased showdownType equals that value; these are
                        // added after the position matches.
                        filteredList.AddRange(LHQManager.Manager.optimalList.Where(proj2 => proj2.isShowdown && position.player.Equals(proj2.showdownid + proj2.showdownType.ToLower())).ToList());
                    }

                    // Only the first match is taken; a position with no match is skipped in both
                    // lists, so they stay aligned by index but that lineup ends up shorter.
                    if (filteredList.Count > 0) {
                        var proj = filteredList[0];
                        pos.Add(position.posName);
                        projs.Add(proj);
                    }
                }

                lineupList.Add(projs);
                positionList.Add(pos);
            }

            viewModel.lineupJson = JsonConvert.SerializeObject(lineupList, DefaultSerializerSettings);
            viewModel.positionJson = JsonConvert.SerializeObject(positionList, DefaultSerializerSettings);
        }


        /// <summary>
        /// Observer callback for observableSlots: refreshes the sheet adapter when there is one,
        /// patches the slot row and recomputes the footer and salary views.
        /// </summary>
        public void OnChanged(Java.Lang.Object p0) {
            slotsAdapter?.NotifyDataSetChanged();
            UpdateSlot();
            UpdateFooterView();
            UpdateAverageSalary();
            UpdateRemainingSalary();
        }


        /// <summary>
        /// Swaps the bottom sheet arrow between down when expanded and up when collapsed; other
        /// states leave it unchanged.
        /// </summary>
        private class SlateSheetCallBack : BottomSheetBehavior.BottomSheetCallback {
            public override void OnSlide(View bottomSheet, float slideOffset) {
            }

            public override void OnStateChanged(View view, int state) {
                // The arrow is looked up inside the sheet view passed in, and a missing arrow is
                // skipped.
                ImageView arrow = view.FindViewById<ImageView>(Resource.Id.arrow);
                switch (state) {
                    case BottomSheetBehavior.StateExpanded:
                        if (arrow != null) {
                            Glide.With(arrow.Context)
                                .Load(Resource.Drawable.footer_arw_down)
                                .CircleCrop()
                                .Into(arrow);
                        }

                        break;
                    case BottomSheetBehavior.StateCollapsed:
                        if (arrow != null) {
                            Glide.With(arrow.Context)
                                .Load(Resource.Drawable.footer_arw_up)
                                .CircleCrop()
                                .Into(arrow);
                        }

                        break;
                }
            }
        }
    }
}
