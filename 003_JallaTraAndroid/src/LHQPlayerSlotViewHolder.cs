/*
 * Fills one lineup slot row in a RecyclerView with a player projection. The constructor looks up
 * every child view once, and BindView writes the name, salary, points, position, headshot, team
 * and opponent using the preferred site and sport from DataManager. Sport ids decide how the team
 * and opponent text is built. For Sport.MLB the row also shows the opposing pitcher and either the
 * batting order or the Vegas line. BindView restores the shared cells' visibility first, so a
 * recycled row starts from a known state even when it returns early.
 */
using System;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using SharedQB;

namespace JallaTra.Android
{
  public class LHQPlayerSlotViewHolder: RecyclerView.ViewHolder
  {
    /// <summary>
    /// Child views are cached once by the constructor so that each bind avoids repeated
    /// FindViewById lookups.
    /// </summary>
    ImageView playerImage;
    LinearLayout leftCell;
    global::Android.Views.View centerDivider;
    LinearLayout rightCell;
    ImageView writeupIcon;
    TextView name;
    TextView position;
    TextView salary;
    TextView projectedPoints;
    TextView team;
    TextView opponent;
    TextView opposingPitcher;
    TextView vegasLine;
    TextView battingOrder;
    ImageView battingOrderConfirmed;

    public LHQPlayerSlotViewHolder (global::Android.Views.View itemView): base(itemView)
    {
      playerImage = itemView.FindViewById<ImageView>(Resource.Id.player_profile_image);
      leftCell = itemView.FindViewById<LinearLayout>(Resource.Id.left_cell);
      centerDivider = itemView.FindViewById<global::Android.Views.View>(Resource.Id.center_divider);
      rightCell = itemView.FindViewById<LinearLayout>(Resource.Id.right_cell);
      writeupIcon = itemView.FindViewById<ImageView>(Resource.Id.writeup_image_indicator);
      name = itemView.FindViewById<TextView>(Resource.Id.name);
      position = itemView.FindViewById<TextView>(Resource.Id.position);
      salary = itemView.FindViewById<TextView>(Resource.Id.salary);
      projectedPoints = itemView.FindViewById<TextView>(Resource.Id.projected_points);
      team = itemView.FindViewById<TextView>(Resource.Id.team);
      opponent = itemView.FindViewById<TextView>(Resource.Id.opponent);
      opposingPitcher = itemView.FindViewById<TextView>(Resource.Id.opposing_pitcer);
      vegasLine = itemView.FindViewById<TextView>(Resource.Id.vegas_line);
      battingOrder = itemView.FindViewById<TextView>(Resource.Id.batting_order);
      battingOrderConfirmed = itemView.FindViewById<ImageView>(Resource.Id.batting_order_confirmed);
    }

