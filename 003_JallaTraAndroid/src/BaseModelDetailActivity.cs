/*
 * Declares generic bases for screens that show one model object: the activity inflates the layout
 * named by ContentViewResourceId in OnCreate, and both the activity and the fragment expose a
 * settable ModelObject.
 */
using AndroidX.AppCompat.App;

using Android.OS;

using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public abstract class BaseModelDetailActivity<TModel> : AppCompatActivity
        where TModel : IModelObject
    {
        public abstract int ContentViewResourceId { get; }

        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);
            this.SetContentView(ContentViewResourceId);
        }
        
        public TModel ModelObject { get; set; }
    }

    public class BaseModelDetailFragment<TModel> :  AndroidX.Fragment.App.Fragment
        where TModel:IModelObject
    {
        public TModel ModelObject { get; set; }
    }

}
