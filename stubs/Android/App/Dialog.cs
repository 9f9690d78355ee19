// Stand-in for Android.App.Dialog and Android.App.AlertDialog of Mono.Android (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using AndroidStubs;

namespace Android.App
{
    /// <summary>A window over the activity. Shown dialogs are printed by the device and answered with `dialog BUTTON`.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal sealed class Button
        {
            public int Which;
            public string Text;
            public EventHandler<DialogClickEventArgs> Handler;
        }

        internal Android.Views.View ContentView;
        internal string TitleText;
        internal string MessageText;
        internal readonly List<Button> Buttons = new List<Button>();
        IDialogInterfaceOnDismissListener dismissListener;

        public Dialog(Context context) { Context = context; }

        public Context Context { get; }

        internal bool IsShowing { get; private set; }

        /// <summary>
        /// Nothing in this stub reads this flag. On Android it decides whether back presses and
        /// outside touches dismiss the dialog.
        /// </summary>
        internal bool Cancelable { get; set; } = true;

        public event EventHandler DismissEvent;

        public event EventHandler ShowEvent;

        public virtual void SetTitle(string title) => TitleText = title;

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            IsShowing = true;
            var device = Device.Require;
            device.Dialogs.Add(this);
            device.Print(Describe());
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            Device.Current?.Dialogs.Remove(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
            dismissListener?.OnDismiss(this);
        }

        /// <summary>
        /// Cancel only dismisses the dialog here; on Android it also notifies a cancel listener
        /// first.
        /// </summary>
        public virtual void Cancel()
        {
            Dismiss();
        }

        /// <summary>A tap on a button: its handler runs, then the dialog goes away.</summary>
        internal bool Click(string text)
        {
            var button = Buttons.FirstOrDefault(b => string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase));
            if (button == null)
            {
                return false;
            }
            button.Handler?.Invoke(this, new DialogClickEventArgs(button.Which));
            Dismiss();
            return true;
        }

        internal string Describe()
        {
            var text = string.Join(" — ", new[] { TitleText, MessageText }.Where(t => !string.IsNullOrEmpty(t)));
            // Buttons as Android lays them out: neutral, negative, positive.
            var buttons = Buttons.OrderBy(b => -b.Which).Select(b => "[" + b.Text + "]");
            var line = string.Join(" ", new[] { text }.Concat(buttons).Where(t => t.Length > 0));
            return "dialog: " + (line.Length > 0 ? line : GetType().Name);
        }

        internal void SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            Buttons.RemoveAll(b => b.Which == which);
            Buttons.Add(new Button { Which = which, Text = text, Handler = handler });
        }
    }

    public class AlertDialog : Dialog
    {
        internal const int ButtonPositive = -1;
        internal const int ButtonNegative = -2;
        internal const int ButtonNeutral = -3;

        protected AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => MessageText = message;

        public class Builder : Builder<AlertDialog, Builder>
        {
            public Builder(Context context) : base(new AlertDialog(context)) { }
        }

        /// <summary>The builder of both alert dialogs (this one and AppCompat's): each setter answers its own builder.</summary>
        public abstract class Builder<TDialog, TBuilder> : Java.Lang.Object
            where TDialog : AlertDialog where TBuilder : Builder<TDialog, TBuilder>
        {
            readonly TDialog dialog;

            protected Builder(TDialog dialog) { this.dialog = dialog; }

            TBuilder Set(Action<TDialog> set) { set(dialog); return (TBuilder)this; }

            public TBuilder SetTitle(string title) => Set(d => d.TitleText = title);
            public TBuilder SetMessage(string message) => Set(d => d.MessageText = message);
            public TBuilder SetCancelable(bool cancelable) => Set(d => d.Cancelable = cancelable);
            public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(d => d.SetButton(ButtonPositive, text, handler));
            public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(d => d.SetButton(ButtonNegative, text, handler));
            public TBuilder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(d => d.SetButton(ButtonNeutral, text, handler));

            /// <summary>
            /// The dialog is made when the builder is constructed, so each Create or Show returns
            /// the same instance, whereas AndroidX builds a new dialog on each call.
            /// </summary>
            public TDialog Create() => dialog;

            public TDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }
}
