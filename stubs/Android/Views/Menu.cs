// Stand-in for the options menu types of Mono.Android (Xamarin.Android platform is not available on Linux).
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using AndroidStubs;

namespace Android.Views
{
    /// <summary>
    /// Only FindItem is declared here; Android's IMenu also has Add, Clear, Size, GetItem and more.
    /// </summary>
    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        View ActionView { get; }
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);

        public void Clear() => Items.Clear();
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }
        public string Title { get; set; }
        public bool Visible { get; set; } = true;
        public View ActionView { get; set; }
    }

    /// <summary>Fills a menu from the app's Resources/menu/*.xml.</summary>
    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        public MenuInflater(Context context) { this.context = context; }

        public virtual void Inflate(int menuRes, IMenu menu) => Inflation.InflateMenu(context, menuRes, (Menu)menu);
    }
}
