/*
 * Shows the plans layout in a Material bottom sheet that opens fully expanded. OnCreateView
 * inflates the layout. OnCreateDialog hooks the dialog's show event so the sheet is switched to
 * the expanded state as soon as it appears.
 */
using Android.App;
using Android.Content;
using Android.OS;

using Android.Views;
using static Android.Content.Res.Resources;
using static Android.Views.View;
using Android.Animation;
using static Android.Views.ViewTreeObserver;
using AndroidX.Lifecycle;
using JallaTra.Core.Networking.Ecr;
using RestSharp;
using Newtonsoft.Json;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomSheet;
using JallaTra.Android.Models;

using JallaTra.Core.Networking.Clayton;
using JallaTra.Core.Models;
using Android.Views.Animations;
using Java.Time;
using Android.Net;
using Android.Provider;
using Xamarin.Android.Net;
using Android.Content.Res;
using Android.Service.Autofill;
using SharedQB;

namespace JallaTra.Android
{
    public class ViewPlansBottomSheet : BottomSheetDialogFragment, IDialogInterfaceOnShowListener
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.bottom_sheet_plans_fragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            // Setting StateExpanded on show opens the sheet at full height instead of its
            // collapsed peek height. The cast assumes the base dialog is a BottomSheetDialog, and
            // the sheet view is found by the library's design_bottom_sheet id.
            dialog.ShowEvent += (sender, args) =>
            {
                var bottomSheetDialog = (BottomSheetDialog)sender;
                var bottomSheet = bottomSheetDialog.FindViewById<FrameLayout>(Resource.Id.design_bottom_sheet);
                BottomSheetBehavior.From(bottomSheet).State = BottomSheetBehavior.StateExpanded;
            };
            return dialog;
        }

        public void OnShow(IDialogInterface dialog)
        {
            var d = (BottomSheetDialog)dialog;
        }
    }
}
