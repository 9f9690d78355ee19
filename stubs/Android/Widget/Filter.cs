// Stand-in for Android.Widget.Filter and Android.Runtime.JavaList of Mono.Android (Xamarin.Android platform is not available on Linux).
using System.Collections;
using System.Collections.Generic;

namespace Android.Widget
{
    public interface IFilterable
    {
        Filter Filter { get; }
    }

    /// <summary>Filters an adapter's rows: the filtering runs at once, the results are published on the UI loop.</summary>
    public abstract class Filter : Java.Lang.Object
    {
        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);

        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);

        public void InvokeFilter(string constraint)
        {
            var text = constraint == null ? null : new Java.Lang.String(constraint);
            // Runs on the caller's thread here, while Android runs PerformFiltering on a worker
            // thread.
            var results = PerformFiltering(text);
            AndroidStubs.Device.Require.Post(() => PublishResults(text, results));
        }

        public class FilterResults : Java.Lang.Object
        {
            public int Count { get; set; }
            public Java.Lang.Object Values { get; set; }
        }
    }
}

namespace Android.Runtime
{
    public class JavaList<T> : Java.Lang.Object, IEnumerable<T>
    {
        readonly List<T> items = new List<T>();

        public JavaList() { }

        public JavaList(IEnumerable<T> items) { this.items.AddRange(items); }

        public T this[int index] => items[index];

        public void Add(T item) => items.Add(item);

        public void Clear() => items.Clear();

        public int Size() => items.Count;

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
