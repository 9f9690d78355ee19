/*
 * Activity-scoped view model holding only one private, untyped MutableLiveData named user.
 */
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;

using Java.Util;
using AndroidX.Navigation;
using Android.Media;
using JallaTra.Core.Models;
using Android.OS;

namespace JallaTra.Android.Main
{
    public class MainViewModel : AndroidX.Lifecycle.ViewModel
    {
        private MutableLiveData user = new MutableLiveData();
    }
}
