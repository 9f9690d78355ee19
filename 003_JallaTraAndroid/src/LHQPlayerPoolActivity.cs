/*
 * Activity with only a label attribute; its OnCreate runs the base setup and sets no layout.
 */
using Android.App;
using Android.OS;

namespace JallaTra.Android
{
    [Activity(Label = "LHQPlayerPoolActivity")]
    public class LHQPlayerPoolActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
