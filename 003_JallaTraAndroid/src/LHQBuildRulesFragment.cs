using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Content.Res;
using AndroidX.Fragment.App;
using AndroidX.ConstraintLayout.Widget;
using JallaTra.Core.Models;
using AndroidX.Navigation.Fragment;
using AndroidX.Navigation;
using AndroidX.Lifecycle;
using System.Linq;
using SharedQB;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JallaTra.Android
{
	public class LHQBuildRulesFragment : AndroidX.Fragment.App.Fragment
	{

        SettingsManager mSettingsManager = new SettingsManager();
        public static readonly string PLAYER_POOL_SETTING_KEY = $"{nameof(PLAYER_POOL_SETTING_KEY)}";

        ConstraintLayout mParentLayout;
        Button mBuildLineupsBtn, mExcludeAllExceptFilters, mExcludeAll, mIncludeAll;
        Button mThreeLineups, mTenLineups, mTwentyLineups;
        Button mTwentyFiveExposure, mFiftyExposure, mSeventyFiveExposure;
        Button mOptimalRange, mMixedRange, mBalancedRange, mRandomRange;
        Button mOneUnique, mTwoUnique, mThreeUnique, mFourUnique;
        Button mQuickStack5x3, mQuickStack5x2, mQuickStack5x, mQuickStack4x4, mQuickStack4x3, mQuickStack4x2, mQuickStack4x, mQuickStack3x3;
        Button mJallatraSource, mTheBatSource, mNumberBallSource, mTheBlitzSource, mNFLJallatraSource;

        EditText mOtherLineups, mCustomExposure, mQuickStack5x3_et, mQuickStack5x2_et, mQuickStack5x_et, mQuickStack4x4_et, mQuickStack4x3_et, mQuickStack4x2_et, mQuickStack4x_et, mQuickStack3x3_et;
        TextView mHitterStacks, mPrimaryStacks;
        Button mPrimaryStacksButton, mSecondStacksButton, mThirdStackButton;
        TextView mPrimaryStack1, mSecondStack, mThirdStack;
        TextView mExposureLabel, mProjectionSourceLabel;

        EditText mMaxPlayersPerTeam_et;

        List<Button> mTeamButtons = new List<Button>();
        Button mNoOffVsDefBtn;
        Button mExcludeLowBtn;
        Button mGroupPlayersWithCaptains;
        Button mNoTeamWithCaptainBtn;

        TextView mTeamFilterLabel;
        GridLayout mTeamsGrid;

        List<EditText> mQuickstacksEditTexts = new List<EditText>();
        List<Button> mProjectionRangeBtns = new List<Button>();
        List<Button> mNumberOfLineupsBtns = new List<Button>();
        List<Button> mPlayerPoolRuleBtns = new List<Button>();
        List<Button> mExposureButtons = new List<Button>();
        List<Button> mVariabilityButtons = new List<Button>();
        List<Button> mQuickstackButtons = new List<Button>();
        List<Button> mMLBProjectionSourceButtons = new List<Button>();
        List<Button> mNFLProjectionSourceButtons = new List<Button>();

        List<ConstraintLayout> mPrimaryStackParentList = new List<ConstraintLayout>();
        List<ConstraintLayout> mSecondStackParentList = new List<ConstraintLayout>();
        List<ConstraintLayout> mThirdStackParentList = new List<ConstraintLayout>();

        LinearLayout mPrimaryStacksHolder, mSecondaryStacksHolder, mTertiaryStacksHolder;

        QuickStack stack5_3 = new QuickStack();
        QuickStack stack5_2 = new QuickStack();
        QuickStack stack5_X = new QuickStack();
        QuickStack stack4_4 = new QuickStack();
        QuickStack stack4_3 = new QuickStack();
        QuickStack stack4_2 = new QuickStack();
        QuickStack stack4_X = new QuickStack();
        QuickStack stack3_3 = new QuickStack();

        LHQExpertFiltersViewModel viewModel;
        NavController navController;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            viewModel = new ViewModelProvider(RequireActivity()).Get(Java.Lang.Class.FromType(typeof(LHQExpertFiltersViewModel))) as LHQExpertFiltersViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LHQBuildRulesFragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            navController = Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment);
            mTeamsGrid = view.FindViewById<GridLayout>(Resource.Id.teams_grid);
            mTeamFilterLabel = view.FindViewById<TextView>(Resource.Id.team_filter_label);
            mNoOffVsDefBtn = view.FindViewById<Button>(Resource.Id.no_player_against_opponents_btn);
            mGroupPlayersWithCaptains = view.FindViewById<Button>(Resource.Id.teammates_with_captain_btn);
            mNoTeamWithCaptainBtn = view.FindViewById<Button>(Resource.Id.noTeamWithCaptainBtn);
            mExcludeLowBtn = view.FindViewById<Button>(Resource.Id.exclude_all_proj_less_than_five);
            mMaxPlayersPerTeam_et = view.FindViewById<EditText>(Resource.Id.max_players_per_team_et);
            SetupMaxPlayersPerTeam();
            mPrimaryStacksHolder = view.FindViewById<LinearLayout>(Resource.Id.view);
            mSecondaryStacksHolder = view.FindViewById<LinearLayout>(Resource.Id.secondary_stack_view);
            mTertiaryStacksHolder = view.FindViewById<LinearLayout>(Resource.Id.third_stack_view);
            setupQuickStacks();
            mBuildLineupsBtn = view.FindViewById<Button>(Resource.Id.build_lineups);
            mBuildLineupsBtn.Text = "BUILD " + LHQManager.Manager.num_lineups.ToString() + " LINEUPS";
            mProjectionSourceLabel = view.FindViewById<TextView>(Resource.Id.projection_source);
            mParentLayout = view.FindViewById<ConstraintLayout>(Resource.Id.build_rules_parent);
            mExposureLabel = view.FindViewById<TextView>(Resource.Id.max_exposure_label);
            mSecondStack = view.FindViewById<TextView>(Resource.Id.secondary_stacks);
            mSecondStacksButton = view.FindViewById<Button>(Resource.Id.secondary_stacks_buttons);
            mThirdStack = view.FindViewById<TextView>(Resource.Id.third_stacks);
            mThirdStackButton = view.FindViewById<Button>(Resource.Id.third_stacks_buttons);
            mExcludeAllExceptFilters = view.FindViewById<Button>(Resource.Id.only_filters_btn);
            mExcludeAll = view.FindViewById<Button>(Resource.Id.exclude_all_btn);
            mIncludeAll = view.FindViewById<Button>(Resource.Id.include_all_btn);
            mPlayerPoolRuleBtns.Add(mExcludeAllExceptFilters);
            mPlayerPoolRuleBtns.Add(mExcludeAll);
            mPlayerPoolRuleBtns.Add(mIncludeAll);
            setPlayerPoolButtons();

            mThreeLineups = view.FindViewById<Button>(Resource.Id.three_btn);
            mTenLineups = view.FindViewById<Button>(Resource.Id.ten_btn);
            mTwentyLineups = view.FindViewById<Button>(Resource.Id.twenty_btn);
            mOtherLineups = view.FindViewById<EditText>(Resource.Id.lineups_number_et);
            mOtherLineups.Text = LHQManager.Manager.num_lineups.ToString();
            mNumberOfLineupsBtns.Add(mThreeLineups);
            mNumberOfLineupsBtns.Add(mTenLineups);
            mNumberOfLineupsBtns.Add(mTwentyLineups);
            setLineupButtons();
            setLineups();

            mTwentyFiveExposure = view.FindViewById<Button>(Resource.Id.twenty_five_pct_exposure);
            mFiftyExposure = view.FindViewById<Button>(Resource.Id.fifty_pct_exposure);
            mSeventyFiveExposure = view.FindViewById<Button>(Resource.Id.seventy_five_pct_exposure);
            mCustomExposure = view.FindViewById<EditText>(Resource.Id.custom_player_exposure_et);
            mExposureButtons.Add(mTwentyFiveExposure);
            mExposureButtons.Add(mFiftyExposure);
            mExposureButtons.Add(mSeventyFiveExposure);
            setupExposure();

            mOptimalRange = view.FindViewById<Button>(Resource.Id.optimal_range);
            mBalancedRange = view.FindViewById<Button>(Resource.Id.balanced_range);
            mMixedRange = view.FindViewById<Button>(Resource.Id.mixed_range);
            mRandomRange = view.FindViewById<Button>(Resource.Id.random_range);
            mProjectionRangeBtns.Add(mOptimalRange);
            mProjectionRangeBtns.Add(mBalancedRange);
            mProjectionRangeBtns.Add(mMixedRange);
            mProjectionRangeBtns.Add(mRandomRange);
            switch (LHQManager.Manager.randomness)
            {
                case 0:
                    setButtonStyle(mOptimalRange.Id, mProjectionRangeBtns);
                    break;

                case 25:
                    setButtonStyle(mMixedRange.Id, mProjectionRangeBtns);
                    break;

                case 50:
                    setButtonStyle(mBalancedRange.Id, mProjectionRangeBtns);
                    break;

                case 100:
                    setButtonStyle(mRandomRange.Id, mProjectionRangeBtns);
                    break;
                default:
                    setButtonStyle(mOptimalRange.Id, mProjectionRangeBtns);
                    break;
            }
            setRangeButtons();

            mOneUnique = view.FindViewById<Button>(Resource.Id.one_unique);
            mTwoUnique = view.FindViewById<Button>(Resource.Id.two_unique);
            mThreeUnique = view.FindViewById<Button>(Resource.Id.three_unique);
            mFourUnique = view.FindViewById<Button>(Resource.Id.four_unique);
            mVariabilityButtons.Add(mOneUnique);
            mVariabilityButtons.Add(mTwoUnique);
            mVariabilityButtons.Add(mThreeUnique);
            mVariabilityButtons.Add(mFourUnique);
            switch (LHQManager.Manager.variability)
            {
                case 0:
                    setButtonStyle(-1, mVariabilityButtons);
                    break;
                case 1:
                    setButtonStyle(mOneUnique.Id, mVariabilityButtons);
                    break;
                case 2:
                    setButtonStyle(mTwoUnique.Id, mVariabilityButtons);
                    break;

                case 3:
                    setButtonStyle(mThreeUnique.Id, mVariabilityButtons);
                    break;

                case 4:
                    setButtonStyle(mFourUnique.Id, mVariabilityButtons);
                    break;
                default:
                    setButtonStyle(-1, mVariabilityButtons);
                    break;
            }
            setupUniquePlayerButtons();

            mQuickStack5x3 = view.FindViewById<Button>(Resource.Id.five_three_btn);
            mQuickStack5x2 = view.FindViewById<Button>(Resource.Id.five_two_btn);
            mQuickStack5x = view.FindViewById<Button>(Resource.Id.five_x_btn);
            mQuickStack4x4 = view.FindViewById<Button>(Resource.Id.four_four_btn);
            mQuickStack4x3 = view.FindViewById<Button>(Resource.Id.four_three_btn);
            mQuickStack4x2 = view.FindViewById<Button>(Resource.Id.four_two_btn);
            mQuickStack4x = view.FindViewById<Button>(Resource.Id.four_x_btn);
            mQuickStack3x3 = view.FindViewById<Button>(Resource.Id.three_three_btn);

            mQuickstackButtons.Add(mQuickStack4x4);
            mQuickstackButtons.Add(mQuickStack4x3);
            mQuickstackButtons.Add(mQuickStack4x2);
            mQuickstackButtons.Add(mQuickStack4x);
            mQuickstackButtons.Add(mQuickStack3x3);
            mQuickStack5x3_et = view.FindViewById<EditText>(Resource.Id.five_three_et);
            mQuickStack5x2_et = view.FindViewById<EditText>(Resource.Id.five_two_et);
            mQuickStack5x_et = view.FindViewById<EditText>(Resource.Id.five_x_et);
            mQuickStack4x4_et = view.FindViewById<EditText>(Resource.Id.four_four_et);
            mQuickStack4x3_et = view.FindViewById<EditText>(Resource.Id.four_three_et);
            mQuickStack4x2_et = view.FindViewById<EditText>(Resource.Id.four_two_et);
            mQuickStack4x_et = view.FindViewById<EditText>(Resource.Id.four_x_et);
            mQuickStack3x3_et = view.FindViewById<EditText>(Resource.Id.three_three_et);
            mHitterStacks = view.FindViewById<TextView>(Resource.Id.hitter_quickstack_label);

            mPrimaryStacks = view.FindViewById<TextView>(Resource.Id.primary_stacks);
            mPrimaryStacksButton = view.FindViewById<Button>(Resource.Id.primary_stacks_buttons);

            switch (DataManager.Manager.PreferredSport.Id)
            {
                case 1: //NFL
                case 22:
                    setNFLQuickStackUI(view);
                    break;
                case Sport.MLB:
                    SetupQuickStackButtons();
                    setupMLBQuickstackVisibilities();
                    break;
                case 111://League of Legends
                    SetupQuickStackButtons();
                    setupLOLQuickstackVisibilities();
                    break;
                case 117:
                    SetupQuickStackButtons();
                    setupMLBQuickstackVisibilities();
                    break;
            }
            mJallatraSource = view.FindViewById<Button>(Resource.Id.jallatra_source);
            mTheBatSource = view.FindViewById<Button>(Resource.Id.the_bat_source);
            mNumberBallSource = view.FindViewById<Button>(Resource.Id.numberball_source);
            mTheBlitzSource = view.FindViewById<Button>(Resource.Id.the_blitz_source);
            mNFLJallatraSource = view.FindViewById<Button>(Resource.Id.nfl_jallatra_source);

            mMLBProjectionSourceButtons.Add(mJallatraSource);
            mMLBProjectionSourceButtons.Add(mTheBatSource);
            mNFLProjectionSourceButtons.Add(mNFLJallatraSource);
            mNFLProjectionSourceButtons.Add(mTheBlitzSource);
            SetupExcludeLowProjectionsButton();
            SetupTeammateCaptainGroupingButton();
            SetupNoTeamWithCaptainButton();
            SetupBuildLineupsButton();
            SetupNoOffenceVsDefenceButton();
            SetProjectionSource();
        }

        private void SetupMaxPlayersPerTeam()
        {

            if (mMaxPlayersPerTeam_et.Text.Equals(""))
            {
                mMaxPlayersPerTeam_et.Text = LHQManager.Manager.players_per_team.ToString();
            }

            mMaxPlayersPerTeam_et.FocusChange += (sender, args) =>
            {
                if (args.HasFocus)
                {
                    return;
                }

                if (mMaxPlayersPerTeam_et.Text.Equals(""))
                {
                    return;
                }
                if (int.Parse(mMaxPlayersPerTeam_et.Text) > 8)
                {
                    mMaxPlayersPerTeam_et.Text = "8";
                }
                LHQManager.Manager.players_per_team = int.Parse(mMaxPlayersPerTeam_et.Text);
                Task.Run(() => LHQManager.Manager.saveSlateData());

            };

            mMaxPlayersPerTeam_et.EditorAction += (sender, args) =>
            {
                InputMethodManager imm = InputMethodManager.FromContext(global::Android.App.Application.Context);
                args.Handled = false;
                if (args.ActionId != global::Android.Views.InputMethods.ImeAction.Done)
                {
                    return;
                }

                if (mMaxPlayersPerTeam_et.Text.Equals(""))
                {
                    return;
                }

                if (int.Parse(mMaxPlayersPerTeam_et.Text) > 8)
                {
                    mMaxPlayersPerTeam_et.Text = "8";
                }

                LHQManager.Manager.players_per_team = int.Parse(mMaxPlayersPerTeam_et.Text);
                args.Handled = true;
                imm.HideSoftInputFromWindow(mMaxPlayersPerTeam_et.WindowToken, 0);
                mMaxPlayersPerTeam_et.ClearFocus();
                Task.Run(() => LHQManager.Manager.saveSlateData());
            };
        }

        public override void OnResume()
        {
            base.OnResume();
            ShowOrHideTeamGrid();
            SetupBuildRulesUI();
            SetTeammateCaptainGroupingButtonAppearance();
            SetupProjectionSourceButtons();
            SetNoTeamWithCaptainButtonAppearance();
            SetNoOffenseVsDefenseButtonAppearance();
            SetProjectionSourceUI();
        }



        void SetupBuildRulesUI()
        {
            switch (DataManager.Manager.PreferredSport.Id)
            {
                case 9:
                    mNoOffVsDefBtn.SetVisibility(ViewStates.Visible);
                    break;
                case 111://League of Legends
                case 112:
                    mGroupPlayersWithCaptains.SetVisibility(ViewStates.Visible);
                    mNoOffVsDefBtn.SetVisibility(ViewStates.Visible);
					if (DataManager.Manager.PreferredSport.Id == 111 && LHQManager.Manager.gameList.Count > 2)
					{
						mNoTeamWithCaptainBtn.SetVisibility(ViewStates.Visible);
					}
					else
					{
						mNoTeamWithCaptainBtn.SetVisibility(ViewStates.Gone);
					}
                    break;	
                default:
                    mGroupPlayersWithCaptains.SetVisibility(ViewStates.Gone);
                    mNoOffVsDefBtn.SetVisibility(ViewStates.Gone);
                    break;
            }
        }

        void SetupExcludeLowProjectionsButton()
        {
            mExcludeLowBtn.SetText("Exclude All Projections < 5", TextView.BufferType.Normal);
            mExcludeLowBtn.Click += (sender, args) =>
            {
                LHQManager.Manager.ExcludeLowProjections();
                mExcludeLowBtn.SetText("Low Projections Excluded", TextView.BufferType.Normal);
                mExcludeLowBtn.SetBackgroundResource(Resource.Drawable.build_rule_selected);
                mExcludeLowBtn.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.white));
            };
        }

        void ShowOrHideTeamGrid()
        {
            if (DataManager.Manager.PreferredSport.Id == Sport.MMA || DataManager.Manager.PreferredSport.Id == (long)SportId.GOLF || DataManager.Manager.PreferredSport.Id == 116)
            {
                mTeamFilterLabel.Visibility = ViewStates.Gone;
                mTeamsGrid.Visibility = ViewStates.Gone;
            }
            else
            {
                mTeamFilterLabel.Visibility = ViewStates.Visible;
                mTeamsGrid.Visibility = ViewStates.Visible;

                SetupTeamsGrid();
            }
        }

        void SetupTeammateCaptainGroupingButton()
        {
            mGroupPlayersWithCaptains.Click += (sender, args) =>
            {
                LHQManager.Manager.group_captain = !LHQManager.Manager.group_captain;
                SetTeammateCaptainGroupingButtonAppearance();
                Task.Run(() => LHQManager.Manager.saveSlateData());
            };
        }

        void SetTeammateCaptainGroupingButtonAppearance()
        {
            if (LHQManager.Manager.group_captain)
            {
                mGroupPlayersWithCaptains.SetText("Group Captain with Teammates: On", TextView.BufferType.Normal);
                mGroupPlayersWithCaptains.SetBackgroundResource(Resource.Drawable.build_rule_selected);
                mGroupPlayersWithCaptains.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.white));
            }
            else
            {
                mGroupPlayersWithCaptains.SetText("Group Captain with Teammates: Off", TextView.BufferType.Normal);
                mGroupPlayersWithCaptains.SetBackgroundResource(Resource.Drawable.build_rule_unselected);
                mGroupPlayersWithCaptains.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.lhq_light_blue));
            }
        }

        void SetupProjectionSourceButtons()
        {
            switch (LHQManager.Manager.projectionSourceSlot)
            {
                case 0:
                    if (DataManager.Manager.PreferredSport.Id == 1)
                    {
                        setButtonStyle(mNFLJallatraSource.Id, mNFLProjectionSourceButtons);
                    }
                    if (DataManager.Manager.PreferredSport.Id == Sport.MLB)
                    {
                        setButtonStyle(mJallatraSource.Id, mMLBProjectionSourceButtons);
                    }
                    break;
                case 1:
                    setButtonStyle(mTheBatSource.Id, mMLBProjectionSourceButtons);
                    break;
                case 2:
                    setButtonStyle(mNumberBallSource.Id, mMLBProjectionSourceButtons);
                    break;
                case 3:
                    setButtonStyle(mTheBlitzSource.Id, mNFLProjectionSourceButtons);
                    break;
                default:
                    if (DataManager.Manager.PreferredSport.Id == 1)
                    {
                        setButtonStyle(mTheBlitzSource.Id, mNFLProjectionSourceButtons);
                    }
                    if (DataManager.Manager.PreferredSport.Id == Sport.MLB)
                    {
                        setButtonStyle(mJallatraSource.Id, mMLBProjectionSourceButtons);
                    }
                    break;
            }
        }
        void SetNoTeamWithCaptainButtonAppearance()
        {
            if (LHQManager.Manager.no_team_with_captain)
            {
                mNoTeamWithCaptainBtn.SetText("Exclude Team from Cpt Group: On", TextView.BufferType.Normal);
                mNoTeamWithCaptainBtn.SetBackgroundResource(Resource.Drawable.build_rule_selected);
                mNoTeamWithCaptainBtn.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.white));
            }
            else
            {
                mNoTeamWithCaptainBtn.SetText("Exclude Team from Cpt Group: Off", TextView.BufferType.Normal);
                mNoTeamWithCaptainBtn.SetBackgroundResource(Resource.Drawable.build_rule_unselected);
                mNoTeamWithCaptainBtn.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.lhq_light_blue));
            }
        }

        void SetupNoTeamWithCaptainButton()
        {
            mNoTeamWithCaptainBtn.Click += (sender, args) =>
            {
                LHQManager.Manager.no_team_with_captain = !LHQManager.Manager.no_team_with_captain;
                SetNoTeamWithCaptainButtonAppearance();
                Task.Run(() => LHQManager.Manager.saveSlateData());
            };
        }

        void SetupBuildLineupsButton()
        {

            mBuildLineupsBtn.Click += (sender, args) =>
            {
                if ((LHQManager.Manager.lockedPlayers.Count + LHQManager.Manager.likedPlayers.Count + LHQManager.Manager.excludedPlayers.Count) < 2 && DataManager.Manager.PreferredSite.Id == LHQSite.DK)
                {
                    Toast.MakeText(Activity, "Can't build without at least 2 player pool modifications (lock or exclude).", ToastLength.Short).Show();
                }
                else
                {
                    navController.Navigate(Resource.Id.lhqMultiLineupParentFragment);
                }
            };
        }

        void SetupNoOffenceVsDefenceButton()
        {
            mNoOffVsDefBtn.Click += (sender, args) =>
            {
                LHQManager.Manager.no_offense_vs_defense = !LHQManager.Manager.no_offense_vs_defense;
                SetNoOffenseVsDefenseButtonAppearance();
                Task.Run(() => LHQManager.Manager.saveSlateData());
            };
        }

        void SetNoOffenseVsDefenseButtonAppearance()
        {
            if (LHQManager.Manager.no_offense_vs_defense)
            {
                mNoOffVsDefBtn.SetText("No Players Against Opponents: On", TextView.BufferType.Normal);
                mNoOffVsDefBtn.SetBackgroundResource(Resource.Drawable.build_rule_selected);
                mNoOffVsDefBtn.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.white));
            }
            else
            {
                mNoOffVsDefBtn.SetText("No Players Against Opponents: Off", TextView.BufferType.Normal);
                mNoOffVsDefBtn.SetBackgroundResource(Resource.Drawable.build_rule_unselected);
                mNoOffVsDefBtn.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.lhq_light_blue));
            }
        }

        void SetupTeamsGrid()
        {
            mTeamsGrid.RemoveAllViews();
            mTeamButtons.Clear();
            var sizeX = TypedValue.ApplyDimension(ComplexUnitType.Dip, 65, global::Android.App.Application.Context.Resources.DisplayMetrics);
            var sizeY = TypedValue.ApplyDimension(ComplexUnitType.Dip, 40, global::Android.App.Application.Context.Resources.DisplayMetrics);
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams((int)sizeX, (int)sizeY);
            foreach (ProjectionSlateGame game in LHQManager.Manager.gameList)
            {
                layoutParams.SetMargins(5, 5, 5, 15);
                Button teamHome = new Button(global::Android.App.Application.Context);
                teamHome.SetText(game.team_home.hashtag, TextView.BufferType.Normal);
                teamHome.SetBackgroundResource(Resource.Drawable.build_rule_selected);
                teamHome.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.white));

                teamHome.LayoutParameters = layoutParams;
                mTeamsGrid.AddView(teamHome);
                teamHome.Tag = 1;
                teamHome.Click += delegate (object sender, EventArgs e)
                {
                    if ((int)((Button)sender).Tag == 1)
                    {
                        ((Button)sender).Tag = 0;
                        teamHome.SetBackgroundResource(Resource.Drawable.build_rule_unselected);
                        teamHome.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.lhq_light_blue));
                        LHQManager.Manager.updateTeam(teamHome.Text, true);
                    }
                    else
                    {
                        ((Button)sender).Tag = 1;
                        teamHome.SetBackgroundResource(Resource.Drawable.build_rule_selected);
                        teamHome.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.white));
                        LHQManager.Manager.updateTeam(teamHome.Text, false);
                    }
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                };

                layoutParams.SetMargins(5, 5, 25, 15);
                Button teamAway = new Button(global::Android.App.Application.Context);
                teamAway.SetText(game.team_away.hashtag, TextView.BufferType.Normal);
                teamAway.SetBackgroundResource(Resource.Drawable.build_rule_selected);
                teamAway.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.white));

                teamAway.LayoutParameters = layoutParams;
                mTeamsGrid.AddView(teamAway);
                teamAway.Tag = 1;
                teamAway.Click += delegate (object sender, EventArgs e)
                {
                    if ((int)((Button)sender).Tag == 1)
                    {
                        ((Button)sender).Tag = 0;
                        teamAway.SetBackgroundResource(Resource.Drawable.build_rule_unselected);
                        teamAway.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.lhq_light_blue));
                        LHQManager.Manager.updateTeam(teamAway.Text, true);
                    }
                    else
                    {
                        ((Button)sender).Tag = 1;
                        teamAway.SetBackgroundResource(Resource.Drawable.build_rule_selected);
                        teamAway.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.white));
                        LHQManager.Manager.updateTeam(teamAway.Text, false);
                    }
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                };

                mTeamButtons.Add(teamHome);
                mTeamButtons.Add(teamAway);

                checkTeam(teamAway);
                checkTeam(teamHome);
            }
        }

        void checkTeam(Button button)
        {
            if (LHQManager.Manager.checkTeam(button.Text))
            {
                button.Tag = 0;
                button.SetBackgroundResource(Resource.Drawable.build_rule_unselected);
                button.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.lhq_light_blue));
            }
            else
            {
                button.Tag = 1;
                button.SetBackgroundResource(Resource.Drawable.build_rule_selected);
                button.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.white));

            }
        }

        void setTeamButtons(bool excluded)
        {
            foreach (Button button in mTeamButtons)
            {
                if (excluded)
                {
                    button.Tag = 0;
                    button.SetBackgroundResource(Resource.Drawable.build_rule_unselected);
                    button.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.lhq_light_blue));
                }
                else
                {
                    button.Tag = 1;
                    button.SetBackgroundResource(Resource.Drawable.build_rule_selected);
                    button.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.white));
                }
            }
        }

        void SetProjectionSourceUI()
        {
            if (DataManager.Manager.PreferredSport.Id == 1 || DataManager.Manager.PreferredSport.Id == Sport.MLB)
            {
                mProjectionSourceLabel.Visibility = ViewStates.Visible;
                if (DataManager.Manager.PreferredSport.Id == 1)
                {
                    foreach (Button button in mNFLProjectionSourceButtons)
                    {
                        button.Visibility = ViewStates.Visible;
                    }
                }
                if (DataManager.Manager.PreferredSport.Id == Sport.MLB)
                {
                    foreach (Button button in mMLBProjectionSourceButtons)
                    {
                        button.Visibility = ViewStates.Visible;
                    }
                }
            }
            else
            {
                mProjectionSourceLabel.Visibility = ViewStates.Gone;
            }
        }

        void SetProjectionSource()
        {
            mJallatraSource.Click += (sender, args) =>
            {
                LHQManager.Manager.setProjectionSource(0);
                setButtonStyle(mJallatraSource.Id, mMLBProjectionSourceButtons);
                Task.Run(() =>
                {
                    LHQManager.Manager.closeSocket();
                    if (SharedQB.Utils.IsNetworkOnline(Activity))
                    {
                        LHQManager.Manager.setupSocket(LHQManager.Manager.rg_grid);
                    }
                });
            };

            mNFLJallatraSource.Click += (sender, args) =>
            {
                LHQManager.Manager.setProjectionSource(0);
                setButtonStyle(mNFLJallatraSource.Id, mNFLProjectionSourceButtons);
            };


            mTheBatSource.Click += (sender, args) =>
            {
                if (DataManager.Manager.hasProductWithId(300))
                {
                    LHQManager.Manager.setProjectionSource(1);
                    setButtonStyle(mTheBatSource.Id, mMLBProjectionSourceButtons);
                    Task.Run(() =>
                    {
                        LHQManager.Manager.closeSocket();
                        if (SharedQB.Utils.IsNetworkOnline(Activity))
                        {
                            LHQManager.Manager.setupSocket(3372516.ToString());
                        }
                    });
                    viewModel.projectionSource.PostValue(300);
                }

                else
                {
                    Toast.MakeText(Activity, "This feature isn't available for your account.", ToastLength.Long).Show();
                }
            };


            mNumberBallSource.Click += (sender, args) =>
            {
                if (DataManager.Manager.hasProductWithId(636))
                {
                    LHQManager.Manager.setProjectionSource(2);
                    setButtonStyle(mNumberBallSource.Id, mMLBProjectionSourceButtons);
                }
                else
                {
                    Toast.MakeText(Activity, "This feature isn't available for your account.", ToastLength.Long).Show();
                }
            };

            mTheBlitzSource.Click += (sender, args) =>
            {
                if (DataManager.Manager.hasProductWithId(380))
                {
                    LHQManager.Manager.setProjectionSource(3);
                    setButtonStyle(mTheBlitzSource.Id, mNFLProjectionSourceButtons);
                    Task.Run(() =>
                    {
                        LHQManager.Manager.closeSocket();
                        if (SharedQB.Utils.IsNetworkOnline(Activity))
                        {
                            LHQManager.Manager.setupSocket(2009661.ToString());
                        }
                    });
                }
                else
                {
                    Toast.MakeText(Activity, "This feature isn't available for your account.", ToastLength.Long).Show();
                }
            };
        }

        void setPlayerPoolButtons()
        {
            setButtonStyle(null, mPlayerPoolRuleBtns);
            mExcludeAllExceptFilters.Click += (sender, args) =>
            {
                mSettingsManager.Write(PLAYER_POOL_SETTING_KEY, 1);
                LHQManager.Manager.excludeAllExceptFilters();
                setButtonStyle(mExcludeAllExceptFilters.Id, mPlayerPoolRuleBtns);
            };

            mIncludeAll.Click += (sender, args) =>
            {
                Log.Debug(Class.SimpleName, "Inside include all");
                mSettingsManager.Write(PLAYER_POOL_SETTING_KEY, 2);
                LHQManager.Manager.excludedPlayers.Clear();
                setButtonStyle(mIncludeAll.Id, mPlayerPoolRuleBtns);
                mExcludeLowBtn.SetText("Exclude All Projections < 5", TextView.BufferType.Normal);
                mExcludeLowBtn.SetBackgroundResource(Resource.Drawable.build_rule_unselected);
                mExcludeLowBtn.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.lhq_light_blue));
                setTeamButtons(false);
            };

            mExcludeAll.Click += (sender, args) =>
            {
                Log.Debug(Class.SimpleName, "Inside exclude all");
                mSettingsManager.Write(PLAYER_POOL_SETTING_KEY, 3);
                LHQManager.Manager.excludedPlayers.Clear();
                LHQManager.Manager.excludedPlayers.AddRange(LHQManager.Manager.optimalList);
                setButtonStyle(mExcludeAll.Id, mPlayerPoolRuleBtns);
                setTeamButtons(true);
            };
        }

        void SetupQuickStackButtons()
        {
            InputMethodManager imm = InputMethodManager.FromContext(Activity);

            mQuickStack5x3.Click += (sender, args) =>
            {
                if (mQuickStack5x3_et.Visibility == ViewStates.Gone)
                {
                    mQuickStack5x3_et.Visibility = ViewStates.Visible;
                    LHQManager.Manager.quickStacks.Remove(stack5_3);
                }
                else
                {
                    mQuickStack5x3_et.Visibility = ViewStates.Gone;
                    LHQManager.Manager.quickStacks.RemoveAll(stack => stack.key == stack5_3.key);
                }
                setQuickstackButtonStyle(mQuickStack5x3, mQuickStack5x3_et);
                Task.Run(() => LHQManager.Manager.saveSlateData());
            };

            mQuickStack5x3_et.FocusChange += (sender, args) =>
            {
                if (!args.HasFocus)
                {
                    if (!String.IsNullOrEmpty(mQuickStack5x3_et.Text))
                    {
                        stack5_3.exposure = (double)(float.Parse(mQuickStack5x3_et.Text) / 100f);
                        LHQManager.Manager.quickStacks.Add(stack5_3);
                        imm.HideSoftInputFromWindow(mQuickStack5x3_et.WindowToken, 0);
                    }
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };

            mQuickStack5x3_et.EditorAction += (sender, args) =>
            {
                if (args.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
                {
                    if (mQuickStack5x3_et.Text.Equals(""))
                    {
                        return;
                    }
                    stack5_3.exposure = (double)(float.Parse(mQuickStack5x3_et.Text) / 100f);
                    LHQManager.Manager.quickStacks.Add(stack5_3);
                    mQuickStack5x3_et.ClearFocus();
                    imm.HideSoftInputFromWindow(mQuickStack5x3_et.WindowToken, 0);
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };

            mQuickStack5x2.Click += (sender, args) =>
            {
                if (mQuickStack5x2_et.Visibility == ViewStates.Gone)
                {
                    mQuickStack5x2_et.Visibility = ViewStates.Visible;
                    LHQManager.Manager.quickStacks.Remove(stack5_2);
                }
                else
                {
                    mQuickStack5x2_et.Visibility = ViewStates.Gone;
                    LHQManager.Manager.quickStacks.RemoveAll(stack => stack.key == stack5_2.key);
                }
                setQuickstackButtonStyle(mQuickStack5x2, mQuickStack5x2_et);
                Task.Run(() => LHQManager.Manager.saveSlateData());
            };

            mQuickStack5x2_et.EditorAction += (sender, args) =>
            {
                if (args.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
                {
                    if (mQuickStack5x2_et.Text.Equals(""))
                    {
                        return;
                    }
                    stack5_2.exposure = (double)(float.Parse(mQuickStack5x2_et.Text) / 100f);
                    LHQManager.Manager.quickStacks.Add(stack5_2);
                    mQuickStack5x2_et.ClearFocus();
                    imm.HideSoftInputFromWindow(mQuickStack5x2_et.WindowToken, 0);
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };
            mQuickStack5x2_et.FocusChange += (sender, args) =>
            {
                if (!args.HasFocus)
                {
                    if (!String.IsNullOrEmpty(mQuickStack5x2_et.Text))
                    {
                        stack5_2.exposure = (double)(float.Parse(mQuickStack5x2_et.Text) / 100f);
                        LHQManager.Manager.quickStacks.Add(stack5_2);
                        imm.HideSoftInputFromWindow(mQuickStack5x2_et.WindowToken, 0);
                    }
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };

            mQuickStack5x.Click += (sender, args) =>
            {
                if (mQuickStack5x_et.Visibility == ViewStates.Gone)
                {
                    mQuickStack5x_et.Visibility = ViewStates.Visible;
                    LHQManager.Manager.quickStacks.Remove(stack5_X);
                }
                else
                {
                    mQuickStack5x_et.Visibility = ViewStates.Gone;
                    LHQManager.Manager.quickStacks.RemoveAll(stack => stack.key == stack5_X.key);
                }
                setQuickstackButtonStyle(mQuickStack5x, mQuickStack5x_et);
                Task.Run(() => LHQManager.Manager.saveSlateData());
            };
            mQuickStack5x_et.EditorAction += (sender, args) =>
            {
                if (args.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
                {
                    if (mQuickStack5x_et.Text.Equals(""))
                    {
                        return;
                    }
                    stack5_X.exposure = (double)(float.Parse(mQuickStack5x_et.Text) / 100f);
                    LHQManager.Manager.quickStacks.Add(stack5_X);
                    mQuickStack5x_et.ClearFocus();
                    imm.HideSoftInputFromWindow(mQuickStack5x_et.WindowToken, 0);
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };
            mQuickStack5x_et.FocusChange += (sender, args) =>
            {
                if (!args.HasFocus)
                {
                    if (!String.IsNullOrEmpty(mQuickStack5x_et.Text))
                    {
                        stack5_X.exposure = (double)(float.Parse(mQuickStack5x_et.Text) / 100f);
                        LHQManager.Manager.quickStacks.Add(stack5_X);
                        imm.HideSoftInputFromWindow(mQuickStack5x_et.WindowToken, 0);
                    }
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };

            mQuickStack4x4.Click += (sender, args) =>
            {
                if (mQuickStack4x4_et.Visibility == ViewStates.Gone)
                {
                    mQuickStack4x4_et.Visibility = ViewStates.Visible;
                    LHQManager.Manager.quickStacks.Remove(stack4_4);
                }
                else
                {
                    mQuickStack4x4_et.Visibility = ViewStates.Gone;
                    LHQManager.Manager.quickStacks.RemoveAll(stack => stack.key == stack4_4.key);
                }
                Task.Run(() => LHQManager.Manager.saveSlateData());
                setQuickstackButtonStyle(mQuickStack4x4, mQuickStack4x4_et);
            };
            mQuickStack4x4_et.EditorAction += (sender, args) =>
            {
                if (args.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
                {
                    if (mQuickStack4x4_et.Text.Equals(""))
                    {
                        return;
                    }
                    stack4_4.exposure = (double)(float.Parse(mQuickStack4x4_et.Text) / 100f);
                    LHQManager.Manager.quickStacks.Add(stack4_4);
                    mQuickStack4x4_et.ClearFocus();
                    imm.HideSoftInputFromWindow(mQuickStack4x4_et.WindowToken, 0);
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };
            mQuickStack4x4_et.FocusChange += (sender, args) =>
            {
                if (!args.HasFocus)
                {
                    if (!String.IsNullOrEmpty(mQuickStack4x4_et.Text))
                    {
                        stack4_4.exposure = (double)(float.Parse(mQuickStack4x4_et.Text) / 100f);
                        LHQManager.Manager.quickStacks.Add(stack4_4);
                        imm.HideSoftInputFromWindow(mQuickStack4x4_et.WindowToken, 0);
                    }
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };

            mQuickStack4x3.Click += (sender, args) =>
            {
                if (mQuickStack4x3_et.Visibility == ViewStates.Gone)
                {
                    mQuickStack4x3_et.Visibility = ViewStates.Visible;
                    LHQManager.Manager.quickStacks.Remove(stack4_3);
                }
                else
                {
                    mQuickStack4x3_et.Visibility = ViewStates.Gone;
                    LHQManager.Manager.quickStacks.RemoveAll(stack => stack.key == stack4_3.key);
                }
                Task.Run(() => LHQManager.Manager.saveSlateData());
                setQuickstackButtonStyle(mQuickStack4x3, mQuickStack4x3_et);
            };
            mQuickStack4x3_et.EditorAction += (sender, args) =>
            {
                if (args.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
                {
                    if (mQuickStack4x3_et.Text.Equals(""))
                    {
                        return;
                    }
                    stack4_3.exposure = (double)(float.Parse(mQuickStack4x3_et.Text) / 100f);
                    LHQManager.Manager.quickStacks.Add(stack4_3);
                    mQuickStack4x3_et.ClearFocus();
                    imm.HideSoftInputFromWindow(mQuickStack4x3_et.WindowToken, 0);
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };
            mQuickStack4x3_et.FocusChange += (sender, args) =>
            {
                if (!args.HasFocus)
                {
                    if (!String.IsNullOrEmpty(mQuickStack4x3_et.Text))
                    {
                        stack4_3.exposure = (double)(float.Parse(mQuickStack4x3_et.Text) / 100f);
                        LHQManager.Manager.quickStacks.Add(stack4_3);
                        imm.HideSoftInputFromWindow(mQuickStack4x3_et.WindowToken, 0);
                    }
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };

            mQuickStack4x2.Click += (sender, args) =>
            {
                if (mQuickStack4x2_et.Visibility == ViewStates.Gone)
                {
                    mQuickStack4x2_et.Visibility = ViewStates.Visible;
                    LHQManager.Manager.quickStacks.Remove(stack4_2);
                }
                else
                {
                    mQuickStack4x2_et.Visibility = ViewStates.Gone;
                    LHQManager.Manager.quickStacks.RemoveAll(stack => stack.key == stack4_2.key);
                }
                Task.Run(() => LHQManager.Manager.saveSlateData());
                setQuickstackButtonStyle(mQuickStack4x2, mQuickStack4x2_et);
            };
            mQuickStack4x2_et.EditorAction += (sender, args) =>
            {
                if (args.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
                {
                    if (mQuickStack4x2_et.Text.Equals(""))
                    {
                        return;
                    }
                    stack4_2.exposure = (double)(float.Parse(mQuickStack4x2_et.Text) / 100f);
                    LHQManager.Manager.quickStacks.Add(stack4_2);
                    mQuickStack4x2_et.ClearFocus();
                    imm.HideSoftInputFromWindow(mQuickStack4x2_et.WindowToken, 0);
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };
            mQuickStack4x2_et.FocusChange += (sender, args) =>
            {
                if (!args.HasFocus)
                {
                    if (!String.IsNullOrEmpty(mQuickStack4x2_et.Text))
                    {
                        stack4_2.exposure = (double)(float.Parse(mQuickStack4x2_et.Text) / 100f);
                        LHQManager.Manager.quickStacks.Add(stack4_2);
                        imm.HideSoftInputFromWindow(mQuickStack4x2_et.WindowToken, 0);
                    }
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };

            mQuickStack4x.Click += (sender, args) =>
            {
                if (mQuickStack4x_et.Visibility == ViewStates.Gone)
                {
                    mQuickStack4x_et.Visibility = ViewStates.Visible;
                    LHQManager.Manager.quickStacks.Remove(stack4_X);
                }
                else
                {
                    mQuickStack4x_et.Visibility = ViewStates.Gone;
                    LHQManager.Manager.quickStacks.RemoveAll(stack => stack.key == stack4_X.key);
                }
                Task.Run(() => LHQManager.Manager.saveSlateData());
                setQuickstackButtonStyle(mQuickStack4x, mQuickStack4x_et);
            };
            mQuickStack4x_et.EditorAction += (sender, args) =>
            {
                if (args.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
                {
                    if (mQuickStack4x_et.Text.Equals(""))
                    {
                        return;
                    }
                    stack4_X.exposure = (double)(float.Parse(mQuickStack4x_et.Text) / 100f);
                    LHQManager.Manager.quickStacks.Add(stack4_X);
                    mQuickStack4x_et.ClearFocus();
                    imm.HideSoftInputFromWindow(mQuickStack4x_et.WindowToken, 0);
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };
            mQuickStack4x_et.FocusChange += (sender, args) =>
            {
                if (!args.HasFocus)
                {
                    if (!String.IsNullOrEmpty(mQuickStack4x_et.Text))
                    {
                        stack4_X.exposure = (double)(float.Parse(mQuickStack4x_et.Text) / 100f);
                        LHQManager.Manager.quickStacks.Add(stack4_X);
                        imm.HideSoftInputFromWindow(mQuickStack4x_et.WindowToken, 0);
                    }
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };

            mQuickStack3x3.Click += (sender, args) =>
            {
                if (mQuickStack3x3_et.Visibility == ViewStates.Gone)
                {
                    mQuickStack3x3_et.Visibility = ViewStates.Visible;
                    LHQManager.Manager.quickStacks.Remove(stack3_3);
                }
                else
                {
                    mQuickStack3x3_et.Visibility = ViewStates.Gone;
                    LHQManager.Manager.quickStacks.RemoveAll(stack => stack.key == stack3_3.key);
                }
                Task.Run(() => LHQManager.Manager.saveSlateData());
                setQuickstackButtonStyle(mQuickStack3x3, mQuickStack3x3_et);
            };
            mQuickStack3x3_et.EditorAction += (sender, args) =>
            {
                if (args.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
                {
                    if (mQuickStack3x3_et.Text.Equals(""))
                    {
                        return;
                    }
                    stack3_3.exposure = (double)(float.Parse(mQuickStack3x3_et.Text) / 100f);
                    LHQManager.Manager.quickStacks.Add(stack3_3);
                    mQuickStack3x3_et.ClearFocus();
                    imm.HideSoftInputFromWindow(mQuickStack3x3_et.WindowToken, 0);
                    Task.Run(() => LHQManager.Manager.saveSlateData());
                }
            };
            mQuickStack3x3_et.FocusChange += (sender, args) =>
            {
                if (!args.HasFocus)
                {
                    if (!String.IsNullOrEmpty(mQuickStack3x3_et.Text))
                    {
                        stack3_3.exposure = (double)(float.Parse(mQuickStack3x3_et.Text) / 100f);
                        LHQManager.Manager.quickStacks.Add(stack3_3);
                        imm.HideSoftInputFromWindow(mQuickStack3x3_et.WindowToken, 0);
                        Task.Run(() => LHQManager.Manager.saveSlateData());
                    }
                }
            };
        }

        private void setQuickstackButtonStyle(Button button, EditText editText)
        {
            InputMethodManager imm = InputMethodManager.FromContext(Activity);
            if (editText.Visibility == ViewStates.Visible)
            {
                button.SetBackgroundResource(Resource.Drawable.build_rule_selected);
                button.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.white));
                editText.SetEnabled(true);
                editText.RequestFocus();
                imm.ShowSoftInput(editText, global::Android.Views.InputMethods.ShowFlags.Implicit);
            }
            else
            {
                button.SetBackgroundResource(Resource.Drawable.build_rule_unselected);
                button.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.lhq_light_blue));
            }
        }

        void setButtonStyle(int? id, IEnumerable<Button> btnList)
        {
            foreach (var button in btnList)
            {
                if (button.Id.Equals(id))
                {
                    button.SetBackgroundResource(Resource.Drawable.build_rule_selected);
                    button.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.white));
                }
                else
                {
                    button.SetBackgroundResource(Resource.Drawable.build_rule_unselected);
                    button.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.lhq_light_blue));
                }
            }
            Task.Run(() => LHQManager.Manager.saveSlateData());
            Log.Debug(Class.SimpleName, "Slate Data");
        }

        void setupExposure()
        {
            mTwentyFiveExposure.Click += (sender, args) =>
            {
                LHQManager.Manager.max_exposure = 25;
                LHQManager.Manager.setMaxExposure();
                setButtonStyle(mTwentyFiveExposure.Id, mExposureButtons);
                mCustomExposure.Text = 25.ToString();
                Task.Run(() => LHQManager.Manager.saveSlateData());

            };

            mFiftyExposure.Click += (sender, args) =>
            {
                LHQManager.Manager.max_exposure = 50;
                LHQManager.Manager.setMaxExposure();
                setButtonStyle(mFiftyExposure.Id, mExposureButtons);
                mCustomExposure.Text = 50.ToString();
                Task.Run(() => LHQManager.Manager.saveSlateData());
            };

            mSeventyFiveExposure.Click += (sender, args) =>
            {
                LHQManager.Manager.max_exposure = 75;
                LHQManager.Manager.setMaxExposure();
                setButtonStyle(mSeventyFiveExposure.Id, mExposureButtons);
                mCustomExposure.Text = 75.ToString();
                Task.Run(() => LHQManager.Manager.saveSlateData());
            };

            mCustomExposure.EditorAction += (sender, args) =>
            {
                if (args.ActionId != global::Android.Views.InputMethods.ImeAction.Done || String.IsNullOrEmpty(mCustomExposure.Text))
                {
                    return;
                }

                InputMethodManager imm = InputMethodManager.FromContext(Activity);
                LHQManager.Manager.max_exposure = Java.Lang.Integer.ParseInt(mCustomExposure.Text);
                LHQManager.Manager.setMaxExposure();
                setButtonStyle(LHQManager.Manager.max_exposure == 25 ? mTwentyFiveExposure.Id : LHQManager.Manager.max_exposure == 50 ? mFiftyExposure.Id : LHQManager.Manager.max_exposure == 75 ? mSeventyFiveExposure.Id : -1, mExposureButtons);
                mCustomExposure.ClearFocus();
                imm.HideSoftInputFromWindow(mCustomExposure.WindowToken, 0);
                Task.Run(() => LHQManager.Manager.saveSlateData());
            };

            mCustomExposure.FocusChange += (sender, args) =>
            {
                if (args.HasFocus)
                {
                    return;
                }

                if (String.IsNullOrEmpty(mCustomExposure.Text))
                {
                    return;
                }
                InputMethodManager imm = InputMethodManager.FromContext(Activity);
                LHQManager.Manager.max_exposure = Java.Lang.Integer.ParseInt(mCustomExposure.Text);
                LHQManager.Manager.setMaxExposure();
                setButtonStyle(LHQManager.Manager.max_exposure == 25 ? mTwentyFiveExposure.Id : LHQManager.Manager.max_exposure == 50 ? mFiftyExposure.Id : LHQManager.Manager.max_exposure == 75 ? mSeventyFiveExposure.Id : -1, mExposureButtons);
                imm.HideSoftInputFromWindow(mQuickStack3x3_et.WindowToken, 0);
                Task.Run(() => LHQManager.Manager.saveSlateData());
            };

            if (LHQManager.Manager.max_exposure == 25)
            {
                this.setButtonStyle(mTwentyFiveExposure.Id, mExposureButtons);
            }
            if (LHQManager.Manager.max_exposure == 50)
            {
                this.setButtonStyle(mFiftyExposure.Id, mExposureButtons);
            }
            if (LHQManager.Manager.max_exposure == 75)
            {
                this.setButtonStyle(mSeventyFiveExposure.Id, mExposureButtons);
            }
            mCustomExposure.Text = LHQManager.Manager.max_exposure.ToString();
        }

        void setRangeButtons()
        {
            mOptimalRange.Click += (sender, args) =>
            {
                LHQManager.Manager.randomness = 0;
                setButtonStyle(mOptimalRange.Id, mProjectionRangeBtns);
            };

            mMixedRange.Click += (sender, args) =>
            {
                LHQManager.Manager.randomness = 25;
                setButtonStyle(mMixedRange.Id, mProjectionRangeBtns);
            };

            mBalancedRange.Click += (sender, args) =>
            {
                LHQManager.Manager.randomness = 50;
                setButtonStyle(mBalancedRange.Id, mProjectionRangeBtns);
            };

            mRandomRange.Click += (sender, args) =>
            {
                LHQManager.Manager.randomness = 100;
                setButtonStyle(mRandomRange.Id, mProjectionRangeBtns);
            };
        }

        void setLineupButtons()
        {
            mThreeLineups.Click += (sender, args) =>
            {
                LHQManager.Manager.num_lineups = 3;
                mOtherLineups.Text = LHQManager.Manager.num_lineups.ToString();
                setButtonStyle(mThreeLineups.Id, mNumberOfLineupsBtns);
                setLineups();
            };

            mTenLineups.Click += (sender, args) =>
            {
                LHQManager.Manager.num_lineups = 10;
                mOtherLineups.Text = LHQManager.Manager.num_lineups.ToString();
                setButtonStyle(mTenLineups.Id, mNumberOfLineupsBtns);
                setLineups();
            };

            mTwentyLineups.Click += (sender, args) =>
            {
                LHQManager.Manager.num_lineups = 20;
                mOtherLineups.Text = LHQManager.Manager.num_lineups.ToString();
                setButtonStyle(mTwentyLineups.Id, mNumberOfLineupsBtns);
                setLineups();
            };

            mOtherLineups.EditorAction += (sender, args) =>
            {
                InputMethodManager imm = InputMethodManager.FromContext(Activity);
                if (args.ActionId != global::Android.Views.InputMethods.ImeAction.Done)
                {
                    return;
                }

                if (!String.IsNullOrEmpty(mOtherLineups.Text))
                {
                    LHQManager.Manager.num_lineups = short.Parse(mOtherLineups.Text);
                }
                setLineups();
                mOtherLineups.ClearFocus();
                imm.HideSoftInputFromWindow(mOtherLineups.WindowToken, 0);
            };
        }

        void setLineups()
        {
            if (!String.IsNullOrEmpty(mOtherLineups.Text))
            {
                if (int.Parse(mOtherLineups.Text) > 150)
                {
                    mOtherLineups.Text = "150";
                    LHQManager.Manager.num_lineups = int.Parse(mOtherLineups.Text);
                }
            }
            if (LHQManager.Manager.num_lineups == 3)
            {
                this.setButtonStyle(mThreeLineups.Id, mNumberOfLineupsBtns);
            }
            else if (LHQManager.Manager.num_lineups == 10)
            {
                this.setButtonStyle(mTenLineups.Id, mNumberOfLineupsBtns);
            }
            else if (LHQManager.Manager.num_lineups == 20)
            {
                this.setButtonStyle(mTwentyLineups.Id, mNumberOfLineupsBtns);
            }
            else
            {
                this.setButtonStyle(-1, mNumberOfLineupsBtns);
            }
            mBuildLineupsBtn.Text = "BUILD " + LHQManager.Manager.num_lineups.ToString() + " LINEUPS";
            Task.Run(() => LHQManager.Manager.saveSlateData());
            Log.Debug(Class.SimpleName, LHQManager.Manager.num_lineups.ToString() + " lineups being built");
        }

        void setupQuickStacks()
        {
            stack5_3.key = "5-3";
            stack5_3.primaryStackSize = 5;
            stack5_3.secondaryStackSize = 3;
            stack5_3.exposure = 0;

            stack5_2.key = "5-2";
            stack5_2.primaryStackSize = 5;
            stack5_2.secondaryStackSize = 2;
            stack5_2.exposure = 0;

            stack5_X.key = "5-X";
            stack5_X.primaryStackSize = 5;
            stack5_X.secondaryStackSize = 0;
            stack5_X.exposure = 0;

            stack4_4.key = "4-4";
            stack4_4.primaryStackSize = 4;
            stack4_4.secondaryStackSize = 4;
            stack4_4.exposure = 0;

            stack4_3.key = "4-3";
            stack4_3.primaryStackSize = 4;
            stack4_3.secondaryStackSize = 3;
            stack4_3.exposure = 0;

            stack4_2.key = "4-2";
            stack4_2.primaryStackSize = 4;
            stack4_2.secondaryStackSize = 2;
            stack4_2.exposure = 0;

            stack4_X.key = "4-X";
            stack4_X.primaryStackSize = 4;
            stack4_X.secondaryStackSize = 0;
            stack4_X.exposure = 0;

            stack3_3.key = "3-3";
            stack3_3.primaryStackSize = 3;
            stack3_3.secondaryStackSize = 3;
            stack3_3.exposure = 0;
        }

        void setupUniquePlayerButtons()
        {
            mOneUnique.Click += (sender, args) =>
            {
                LHQManager.Manager.variability = 1;
                setButtonStyle(mOneUnique.Id, mVariabilityButtons);
            };

            mTwoUnique.Click += (sender, args) =>
            {
                LHQManager.Manager.variability = 2;
                setButtonStyle(mTwoUnique.Id, mVariabilityButtons);
            };

            mThreeUnique.Click += (sender, args) =>
            {
                LHQManager.Manager.variability = 3;
                setButtonStyle(mThreeUnique.Id, mVariabilityButtons);
            };

            mFourUnique.Click += (sender, args) =>
            {
                LHQManager.Manager.variability = 4;
                setButtonStyle(mFourUnique.Id, mVariabilityButtons);
            };
        }

        NFLQuickStackObject addNFLQuickStacks(int type)
        {
            NFLQuickStackObject qsObj = new NFLQuickStackObject();

            var id = DateTime.Now.ToFileTime();
            qsObj.key = id.ToString();

            switch (type)
            {
                case 1:
                    qsObj.priority = "primary";
                    break;
                case 2:
                    qsObj.priority = "secondary";
                    break;
                case 3:
                    qsObj.priority = "tertiary";
                    break;
                default:
                    qsObj.priority = "primary";
                    break;
            }
            qsObj.slateid = LHQManager.Manager.currentSlate.importId;
            qsObj.enabled = true;
            qsObj.exposure = 0;
            qsObj.rules = new Dictionary<string, NFLQuickStackRulesObject>();

            if (type == 1)
            {
                NFLQuickStackRulesObject qbSame = new NFLQuickStackRulesObject();
                qbSame.pairWith = new List<string>();
                qbSame.pairWith.Add("QB");
                qbSame.team = "same";
                qbSame.value = 1;
                qsObj.rules.Add("qbSame", qbSame);

            }
            NFLQuickStackRulesObject rbSame = new NFLQuickStackRulesObject();
            rbSame.pairWith = new List<string>();
            rbSame.pairWith.Add("RB");
            rbSame.team = "same";
            rbSame.value = 0;
            qsObj.rules.Add("rbSame", rbSame);

            NFLQuickStackRulesObject wrSame = new NFLQuickStackRulesObject();
            wrSame.pairWith = new List<string>();
            wrSame.pairWith.Add("WR");
            wrSame.team = "same";
            wrSame.value = 0;
            qsObj.rules.Add("wrSame", wrSame);

            NFLQuickStackRulesObject teSame = new NFLQuickStackRulesObject();
            teSame.pairWith = new List<string>();
            teSame.pairWith.Add("TE");
            teSame.team = "same";
            teSame.value = 0;
            qsObj.rules.Add("teSame", teSame);

            NFLQuickStackRulesObject wrrbSame = new NFLQuickStackRulesObject();
            wrrbSame.pairWith = new List<string>();
            wrrbSame.pairWith.Add("WR");
            wrrbSame.pairWith.Add("RB");
            wrrbSame.team = "same";
            wrrbSame.value = 0;
            qsObj.rules.Add("wrrbSame", wrrbSame);

            NFLQuickStackRulesObject wrteSame = new NFLQuickStackRulesObject();
            wrteSame.pairWith = new List<string>();
            wrteSame.pairWith.Add("WR");
            wrteSame.pairWith.Add("TE");
            wrteSame.team = "same";
            wrteSame.value = 0;
            qsObj.rules.Add("wrteSame", wrteSame);

            NFLQuickStackRulesObject rbteSame = new NFLQuickStackRulesObject();
            rbteSame.pairWith = new List<string>();
            rbteSame.pairWith.Add("RB");
            rbteSame.pairWith.Add("TE");
            rbteSame.team = "same";
            rbteSame.value = 0;
            qsObj.rules.Add("rbteSame", rbteSame);

            NFLQuickStackRulesObject rbwrteSame = new NFLQuickStackRulesObject();
            rbwrteSame.pairWith = new List<string>();
            rbwrteSame.pairWith.Add("RB");
            rbwrteSame.pairWith.Add("WR");
            rbwrteSame.pairWith.Add("TE");
            rbwrteSame.team = "same";
            rbwrteSame.value = 0;
            qsObj.rules.Add("rbwrteSame", rbwrteSame);

            if (DataManager.Manager.PreferredSite.Id == LHQSite.FD)
            {
                NFLQuickStackRulesObject dSame = new NFLQuickStackRulesObject();
                dSame.pairWith = new List<string>();
                dSame.pairWith.Add("D");
                dSame.team = "same";
                dSame.value = 0;
                qsObj.rules.Add("dSame", dSame);
            }
            else
            {
                NFLQuickStackRulesObject dstSame = new NFLQuickStackRulesObject();
                dstSame.pairWith = new List<string>();
                dstSame.pairWith.Add("DST");
                dstSame.team = "same";
                dstSame.value = 0;
                qsObj.rules.Add("dstSame", dstSame);
            }

            NFLQuickStackRulesObject rbOpp = new NFLQuickStackRulesObject();
            rbOpp.pairWith = new List<string>();
            rbOpp.pairWith.Add("RB");
            rbOpp.team = "opp";
            rbOpp.value = 0;
            qsObj.rules.Add("rbOpp", rbOpp);

            NFLQuickStackRulesObject wrOpp = new NFLQuickStackRulesObject();
            wrOpp.pairWith = new List<string>();
            wrOpp.pairWith.Add("WR");
            wrOpp.team = "opp";
            wrOpp.value = 0;
            qsObj.rules.Add("wrOpp", wrOpp);

            NFLQuickStackRulesObject teOpp = new NFLQuickStackRulesObject();
            teOpp.pairWith = new List<string>();
            teOpp.pairWith.Add("TE");
            teOpp.team = "opp";
            teOpp.value = 0;
            qsObj.rules.Add("teOpp", teOpp);

            NFLQuickStackRulesObject wrrbOpp = new NFLQuickStackRulesObject();
            wrrbOpp.pairWith = new List<string>();
            wrrbOpp.pairWith.Add("WR");
            wrrbOpp.pairWith.Add("RB");
            wrrbOpp.team = "opp";
            wrrbOpp.value = 0;
            qsObj.rules.Add("wrrbOpp", wrrbOpp);

            NFLQuickStackRulesObject wrteOpp = new NFLQuickStackRulesObject();
            wrteOpp.pairWith = new List<string>();
            wrteOpp.pairWith.Add("WR");
            wrteOpp.pairWith.Add("TE");
            wrteOpp.team = "opp";
            wrteOpp.value = 0;
            qsObj.rules.Add("wrteOpp", wrteOpp);

            NFLQuickStackRulesObject rbteOpp = new NFLQuickStackRulesObject();
            rbteOpp.pairWith = new List<string>();
            rbteOpp.pairWith.Add("RB");
            rbteOpp.pairWith.Add("TE");
            rbteOpp.team = "opp";
            rbteOpp.value = 0;
            qsObj.rules.Add("rbteOpp", rbteOpp);

            NFLQuickStackRulesObject rbwrteOpp = new NFLQuickStackRulesObject();
            rbwrteOpp.pairWith = new List<string>();
            rbwrteOpp.pairWith.Add("RB");
            rbwrteOpp.pairWith.Add("WR");
            rbwrteOpp.pairWith.Add("TE");
            rbwrteOpp.team = "opp";
            rbwrteOpp.value = 0;
            qsObj.rules.Add("rbwrteOpp", rbwrteOpp);

            if (DataManager.Manager.PreferredSite.Id == LHQSite.FD)
            {
                NFLQuickStackRulesObject dOpp = new NFLQuickStackRulesObject();
                dOpp.pairWith = new List<string>();
                dOpp.pairWith.Add("D");
                dOpp.team = "opp";
                dOpp.value = 0;
                qsObj.rules.Add("dOpp", dOpp);
            }
            else
            {
                NFLQuickStackRulesObject dstOpp = new NFLQuickStackRulesObject();
                dstOpp.pairWith = new List<string>();
                dstOpp.pairWith.Add("DST");
                dstOpp.team = "opp";
                dstOpp.value = 0;
                qsObj.rules.Add("dstOpp", dstOpp);
            }

            List<string> teams = new List<string>();

            foreach (ProjectionSlateGame game in LHQManager.Manager.gameList)
            {
                teams.Add(game.team_home.hashtag.ToUpper());
                teams.Add(game.team_away.hashtag.ToUpper());
            }

            qsObj.teams = teams;
            LHQManager.Manager.nflQuickStacks.Add(id.ToString(), qsObj);
            Task.Run(() => LHQManager.Manager.saveSlateData());
            return qsObj;
        }

        void setNFLQuickStackUI(View view)
        {
            mPrimaryStacks.Visibility = ViewStates.Visible;
            mPrimaryStacksButton.Visibility = ViewStates.Visible;
            mSecondStack.Visibility = ViewStates.Visible;
            mSecondStacksButton.Visibility = ViewStates.Visible;
            mThirdStack.Visibility = ViewStates.Visible;
            mThirdStackButton.Visibility = ViewStates.Visible;

            var saveNFLQuickStacks = LHQManager.Manager.nflQuickStacks;
            foreach (var primaryStack in saveNFLQuickStacks.Values.Where(args => args.slateid.Equals(LHQManager.Manager.currentSlate.importId) && args.priority.Equals("primary")))
            {
                ConstraintLayout item = LayoutInflater.Inflate(Resource.Layout.Primary_nfl_stack, null) as ConstraintLayout;
                ViewGroup.LayoutParams propParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                if (item == null)
                {
                    return;
                }
                item.LayoutParameters = propParams;
                mPrimaryStacksHolder.AddView(item);
                mPrimaryStackParentList.Add(item);
                item.FindViewById<TextView>(Resource.Id.primary_stack_count).Text += mPrimaryStackParentList.Count.ToString();

                item.FindViewById<EditText>(Resource.Id.stack_1_percent_et).Text = primaryStack.exposure.ToString();

                for (int i = 0; i < item.ChildCount; i++)
                {
                    if (item.GetChildAt(i) is EditText)
                    {
                        EditText et = item.GetChildAt(i) as EditText;
                        if (et?.Tag != null)
                        {
                            Java.Lang.Object propName = et.Tag;
                            if (propName.Equals("dSame") || propName.Equals("dOpp"))
                            {
                                if (DataManager.Manager.PreferredSite.Id == LHQSite.DK) //Only use DST for Draftkings for some reason
                                {
                                    propName = propName.ToString().Replace("d", "dst");
                                }
                            }

                            if (propName?.ToString() == "exposure")
                            {
                                et.FocusChange += (object o, View.FocusChangeEventArgs eventArgs) =>
                                {
                                    SetExposure((Java.Lang.Object)o, eventArgs, primaryStack, et.Text);
                                };
                                et.EditorAction += (object o, TextView.EditorActionEventArgs eventArgs) =>
                                {
                                    SetExposure((Java.Lang.Object)o, eventArgs, primaryStack, et.Text);
                                };
                            }
                            else if (propName != null)
                            {
                                var stackRuleToUpdate = primaryStack.rules.GetValueOrDefault(propName.ToString(), null);
                                if (stackRuleToUpdate != null)
                                {
                                    NFLQuickStackEditorListener editorListener = new NFLQuickStackEditorListener(stackRuleToUpdate);
                                    et.SetOnEditorActionListener(editorListener);
                                    et.OnFocusChangeListener = editorListener;
                                    et.Text = stackRuleToUpdate.value.ToString();
                                }

                            }
                        }
                    }

                }
            }

            mPrimaryStacksButton.Click += (sender, args) =>
            {
                NFLQuickStackObject stack = addNFLQuickStacks(1);

                ConstraintLayout item = LayoutInflater.Inflate(Resource.Layout.Primary_nfl_stack, null) as ConstraintLayout;
                ViewGroup.LayoutParams propParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                if (item == null)
                {
                    return;
                }
                item.LayoutParameters = propParams;
                mPrimaryStacksHolder.AddView(item);
                mPrimaryStackParentList.Add(item);
                item.FindViewById<TextView>(Resource.Id.primary_stack_count).Text += mPrimaryStackParentList.Count.ToString();
                item.FindViewById<EditText>(Resource.Id.stack_1_percent_et).Text = "0";

                List<NFLQuickStackRulesObject> objects = new List<NFLQuickStackRulesObject>();
                for (int i = 0; i < item.ChildCount; i++)
                {

                    if (item.GetChildAt(i) is EditText)
                    {
                        EditText et = item.GetChildAt(i) as EditText;
                        if (et?.Tag != null)
                        {
                            Java.Lang.Object propName = et.Tag;
                            if (propName.Equals("dSame") || propName.Equals("dOpp"))
                            {
                                if (DataManager.Manager.PreferredSite.Id == LHQSite.DK) //Only use DST for Draftkings for some reason
                                {
                                    propName = propName.ToString().Replace("d", "dst");
                                }
                            }

                            if (propName?.ToString() == "exposure")
                            {
                                et.FocusChange += (object o, View.FocusChangeEventArgs eventArgs) =>
                                {
                                    SetExposure((Java.Lang.Object)o, eventArgs, stack, et.Text);
                                };
                                et.EditorAction += (object o, TextView.EditorActionEventArgs eventArgs) =>
                                {
                                    SetExposure((Java.Lang.Object)o, eventArgs, stack, et.Text);
                                };
                            }
                            else if (propName != null)
                            {
                                var stackRuleToUpdate = stack.rules.GetValueOrDefault(propName.ToString(), null);
                                if (stackRuleToUpdate != null)
                                {
                                    NFLQuickStackEditorListener editorListener = new NFLQuickStackEditorListener(stackRuleToUpdate);
                                    et.SetOnEditorActionListener(editorListener);
                                    et.OnFocusChangeListener = editorListener;
                                    objects.Add(stackRuleToUpdate);
                                }

                            }
                        }
                    }
                }
            };



            foreach (var secondaryStack in saveNFLQuickStacks.Values.Where(args => args.slateid.Equals(LHQManager.Manager.currentSlate.importId) && args.priority.Equals("secondary")))
            {
                ConstraintLayout item = LayoutInflater.Inflate(Resource.Layout.Secondary_nfl_stack, null) as ConstraintLayout;
                ViewGroup.LayoutParams propParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                if (item == null)
                {
                    return;
                }
                item.LayoutParameters = propParams;
                mSecondaryStacksHolder.AddView(item);
                mSecondStackParentList.Add(item);
                item.FindViewById<TextView>(Resource.Id.stack_count).Text += mSecondStackParentList.Count.ToString();

                item.FindViewById<EditText>(Resource.Id.stack_1_percent_et).Text = secondaryStack.exposure.ToString();

                for (int i = 0; i < item.ChildCount; i++)
                {
                    if (item.GetChildAt(i) is EditText)
                    {
                        EditText et = item.GetChildAt(i) as EditText;
                        if (et?.Tag != null)
                        {
                            Java.Lang.Object propName = et.Tag;
                            if (propName.Equals("dSame") || propName.Equals("dOpp"))
                            {
                                if (DataManager.Manager.PreferredSite.Id == LHQSite.DK) //Only use DST for Draftkings for some reason
                                {
                                    propName = propName.ToString().Replace("d", "dst");
                                }
                            }

                            if (propName?.ToString() == "exposure")
                            {
                                et.FocusChange += (object o, View.FocusChangeEventArgs eventArgs) =>
                                {
                                    SetExposure((Java.Lang.Object)o, eventArgs, secondaryStack, et.Text);
                                };
                                et.EditorAction += (object o, TextView.EditorActionEventArgs eventArgs) =>
                                {
                                    SetExposure((Java.Lang.Object)o, eventArgs, secondaryStack, et.Text);
                                };
                            }
                            else if (propName != null)
                            {
                                var stackRuleToUpdate = secondaryStack.rules.GetValueOrDefault(propName.ToString(), null);
                                if (stackRuleToUpdate != null)
                                {
                                    NFLQuickStackEditorListener editorListener = new NFLQuickStackEditorListener(stackRuleToUpdate);
                                    et.SetOnEditorActionListener(editorListener);
                                    et.OnFocusChangeListener = editorListener;
                                    et.Text = stackRuleToUpdate.value.ToString();
                                }

                            }
                        }
                    }
                }
            }

            mSecondStacksButton.Click += (sender, args) =>
            {
                NFLQuickStackObject stack = addNFLQuickStacks(2);

                ConstraintLayout item = LayoutInflater.Inflate(Resource.Layout.Secondary_nfl_stack, null) as ConstraintLayout;
                ViewGroup.LayoutParams propParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                if (item == null)
                {
                    return;
                }
                item.LayoutParameters = propParams;
                mSecondaryStacksHolder.AddView(item);
                mSecondStackParentList.Add(item);
                item.FindViewById<TextView>(Resource.Id.stack_count).Text += mSecondStackParentList.Count.ToString();

                List<NFLQuickStackRulesObject> objects = new List<NFLQuickStackRulesObject>();
                for (int i = 0; i < item.ChildCount; i++)
                {
                    if (item.GetChildAt(i) is EditText)
                    {
                        EditText et = item.GetChildAt(i) as EditText;
                        if (et?.Tag != null)
                        {
                            Java.Lang.Object propName = et.Tag;
                            if (propName.Equals("dSame") || propName.Equals("dOpp"))
                            {
                                if (DataManager.Manager.PreferredSite.Id == LHQSite.DK) //Only use DST for Draftkings for some reason
                                {
                                    propName = propName.ToString().Replace("d", "dst");
                                }
                            }

                            if (propName?.ToString() == "exposure")
                            {
                                et.FocusChange += (object o, View.FocusChangeEventArgs eventArgs) =>
                                {
                                    SetExposure((Java.Lang.Object)o, eventArgs, stack, et.Text);
                                };
                                et.EditorAction += (object o, TextView.EditorActionEventArgs eventArgs) =>
                                {
                                    SetExposure((Java.Lang.Object)o, eventArgs, stack, et.Text);
                                };
                            }
                            else if (propName != null)
                            {
                                var stackRuleToUpdate = stack.rules.GetValueOrDefault(propName.ToString(), null);
                                if (stackRuleToUpdate != null)
                                {
                                    NFLQuickStackEditorListener editorListener = new NFLQuickStackEditorListener(stackRuleToUpdate);
                                    et.SetOnEditorActionListener(editorListener);
                                    et.OnFocusChangeListener = editorListener;
                                    objects.Add(stackRuleToUpdate);
                                }

                            }
                        }
                    }
                }
            };

            foreach (var tertiaryStack in saveNFLQuickStacks.Values.Where(args => args.slateid.Equals(LHQManager.Manager.currentSlate.importId) && args.priority.Equals("tertiary")))
            {
                ConstraintLayout item = LayoutInflater.Inflate(Resource.Layout.Tertiary_nfl_stack, null) as ConstraintLayout;
                ViewGroup.LayoutParams propParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                if (item == null)
                {
                    return;
                }
                item.LayoutParameters = propParams;
                mTertiaryStacksHolder.AddView(item);
                mThirdStackParentList.Add(item);
                item.FindViewById<TextView>(Resource.Id.stack_count).Text += mThirdStackParentList.Count.ToString();

                item.FindViewById<EditText>(Resource.Id.stack_1_percent_et).Text = tertiaryStack.exposure.ToString();

                for (int i = 0; i < item.ChildCount; i++)
                {
                    if (item.GetChildAt(i) is EditText)
                    {
                        EditText et = item.GetChildAt(i) as EditText;
                        if (et?.Tag != null)
                        {
                            Java.Lang.Object propName = et.Tag;
                            if (propName.Equals("dSame") || propName.Equals("dOpp"))
                            {
                                if (DataManager.Manager.PreferredSite.Id == LHQSite.DK) //Only use DST for Draftkings for some reason
                                {
                                    propName = propName.ToString().Replace("d", "dst");
                                }
                            }

                            if (propName?.ToString() == "exposure")
                            {
                                et.FocusChange += (object o, View.FocusChangeEventArgs eventArgs) =>
                                {
                                    SetExposure((Java.Lang.Object)o, eventArgs, tertiaryStack, et.Text);
                                };
                                et.EditorAction += (object o, TextView.EditorActionEventArgs eventArgs) =>
                                {
                                    SetExposure((Java.Lang.Object)o, eventArgs, tertiaryStack, et.Text);
                                };
                            }
                            else if (propName != null)
                            {
                                var stackRuleToUpdate = tertiaryStack.rules.GetValueOrDefault(propName.ToString(), null);
                                if (stackRuleToUpdate != null)
                                {
                                    NFLQuickStackEditorListener editorListener = new NFLQuickStackEditorListener(stackRuleToUpdate);
                                    et.SetOnEditorActionListener(editorListener);
                                    et.OnFocusChangeListener = editorListener;
                                    et.Text = stackRuleToUpdate.value.ToString();
                                }

                            }
                        }
                    }
                }
            }

            mThirdStackButton.Click += (sender, args) =>
            {
                NFLQuickStackObject stack = addNFLQuickStacks(3);

                ConstraintLayout item = LayoutInflater.Inflate(Resource.Layout.Tertiary_nfl_stack, null) as ConstraintLayout;
                ViewGroup.LayoutParams propParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                if (item == null)
                {
                    return;
                }
                item.LayoutParameters = propParams;
                mTertiaryStacksHolder.AddView(item);
                mThirdStackParentList.Add(item);
                item.FindViewById<TextView>(Resource.Id.stack_count).Text += mThirdStackParentList.Count.ToString();

                List<NFLQuickStackRulesObject> objects = new List<NFLQuickStackRulesObject>();
                for (int i = 0; i < item.ChildCount; i++)
                {
                    if (item.GetChildAt(i) is EditText)
                    {
                        EditText et = item.GetChildAt(i) as EditText;
                        if (et?.Tag != null)
                        {
                            Java.Lang.Object propName = et.Tag;
                            if (propName.Equals("dSame") || propName.Equals("dOpp"))
                            {
                                if (DataManager.Manager.PreferredSite.Id == LHQSite.DK) //Only use DST for Draftkings for some reason
                                {
                                    propName = propName.ToString().Replace("d", "dst");
                                }
                            }

                            if (propName.ToString() == "exposure")
                            {
                                et.FocusChange += (object o, View.FocusChangeEventArgs eventArgs) =>
                                {
                                    SetExposure((Java.Lang.Object)o, eventArgs, stack, et.Text);
                                };
                                et.EditorAction += (object o, TextView.EditorActionEventArgs eventArgs) =>
                                {
                                    SetExposure((Java.Lang.Object)o, eventArgs, stack, et.Text);
                                };
                            }
                            else if (propName != null)
                            {
                                var stackRuleToUpdate = stack.rules.GetValueOrDefault(propName.ToString(), null);
                                if (stackRuleToUpdate != null)
                                {
                                    NFLQuickStackEditorListener editorListener = new NFLQuickStackEditorListener(stackRuleToUpdate);
                                    et.SetOnEditorActionListener(editorListener);
                                    et.OnFocusChangeListener = editorListener;
                                    objects.Add(stackRuleToUpdate);
                                }
                            }
                        }
                    }

                }
            };

        }

        void SetExposure(Java.Lang.Object sender, View.FocusChangeEventArgs args, NFLQuickStackObject stack, string exposure)
        {
            InputMethodManager imm = InputMethodManager.FromContext(global::Android.App.Application.Context);
            if (String.IsNullOrEmpty(exposure))
            {
                stack.exposure = 0;
            }
            else if (!args.HasFocus)
            {
                stack.exposure = long.Parse(exposure);
            }
            View view = sender as View;
            imm.HideSoftInputFromWindow(view?.WindowToken, 0);
        }

        void SetExposure(Java.Lang.Object sender, TextView.EditorActionEventArgs args, NFLQuickStackObject stack, string exposure)
        {
            InputMethodManager imm = InputMethodManager.FromContext(global::Android.App.Application.Context);
            if (args.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
            {
                stack.exposure = String.IsNullOrEmpty(exposure) ? 0 : long.Parse(exposure);
            }

            View view = sender as View;
            view.ClearFocus();
            imm.HideSoftInputFromWindow(view?.WindowToken, 0);
        }

        void setupMLBQuickstackVisibilities()
        {
            mHitterStacks.SetText("HITTER QUICK STACKS", TextView.BufferType.Normal);
            mHitterStacks.Visibility = ViewStates.Visible;

            switch (DataManager.Manager.PreferredSite.Id)
            {
                case LHQSite.FD:
                    mQuickStack4x4.Visibility = ViewStates.Visible;
                    mQuickStack4x3.Visibility = ViewStates.Visible;
                    mQuickStack4x2.Visibility = ViewStates.Visible;
                    mQuickStack4x.Visibility = ViewStates.Visible;
                    mQuickStack3x3.Visibility = ViewStates.Visible;
                    break;
                case LHQSite.DK:
                    mQuickStack5x3.Visibility = ViewStates.Visible;
                    mQuickStack5x2.Visibility = ViewStates.Visible;
                    mQuickStack5x.Visibility = ViewStates.Visible;
                    mQuickStack4x4.Visibility = ViewStates.Visible;
                    mQuickStack4x3.Visibility = ViewStates.Visible;
                    break;
                case 71:
                    mQuickStack4x2.Visibility = ViewStates.Visible;
                    mQuickStack4x.Visibility = ViewStates.Visible;
                    mQuickStack3x3.Visibility = ViewStates.Visible;
                    break;
            }

            if (DataManager.Manager.PreferredSport.Id == 117)
            {
                mQuickStack4x4.Visibility = ViewStates.Gone;
                mQuickStack4x3.Visibility = ViewStates.Gone;
            }

            foreach (QuickStack stack in LHQManager.Manager.quickStacks)
            {
                if (stack.key.Equals("5-3"))
                {
                    mQuickStack5x3_et.Visibility = ViewStates.Visible;
                    mQuickStack5x3_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("5-2"))
                {
                    mQuickStack5x2_et.Visibility = ViewStates.Visible;
                    mQuickStack5x2_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("5-X"))
                {
                    mQuickStack5x_et.Visibility = ViewStates.Visible;
                    mQuickStack5x_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("4-4"))
                {
                    mQuickStack4x4_et.Visibility = ViewStates.Visible;
                    mQuickStack4x4_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("4-3"))
                {
                    mQuickStack4x3_et.Visibility = ViewStates.Visible;
                    mQuickStack4x3_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("4-2"))
                {
                    mQuickStack4x2_et.Visibility = ViewStates.Visible;
                    mQuickStack4x2_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("4-X"))
                {
                    mQuickStack4x_et.Visibility = ViewStates.Visible;
                    mQuickStack4x_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("3-3"))
                {
                    mQuickStack3x3_et.Visibility = ViewStates.Visible;
                    mQuickStack3x3_et.Text = (stack.exposure * 100f).ToString("0");
                }
            }
        }

        void setupLOLQuickstackVisibilities()
        {
            mHitterStacks.SetText("LOL QUICK STACKS", TextView.BufferType.Normal);
            mHitterStacks.Visibility = ViewStates.Visible;

            switch (DataManager.Manager.PreferredSite.Id)
            {
                case LHQSite.FD:
                    mQuickStack4x2.Visibility = ViewStates.Visible;
                    mQuickStack3x3.Visibility = ViewStates.Visible;
                    break;
                case LHQSite.DK:
                    mQuickStack4x3.Visibility = ViewStates.Visible;
                    mQuickStack4x2.Visibility = ViewStates.Visible;
                    mQuickStack3x3.Visibility = ViewStates.Visible;
                    break;
            }

            foreach (QuickStack stack in LHQManager.Manager.quickStacks)
            {
                if (stack.key.Equals("5-3"))
                {
                    mQuickStack5x3_et.Visibility = ViewStates.Visible;
                    mQuickStack5x3_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("5-2"))
                {
                    mQuickStack5x2_et.Visibility = ViewStates.Visible;
                    mQuickStack5x2_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("5-X"))
                {
                    mQuickStack5x_et.Visibility = ViewStates.Visible;
                    mQuickStack5x_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("4-4"))
                {
                    mQuickStack4x4_et.Visibility = ViewStates.Visible;
                    mQuickStack4x4_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("4-3"))
                {
                    mQuickStack4x3_et.Visibility = ViewStates.Visible;
                    mQuickStack4x3_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("4-2"))
                {
                    mQuickStack4x2_et.Visibility = ViewStates.Visible;
                    mQuickStack4x2_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("4-X"))
                {
                    mQuickStack4x_et.Visibility = ViewStates.Visible;
                    mQuickStack4x_et.Text = (stack.exposure * 100f).ToString("0");
                }
                if (stack.key.Equals("3-3"))
                {
                    mQuickStack3x3_et.Visibility = ViewStates.Visible;
                    mQuickStack3x3_et.Text = (stack.exposure * 100f).ToString("0");
                }
            }
        }
    }

    // One NFLQuickStackEditorListener is in the build: the fuller one of NFLQuickStackEditorListener.cs (it also saves the slate data).
#if LHQ_BUILD_RULES_OWN_EDITOR_LISTENER
    class NFLQuickStackEditorListener : Java.Lang.Object, TextView.IOnEditorActionListener, View.IOnFocusChangeListener
    {
        public NFLQuickStackRulesObject nFLQuickStackRulesObject { get; set; }

        public NFLQuickStackEditorListener(NFLQuickStackRulesObject quickStackRulesObject)
        {
            nFLQuickStackRulesObject = quickStackRulesObject;

        }

        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            InputMethodManager imm = InputMethodManager.FromContext(global::Android.App.Application.Context);

            if (actionId == global::Android.Views.InputMethods.ImeAction.Done)
            {

                if (String.IsNullOrEmpty(v.Text))
                {
                    nFLQuickStackRulesObject.value = 0;
                }
                else
                {
                    nFLQuickStackRulesObject.value = long.Parse(v.Text);
                }

                v.ClearFocus();
                imm.HideSoftInputFromWindow(v?.WindowToken, 0);
                return true;
            }
            return false;
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
            InputMethodManager imm = InputMethodManager.FromContext(global::Android.App.Application.Context);

            if (!hasFocus)
            {
                if (String.IsNullOrEmpty(((TextView)v).Text))
                {
                    nFLQuickStackRulesObject.value = 0;
                }
                else
                {
                    nFLQuickStackRulesObject.value = long.Parse(((TextView)v).Text);
                }
                imm.HideSoftInputFromWindow(v?.WindowToken, 0);
            }
        }
    }
#endif
}
