/*
 * Fragment that places a spinner in the options menu and reports the chosen IStringObject through
 * the GenericSelected event. The constructor takes the list plus the menu and menu-item resource
 * ids. OnAttach wraps the list in a GenericListAdapter and turns on the options menu.
 * OnCreateOptionsMenu then inflates the menu, takes the item's action view as the Spinner, and
 * wires in the adapter and this fragment as its listener. Each selection passes from
 * OnItemSelected through OnObjectSelected to the event's subscribers.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using JallaTra.Core.Models;
using AndroidX.Core.View;

using Android.Content;
using SharedQB;

namespace JallaTra.Android
{
    public class GenericSelectionFragment : Fragment, AdapterView.IOnItemSelectedListener
    {
		Spinner GenericSpinner;
		GenericListAdapter GenericListAdapter;
		List<IStringObject> mylist;
		int myMenu;
		int myMenuItem;
		public event GenericSelected GenericSelected;

		public GenericSelectionFragment(List<IStringObject> list, int menu, int menuItem)
		{
			mylist = list;
			myMenu = menu;
			myMenuItem = menuItem;
		}
	
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

		public override void OnAttach(Context context)
		{
			base.OnAttach(context);
			GenericListAdapter = new GenericListAdapter(Activity, Resource.Layout.GenericListMenuItem);
			GenericListAdapter.Objects = mylist;
			// Without HasOptionsMenu the framework never calls OnCreateOptionsMenu, so the spinner
			// would never be set up.
			HasOptionsMenu = true;
		}

		public override void OnDetach()
		{
			// Turning the flag off before detaching stops this fragment from adding its menu once
			// it is no longer attached.
			HasOptionsMenu = false;
			base.OnDetach();
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu(menu, inflater);
			inflater.Inflate(myMenu, menu);

			var item = menu.FindItem(myMenuItem);
			// The action view must be a Spinner: any other view type throws InvalidCastException
			// here. A missing action view leaves GenericSpinner null, and the wiring below is
			// skipped.
			GenericSpinner = (Spinner)MenuItemCompat.GetActionView(item);

			if (GenericSpinner != null)
			{
				this.GenericSpinner.OnItemSelectedListener = this;
				this.GenericSpinner.Adapter = GenericListAdapter;
				this.GenericSpinner.SetSelection(0);
			}
		}

		//"listens" to when one of the spinner items are selected. 
		public void OnItemSelected(AdapterView parent, View view, int position, long id)
		{
			// Passes the model that the adapter holds at the chosen position.
			OnObjectSelected(GenericListAdapter.GetModelObject(position));
		}

		public void OnNothingSelected(AdapterView parent)
		{
			//do nothing
		}

		void OnObjectSelected(IStringObject name)
		{
			// With no subscribers the null-conditional call does nothing, so the selection is
			// simply dropped.
			GenericSelected?.Invoke(name);
		}
    }
}
