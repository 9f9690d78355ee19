/*
 * Shows generated lineups in tabs and drives their generation through a view model shared at
 * activity scope. On resume it connects a pager adapter to the tab strip and subscribes to the
 * model's loading flag and built-lineup count. It then either starts optimization on a background
 * task or posts the cached results again. Observers and button handlers are attached in OnResume
 * and detached in OnPause, and destroying the view clears the model so the next resume optimizes
 * again.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using Java.Lang;
using SharedQB;
using Fragment = AndroidX.Fragment.App.Fragment;
using TabLayout = Google.Android.Material.Tabs.TabLayout;

namespace JallaTra.Android
{
	public class LHQMultiLineupParentFragment : Fragment, IObserver
	{
		private LHQMultiLineupViewModel viewModel;
		private TabLayout             mTabLayout;
		private ViewPager             mViewPager;
		private Button                mRebuildButton;
		private Button                mExportButton;
		private TextView              lineupBuilt;
		private ProgressBar           mProgressBar;

		private LHQMultiLineupPagerAdapter? mLhqMultiLineupPagerAdapter;
		private NavController?              navController;

		public static LHQMultiLineupParentFragment NewInstance(string playerExposureData)
		{
			var fragment  = new LHQMultiLineupParentFragment();
			var argBundle = new Bundle();
			argBundle.PutString(LHQPlayerExposureFragment.PLAYER_EXPOSURE_DATA_KEY, playerExposureData);
			fragment.Arguments = argBundle;
			return fragment;
		}

		public override void OnCreate(Bundle? savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// The model is scoped to the activity rather than this fragment, so the same instance
			// and its cached results outlive this fragment's view and can be reached from other
			// fragments of that activity.
			viewModel =  new ViewModelProvider(RequireActivity()).Get(Class.FromType(typeof(LHQMultiLineupViewModel))) as LHQMultiLineupViewModel;
		}

		public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.LHQMultiLineupParentFragment, container, false);
		}

		public override void OnViewCreated(View view, Bundle? savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			mViewPager     = view.FindViewById<ViewPager>(Resource.Id.viewpager);
			mTabLayout     = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
			mRebuildButton = view.FindViewById<Button>(Resource.Id.rebuild_btn);
			mExportButton  = view.FindViewById<Button>(Resource.Id.export_btn);
			lineupBuilt    = view.FindViewById<TextView>(Resource.Id.lineups_built_count);
			// The progress bar is looked up in the activity layout, not this fragment's view,
			// which is why every later use checks it for null.
			mProgressBar   = Activity.FindViewById<ProgressBar>(Resource.Id.progress_bar);

			if (Activity is not AppCompatActivity appCompatActivity)
			{
				return;
			}

			var toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
			appCompatActivity.SetSupportActionBar(toolbar);

			appCompatActivity.SupportActionBar.SetHomeButtonEnabled(false);
			appCompatActivity.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
			appCompatActivity.SupportActionBar.SetDisplayShowTitleEnabled(false);
		}

		public override void OnResume()
		{
			base.OnResume();

			navController = Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment);

			viewModel.isLoading.Observe(this, this);
			viewModel.lineupsBuiltLiveData.Observe(this, this);

			mLhqMultiLineupPagerAdapter ??= new LHQMultiLineupPagerAdapter(ChildFragmentManager);
			mViewPager.Adapter = mLhqMultiLineupPagerAdapter;
			mTabLayout.SetupWithViewPager(mViewPager);

			mExportButton.Visibility = LHQManager.Manager.currentSite == 50 ? ViewStates.Gone  : ViewStates.Visible;
			
			// Both strings empty or null means no finished result is cached, either from a fresh
			// model or after ClearAllData, so optimization runs off the UI thread; otherwise the
			// cached lists are posted again to refill the tabs.
			if (string.IsNullOrEmpty(viewModel.mLineupListJson) && string.IsNullOrEmpty(viewModel.mPositionListJson))
			{
				Task.Run(() =>
				         {
					         viewModel.optimize();
				         });
			}
			else
			{
				viewModel.AddExposureData(viewModel.distinctPlayers);
				viewModel.AddMultiLineupData(viewModel.multiLineupData);
			}

			// These are subscribed here and removed in OnPause; without that pairing each resume
			// would add another handler and one click would fire several times.
			mExportButton.Click += ExportButtonClicked;
			mRebuildButton.Click += RebuildButtonClicked;
		}

		public override void OnPause()
		{
			base.OnPause();

			viewModel?.isLoading?.RemoveObserver(this);
			viewModel?.lineupsBuiltLiveData?.RemoveObserver(this);

			if (mExportButton != null)
			{
				mExportButton.Click -= ExportButtonClicked;
			}

			if (mRebuildButton != null)
			{
				mRebuildButton.Click -= RebuildButtonClicked;
			}

			if (mProgressBar!= null)
			{
				mProgressBar.Visibility = ViewStates.Gone;
			}
		}

		private void ExportButtonClicked(object? sender, EventArgs args)
		{
			// Both strings are set only when setup finishes, so a click during a build or after a
			// failed run shows the toast instead of navigating.
			if (!string.IsNullOrEmpty(viewModel.mLineupListJson) && !string.IsNullOrEmpty(viewModel.mPositionListJson))
			{
				navController.Navigate(Resource.Id.lhqExportFragment);
			}
			else
			{
				Toast.MakeText(Activity, "lineups not available", ToastLength.Short).Show();
			}
		}

		private void RebuildButtonClicked(object? sender, EventArgs args)
		{
			// Resets the counter to 0 and empties the cached results before the new background
			// run, so observers see an empty state until the new lineups arrive.
			viewModel.lineupsBuiltLiveData.PostValue(0);
			viewModel.ClearAllData();
			Task.Run(() =>
			{
				viewModel.optimize();
			});
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();

			viewModel.lineupsBuiltLiveData.PostValue(0);
			viewModel.ClearAllData();
		}

		public void OnChanged(Java.Lang.Object? p0)
		{
			// One callback serves both subscriptions, so the payload type picks the branch: a
			// Boolean comes from isLoading and an Integer from lineupsBuiltLiveData.
			if (p0 is Java.Lang.Boolean isLoading)
			{
				handleProgressBar(isLoading);
			}
			if (p0 is Integer integer)
			{
				lineupBuilt.Text = "Lineups Built: " + integer + "/" + LHQManager.Manager.num_lineups;
			}
		}

		/// <summary>
		/// Shows the bar and the built counter together while loading and hides both when done; if
		/// the activity has no progress bar, neither view changes.
		/// </summary>
		private void handleProgressBar(Java.Lang.Boolean isLoading)
		{
			if (mProgressBar != null)
			{
				mProgressBar.Visibility = (bool) isLoading ? ViewStates.Visible : ViewStates.Gone;
				if ((bool) isLoading)
				{
					if (lineupBuilt != null)
					{
						lineupBuilt.Visibility = ViewStates.Visible;
					}
					mProgressBar.Visibility = ViewStates.Visible;
				}
				else
				{
					mProgressBar.Visibility = ViewStates.Gone;
					if (lineupBuilt != null)
					{
						lineupBuilt.Visibility = ViewStates.Gone;
					}
				}
			}
		}
	}
}
