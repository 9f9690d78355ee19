/*
 * Turns a color resource id into an Android.Graphics.Color by resolving the packed int with
 * ContextCompat and splitting it into red, green, blue and alpha.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content;

namespace JallaTra.Android
{
	public static class ColorHelper
	{
		public static Color GetColor(Context context, int id)
		{
			var colorInt = ContextCompat.GetColor(context, id);
			return new Color(Color.GetRedComponent(colorInt), Color.GetGreenComponent(colorInt), Color.GetBlueComponent(colorInt), Color.GetAlphaComponent(colorInt));
		}
	}
}
