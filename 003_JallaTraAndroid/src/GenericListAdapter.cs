/*
 * List adapter whose rows are IStringObject models, drawn through GenericListCellHolder. The rows
 * come from the settable Objects list.
 */
using Android.Content;
using Android.Views;
using JallaTra.Core.Models;
using System.Collections.Generic;
using Android.Runtime;
using System;

namespace JallaTra.Android
{
    public class GenericListAdapter : BaseModelListAdapter<IStringObject, GenericListCellHolder>
    {
        public GenericListAdapter(Context context, int resource) : base(context, resource)
        {
        }

		/// <summary>
		/// Exposes Objects to the base adapter, so whatever list is assigned to Objects is what the
		/// adapter shows.
		/// </summary>
		public override IList<IStringObject> ModelObjects
		{
			get { return Objects; }
		}

        public IList<IStringObject> Objects { get; set; }

        public ISite CurrentSite { get; private set; }

		/// <summary>
		/// Returns null instead of throwing when index is at or past the end of the list.
		/// </summary>
		public IStringObject GetObject(int index)
		{
			if (index >= Objects.Count)
			{
				return null;
			}
			return Objects[index];
		}

		/// <summary>
		/// Returns the position of the given object in Objects, or -1 when it is not in the list.
		/// </summary>
		public int GetRowForObject(IStringObject name)
		{
			return Objects.IndexOf(name);
		}
    }
}