    /// <summary>
    /// The visibility reset runs before the null check, so a null projection returns with the cells
    /// visible and the text views unchanged.
    /// </summary>
    public void BindView(IProjection proj) {
      playerImage.Visibility = ViewStates.Visible;
      leftCell.Visibility = ViewStates.Visible;
      centerDivider.Visibility = ViewStates.Visible;
      rightCell.Visibility = ViewStates.Visible;
      writeupIcon.Visibility = ViewStates.Gone;

      if (proj == null)
        return;

      name.Text = ProjectionUtils.GetNameFromProjection(proj);
      // Salary depends on both the preferred site and the current slate's import id. If schedule
      // is null, the null-conditional call sets Text to null.
      salary.Text = proj.schedule?.GetSalaryString(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate?.importId);
      projectedPoints.Text = $"{proj.getProjection(DataManager.Manager.PreferredSite.Id).ToString()} PROJ PTS";
      if (DataManager.Manager.PreferredSport.Id == 10) {
        // hide the position in XFL soccer, all positions are FLEX
        position.Visibility = ViewStates.Gone;
      } else {
        position.Text = proj.schedule?.GetPositionString(DataManager.Manager.PreferredSite.Id);
      }

      // load image
      string imageUrl = ImageUtils.createHeadshotUrlString(proj.player.xml_id, DataManager.Manager.PreferredSport.Hashtag.ToLower());
      // Glide shows the circular placeholder while loading, crops the headshot to a circle and
      // binds the request to this ImageView.
      Glide.With(playerImage.Context).Load(imageUrl).Placeholder(Resource.Drawable.player_portrait_circle).CircleCrop ().Into(playerImage);

      long sportId = DataManager.Manager.PreferredSport.Id;
      if (proj.schedule != null) {
        ProjectionTeam away = proj.schedule.team_away;
        ProjectionTeam home = proj.schedule.team_home;
        string opponentHash = "";
        string teamHash = "";
        if (!string.IsNullOrEmpty(proj.player.team_id)) {
          // The string team id is converted to compare with home.id, and a non-numeric id makes
          // Convert.ToInt64 throw FormatException. For example, "12" with home id 12 gives "vs"
          // plus the away hashtag, and the home hashtag as the team.
          long teamID = Convert.ToInt64(proj.player.team_id);
          switch (DataManager.Manager.PreferredSport.Id) {
            // Sport ids 5 and 6 get an empty opponent. Like every case except the default, they
            // leave teamHash empty.
            case 5:
            case 6:
              opponentHash = $"";
              break;
            case 10:
              opponentHash = $"vs {proj.getOpponentHashTag()}";
              break;
            default:
              // Any team id other than the home team's is treated as away, so the opponent reads
              // "@" plus the home hashtag.
              if (teamID == home.id) {
                opponentHash = $"vs {away.hashtag}";
                teamHash = home.hashtag;
              } else {
                opponentHash = $"@ {home.hashtag}";
                teamHash = away.hashtag;
              }
              break;
          }
        }

        // For sports other than 6 and 116, both team and opponent text are written. For 6 and 116,
        // only the opponent text is written.
        if (sportId != 6 && sportId != 116) {
          team.Text = teamHash;
          opponent.Text = opponentHash;
        } else if (DataManager.Manager.PreferredSport.Id == 10) {
          // don't show the team in soccer only the vs opponent, players can only play for one team
          opponent.Text = opponentHash;
          team.Visibility = ViewStates.Gone;
        } else {
          opponent.Text = opponentHash;
        }
      }

      // Only Sport.MLB touches the pitcher, batting order and Vegas views. Other sports leave them
      // as the layout or an earlier bind left them.
      switch (sportId) {
        case Sport.MLB:
          // IF BASEBALL
          if (proj.pitcher != null) {
            // The pitcher's last name is followed by their hand in parentheses. The text is
            // cleared when there is no pitcher, so a recycled row shows no old pitcher.
            opposingPitcher.Text = $"{proj.pitcher.last_name} ({proj.pitcher.hand})";
          } else {
            opposingPitcher.Text = "";
          }

          // Batting order takes priority over the Vegas line, and only one of the two is made
          // visible.
          if (proj.batting_order != null) {
            battingOrder.Visibility = ViewStates.Visible;
            vegasLine.Visibility = ViewStates.Gone;
            battingOrder.Text = $"Bats: {proj.batting_order.order} ({proj.player.hand})";
            // A confirmed value above zero colours the text green and shows the confirmation icon.
            // Otherwise the text is light gray and the icon is hidden.
            if (proj.batting_order.confirmed > 0) {
              battingOrder.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.weather_green));
              battingOrderConfirmed.Visibility = ViewStates.Visible;
            } else {
              battingOrderConfirmed.Visibility = ViewStates.Gone;
              battingOrder.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.lhq_light_gray));
            }
          } else if (proj.vegas != null) {
            battingOrderConfirmed.Visibility = ViewStates.Gone;
            battingOrder.Visibility = ViewStates.Gone;
            vegasLine.Visibility = ViewStates.Visible;
            vegasLine.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.lhq_light_gray));
            // When the "line" entry is null, vegasLine keeps whatever text it already had.
            if (proj.vegas["line"] != null) {
              string line = proj.vegas["line"].ToString();
              vegasLine.Text = $"Line: {line}";
            }
          } else {
            // With neither batting order nor Vegas data, all three MLB detail views are hidden.
            battingOrderConfirmed.Visibility = ViewStates.Gone;
            vegasLine.Visibility = ViewStates.Gone;
            battingOrder.Visibility = ViewStates.Gone;
          }
          break;
      }
    }
  }
}
