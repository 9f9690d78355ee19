// Stand-in for the Bumptech Glide binding (Xamarin.Android platform is not available on Linux): nothing is fetched
// or drawn; a load shows its placeholder (or the drawable it loads) and the image view remembers the URL.
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Bumptech.Glide
{
    public static class Glide
    {
        public static RequestManager With(Context context) => new RequestManager();

        public static RequestManager With(View view) => new RequestManager();
    }

    public class RequestManager : Java.Lang.Object
    {
        public RequestBuilder Load(string url) => new RequestBuilder().Load(url);

        public RequestBuilder Load(int resourceId) => new RequestBuilder().Load(resourceId);

        public RequestBuilder Load(Java.Lang.Object model) => new RequestBuilder().Load(model);

        public RequestBuilder AsDrawable() => new RequestBuilder();
    }

    public class RequestBuilder : Java.Lang.Object
    {
        object model;
        int placeholder;

        public RequestBuilder Load(string url) { model = url; return this; }

        public RequestBuilder Load(int resourceId) { model = resourceId; return this; }

        public RequestBuilder Load(Java.Lang.Object model) { this.model = model is Java.Lang.Integer id ? (int)id : model?.ToString(); return this; }

        public RequestBuilder Placeholder(int resourceId) { placeholder = resourceId; return this; }

        public RequestBuilder CircleCrop() => this;

        /// <summary>
        /// The listener is dropped and is never called, neither on success nor on failure.
        /// </summary>
        public RequestBuilder Listener(Request.IRequestListener listener) => this;

        public void Into(ImageView view)
        {
            if (model is int resourceId)
            {
                view.SetImageResource(resourceId);
                return;
            }
            view.SetImageResource(placeholder);
            view.ImageUrl = model as string;
        }
    }
}

namespace Bumptech.Glide.Load
{
    public sealed class DataSource : Java.Lang.Object
    {
        DataSource() { }
    }
}

namespace Bumptech.Glide.Load.Engine
{
    public class GlideException : Java.Lang.Exception
    {
    }
}

namespace Bumptech.Glide.Request.Target
{
    public interface ITarget
    {
    }
}

namespace Bumptech.Glide.Request
{
    public interface IRequestListener
    {
        bool OnLoadFailed(Load.Engine.GlideException e, Java.Lang.Object model, Target.ITarget target, bool isFirstResource);

        bool OnResourceReady(Java.Lang.Object resource, Java.Lang.Object model, Target.ITarget target, Load.DataSource dataSource, bool isFirstResource);
    }
}
