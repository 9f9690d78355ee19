using System.Threading.Tasks;
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Lifecycle;
using AndroidX.Navigation;

namespace JallaTra.Android
{
    [Activity(Label = "@string/app_name", MainLauncher = true)]
    public class MainActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);

            var mainViewModel = new ViewModelProvider(this).Get(Java.Lang.Class.FromType(typeof(MainViewModel))) as MainViewModel;
            Task.Run(() => mainViewModel.Login()).ContinueWith(login =>
            {
                if (login.Status == TaskStatus.RanToCompletion && login.Result)
                {
                    RunOnUiThread(() => Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.lhqStartFragment));
                }
            });
        }
    }
}
