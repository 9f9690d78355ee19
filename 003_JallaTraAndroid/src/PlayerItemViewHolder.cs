/*
 * Renders one player row in a RecyclerView list and turns taps and edits on that row into changes
 * to the shared lineup state. The constructor looks up every child view once. The owner assigns
 * `proj` (or calls SetProjection) and then calls BindData, which fills the row from the
 * projection, the preferred sport and site in DataManager.Manager, and the lists and settings in
 * LHQManager.Manager. Baseball sports also get pitcher, batting order or vegas line, and weather.
 * Add/remove taps change the locked or excluded lists and raise ItemChanged. Min/max exposure
 * edits rewrite `minLiked`/`maxLiked`, keep the liked list in step, and start a background
 * `saveSlateData`. As Glide's request listener, the holder swaps in a placeholder when a headshot
 * load fails and reloads it circle-cropped when it succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;
using Java.Interop;
using Newtonsoft.Json.Linq;
using JallaTra.Core.Models;
using String = System.String;
using Activity = Android.App.Activity;
using Android.App;
using Android.OS;
using System.Threading.Tasks;
using Android.Views.InputMethodServices;
using Toast = Android.Widget.Toast;
using Environment = Android.OS.Environment;
using Java.Text;
using View = Android.Views.View;
using SharedQB;

// ReSharper disable All

namespace JallaTra.Android
{
    /// <summary>
    /// Implements IRequestListener so that Glide reports the outcome of the headshot URL load
    /// started in SetHeadShot back to this holder.
    /// </summary>
    public class PlayerItemViewHolder : RecyclerView.ViewHolder, IRequestListener
    {
        /// <summary>
        /// Child views found in the constructor. Most are public, so code outside the holder can
        /// read or change them directly.
        /// </summary>
        public ImageView headshot;
        public TextView position;
        public TextView name;
        public TextView team;
        public TextView vegasLineValue;
        TextView vegasLineLabel;
        public TextView battingOrderLabel;
        public TextView battingOrderValue;
        public ImageView battingOrderConfirm;
        public TextView salary;
        public TextView sortTypeValue;
        public TextView sortTypeLabel;
        public TextView opponent;
        public TextView opposingPitcher;
        public ImageView weatherIcon;
        public TextView weatherText;
        public ImageView writeupIndicator;
        public ImageView addRemoveIcon;
        public LinearLayout expertDotContainer;
        public TextView pOwn;
        public TextView pOwnLabel;
        public EditText minExposure;
        public EditText maxExposure;
        public TextView vsLabel;
        /// <summary>
        /// The projection shown by this row. BindData does nothing while it is null. Event handlers
        /// read this property when they fire, not when they are attached, so they act on whatever
        /// projection is bound at that moment.
        /// </summary>
        public IProjection proj { get; set; }

        /// <summary>
        /// Lifecycle owner for Glide loads and the context for color lookups in the row background.
        /// </summary>
        private Activity activity;
        /// <summary>
        /// Raised after an add/remove icon tap has changed the locked or excluded lists, so a
        /// subscriber can refresh the list.
        /// </summary>
        public event EventHandler ItemChanged;
        /// <summary>
        /// The click delegate currently attached to `addRemoveIcon`. It is kept so the next bind
        /// can detach it. A recycled holder would otherwise pile up handlers, and one tap would run
        /// all of them.
        /// </summary>
        private EventHandler addRemoveClickHandler;
        /// <summary>
        /// Kept for the same reason as the click delegate: each bind detaches the previous focus
        /// and editor-action delegates before attaching new ones.
        /// </summary>
        private EventHandler<View.FocusChangeEventArgs> minFocusChangeHandler, maxFocusChangeHandler;
        private EventHandler<TextView.EditorActionEventArgs> minEditorActionHandler, maxEditorActionHandler;

        /// <summary>
        /// Every id looked up here must exist in the inflated layout. FindViewById returns null for
        /// a missing id, and the first bind step that uses that field would then throw.
        /// </summary>
        public PlayerItemViewHolder(View view, Activity activity) : base(view)
        {
            this.activity = activity;
            headshot = view.FindViewById<ImageView>(SharedQB.Resource.Id.player_profile_image);
            name = view.FindViewById<TextView>(SharedQB.Resource.Id.name);
            team = view.FindViewById<TextView>(SharedQB.Resource.Id.team);
            vegasLineValue = view.FindViewById<TextView>(SharedQB.Resource.Id.vegas_line_value);
            vegasLineLabel = view.FindViewById<TextView>(SharedQB.Resource.Id.vegas_line_label);
           
            battingOrderValue = view.FindViewById<TextView>(SharedQB.Resource.Id.batting_order_value);
          
            battingOrderLabel = view.FindViewById<TextView>(SharedQB.Resource.Id.batting_order_label);
            battingOrderConfirm = view.FindViewById<ImageView>(SharedQB.Resource.Id.batting_order_confirmed);
            salary = view.FindViewById<TextView>(SharedQB.Resource.Id.salary);
            sortTypeLabel = view.FindViewById<TextView>(SharedQB.Resource.Id.sort_type_label);
            sortTypeValue = view.FindViewById<TextView>(SharedQB.Resource.Id.projected_points_value);
            opponent = view.FindViewById<TextView>(SharedQB.Resource.Id.opponent);
            opposingPitcher = view.FindViewById<TextView>(SharedQB.Resource.Id.opposing_pitcher);
            weatherIcon = view.FindViewById<ImageView>(SharedQB.Resource.Id.weather_icon);
            weatherText = view.FindViewById<TextView>(SharedQB.Resource.Id.weather_text);
            writeupIndicator = view.FindViewById<ImageView>(SharedQB.Resource.Id.writeup_image_indicator);
            position = view.FindViewById<TextView>(SharedQB.Resource.Id.position);
            expertDotContainer = view.FindViewById<LinearLayout>(SharedQB.Resource.Id.expert_circle_holder);
            pOwn = view.FindViewById<TextView>(SharedQB.Resource.Id.p_own_value);
            minExposure = view.FindViewById<EditText>(SharedQB.Resource.Id.min_et);
            maxExposure = view.FindViewById<EditText>(SharedQB.Resource.Id.max_et);
            addRemoveIcon = view.FindViewById<ImageView>(SharedQB.Resource.Id.add_remove_player_icon);
           
            vsLabel = view.FindViewById<TextView>(SharedQB.Resource.Id.vs_label);
            pOwnLabel = view.FindViewById<TextView>(SharedQB.Resource.Id.p_own_label);
        }

        /// <summary>
        /// Fills every part of the row for the current `proj`. Because holders are recycled, each
        /// step sets both the content and the visibility of its views, so nothing from a previously
        /// bound row shows through. The background and add/remove icon are set last.
        /// </summary>
        public void BindData()
        {
            // With no projection the method returns at once, and the views keep whatever the
            // previous bind left in them.
            if (proj == null) 
                return;
            SetHeadShot();
            SetPosition();
            SetMinMaxEditors();
            SetUpExpertDots();
            SetupExpertWriteups();
            SetSalaryBackgroundColor();
            SetTeam();
            name.Text = ProjectionUtils.GetNameFromProjection(proj);
            opponent.Text = proj.getOpponentHashTag();
            // The salary text depends on both the preferred site id and the current slate's import
            // id, so `currentSlate` must be set before binding.
            salary.Text  = proj.schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate.importId);
            SetVsLabel();
            // Only MLB and baseball showdown show the opposing pitcher, batting order or vegas
            // line, and weather.
            if (DataManager.Manager.PreferredSport.Id == Sport.MLB || DataManager.Manager.PreferredSport.Id == (long)SportId.BASEBALL_SHOWDOWN) {
                SetupPitcher();
                SetupBattingOrder();
                SetupWeatherUi();
            } else {
                // Every view the baseball branch may have shown is hidden here, because this
                // holder may have been bound to a baseball row earlier.
                battingOrderValue.Visibility = ViewStates.Gone;
                battingOrderLabel.Visibility = ViewStates.Gone;
                vegasLineValue.Visibility = ViewStates.Gone;
                vegasLineLabel.Visibility = ViewStates.Gone;
                battingOrderConfirm.Visibility = ViewStates.Gone;
                weatherIcon.Visibility = ViewStates.Gone;
                weatherText.Visibility = ViewStates.Gone;
            }
            
            // Also replaces the add/remove click handler, so it runs on every bind, including for
            // rows whose icon ends up hidden.
            SetItemViewBackground();
        }

        private void SetTeam() {
            // For Formula One the team view is left untouched, keeping whatever text and
            // visibility it already had.
            if (DataManager.Manager.PreferredSport.Id == ((long) SportId.FORMULA_ONE))
                return;
            
            team.Text  = proj.getTeamHashTag();
            // An empty team hashtag hides the view with Invisible rather than Gone, so the row
            // keeps its spacing.
            if (string.IsNullOrEmpty(team.Text)) {
                team.Visibility = ViewStates.Invisible;
            } else {
                team.Visibility = ViewStates.Visible;
            }
        }
        
        /// <summary>
        /// Shows the write-up marker when the expert filters hold at least one blurb for this
        /// player's id.
        /// </summary>
        private void SetupExpertWriteups() {
            var blurbs = new List<LHQBlurb>();
            if (LHQManager.Manager?.expertFilters?.blurbs != null)
            {
                // TryGetValue sets `blurbs` to its default (null) when the id is missing, which
                // replaces the empty list created above.
                LHQManager.Manager.expertFilters.blurbs.TryGetValue(proj.player.id, out blurbs);
            }
            // The property pattern is false for null as well as for an empty list, so both a
            // missing key and an empty entry hide the marker.
            if (blurbs is { Count: > 0 }) {
                writeupIndicator.Visibility = ViewStates.Visible;
            } else {
                writeupIndicator.Visibility = ViewStates.Gone;
            }
        }

        private void SetVsLabel() {
            // MMA, golf and MMA showdown have no opponent line, so both the "vs" label and the
            // opponent text are hidden.
            if (DataManager.Manager.PreferredSport.Id == Sport.MMA ||
                DataManager.Manager.PreferredSport.Id == ((long) SportId.GOLF) ||
                DataManager.Manager.PreferredSport.Id == ((long) SportId.MMA_SHOWDOWN))
            {

                vsLabel.SetVisibility(ViewStates.Gone);
                opponent.SetVisibility(ViewStates.Gone);
                
            }
            else
            {
                if (DataManager.Manager.PreferredSport.Id == ((long)SportId.FORMULA_ONE)) {
                    vsLabel.Text  = "vs.";
                } else {
                    ProjectionTeam schedule = proj.schedule.team_home;
                    // A player whose team id matches the schedule's home team id gets "vs ". Any
                    // other player gets "@ ". For example, a team_id of "12" with a home team id
                    // of 12 gives "vs ".
                    vsLabel.Text  = Convert.ToInt64(proj.player.team_id) == schedule.id ? "vs " : "@ ";
                }
              
                vsLabel.SetVisibility(ViewStates.Visible);
            }
        }

        /// <summary>
        /// Paints the salary badge red when the player costs more than the salary still unspent, is
        /// not locked in, and the single-lineup builder is in use. For example, 4800 remaining
        /// against a 5200 salary gives red for an unlocked player. Every other case gives blue.
        /// </summary>
        private void SetSalaryBackgroundColor()
        {
            if (LHQManager.Manager.salaryRemaining < ProjectionUtils.GetSalaryFloat(proj) && !IsPlayerAdded(proj) && !LHQManager.isMultiBuilder) {
                salary.SetBackgroundResource(SharedQB.Resource.Drawable.rectangle_rounded_corners_red);
            } else {
                salary.SetBackgroundResource(SharedQB.Resource.Drawable.rectangle_rounded_corners_blue);
            }
        }
      
        /// <summary>
        /// Formats the number shown for a sort mode given as the integer value of SortType.
        /// Projection, Preferred and any unknown value show the site projection with two decimals,
        /// e.g. 12.3 becomes "12.30". Smash is rounded to a whole number with a percent sign, e.g.
        /// 37.6 becomes "38%".
        /// </summary>
        public string GetProjectedPoints(int sort)
        {
            string value = "";
            switch ((SortType) sort)
            {
                case SortType.Projection:
                    value = proj.getProjection(DataManager.Manager.PreferredSite.Id).ToString("0.00");
                    break;
                case SortType.Preferred:
                    value = proj.getProjection(DataManager.Manager.PreferredSite.Id).ToString("0.00");
                    break;
                case SortType.PointsSalary:
                    // Points per salary and RG value also depend on the current slate, so they
                    // need `currentSlate` set.
                    value = proj.getPtsPerSalary(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate.importId).ToString("0.00");
                    break;
                case SortType.RG:
                    value = proj.getRGValue(DataManager.Manager.PreferredSite.Id, DataManager.Manager.PreferredSport.Id, LHQManager.Manager.currentSlate.importId).ToString("0.00");
                    break;
                case SortType.Smash:
                    value = proj.getSmash(DataManager.Manager.PreferredSite.Id).ToString("0") + "%";
                    break;
                default:
                    value = proj.getProjection(DataManager.Manager.PreferredSite.Id).ToString("0.00");
                    break;
            }
            return value;
        }

        /// <summary>
        /// Returns the caption that matches GetProjectedPoints for the same sort value. Unknown
        /// values fall back to "PROJ PTS", matching that method's default.
        /// </summary>
        public string GetSortTypeLabel(int sort) {
            switch ((SortType) sort) {
                case SortType.Preferred:
                    return "PROJ PTS";
                case SortType.Projection:
                    return "PROJ PTS";
                case SortType.RG:
                    return "RG VAL";
                case SortType.PointsSalary:
                    return "PT/$";
                case SortType.Smash:
                    return "SMASH";
                default:
                    return "PROJ PTS";
            }
        }
        
        /// <summary>
        /// Shows the vegas line in place of the batting order views. The value starts as "N/A" and
        /// is filled only for starting pitchers ("SP" or "P", compared case-insensitively).
        /// </summary>
        private void SetUpVegasLine()
        {
            battingOrderValue.Visibility = ViewStates.Gone;
            battingOrderConfirm.Visibility = ViewStates.Gone;
            battingOrderLabel.Visibility = ViewStates.Gone;
            vegasLineValue.Visibility = ViewStates.Visible;
            vegasLineLabel.Visibility = ViewStates.Visible;
            vegasLineValue.Text = "N/A";
            try
            {
                // A null position throws here. The catch below then hides the vegas views instead
                // of leaving "N/A" on screen.
                if (proj.player.position.ToUpper().Equals("SP") || proj.player.position.ToUpper().Equals("P"))
                {
                    // With no vegas data the text stays "N/A". Otherwise it is the value stored
                    // under the "line" key, converted to a string.
                    vegasLineValue.Text  = (proj?.vegas == null) ? "N/A" : proj.vegas.GetValueOrDefault("line").ToString();
                }
            }
            catch (Exception e)
            {
               // Any exception in the lookup is only logged, under the Java class's simple name,
               // and the vegas label and value are then hidden.
               Log.Debug(this.Class.SimpleName, e.Message);
                                
                vegasLineValue.Visibility = ViewStates.Gone;
                vegasLineLabel.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Players without an xml id get the placeholder portrait, loaded without a listener.
        /// Others get a headshot URL built from that id and the lowercased sport hashtag, and this
        /// holder is the listener, so OnLoadFailed and OnResourceReady decide what finally shows.
        /// </summary>
        private void SetHeadShot() {
            if (string.IsNullOrEmpty(proj.player.xml_id))
            {
                Glide.With(activity).Load(SharedQB.Resource.Drawable.player_portrait_circle).Into(headshot);
            }
            else {
                String headshotUrl = ImageUtils.createHeadshotUrlString(proj.player.xml_id, DataManager.Manager.PreferredSport.Hashtag.ToLower());
                Glide.With(activity).Load(headshotUrl).Listener(this).Into(headshot);

            }
        }

        private void SetPosition() {
            // Individual sports (MMA, golf, Formula One, MMA showdown) hide the position with
            // Invisible, which keeps its space in the layout.
            if (DataManager.Manager.PreferredSport.Id == Sport.MMA || DataManager.Manager.PreferredSport.Id == ((long)SportId.GOLF) || DataManager.Manager.PreferredSport.Id == ((long)SportId.FORMULA_ONE) || DataManager.Manager.PreferredSport.Id == ((long)SportId.MMA_SHOWDOWN))
            {
                position.Visibility = ViewStates.Invisible;
            }
            else {
                position.Visibility = ViewStates.Visible;
                // The position string comes from the schedule for the preferred site, since
                // positions can differ between sites.
                position.Text = proj.schedule. GetPositionString(DataManager.Manager.PreferredSite.Id);
            }
        }
        /// <summary>
        /// Chooses one of four row states. Not eligible and not locked gives gray with no icon.
        /// Locked gives blue with a remove icon. Excluded gives red with an add icon. Anything else
        /// gives white with no icon. Locked is tested before excluded, so a projection in both
        /// lists shows as locked.
        /// </summary>
        private void SetItemViewBackground() {
            // Detaches the delegate from the previous bind before a new one may be attached. When
            // the gray or white state attaches nothing, the field still holds the old delegate,
            // and detaching it again on the next bind does no harm.
            addRemoveIcon.Click -= addRemoveClickHandler;
            // The eligibility test comes from LHQManager's slot check. A locked player skips this
            // branch even when no slot is free.
            if (!IsPlayerPossible(proj) && !IsPlayerAdded(proj))
            {
                ItemView.SetBackgroundColor(ColorHelper.GetColor(activity, SharedQB.Resource.Color.player_not_eligible_gray));
                addRemoveIcon.SetVisibility(ViewStates.Gone);

            }
            else if (IsPlayerAdded(proj))
            {
                ItemView.SetBackgroundColor(ColorHelper.GetColor(activity, SharedQB.Resource.Color.player_added_blue));
                addRemoveIcon.SetBackgroundResource(SharedQB.Resource.Drawable.remove);
                addRemoveIcon.SetVisibility(ViewStates.Visible);
                addRemoveIcon.Click += addRemoveClickHandler = delegate (object sender, EventArgs args) {
                    // Unlocking also drops the player from the liked list, so any exposure range
                    // set for them goes with it.
                    LHQManager.Manager.likedPlayers.Remove(proj);
                    LHQManager.Manager.removePlayer(proj);
                    
                    // The tap has already changed the lists. Raising ItemChanged only lets a
                    // subscriber redraw. With no subscriber the change is just logged.
                    if (ItemChanged != null)                    
                    {
                        Log.Debug(Class.SimpleName, "ItemChanged is not null");
                        OnItemChanged(System.EventArgs.Empty);
                    } else {
                        Log.Debug(Class.SimpleName, "ItemChanged is null");
                    }
                };

            }
            else if (IsPlayerRemoved(proj))
            {
                ItemView.SetBackgroundColor(ColorHelper.GetColor(activity, SharedQB.Resource.Color.player_removed_red));
                addRemoveIcon.SetBackgroundResource(SharedQB.Resource.Drawable.add_dark);
                addRemoveIcon.SetVisibility(ViewStates.Visible);
                addRemoveIcon.Click += addRemoveClickHandler = delegate (object sender, EventArgs args) {
                    // Tapping add on an excluded player only takes them off the excluded list. The
                    // new state shows after the row is bound again.
                    LHQManager.Manager.excludedPlayers.Remove(proj);
                    
                    if (ItemChanged != null)
                    {
                        Log.Debug(Class.SimpleName, "ItemChanged is not null");
                        OnItemChanged(System.EventArgs.Empty);
                    } else {
                        Log.Debug(Class.SimpleName, "ItemChanged is null");
                    }
                };
            }
            else
            {
                ItemView.SetBackgroundColor(ColorHelper.GetColor(activity,SharedQB.Resource.Color.white));
                addRemoveIcon.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The multi-lineup builder shows editable min/max exposure boxes. The other builder hides
        /// them. Both show projected ownership with two decimals, e.g. 12.3456 becomes "12.35%".
        /// </summary>
        private void SetMinMaxEditors()
        {
            if (LHQManager.isMultiBuilder) {
                minExposure.SetVisibility(ViewStates.Visible);
                maxExposure.SetVisibility(ViewStates.Visible);
                // Text and focus are cleared first, so a recycled row does not show or keep
                // editing the previous player's values.
                maxExposure.SetText((string) null);
                minExposure.SetText((string) null);
                minExposure.ClearFocus();
                maxExposure.ClearFocus();
                // A custom range is any min above 0 or max below 100. It is shown as numbers with
                // a blue border. The default 0–100 range shows only the resource hints and a black
                // border.
                if (proj.minLiked > 0 || proj.maxLiked < 100)
                {

                    maxExposure.SetText(proj.maxLiked.ToString());
                    minExposure.SetText(proj.minLiked.ToString());
                    minExposure.SetBackgroundResource(SharedQB.Resource.Drawable.blue_border);
                    maxExposure.SetBackgroundResource(SharedQB.Resource.Drawable.blue_border);
                }
                else
                {
                    maxExposure.SetHint(SharedQB.Resource.String.max_hint);
                    minExposure.SetHint(SharedQB.Resource.String.min_hint);
                    minExposure.SetBackgroundResource(SharedQB.Resource.Drawable.black_border);
                    maxExposure.SetBackgroundResource(SharedQB.Resource.Drawable.black_border);
                }

                pOwn.Visibility = ViewStates.Visible;
                pOwnLabel.Visibility = ViewStates.Visible;
                var ownership = proj.getOwnership(DataManager.Manager.PreferredSite.Id);
                pOwn.Text = ($"{ownership:0.00}" + "%");

                // Detaching the previous delegates first means each editor has exactly one handler
                // of each kind after every bind.
                minExposure.FocusChange -= minFocusChangeHandler;
                maxExposure.FocusChange -= maxFocusChangeHandler;
                minExposure.EditorAction -= minEditorActionHandler;
                maxExposure.EditorAction -= maxEditorActionHandler;
                minExposure.FocusChange += minFocusChangeHandler = (sender, args) => {
                    // The holder and the `proj` property are passed in when the event fires, so
                    // the handler always works on the projection bound at that moment.
                    OnMinEditorFocusChange(sender, args, this,proj);
                                       
                };
                maxExposure.FocusChange += maxFocusChangeHandler = (sender, args) =>
                {
                    OnMaxEditorFocusChange(sender, args, this, proj);
                };

                minExposure.EditorAction += minEditorActionHandler = (sender, args) =>
                {
                    MinExposureEditorAction(sender, args, this, proj);
                };

                maxExposure.EditorAction += maxEditorActionHandler = (sender, args) =>
                {
                    MaxExposureEditorAction(sender, args, this, proj);
                };
            }
            else
            {
                
               
                // Outside the multi-lineup builder the exposure editors are Gone and do not take
                // up space. Ownership is still shown.
                maxExposure.Visibility = ViewStates.Gone;
                minExposure.Visibility = ViewStates.Gone;
                pOwn.Visibility = ViewStates.Visible;
                pOwnLabel.Visibility = ViewStates.Visible;
                var ownership = proj.getOwnership(DataManager.Manager.PreferredSite.Id);
                pOwn.Text = ($"{ownership:0.00}"   + "%");
               
            }
        }
        /// <summary>
        /// Applies a typed minimum once the min editor loses focus. A positive integer becomes
        /// `minLiked`, and the player stays in the liked list. Empty text or a value of 0 or less
        /// resets the minimum to 0, and the player stays liked only if the maximum is still below
        /// 100. For example, typing "20" with a maximum of 100 leaves minLiked 20, the texts "20"
        /// and "100", and blue borders.
        /// </summary>
        private void OnMinEditorFocusChange(object sender, View.FocusChangeEventArgs args,
            PlayerItemViewHolder playerItemView, IProjection proj)
        {
            // Gaining focus changes nothing. All work happens when the user leaves the field.
            if (args.HasFocus){ return; }
            
            // Starts from a zero minimum and fixes liked-list membership from the current maximum
            // alone, before the typed text is read.
            proj.minLiked = 0;
            if (proj.maxLiked == 100)
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
            }
            else
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
                // Removing before adding means this method never adds the same projection to the
                // liked list twice.
                LHQManager.Manager.likedPlayers.Add(proj);
            }
            // int.Parse needs the text to be a plain integer. Any other non-empty text throws
            // here, before any state below has changed.
            if (!playerItemView.minExposure.Text.Equals("") && int.Parse(playerItemView.minExposure.Text) > 0)
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
                proj.minLiked = int.Parse(playerItemView.minExposure.Text);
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

            // Both editors are rewritten from the stored values, so the boxes show what was
            // actually kept rather than what was typed.
            playerItemView.minExposure.Text = proj.minLiked.ToString();
            playerItemView.maxExposure.Text = proj.maxLiked.ToString();

            if (proj.minLiked > 0 || proj.maxLiked < 100)
            {
                playerItemView.maxExposure.Text = proj.maxLiked.ToString();
                playerItemView.minExposure.Text = proj.minLiked.ToString();
                playerItemView.minExposure.SetBackgroundResource(SharedQB.Resource.Drawable.blue_border);
                playerItemView.maxExposure.SetBackgroundResource(SharedQB.Resource.Drawable.blue_border);
            }
            else
            {
                // With the default range, the hints become "100" and "0" and the text is cleared,
                // so the boxes look empty with a black border.
                playerItemView.maxExposure.Hint = proj.maxLiked.ToString();
                playerItemView.minExposure.Hint = proj.minLiked.ToString();
                playerItemView.maxExposure.SetText((string) null);
                playerItemView.minExposure.SetText((string) null);
                playerItemView.minExposure.SetBackgroundResource(SharedQB.Resource.Drawable.black_border);
                playerItemView.maxExposure.SetBackgroundResource(SharedQB.Resource.Drawable.black_border);
            }

            // Slate data is saved on a thread-pool task. The returned task is not awaited, so the
            // handler returns before the save finishes.
            Task.Run(() => {
                return LHQManager.Manager.saveSlateData();
            });
        }

        /// <summary>
        /// Applies a typed maximum once the max editor loses focus. An integer below 100 becomes
        /// `maxLiked`, and the player stays liked. Empty text or 100 and above resets the maximum
        /// to 100, and the player stays liked only if the minimum is above 0. For example, "150"
        /// with a minimum of 0 gives a maximum of 100, takes the player off the liked list, and
        /// restores the default hints.
        /// </summary>
        private void OnMaxEditorFocusChange(object sender, View.FocusChangeEventArgs args,
            PlayerItemViewHolder playerItemView, IProjection proj)
        {
            if (args.HasFocus){ return; }
            
            // int.Parse needs the text to be a plain integer. Any other non-empty text throws
            // here.
            if (!playerItemView.maxExposure.Text.Equals("") && int.Parse(playerItemView.maxExposure.Text) < 100)
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
                proj.maxLiked = int.Parse(playerItemView.maxExposure.Text);
                LHQManager.Manager.likedPlayers.Add(proj);
            }
            else if (proj.minLiked == 0)
            {
                // No minimum and no maximum means no range, so the player leaves the liked list.
                LHQManager.Manager.likedPlayers.Remove(proj);
                proj.maxLiked = 100;
            }
            else
            {
                // A minimum is still set, so the player is removed and added again to stay in the
                // liked list once, now with a maximum of 100.
                LHQManager.Manager.likedPlayers.Remove(proj);

                proj.maxLiked = 100;
                LHQManager.Manager.likedPlayers.Add(proj);
            }
            
            // Same display rule as the bind step: any custom range shows both numbers with blue
            // borders, and the default range shows hints with black borders.
            if (proj.minLiked > 0 || proj.maxLiked < 100)
            {
                playerItemView.maxExposure.Text = proj.maxLiked.ToString();
                playerItemView.minExposure.Text = proj.minLiked.ToString();
                playerItemView.minExposure.SetBackgroundResource(SharedQB.Resource.Drawable.blue_border);
                playerItemView.maxExposure.SetBackgroundResource(SharedQB.Resource.Drawable.blue_border);
            }
            else
            {
                playerItemView.maxExposure.Hint = proj.maxLiked.ToString();
                playerItemView.minExposure.Hint = proj.minLiked.ToString();
                playerItemView.minExposure.SetBackgroundResource(SharedQB.Resource.Drawable.black_border);
                playerItemView.maxExposure.SetBackgroundResource(SharedQB.Resource.Drawable.black_border);
            }

            // Saves in the background without waiting, as the min handler does.
            Task.Run(() => {
                return LHQManager.Manager.saveSlateData();
            });
        }
        /// <summary>
        /// Handles the keyboard action on the min editor. Only Done is processed: it applies the
        /// same minimum rules as the focus handler, hides the keyboard, refreshes both boxes,
        /// clears focus from both and saves.
        /// </summary>
        private void MinExposureEditorAction(object sender, TextView.EditorActionEventArgs args,
            PlayerItemViewHolder playerItemView, IProjection proj)

        {
            // The input method manager comes from the application context and is used below to
            // close the soft keyboard.
            InputMethodManager imm = InputMethodManager.FromContext(Application.Context);
            // Not handled by default, so other actions such as Next keep the platform's normal
            // behavior.
            args.Handled = false;
            if (args.ActionId != ImeAction.Done)
            {
                return;
            }

            // Same reset as the focus handler: the minimum goes to 0 and the liked list is fixed
            // from the maximum before the typed text is read.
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
                // A positive integer becomes the new minimum. Empty or non-positive input falls
                // back to 0. Non-integer text throws from int.Parse.
                if (!playerItemView.minExposure.Text.Equals("") && int.Parse(playerItemView.minExposure.Text) > 0)
                {
                    LHQManager.Manager.likedPlayers.Remove(proj);
                    proj.minLiked = int.Parse(playerItemView.minExposure.Text);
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
                // Marking the action handled stops the platform from also acting on Done. The
                // keyboard is then closed by hand.
                args.Handled = true;
                imm.HideSoftInputFromWindow(playerItemView.minExposure.WindowToken, 0);

                // Both boxes are redrawn from the stored values, following the same blue/black
                // rule used on bind.
                if (proj.minLiked > 0 || proj.maxLiked < 100)
                {
                    playerItemView.maxExposure.Text = proj.maxLiked.ToString();
                    playerItemView.minExposure.Text = proj.minLiked.ToString();
                    playerItemView.minExposure.SetBackgroundResource(SharedQB.Resource.Drawable.blue_border);
                    playerItemView.maxExposure.SetBackgroundResource(SharedQB.Resource.Drawable.blue_border);
                }
                else
                {
                    playerItemView.maxExposure.Hint = proj.maxLiked.ToString();
                    playerItemView.minExposure.Hint = proj.minLiked.ToString();
                    playerItemView.minExposure.SetBackgroundResource(SharedQB.Resource.Drawable.black_border);
                    playerItemView.maxExposure.SetBackgroundResource(SharedQB.Resource.Drawable.black_border);
                }
                // Focus is cleared from both editors so neither keeps editing after Done.
                playerItemView.minExposure.ClearFocus();
                playerItemView.maxExposure.ClearFocus();

                // The save runs on a background task that is not awaited.
                Task.Run(() =>
                {
                    return LHQManager.Manager.saveSlateData();
                });
            }
        }

        /// <summary>
        /// Handles the keyboard action on the max editor. On Done, an integer below 100 becomes
        /// `maxLiked` and sets `hasChangedMax`. Anything else resets the maximum to the manager's
        /// `max_exposure`, raised to the minimum when the minimum is higher. The keyboard is then
        /// closed, both boxes are refreshed, the data is saved and focus is cleared.
        /// </summary>
        private void MaxExposureEditorAction(object sender, TextView.EditorActionEventArgs args,
            PlayerItemViewHolder playerItemView, IProjection proj)
        {
            InputMethodManager imm = InputMethodManager.FromContext(Application.Context);
            args.Handled = false;
            if (args.ActionId != ImeAction.Done)
            {
                return;
            }

            // Liked-list membership is first fixed from the minimum alone, before the maximum
            // changes.
            if (proj.minLiked == 0)
            {
                LHQManager.Manager.likedPlayers.Remove(proj);
            }
            else
            {

                LHQManager.Manager.likedPlayers.Remove(proj);
                LHQManager.Manager.likedPlayers.Add(proj);
            }
            // The maximum starts from the manager-wide `max_exposure` rather than 100, and
            // `hasChangedMax` marks it as not set by the user.
            proj.hasChangedMax = false;
            proj.maxLiked = LHQManager.Manager.max_exposure;
            
            // Keeps the maximum from falling below the minimum. For example, `max_exposure` 60
            // with a minimum of 70 gives a maximum of 70.
            if (proj.minLiked > proj.maxLiked)
            {
                proj.maxLiked = proj.minLiked;
            }
            
            // The hint shows the fallback maximum, which appears when the box is empty.
            playerItemView.maxExposure.Hint = proj.maxLiked.ToString();

            if (args.ActionId == ImeAction.Done)
            {
                // A typed value below 100 is taken as is, and `hasChangedMax` records that the
                // user chose it. Non-integer text throws from int.Parse.
                if (!playerItemView.maxExposure.Text.Equals("") && int.Parse(playerItemView.maxExposure.Text) < 100)
                {
                    LHQManager.Manager.likedPlayers.Remove(proj);
                    proj.maxLiked = int.Parse(playerItemView.maxExposure.Text);
                    proj.hasChangedMax = true;
                    LHQManager.Manager.likedPlayers.Add(proj);
                }
                else
                {
                    // Empty text or 100 and above means "no user maximum": the value falls back to
                    // `max_exposure`, and the player stays liked only when a minimum is set.
                    proj.hasChangedMax = false;
                    if (proj.minLiked == 0)
                    {
                        LHQManager.Manager.likedPlayers.Remove(proj);
                        proj.maxLiked = LHQManager.Manager.max_exposure;
                    }
                    else
                    {
                        LHQManager.Manager.likedPlayers.Remove(proj);
                        proj.maxLiked = LHQManager.Manager.max_exposure;
                        if (proj.minLiked > proj.maxLiked)
                        {
                            proj.maxLiked = proj.minLiked;
                        }
                        LHQManager.Manager.likedPlayers.Add(proj);
                    }
                }
                // Handled so the platform does not also act on Done, then the keyboard is closed.
                args.Handled = true;
                imm.HideSoftInputFromWindow(playerItemView.maxExposure.WindowToken, 0);

                // Because the fallback is `max_exposure`, a value below 100 there counts as a
                // custom range and shows blue, even when the user typed nothing.
                if (proj.minLiked > 0 || proj.maxLiked < 100)
                {
                    playerItemView.maxExposure.Text = proj.maxLiked.ToString();
                    playerItemView.minExposure.Text = proj.minLiked.ToString();
                    playerItemView.minExposure.SetBackgroundResource(SharedQB.Resource.Drawable.blue_border);
                    playerItemView.maxExposure.SetBackgroundResource(SharedQB.Resource.Drawable.blue_border);
                }
                else
                {
                    playerItemView.maxExposure.Hint = proj.maxLiked.ToString();
                    playerItemView.minExposure.Hint = proj.minLiked.ToString();
                    playerItemView.minExposure.SetBackgroundResource(SharedQB.Resource.Drawable.black_border);
                    playerItemView.maxExposure.SetBackgroundResource(SharedQB.Resource.Drawable.black_border);
                }
                // Saving starts before focus is cleared and is not awaited.
                Task.Run(() =>
                {
                    return LHQManager.Manager.saveSlateData();
                });
                playerItemView.minExposure.ClearFocus();
                playerItemView.maxExposure.ClearFocus();

            }
        }

        /// <summary>
        /// Rebuilds one small colored dot per expert filter that includes this projection. Dots are
        /// created for every expert, in the same order as `experts`, so list index i matches expert
        /// index i. Each dot is then tinted or removed.
        /// </summary>
        private void SetUpExpertDots()
        {
            // Without expert data the method returns before touching the container, so it keeps
            // the dots from the previous bind.
            if (LHQManager.Manager.expertFilters == null || LHQManager.Manager.expertFilters?.experts == null)
            {
                return;
            }

            // Existing dots are removed because the holder may have drawn dots for another player.
            if (expertDotContainer.ChildCount > 0) {
                expertDotContainer.RemoveViews(0, expertDotContainer.ChildCount);
            }
            expertDotContainer.SetGravity(GravityFlags.CenterVertical);
            var dots = new List<View>();

            foreach (var expert in LHQManager.Manager.expertFilters?.experts)
            {
                var dot = new View(expertDotContainer.Context);
                // The size and margins are raw pixels (20 by 20, with 5 on each side), not
                // density-independent units.
                var layoutParams = new LinearLayout.LayoutParams(20, 20) {
                    MarginStart = 5, MarginEnd = 5, Gravity = GravityFlags.CenterVertical,
                };
                
                dot.LayoutParameters = layoutParams;
                dots.Add(dot);
                dot.SetBackgroundResource(SharedQB.Resource.Drawable.circle_no_border);
                expertDotContainer.AddView(dot);
            }


            // The loop runs from the last index down. It removes views by reference, so list
            // indexes stay aligned with expert indexes.
            for (var i = dots.Count - 1; i >= 0; i--)
            {
                var dot = dots[i];
                
                // isProjectionInFilter takes the expert index. A dot for an expert that does not
                // include this player is removed.
                if (LHQManager.Manager.isProjectionInFilter(proj, i)) {
                   
                    // Indexes equal to the ExpertFilter values get their own border color. Every
                    // other index goes to the default branch.
                    switch (i) {
                        case (int)ExpertFilter.rg:
                            Color colorRg = ColorHelper.GetColor(dot.Context, SharedQB.Resource.Color.filter_border_red);
                            dot.Background.SetColorFilter(colorRg, PorterDuff.Mode.SrcAtop);
                            break;
                        case (int)ExpertFilter.staff:
                            Color colorStaff = ColorHelper.GetColor(dot.Context, SharedQB.Resource.Color.filter_border_blue);
                            dot.Background.SetColorFilter(colorStaff, PorterDuff.Mode.SrcAtop);
                            break;
                        case (int)ExpertFilter.cvr:
                            Color colorCvr = ColorHelper.GetColor(dot.Context, SharedQB.Resource.Color.filter_border_purple);
                            dot.Background.SetColorFilter(colorCvr, PorterDuff.Mode.SrcAtop);
                            break;
                        case (int)ExpertFilter.user:
                            Color colorUser = ColorHelper.GetColor(dot.Context, SharedQB.Resource.Color.filter_border_orange);
                            dot.Background.SetColorFilter(colorUser, PorterDuff.Mode.SrcAtop);
                            break;
                        default:
                           
                            // In the default branch, an expert whose tag name contains "CVR" gets
                            // no dot, even when the projection is in that filter.
                            if (LHQManager.Manager.expertFilters.experts[i].tagName.Contains("CVR")) {
                                expertDotContainer.RemoveView(dot);
                            } else {
                                // Other experts are tinted with a fixed color parsed from a hex
                                // literal.
                                var myColor = Color.ParseColor("#70c06e");
                                dot.Background.SetColorFilter(myColor, PorterDuff.Mode.SrcAtop);
                            }

                            break;
                        
                    }
                } else {
                    expertDotContainer.RemoveView(dot);
                }
            }
        }


        /// <summary>
        /// Setting the projection does not redraw anything. BindData must be called afterwards.
        /// </summary>
        public void SetProjection(IProjection proj) {
            this.proj = proj;
        }
        
        private bool IsPlayerRemoved(IProjection proj)
        {
            // `==` on the interface type compares references, so only this exact projection object
            // counts as excluded. An equal copy would not.
            return LHQManager.Manager.excludedPlayers.Where(arg => arg == proj).ToList().Count > 0;
        }

        private static bool IsPlayerPossible(IProjection proj)
        {
            
            // Eligibility is whatever LHQManager's slot check reports for this projection. It is
            // static because it reads no holder state.
            return LHQManager.Manager.checkForSlotForPlayer(proj);
        }

        private bool IsPlayerAdded(IProjection proj)
        {
            // Reference comparison, as in IsPlayerRemoved, against the locked list.
            return LHQManager.Manager.lockedPlayers.Where(arg => arg == proj).ToList().Count > 0;
        }

        /// <summary>
        /// Shows the opposing pitcher's last name. Classic baseball adds the throwing hand in
        /// parentheses, e.g. a last name followed by " (R)". Showdown shows the name alone. With no
        /// pitcher data the view is hidden.
        /// </summary>
        private void SetupPitcher() {
            if (DataManager.Manager.PreferredSport.Id == (long) SportId.BASEBALL_SHOWDOWN) {
                if (proj.pitcher != null) {
                    opposingPitcher.Text  = proj.pitcher.last_name;
                    opposingPitcher.Visibility = ViewStates.Visible;
                } else {
                    opposingPitcher.Visibility = ViewStates.Gone;
                }
            } else {
                if (proj.pitcher != null) {
                    opposingPitcher.Text  = proj.pitcher.last_name + (" (" + proj.pitcher.hand + ")");
                    opposingPitcher.Visibility = ViewStates.Visible;
                } else {
                    opposingPitcher.Visibility = ViewStates.Gone;
                }
            }
        }
        
        private void SetupBattingOrder()
        {
            // Vegas views are hidden first. They reappear only when a branch below calls
            // SetUpVegasLine.
            vegasLineValue.Visibility = ViewStates.Gone;
            vegasLineLabel.Visibility = ViewStates.Gone;
            
            if (proj.batting_order != null)
            {
                battingOrderLabel.Visibility = ViewStates.Visible;
                battingOrderValue.Visibility = ViewStates.Visible;
                // The batting slot and the batter's hand are joined, e.g. order 3 and hand L give
                // "3 (L)".
                battingOrderValue.Text = proj.batting_order.order + " (" + proj.player.hand + ")";
                // A confirmed order shows black text with a green check. An unconfirmed one shows
                // gray text with a gray time icon.
                if (proj.batting_order.confirmed > 0)
                {
                    battingOrderValue.SetTextColor(ColorHelper.GetColor(Application.Context,SharedQB.Resource.Color.black));
                    battingOrderConfirm.Visibility = ViewStates.Visible;
                    battingOrderConfirm.SetImageResource(SharedQB.Resource.Drawable.ic_check);
                    battingOrderConfirm.SetColorFilter(ColorHelper.GetColor(battingOrderConfirm.Context,SharedQB.Resource.Color.weather_green));
                }
                else
                {
                    battingOrderValue.SetTextColor(ColorHelper.GetColor(Application.Context,SharedQB.Resource.Color.lhq_light_gray));
                    battingOrderConfirm.Visibility = ViewStates.Visible;
                    battingOrderConfirm.SetImageResource(SharedQB.Resource.Drawable.ic_time);
                    battingOrderConfirm.SetColorFilter(ColorHelper.GetColor(battingOrderConfirm.Context,SharedQB.Resource.Color.lhq_light_gray));
                }
                
                // In showdown, pitchers with an exact upper-case "SP" or "P" position swap their
                // batting order for the vegas line.
                if (DataManager.Manager.PreferredSport.Id == (long) SportId.BASEBALL_SHOWDOWN)
                {
                    if (proj.player.position.Equals("SP") || proj.player.position.Equals("P"))
                    {
                        battingOrderConfirm.Visibility = ViewStates.Gone;
                        battingOrderLabel.Visibility = ViewStates.Gone;
                        battingOrderValue.Visibility = ViewStates.Gone;
                        SetUpVegasLine();
                    }
                }
            }
            else
            {
                // Any player without batting order data shows the vegas line views. For
                // non-pitchers the value stays "N/A".
                SetUpVegasLine();
                battingOrderValue.SetVisibility(ViewStates.Gone);
                battingOrderConfirm.Visibility = ViewStates.Gone;
                battingOrderLabel.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Maps the weather color text to an icon, tint and label. Matching is a case-insensitive
        /// substring test in the order red, orange, yellow, green, so the first match wins: "Dark
        /// Red/Orange" shows red.
        /// </summary>
        private void SetupWeatherUi() {
            if (proj.weather?.color != null)
            {
                weatherIcon.Visibility  = ViewStates.Visible;
                weatherText.Visibility = ViewStates.Visible;

                if (proj.weather.color.ToLower().Contains("red")) {
                    weatherIcon.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, SharedQB.Resource.Drawable.icn_stormy));
                    // Red and orange tint with Multiply mode. Yellow and green use the default
                    // mode of the one-argument SetColorFilter.
                    weatherIcon.SetColorFilter(ColorHelper.GetColor(ItemView.Context, SharedQB.Resource.Color.weather_red), PorterDuff.Mode.Multiply);
                    weatherText.Text  = "red";
                    weatherText.SetTextColor(ColorHelper.GetColor(ItemView.Context, SharedQB.Resource.Color.weather_red));
                }else if (proj.weather.color.ToLower().Contains("orange")) {
                    weatherIcon.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, SharedQB.Resource.Drawable.icn_rainy));
                    weatherIcon.SetColorFilter(ColorHelper.GetColor(ItemView.Context, SharedQB.Resource.Color.weather_orange), PorterDuff.Mode.Multiply);
                    weatherText.Text  = "orange";
                    weatherText.SetTextColor(ColorHelper.GetColor(ItemView.Context, SharedQB.Resource.Color.weather_orange));
                }else if (proj.weather.color.ToLower().Contains("yellow")) {
                    weatherIcon.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, SharedQB.Resource.Drawable.icn_cloudy));
                    weatherIcon.SetColorFilter(ColorHelper.GetColor(ItemView.Context, SharedQB.Resource.Color.weather_yellow));
                    weatherText.Text  = "yellow";
                    weatherText.SetTextColor(ColorHelper.GetColor(ItemView.Context, SharedQB.Resource.Color.weather_yellow));
                }else if (proj.weather.color.ToLower().Contains("green")) {
                    weatherIcon.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, SharedQB.Resource.Drawable.icn_sunny));
                    weatherIcon.SetColorFilter(ColorHelper.GetColor(ItemView.Context, SharedQB.Resource.Color.weather_green));
                    weatherText.Text  = "green";
                    weatherText.SetTextColor(ColorHelper.GetColor(ItemView.Context, SharedQB.Resource.Color.weather_green));
                }
                else {
                    // Color text that matches none of the four names is shown as green with the
                    // sunny icon.
                    weatherIcon.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, SharedQB.Resource.Drawable.icn_sunny));
                    weatherIcon.SetColorFilter(ColorHelper.GetColor(ItemView.Context, SharedQB.Resource.Color.weather_green));
                    weatherText.Text  = "green";
                    weatherText.SetTextColor(ColorHelper.GetColor(ItemView.Context, SharedQB.Resource.Color.weather_green));
                }
            }
            else {
                // With no weather data or no color, the row shows green with the sunny icon.
                weatherIcon.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, SharedQB.Resource.Drawable.icn_sunny));
                weatherIcon.SetColorFilter(ColorHelper.GetColor(ItemView.Context, SharedQB.Resource.Color.weather_green));
                weatherText.Text  = "green";
                weatherText.SetTextColor(ColorHelper.GetColor(ItemView.Context, SharedQB.Resource.Color.weather_green));
            }
        }
        
        protected virtual void OnItemChanged(EventArgs e) {
            // The null-conditional invoke makes raising the event a no-op when nothing has
            // subscribed.
            ItemChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Glide calls this when the headshot URL fails to load. The placeholder portrait is set
        /// directly, and returning true tells Glide the failure is handled, so it does not apply
        /// its own error handling to the target.
        /// </summary>
        public bool OnLoadFailed(GlideException e, Java.Lang.Object model, ITarget target, bool isFirstResource) {
                
            headshot.SetImageResource(SharedQB.Resource.Drawable.player_portrait_circle);
            headshot.Visibility = ViewStates.Visible;
            return true;
        }

        /// <summary>
        /// Glide calls this when the headshot URL has loaded. Returning true keeps Glide from
        /// placing the image itself. Instead, the same model is loaded again with a circle crop
        /// into the headshot view.
        /// </summary>
        public bool OnResourceReady(Java.Lang.Object resource, Java.Lang.Object model, ITarget target, Bumptech.Glide.Load.DataSource dataSource, bool isFirstResource) {
            headshot.Visibility = ViewStates.Visible;
            // The reload is posted to the main looper, so it starts after this callback returns.
            // It passes no listener, so this method is not called again for it.
            new Handler(Looper.MainLooper).Post(delegate {
                Glide.With(this.activity).AsDrawable().Load(model).CircleCrop().Into(headshot);
            });
            return true;
        }
    }
}
