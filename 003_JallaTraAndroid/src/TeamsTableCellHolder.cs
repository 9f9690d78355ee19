/*
 * Binds one ProjectionTeam row of a list to its view. SetSubviewsFromParentView must run first to
 * find the team name label. After that, UpdateWithItem shows the team's hashtag, or resets the
 * cell when the item is null.
 */
using Android.Util;
using Android.Widget;
using Android.Media;
using Android.Views;


using JallaTra.Android.Models;
using Newtonsoft.Json;

using JallaTra.Core.Models.Projections;
using JallaTra.Core.Utilities;
using JallaTra.Core.Models.Leaderboard;
using JallaTra.Core.Models;
using JallaTra.Core.Constants;
using Javax.Xml.Transform;
using static Android.Renderscripts.ScriptGroup;
using SharedQB;

namespace JallaTra.Android
{
    public class TeamsTableCellHolder : BaseModelListCellHolder<ProjectionTeam>
    {

        TextView teamNameLabel { get; set; }

        ProjectionTeam thisTeam;

        public TeamsTableListAdapter listAdapter { get; set; }

        public int listPosition { get; set; }

        public override void SetSubviewsFromParentView(View parentView)
        {
            base.SetSubviewsFromParentView(parentView);
            teamNameLabel = (TextView)parentView.FindViewById(Resource.Id.teamName);
            PrepareForReuse();
        }

        /// <summary>
        /// The base update runs first. A null model skips the label, so this method leaves any
        /// earlier text to PrepareForReuse.
        /// </summary>
        public override void UpdateWithItem(ProjectionTeam model)
        {
            base.UpdateWithItem(model);

            thisTeam = model;

            if (model != null)
            {
                teamNameLabel.Text = thisTeam.hashtag;
            }else
            {
                PrepareForReuse();
            }

        }

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
            
        }

    }
}
