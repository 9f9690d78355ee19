/*
 * Shows one row per player projection in a RecyclerView, with exposure, lineup count, ownership,
 * team and expert-filter dots. Each row also lets the user type minimum and maximum exposure
 * bounds, which are written straight into the projection and into LHQManager's likedPlayers
 * collection. AddAll fills the list and Clear empties it, while OnBindViewHolder reads both that
 * list and shared LHQManager and DataManager state on every bind. Editor and focus handlers are
 * rewired on each bind, so they always act on the projection the row currently shows. Each
 * accepted edit recolors the field borders and starts a background saveSlateData call that is not
 * awaited.
 */
using Android.App;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android.Classes.LineupHQExpress;
using JallaTra.Core.Models;
using JallaTra.Core.Sites;
using SharedQB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlertDialog = Android.App.AlertDialog;
using Font = JallaTra.Core.Data.Font;
using ImageView = Android.Widget.ImageView;
using TextView = Android.Widget.TextView;
using AndroidX.AppCompat.App;

namespace JallaTra.Android
{
    /// <summary>
    /// Also serves as the touch-helper adapter handed to the swipe helper in the fragment.
    /// </summary>
    public class LHQPlayerExposureAdapter : RecyclerView.Adapter, IItemTouchHelperAdapter
    {
        LBResult mResult;
        int mSelectedLineupIndex;
        /// <summary>
        /// Backing list, null until AddAll first runs; ItemCount and Clear both accept the null
        /// state.
        /// </summary>
        List<IProjection>? mProjections;
        /// <summary>
        /// Used for inflating rows, resolving filter colors and getting the input method manager.
        /// </summary>
        Activity activity;

        public LHQPlayerExposureAdapter(Activity activity)
        {
            this.activity = activity;
        }



        /// <summary>
        /// Fills every field of a reused holder from the projection at this position, so each
        /// visual state that can differ between players is set explicitly here.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as LHQPlayerExposureViewHolder;

            IProjection projection = mProjections[position];

            vh.playerName.Text = projection.GetNameFromProjection();
            
            // Displayed exposure is capped at 100%: a value of 120 shows "100%" and a value of 45
            // shows "45%".
            if (projection.percentExposure > 100)
            {
                vh.percentage.Text = "100%";
            }
            else
            {
                vh.percentage.Text = projection.percentExposure.ToString() + "%";
            }

            // The lineup count is capped at the configured num_lineups: with 20 lineups, a count
            // of 25 shows "(20)".
            if (projection.lineupCount > LHQManager.Manager.num_lineups)
            {
                vh.numberOfLineups.Text = "(" + LHQManager.Manager.num_lineups.ToString() + ")";
            }
            else
            {
                vh.numberOfLineups.Text = "(" + projection.lineupCount.ToString() + ")";
            }

            vh.teamName.Text = projection.getTeamHashTag();

            // Both fields are cleared first because holders are reused and would otherwise keep a
            // previous player's bounds.
            vh.maxOwnership.SetText(null);
            vh.minOwnership.SetText(null);
            
            // A bound counts as active when min is above 0 or max is below 100. In that case both
            // numbers are shown with blue borders; otherwise the fields show hints with black
            // borders.
            if (projection.minLiked > 0 || projection.maxLiked < 100)
            {
                vh.maxOwnership.SetText("" + projection.maxLiked);
                vh.minOwnership.SetText("" + projection.minLiked);
                vh.minOwnership.SetBackgroundResource(Resource.Drawable.blue_border);
                vh.maxOwnership.SetBackgroundResource(Resource.Drawable.blue_border);
            }
            else
            {
                vh.maxOwnership.SetHint(Resource.String.max_hint);
                vh.minOwnership.SetHint(Resource.String.min_hint);
                vh.minOwnership.SetBackgroundResource(Resource.Drawable.black_border);
                vh.maxOwnership.SetBackgroundResource(Resource.Drawable.black_border);
            }

