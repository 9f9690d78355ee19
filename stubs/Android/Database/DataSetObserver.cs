// Stand-in for Android.Database.DataSetObserver of Mono.Android (Xamarin.Android platform is not available on Linux).
namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }

        public virtual void OnInvalidated() { }
    }
}
