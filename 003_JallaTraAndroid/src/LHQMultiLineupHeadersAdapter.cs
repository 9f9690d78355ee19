/*
 * Turns a list of lineups into one flat run of rows in which each lineup takes one header row plus
 * one row per position. The row width comes from the first lineup's positions count and is applied
 * to every lineup. GetItem, GetHeaderItem, GetHeaderId and GetItemId divide a row position by that
 * width to find the lineup. Add, AddAll, Clear and Remove change the shared list, then call
 * NotifyDataSetChanged so the view rebuilds its rows. The header holder is created and bound
 * through its own public methods, next to the row overrides.
 */
using Android.Text;
using Android.Text.Style;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using SharedQB;
using JallaTra.Core.Models;
using System.Collections.Generic;

namespace JallaTra.Android;

public class LHQMultiLineupHeadersAdapter : RecyclerView.Adapter
{
	public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
	{
		// The parent is passed only for layout parameters, with attach false, because RecyclerView
		// attaches the view itself.
		return new LHQMultiLineupViewHolder(LayoutInflater.From(parent.Context).Inflate(SharedQB.Resource.Layout.LHQMultiLineupItem, parent, false));
	}

	// fills the values
	public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
	{
        (holder as LHQMultiLineupViewHolder).playerId.Text = "playerId";
	}

	//header area
	public RecyclerView.ViewHolder OnCreateHeaderViewHolder(ViewGroup parent)
	{
		return new LHQMultiLineupHeaderItem(LayoutInflater.From(parent.Context).Inflate(SharedQB.Resource.Layout.LHQMultiLineupHeader, parent, false));
	}

	public void OnBindHeaderViewHolder(RecyclerView.ViewHolder holder, int position)
	{
		(holder as LHQMultiLineupHeaderItem).lineupId.Text = "lineupId";
        GetHeaderItem(0);
    }

    private List<LBLineups> mMultiLineupData = new List<LBLineups>();
    /// <summary>
    /// Row 0 gives -1. Other rows of the first lineup give that lineup's Id through GetHeaderItem.
    /// Rows of later lineups give their lineup's salary.
    /// </summary>
    public long GetHeaderId(int position)
    {
        if (position == 0)
            return -1;

        var lineupIndex = position / (mMultiLineupData[0].positions.Count + 1);

        if (lineupIndex != 0)
            return mMultiLineupData[lineupIndex].salary;
        else
        {
            var header = GetHeaderItem(position);
            return (int)header.Id;
        }
    }

    public LHQMultiLineupHeadersAdapter(){}

    public void Add(LBLineups obj)
    {
        mMultiLineupData.Add(obj);
        NotifyDataSetChanged();
    }

    /// <summary>
    /// A null collection is ignored and raises no change notification.
    /// </summary>
    public void AddAll(ICollection<LBLineups> collection)
    {
        if (collection != null)
        {
            mMultiLineupData.AddRange(collection);
            NotifyDataSetChanged();
        }
    }

    public void Clear()
    {
        mMultiLineupData.Clear();
        NotifyDataSetChanged();
    }

    public void Remove(LBLineups obj)
    {
        mMultiLineupData.Remove(obj);
        NotifyDataSetChanged();
    }

    public LBLineups GetItem(int position)
    {
        // With 9 positions the width is 10, so rows 10 to 19 map to index 1. The list must be
        // non-empty because element 0 is read.
        return mMultiLineupData[position / (mMultiLineupData[0].positions.Count + 1)];
    }

    public LBLineups GetHeaderItem(int position)
    {
        if (position == 0)
            return mMultiLineupData[0];
        else
        {
            var lineupIndex = position / (mMultiLineupData[0].positions.Count + 1);
            return mMultiLineupData[lineupIndex];
        }
    }

    /// <summary>
    /// Row 0 gives -1 through GetHeaderId. Other rows of the first lineup give 0, and rows of later
    /// lineups give their lineup's Id.
    /// </summary>
    public override long GetItemId(int position)
    {
        var lineupIndex = position / (mMultiLineupData[0].positions.Count + 1);

        if (position == 0)
            return GetHeaderId(position);
        else
        {
            if (lineupIndex != 0)
                return mMultiLineupData[lineupIndex].Id;
            else
                return 0;
        }
    }

    public override int ItemCount
    {
        get
        {
            // The empty check comes before the count formula, which reads element 0. For example,
            // 3 lineups of 9 positions give 3*9+3 = 30 rows.
            if (mMultiLineupData == null || mMultiLineupData.Count == 0)
                return 0;
            else
                return mMultiLineupData.Count * mMultiLineupData[0].positions.Count + mMultiLineupData.Count;
        }
    }
}