            // The position label is hidden for these sport ids. For any other sport it shows the
            // schedule's position text for the preferred site.
            if (DataManager.Manager.PreferredSport.Id is 6 or 10 or 116 or 5)
            {
                vh.positionName.Visibility = ViewStates.Gone;
            }
            else
            {
                vh.positionName.Visibility = ViewStates.Visible;
                vh.positionName.Text = projection.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id);
            }
           
            var pOwnVal = projection.getOwnership(DataManager.Manager.PreferredSite.Id);
            // Ownership is shown with two decimals, so 7.5 becomes "7.50%".
            vh.pOwn.Text = pOwnVal.ToString("0.00") + "%";

            vh.teamHashTag.Text = projection.getTeamHashTag();

            vh.BindView(projection);

            // Excluded rows get a red tint and half transparency. A player that is also locked
            // ends up blue, because the locked check runs second and overwrites the background.
            if (isPlayerRemoved(projection))
            {
                vh.ItemView.SetBackgroundResource(Resource.Color.player_removed_red);
                vh.ItemView.Alpha = .5f;
            }

            if (isPlayerAdded(projection))
            {
                vh.ItemView.SetBackgroundResource(Resource.Color.player_added_blue);
                vh.ItemView.Alpha = .5f;
            }

            var dots = new List<View>
            {
                vh.c1,
                vh.c2,
                vh.c3,
                vh.c4
            };

            // Detaches the handlers stored on this holder by its previous bind. Without this step,
            // a reused row would keep updating the old projection and the handlers would pile up.
            vh.minOwnership.EditorAction -= vh.minEditorActionHandler;
            vh.maxOwnership.EditorAction -= vh.maxEditorActionHandler;
            vh.minOwnership.FocusChange -= vh.minFocusChangeHandler;
            vh.maxOwnership.FocusChange -= vh.maxFocusChangeHandler;

            // Each new lambda is stored on the holder while it is subscribed, so the next bind can
            // remove exactly this delegate.
            vh.minOwnership.EditorAction += vh.minEditorActionHandler = (sender, args) => OnMinEditorAction(sender, args, vh, projection);
            vh.maxOwnership.EditorAction += vh.maxEditorActionHandler = (sender, args) => OnMaxEditorAction(sender, args, vh, projection);

            vh.minOwnership.FocusChange += vh.minFocusChangeHandler = (sender, args) => OnMinEditorFocusChange(sender, args, vh, projection);
            vh.maxOwnership.FocusChange += vh.maxFocusChangeHandler = (sender, args) => OnMaxEditorFocusChange(sender, args, vh, projection);


