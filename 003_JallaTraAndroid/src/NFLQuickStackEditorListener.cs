/*
 * Stores a whole number typed into a quick-stack rule field into its rules object when the user
 * presses Done or when the field loses focus. Both paths treat empty text as 0 and otherwise parse
 * it as a long, then hide the keyboard and start a background save of slate data through
 * LHQManager. Each listener is tied to the one rules object passed to its constructor.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Android.Util;
using Android.Content;
using JallaTra.Core.Models;

namespace JallaTra.Android
{

    public class NFLQuickStackEditorListener : Java.Lang.Object, TextView.IOnEditorActionListener, View.IOnFocusChangeListener
    {
        NFLQuickStackRulesObject rules;
        public NFLQuickStackEditorListener(NFLQuickStackRulesObject rules)
        {
            this.rules = rules;
        }
        public bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e)
        {

            InputMethodManager imm = InputMethodManager.FromContext(Application.Context);

            // Only Done commits the value; every other action still returns true, so the event
            // counts as consumed.
            if (actionId == ImeAction.Done)
            {

                Log.Debug("NFLQuickStackEditorListener", "textView Id: " + v.Id);
                if (v.Text == string.Empty)
                {
                    rules.value = 0;
                }
                else
                {
                    // "12" becomes 12; text that is not a whole number makes long.Parse throw
                    // here.
                    rules.value = long.Parse(v.Text);
                }
                imm.HideSoftInputFromWindow(v.WindowToken, 0);

                // The save runs off the UI thread and is not awaited, so this returns at once.
                Task.Run(() => LHQManager.Manager.saveSlateData());
                return true;

            }
            return true;
        }
        public void OnFocusChange(View v, bool hasFocus)
        {

            InputMethodManager imm = InputMethodManager.FromContext(Application.Context);
            // Gaining focus does nothing; only leaving the field commits.
            if (hasFocus == true)
            {
                return;
            }
            TextView box = v as TextView;
            if (box?.Text == string.Empty)
            {
                rules.value = 0;
                imm.HideSoftInputFromWindow(v.WindowToken, 0);
                Task.Run(() => LHQManager.Manager.saveSlateData());
                return;
            }

            // Same parse as the Done path, with the same exception for text that is not a whole
            // number.
            rules.value = long.Parse(box.Text);
            imm.HideSoftInputFromWindow(box.WindowToken, 0);

            Task.Run(() => LHQManager.Manager.saveSlateData());

        }
    }
}
