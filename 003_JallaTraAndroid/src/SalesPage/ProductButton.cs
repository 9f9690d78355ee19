/*
 * A custom View that inflates the lhq_product_button layout into the given root when constructed.
 * Both constructors store root before calling Initialize, because Initialize reads it.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Color = Android.Graphics.Color;

namespace JallaTra.Android.SalesPage
{
    public class ProductButton : View
    {

        ViewGroup? root;

        public ProductButton(Context context, ViewGroup? root) : base(context)
        {
            this.root = root;
            Initialize(context);
        }

        public ProductButton(Context context, IAttributeSet attrs, ViewGroup? root) : base(context, attrs)
        {
            this.root = root;
            Initialize(context);
        }

        private void Initialize(Context context)
        {
            // View.Inflate attaches the new layout to root when root is non-null, so it becomes a
            // child of root rather than of this view.
            Inflate(context, Resource.Layout.lhq_product_button, root);
        }

    }
}