            SetUpExpertDots(dots, mProjections[position]);

        }

        /// <summary>
        /// Replaces the list contents and redraws every row. A null collection still creates the
        /// empty list if needed, but leaves the contents unchanged and sends no notification.
        /// </summary>
        public void AddAll(ICollection<Projection> collection)
        {
            if (mProjections == null)
            {
                mProjections = new List<IProjection>();
            }

            if (collection == null)
            {
                return;
            }

            mProjections.Clear();
            mProjections.AddRange(collection);

            this.NotifyDataSetChanged();
        }

        /// <summary>
        /// Same replace-and-notify behaviour as the overload above, for a list that is already
        /// typed as IProjection.
        /// </summary>
        public void AddAll(List<IProjection> collection)
        {
            if (mProjections == null)
            {
                mProjections = new List<IProjection>();
            }

            if (collection == null)
            {
                return;
            }

            mProjections.Clear();
            mProjections.AddRange(collection);

            this.NotifyDataSetChanged();
        }

        /// <summary>
        /// Null-safe; the notification is sent even when there was no list to clear.
        /// </summary>
        public void Clear()
        {
            mProjections?.Clear();
            this.NotifyDataSetChanged();
        }

        /// <summary>
        /// Both membership checks go through the shared LHQManager collections, which SwipeFinished
        /// in the fragment writes to.
        /// </summary>
        private bool isPlayerRemoved(IProjection proj)
        {
            return LHQManager.Manager.excludedPlayers.Contains(proj);
        }

        private bool isPlayerAdded(IProjection proj)
        {
            return LHQManager.Manager.lockedPlayers.Contains(proj);
        }

        /// <summary>
        /// Hides all four dots, then walks the indexes from the last down to 0. For each index it
        /// asks LHQManager whether the projection passes that expert filter. When the index matches
        /// an ExpertFilter value, the dot reserved for that filter is tinted and shown: rg uses the
        /// first, staff the second, cvr the third and user the fourth. The list is expected to hold
        /// at least four views.
        /// </summary>
        private void SetUpExpertDots(List<View> views, IProjection proj)
        {
            foreach (var dot in views)
            {
                dot.Visibility = ViewStates.Gone;
            }

            for (int i = (views.Count - 1); i >= 0; i--)
            {
                if (LHQManager.Manager.isProjectionInFilter(proj, i))
                {
                    Color c;

                    switch (i)
                    {
                        case (int)ExpertFilter.rg:

                            c = ColorHelper.GetColor(activity, Resource.Color.filter_border_red);
                            // SrcAtop tints the dot's background drawable with the filter color
                            // while keeping its shape.
                            views[0].Background.SetColorFilter(c, PorterDuff.Mode.SrcAtop);
                            views[0].Visibility = ViewStates.Visible;
                            break;

                        case (int)ExpertFilter.staff:

                            c = ColorHelper.GetColor(activity, Resource.Color.filter_border_blue);
                            views[1].Background.SetColorFilter(c, PorterDuff.Mode.SrcAtop);
                            views[1].Visibility = ViewStates.Visible;
                            break;

                        case (int)ExpertFilter.cvr:

                            c = ColorHelper.GetColor(activity, Resource.Color.filter_border_purple);
                            views[2].Background.SetColorFilter(c, PorterDuff.Mode.SrcAtop);
                            views[2].Visibility = ViewStates.Visible;
                            break;

                        case (int)ExpertFilter.user:

                            c = ColorHelper.GetColor(activity, Resource.Color.filter_border_orange);
                            views[3].Background.SetColorFilter(c, PorterDuff.Mode.SrcAtop);
                            views[3].Visibility = ViewStates.Visible;
                            break;
                    }
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflates with attachToRoot false because RecyclerView attaches row views itself.
            View v = LayoutInflater.From(activity)?.Inflate(Resource.Layout.LHQPlayerExposureViewHolder, parent, false);

            return new LHQPlayerExposureViewHolder(activity, v);
        }

        public override int ItemCount
        {
            get
            {
                // Reports 0 rows until the list exists.
                return mProjections?.Count ?? 0;
            }
        }

        public bool OnItemMove(int fromPosition, int toPosition)
        {
            return true;
        }

        public void OnItemDismiss(int position)
        {

        }

        /// <summary>
        /// Lets the fragment map a swiped position back to its projection.
        /// </summary>
        public IProjection GetProjFromPosition(int position)
        {
            return mProjections[position];
        }

        /// <summary>
        /// Runs when the max field changes focus and acts only when focus is lost; gaining focus
        /// returns at once.
        /// </summary>
        private void OnMaxEditorFocusChange(object sender, View.FocusChangeEventArgs args, LHQPlayerExposureViewHolder lhqPlayerExposureViewHolder, IProjection proj)
        {
            if (args.HasFocus)
            {
                return;
            }

            // A typed value below 100 becomes the new max and keeps the player in likedPlayers, so
            // "60" sets maxLiked to 60. An empty entry or one of 100 or more resets max to 100,
            // and the player then stays listed only while a min bound is still set. Calling Remove
            // before each Add keeps the same projection from being added twice.
            if (!lhqPlayerExposureViewHolder.maxOwnership.Text.Equals("") && Int32.Parse(lhqPlayerExposureViewHolder.maxOwnership.Text) < 100)
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
                proj.maxLiked = Int32.Parse(lhqPlayerExposureViewHolder.maxOwnership.Text);
                LHQManager.Manager.likedPlayers.Add(proj);
            }
            else if (proj.minLiked == 0)
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
                proj.maxLiked = 100;
            }
            else
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
                proj.maxLiked = 100;
                LHQManager.Manager.likedPlayers.Add(proj);
            }


            // In this handler the border color depends only on the max bound.
            if (proj.maxLiked < 100)
            {
                lhqPlayerExposureViewHolder.minOwnership.SetBackgroundResource(Resource.Drawable.blue_border);
                lhqPlayerExposureViewHolder.maxOwnership.SetBackgroundResource(Resource.Drawable.blue_border);
            }
            else
            {
                lhqPlayerExposureViewHolder.minOwnership.SetBackgroundResource(Resource.Drawable.black_border);
                lhqPlayerExposureViewHolder.maxOwnership.SetBackgroundResource(Resource.Drawable.black_border);
            }

            // Saves on the thread pool without awaiting, so the handler returns before the save
            // ends.
            _ = Task.Run(() =>
            {
                return LHQManager.Manager.saveSlateData();
            });
        }

        /// <summary>
        /// Runs when the min field loses focus. It first resets minLiked to 0 and syncs
        /// likedPlayers against the max bound alone, then applies the typed value.
        /// </summary>
        private void OnMinEditorFocusChange(object sender, View.FocusChangeEventArgs args, LHQPlayerExposureViewHolder lhqPlayerExposureViewHolder, IProjection proj)
        {
            if (args.HasFocus)
            {
                return;
            }


            proj.minLiked = 0;
            if (proj.maxLiked == 100)
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
            }
            else
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
                LHQManager.Manager.likedPlayers.Add(proj);
            }

            // A value above 0 becomes the new min and keeps the player listed, so "15" gives
            // minLiked 15. An empty entry or 0 leaves min at 0, and the player stays listed only
            // while max is below 100.
            if (!lhqPlayerExposureViewHolder.minOwnership.Text.Equals("") && Int32.Parse(lhqPlayerExposureViewHolder.minOwnership.Text) > 0)
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
                proj.minLiked = Int32.Parse(lhqPlayerExposureViewHolder.minOwnership.Text);
                LHQManager.Manager.likedPlayers.Add(proj);
            }
            else if (proj.maxLiked == 100)
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
                proj.minLiked = 0;
            }
            else
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
                proj.minLiked = 0;
                LHQManager.Manager.likedPlayers.Add(proj);
            }

            // Writes the normalized bounds back into both fields, so an empty min field now shows
            // "0" and max shows its current value.
            lhqPlayerExposureViewHolder.minOwnership.Text = "" + proj.minLiked;
            lhqPlayerExposureViewHolder.maxOwnership.Text = "" + proj.maxLiked;
            // In this handler the border color depends only on the min bound.
            if (proj.minLiked > 0)
            {
                lhqPlayerExposureViewHolder.minOwnership.SetBackgroundResource(Resource.Drawable.blue_border);
                lhqPlayerExposureViewHolder.maxOwnership.SetBackgroundResource(Resource.Drawable.blue_border);
            }
            else
            {
                lhqPlayerExposureViewHolder.minOwnership.SetBackgroundResource(Resource.Drawable.black_border);
                lhqPlayerExposureViewHolder.maxOwnership.SetBackgroundResource(Resource.Drawable.black_border);
            }

            _ = Task.Run(() =>
            {
                return LHQManager.Manager.saveSlateData();
            });
        }

        /// <summary>
        /// Applies the same min update as the focus handler, but triggered by the keyboard's Done
        /// action. Any other action returns with Handled left false.
        /// </summary>
        private void OnMinEditorAction(object sender, TextView.EditorActionEventArgs args, LHQPlayerExposureViewHolder lhqPlayerExposureViewHolder, IProjection proj)
        {
            var inputMethodManager = InputMethodManager.FromContext(activity);
            args.Handled = false;
            if (args.ActionId != ImeAction.Done)
            {
                return;
            }

            proj.minLiked = 0;
            if (proj.maxLiked == 100)
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
            }
            else
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
                LHQManager.Manager.likedPlayers.Add(proj);
            }

            if (args.ActionId == ImeAction.Done)
            {
                if (!lhqPlayerExposureViewHolder.minOwnership.Text.Equals("") && Int32.Parse(lhqPlayerExposureViewHolder.minOwnership.Text) > 0)
                {
                    LHQManager.Manager.likedPlayers.Remove(proj);
                    proj.minLiked = Int32.Parse(lhqPlayerExposureViewHolder.minOwnership.Text);
                    LHQManager.Manager.likedPlayers.Add(proj);
                }
                else if (proj.maxLiked == 100)
                {
                    LHQManager.Manager.likedPlayers.Remove(proj);
                    proj.minLiked = 0;
                }
                else
                {
                    LHQManager.Manager.likedPlayers.Remove(proj);
                    proj.minLiked = 0;
                    LHQManager.Manager.likedPlayers.Add(proj);
                }

                lhqPlayerExposureViewHolder.minOwnership.Text = "" + proj.minLiked;
                lhqPlayerExposureViewHolder.maxOwnership.Text = "" + proj.maxLiked;


                if (proj.minLiked > 0)
                {
                    lhqPlayerExposureViewHolder.minOwnership.SetBackgroundResource(Resource.Drawable.blue_border);
                    lhqPlayerExposureViewHolder.maxOwnership.SetBackgroundResource(Resource.Drawable.blue_border);
                }
                else
                {
                    lhqPlayerExposureViewHolder.minOwnership.SetBackgroundResource(Resource.Drawable.black_border);
                    lhqPlayerExposureViewHolder.maxOwnership.SetBackgroundResource(Resource.Drawable.black_border);
                }

                // Marks the action as consumed, hides the soft keyboard and takes focus off both
                // fields before starting the save.
                args.Handled = true;

                inputMethodManager.HideSoftInputFromWindow(lhqPlayerExposureViewHolder.minOwnership.WindowToken, 0);
                lhqPlayerExposureViewHolder.minOwnership.ClearFocus();
                lhqPlayerExposureViewHolder.maxOwnership.ClearFocus();
                _ = Task.Run(() =>
                {
                    return LHQManager.Manager.saveSlateData();
                });
            }
        }

        /// <summary>
        /// Applies the max field on the Done action, using the same rules as the max focus handler,
        /// and hides the keyboard. Unlike the min action, it leaves focus where it is and never
        /// rewrites the field text.
        /// </summary>
        private void OnMaxEditorAction(object sender, TextView.EditorActionEventArgs args, LHQPlayerExposureViewHolder lhqPlayerExposureViewHolder, IProjection proj)
        {
            var inputMethodManager = InputMethodManager.FromContext(activity);
            args.Handled = false;

            if (args.ActionId == ImeAction.Done)
            {
                if (!lhqPlayerExposureViewHolder.maxOwnership.Text.Equals("") && Int32.Parse(lhqPlayerExposureViewHolder.maxOwnership.Text) < 100)
                {
                    LHQManager.Manager.likedPlayers.Remove(proj);
                    proj.maxLiked = Int32.Parse(lhqPlayerExposureViewHolder.maxOwnership.Text);
                    LHQManager.Manager.likedPlayers.Add(proj);
                }
                else if (proj.minLiked == 0)
                {
                    LHQManager.Manager.likedPlayers.Remove(proj);
                    proj.maxLiked = 100;
                }
                else
                {
                    LHQManager.Manager.likedPlayers.Remove(proj);
                    proj.maxLiked = 100;
                    LHQManager.Manager.likedPlayers.Add(proj);
                }

                // Setting Handled keeps the default Done processing from also running.
                args.Handled = true;
                inputMethodManager.HideSoftInputFromWindow(lhqPlayerExposureViewHolder.maxOwnership.WindowToken, 0);
                if (proj.maxLiked < 100)
                {
                    lhqPlayerExposureViewHolder.minOwnership.SetBackgroundResource(Resource.Drawable.blue_border);
                    lhqPlayerExposureViewHolder.maxOwnership.SetBackgroundResource(Resource.Drawable.blue_border);
                }
                else
                {
                    lhqPlayerExposureViewHolder.minOwnership.SetBackgroundResource(Resource.Drawable.black_border);
                    lhqPlayerExposureViewHolder.maxOwnership.SetBackgroundResource(Resource.Drawable.black_border);
                }
                _ = Task.Run(() =>
                {
                    return LHQManager.Manager.saveSlateData();
                });
            }
        }
    }
}
