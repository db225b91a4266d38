/*
 * Keeps navigation bar items in a CollectionBase and uses its completion hooks so that an item's
 * ParentControl points at the owning bar while it is listed and is null once it is removed. The
 * typed members go through List, which runs those hooks. After each insert, removal, clear or
 * replacement, the bar's matching callback is called so the bar can update itself.
 */
using System.Collections;

namespace Tallatix.WizardFramework
{
	/// <summary>
	/// The items of a navigation bar. Each change is handed on to the bar, and the items know their bar.
	/// </summary>
	public class NavigationBarItemCollection : CollectionBase
	{
		private readonly NavigationBar _owner;

		public NavigationBarItemCollection(NavigationBar owner)
		{
			_owner = owner;
		}

		public NavigationBarItem this[int index]
		{
			get { return (NavigationBarItem)List[index]; }
			set { List[index] = value; }
		}

		public int Add(NavigationBarItem item)
		{
			return List.Add(item);
		}

		public void Insert(int index, NavigationBarItem item)
		{
			List.Insert(index, item);
		}

		public void Remove(NavigationBarItem item)
		{
			List.Remove(item);
		}

		public int IndexOf(NavigationBarItem item)
		{
			return List.IndexOf(item);
		}

		/// <summary>
		/// True for 0 through Count - 1; with 3 items, both 3 and -1 give false.
		/// </summary>
		public bool IsValidIndex(int index)
		{
			return index >= 0 && index < Count;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((NavigationBarItem)value).ParentControl = _owner;
			_owner.OnInsertComplete(index);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((NavigationBarItem)value).ParentControl = null;
			_owner.OnRemoveComplete(index);
		}

		protected override void OnClear()
		{
			// OnClear runs before the list is emptied, so the items are still in InnerList here;
			// OnClearComplete then only tells the bar.
			foreach (NavigationBarItem item in InnerList)
			{
				item.ParentControl = null;
			}
		}

		protected override void OnClearComplete()
		{
			_owner.OnClearComplete();
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			if (oldValue != null)
			{
				((NavigationBarItem)oldValue).ParentControl = null;
			}

			if (newValue != null)
			{
				((NavigationBarItem)newValue).ParentControl = _owner;
			}

			// A replacement through the indexer detaches the old item and attaches the new one;
			// the bar gets the new value but not the index.
			_owner.OnSetComplete(newValue);
		}
	}
}
