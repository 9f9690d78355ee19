/*
 * Holds a row's check box and records every CheckedChange handler attached through it, so a
 * recycled row can drop its previous item's handlers and reset its text and checked state before
 * reuse.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Widget;

namespace JallaTra.Android {
    public class CheckBoxListCellHolder<T> : BaseListCellHolder<T> {

        List<EventHandler<CompoundButton.CheckedChangeEventArgs>> delegates = new List<EventHandler<CompoundButton.CheckedChangeEventArgs>>();

        /// <summary>
        /// Handlers go straight to CheckBoxView, so SetSubviewsFromParentView must have run before
        /// subscribing.
        /// </summary>
        public event EventHandler<CompoundButton.CheckedChangeEventArgs> CheckedChange {
            add {
                CheckBoxView.CheckedChange += value;
                delegates.Add(value);
            }
            remove {
                CheckBoxView.CheckedChange -= value;
                delegates.Remove(value);
            }
        }

        public void RemoveAllEventHandlers() {
            foreach (EventHandler<CompoundButton.CheckedChangeEventArgs> handler in delegates) {
                CheckBoxView.CheckedChange -= handler;
            }
            delegates.Clear();
        }

        public CheckBox CheckBoxView { get; set; }
        public View cellView { get; set; }

        public override void SetSubviewsFromParentView(View parentView) {
            base.SetSubviewsFromParentView(parentView);
            CheckBoxView = parentView.FindViewById<CheckBox>(SharedQB.Resource.Id.checkBox);
            cellView = parentView.FindViewById(SharedQB.Resource.Id.CheckBoxListCell);
            // Puts the freshly found views into the same blank state a recycled row gets.
            PrepareForReuse();
        }

        public override void PrepareForReuse() {
            base.PrepareForReuse();
            var cb = CheckBoxView;
            if (cb == null) return;
            cb.Text = "";
            // Handlers are removed before unchecking, so clearing the box does not fire handlers
            // left from the previous item.
            RemoveAllEventHandlers();
            CheckBoxView.Checked = false;
        }

    }
}
