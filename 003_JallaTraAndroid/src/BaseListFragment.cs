/*
 * Builds a list fragment whose list sits inside a pull-to-refresh container and whose adapter is
 * created from its type parameter. OnCreateView makes the adapter and wraps the base list view in
 * a SwipeRefreshLayout, and OnViewCreated then binds the adapter to the ListView and listens for
 * scrolling. Scrolling allows refresh only at the top of the list, a pull calls the abstract
 * UpdateData, and clicks pass the tapped position to the adapter's selection.
 */
using System.Threading.Tasks;

using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;

using Java.Interop;

using Object = Java.Lang.Object;

namespace JallaTra.Android {
    public abstract class BaseListFragment<TItem, TCellHolder, TListAdapter> : 
        ListFragment, 
        IListFragment<TItem, TCellHolder, TListAdapter>,
        SwipeRefreshLayout.IOnRefreshListener
        where TCellHolder: class, IListCellHolder<TItem>
        where TListAdapter: class, IListAdapter<TItem, TCellHolder>,IListAdapter {

        #region Properties

        public abstract int ContentViewResourceId { get; }
        public abstract int CellResourceId { get; }
        public SwipeRefreshLayout Refresher { get; private set; }

        public new TListAdapter ListAdapter {
            get { return base.ListAdapter as TListAdapter; }
            set { base.ListAdapter = value; }
        }

        public abstract Task UpdateData();

        #endregion Properties

        #region Constructor

        #endregion Constructor

        #region Functions

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            var baseView = base.OnCreateView(inflater, container, savedInstanceState);

            // Activator only finds public constructors, so the concrete adapter type needs a
            // public constructor taking a Context and an int, which receives the cell layout id.
            ListAdapter = (TListAdapter)System.Activator.CreateInstance(typeof(TListAdapter), new object[] { baseView.Context, CellResourceId });
            Refresher = new SwipeRefreshLayout(baseView.Context);

            Refresher.AddView(baseView);
            Refresher.LayoutParameters = baseView.LayoutParameters;

            Refresher.SetOnRefreshListener(this);
            Refresher.SetColorSchemeResources(SharedQB.Resource.Color.jallatra_light_blue,
                                                SharedQB.Resource.Color.jallatra_blue,
                                                SharedQB.Resource.Color.jallatra_orange,
                                                SharedQB.Resource.Color.jallatra_light_orange);

            // The refresher, holding the base view as its child, becomes the fragment's root view.
            return Refresher;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);

            ListView.Adapter = ListAdapter;
            ListView.Scroll += OnScroll;
        }

        public override void OnListItemClick(ListView l, View v, int position, long id) {
            base.OnListItemClick(l, v, position, id);

            // Marks the tapped row at once; the adapter's redraw then keeps it selected when rows
            // are rebuilt.
            v.Selected = true;
            if(position != ListAdapter.SelectedPosition)
            {
                ListAdapter?.SetSelectedPosition(position);
            }
        }

        public virtual void OnScroll(object sender, AbsListView.ScrollEventArgs e) {
            if (Refresher == null)
                return;

            // RefreshEnabled has no setter and is false unless a subclass overrides it, so without
            // an override the first scroll event switches pull-to-refresh off.
            if (!RefreshEnabled) {
                Refresher.Enabled = false;
                return;
            }

            var listView = sender as AbsListView;
            if (listView == null)
                return;

            bool topOfList = false;
            if (listView != null) {
                var firstChild = listView.ChildCount > 0 ? listView.GetChildAt(0) : null;
                // An empty list counts as being at the top; otherwise the top is reached when the
                // first visible child's top edge is at 0.
                topOfList = firstChild != null ? firstChild.Top == 0 : true;
            }
            Refresher.Enabled = topOfList;
        }

        public virtual void OnRefresh() {
            var activity = Activity;
            var refresher = Refresher;

            // The continuation runs whether UpdateData succeeds or fails and moves to the UI
            // thread to stop the spinner, using the activity and refresher captured before the
            // call.
            UpdateData().ContinueWith((task) => {
                if (refresher != null && activity != null) {
                    activity.RunOnUiThread(() => {
                        refresher.Refreshing = false;
                    });
                }
            });
        }

        public virtual bool RefreshEnabled { get; }

        #endregion Functions
    }
}
