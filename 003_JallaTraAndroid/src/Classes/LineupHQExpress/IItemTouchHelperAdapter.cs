namespace JallaTra.Android.Classes.LineupHQExpress
{
    /// <summary>An adapter whose rows an item touch helper may move or dismiss.</summary>
    public interface IItemTouchHelperAdapter
    {
        bool OnItemMove(int fromPosition, int toPosition);

        void OnItemDismiss(int position);
    }
}
