using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Tallatix.Common.UI.Navigation
{
	#region class PanelGroup
	/// <summary>
	/// A group of the navigation panel: its items by key, the item opened last and the history of
	/// the views (CLSIDs) opened in it, the most recent on top.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IPanelGroup40))]
	internal class PanelGroup : IPanelGroup40, IPanelItems40, IPanelObject40
	{
		private NavigationPanel _Panel;
		private ulong _Key;
		private Guid _Clsid = Guid.Empty;
		private string _ProgID;
		private string _Label;
		private bool _Visible = true;
		private bool _Enabled = true;
		private ulong _SortProperty;
		private List<PanelItem> _Items = new List<PanelItem>();
		private PanelItem _CurrentItem;
		private History _History = new History();

		public PanelGroup(NavigationPanel panel, ulong key, string label, string progID, ulong sortProperty)
		{
			_Panel = panel;
			_Key = key;
			_Label = label;
			_ProgID = progID;
			_SortProperty = sortProperty;
			_Clsid = ClsidFromProgid(progID);
		}

		#region IPanelGroup Members
		public ulong Key
		{
			get { return _Key; }
		}

		public string ProgID
		{
			get { return _ProgID; }
		}

		public Guid Clsid
		{
			get { return _Clsid; }
		}

		public string Label
		{
			get { return _Label; }
			set
			{
				if (_Label != value)
				{
					_Label = value;
					_Panel.VisualUpdate();
				}
			}
		}

		public bool Visible
		{
			get { return _Visible; }
			set
			{
				if (_Visible != value)
				{
					_Visible = value;
					_Panel.VisualUpdate();
				}
			}
		}

		public bool Enabled
		{
			get { return _Enabled; }
			set
			{
				if (_Enabled != value)
				{
					_Enabled = value;
					_Panel.VisualUpdate();
				}
			}
		}

		public ulong SortProperty
		{
			get { return _SortProperty; }
			internal set { _SortProperty = value; }
		}

		public IPanelItems40 Items
		{
			get { return this; }
		}

		internal List<PanelItem> ItemList
		{
			get { return _Items; }
		}
		#endregion

		#region IPanelItems Members
		/// <summary>
		/// An item under a key the group already holds is returned as it is.
		/// </summary>
		public IPanelItem40 Add(ulong keyItem, string labelItem, string progidItem)
		{
			IPanelItem40 existing = ItemFromKey(keyItem);
			if (existing != null)
			{
				return existing;
			}
			PanelItem item = new PanelItem(_Panel, this, keyItem, labelItem, progidItem);
			_Items.Add(item);
			_Panel.VisualUpdate();
			return item;
		}

		public IPanelItem40 Item(long index)
		{
			return _Items[(int)index];
		}

		public IPanelItem40 ItemFromKey(ulong keyItem)
		{
			return _Items.Find(delegate(PanelItem item) { return item.Key == keyItem; });
		}

		public IPanelItem40 CurrentItem
		{
			get { return _CurrentItem; }
		}

		public void Remove(IPanelItem40 panelItem)
		{
			PanelItem item = panelItem as PanelItem;
			if (item != null && _Items.Remove(item))
			{
				item.RemoveFromHistory();
				if (_CurrentItem == item)
				{
					_CurrentItem = null;
				}
				_Panel.VisualUpdate();
			}
		}

		public void RemoveByKey(ulong keyItem)
		{
			Remove(ItemFromKey(keyItem));
		}

		public long Count
		{
			get { return _Items.Count; }
		}
		#endregion

		#region IPanelObject Members
		bool IPanelObject40.GetClsid(out Guid guid)
		{
			guid = _Clsid;
			return (guid != Guid.Empty);
		}

		/// <summary>
		/// The view opened last in the group, or the group's own while none was opened.
		/// </summary>
		bool IPanelObject40.GetCurrentClsid(out Guid guid)
		{
			guid = _History.IsEmpty() ? _Clsid : _History.Top;
			return (guid != Guid.Empty);
		}

		void IPanelObject40.RemoveClsid(Guid guid)
		{
			_History.Remove(guid);
			if (guid == _Clsid)
			{
				_Clsid = Guid.Empty;
			}
		}

		void IPanelObject40.OpenWithoutEvents()
		{
			_Panel.OpenWithoutEvents(this);
		}
		#endregion

		#region Items
		/// <summary>
		/// Makes the item the group's current one, with or without the before/after item events.
		/// </summary>
		internal void RestoreCurrentItem(PanelItem item, bool withoutEvents)
		{
			_Panel.OpenItem(this, item, !withoutEvents);
		}

		internal void SetCurrentItem(PanelItem item)
		{
			_CurrentItem = item;
			item.UpdateHistory();
		}
		#endregion

		#region History
		internal void RemoveFromHistory(Guid clsid)
		{
			_History.Remove(clsid);
		}

		internal void UpdateHistory(Guid clsid)
		{
			_History.Push(clsid);
		}
		#endregion

		#region CLSIDs
		/// <summary>
		/// The CLSID registered for a ProgID, or Guid.Empty. Without COM (Mono) it is the GUID of a
		/// loaded class whose ProgID fits, as the host program creates its classes.
		/// </summary>
		internal static Guid ClsidFromProgid(string progid)
		{
			Guid clsid = Guid.Empty;
			if (string.IsNullOrEmpty(progid))
			{
				return clsid;
			}
			if (Type.GetType("Mono.Runtime") != null)
			{
				return ClsidFromLoadedClass(progid);
			}
			return (OLE32.CLSIDFromProgID(progid, out clsid) == 0 ? clsid : Guid.Empty);
		}

		private static Guid ClsidFromLoadedClass(string progid)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				catch (NotSupportedException)
				{
					continue;
				}
				foreach (Type type in types)
				{
					if (type != null && type.IsClass && type.IsPublic && !type.IsAbstract && Marshal.GenerateProgIdForType(type) == progid)
					{
						return type.GUID;
					}
				}
			}
			return Guid.Empty;
		}
		#endregion
	}
	#endregion
}
