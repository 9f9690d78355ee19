/*
 * Binds an IStringObject to a row with an icon and a title. It looks up both views once, shows the
 * model's name, and blanks the row when there is no model or when the row is reused.
 */
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;
using SharedQB;

namespace JallaTra.Android
{
    public class GenericListCellHolder : BaseModelListCellHolder<IStringObject>
    {
		public ImageView IconImageView { get; set; }

        public TextView TitleTextView { get; set; }

		public override void SetSubviewsFromParentView(View parentView)
		{
			base.SetSubviewsFromParentView(parentView);

			IconImageView = (ImageView)parentView.FindViewById(Resource.Id.IconImageView);
			TitleTextView = (TextView)parentView.FindViewById(Resource.Id.TitleTextView);

			// Clearing the row right after lookup means a new cell starts blank, with no text left
			// over from the layout.
			PrepareForReuse();
		}

		public override void UpdateWithItem(IStringObject model)
		{
			base.UpdateWithItem(model);

			if (model != null)
			{
				TitleTextView.Text = model.name;
			}
			else
			{
				PrepareForReuse();
			}
		}

		public override void PrepareForReuse()
		{
			base.PrepareForReuse();
			IconImageView?.SetImageResource(0);
			// Only the icon is null-checked, so the layout must contain a TitleTextView or this
			// line throws.
			TitleTextView.Text = "";
		}
    }
}
