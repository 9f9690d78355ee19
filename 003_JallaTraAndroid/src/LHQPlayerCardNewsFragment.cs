/*
 * Shows a block of news text that is passed in through the fragment's arguments, or a no-data
 * label instead when the text is null or empty.
 */
using System;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;
using JallaTra.Core.Models;
using SharedQB;

namespace JallaTra.Android
{
    public class LHQPlayerCardNewsFragment : Fragment
    {
        public const String NEWS_KEY = "NEWS_KEY";

        private String mNews;

        /// <summary>
        /// The text goes into the arguments Bundle, so it is still available if the framework
        /// recreates the fragment.
        /// </summary>
        public static LHQPlayerCardNewsFragment NewInstance(String news)
        {
            LHQPlayerCardNewsFragment fragment = new LHQPlayerCardNewsFragment();
            var args = new Bundle();
            args.PutString(NEWS_KEY, news);

            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // mNews is set only for non-empty text, so an empty string and a missing one both
            // leave it null.
            if (!String.IsNullOrEmpty(Arguments.GetString(NEWS_KEY)))
            {
                mNews = Arguments.GetString(NEWS_KEY);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LHQPlayerCardNewsFragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            TextView news = view.FindViewById<TextView>(Resource.Id.news_text);
            TextView no_data_tv = view.FindViewById<TextView>(Resource.Id.no_data_tv);

            // Exactly one of the two views is visible: the no-data label when there is no news,
            // and the news text otherwise.
            if (String.IsNullOrEmpty(mNews))
            {
                no_data_tv.Visibility = ViewStates.Visible;
                news.Visibility = ViewStates.Gone;

                return;
            }
            else
            {
                no_data_tv.Visibility = ViewStates.Gone;
                news.Visibility = ViewStates.Visible;
            }
            
            news.Text = mNews;
        }
    }
}
