/*
 * Supports a navigation panel. PanelItem is a COM-visible entry holding a key, label, ProgID and
 * the CLSID resolved from it at construction. It forwards changes of label, visibility, enabled
 * state or highlight to its panel, and history actions to its parent group. History keeps a
 * most-recent-last list of distinct GUIDs. PanelGroupComparer orders groups by the low 16 bits of
 * their sort value.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters;
using Tallatix.Common.HighDPI;

namespace Tallatix.Common.UI.Navigation
{
	/// <summary>
	/// This class encapsulates an OLE32 library function that translates a programID into a Guid.
	/// </summary>
	internal class OLE32
	{
		/// <summary>
		/// Returns an HRESULT and writes the resolved GUID through the out parameter.
		/// </summary>
		[DllImport("ole32.dll")]
		public static extern int CLSIDFromProgID([MarshalAs(UnmanagedType.LPWStr)] string progID, out Guid c_clsid);
	}

	#region class PanelItem
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IPanelItem40))]
	internal class PanelItem : IPanelItem40, IPanelObject40
	{
		private NavigationPanel _Panel;
		private PanelGroup _Parent;
		private ulong _Key;
		private Guid _Clsid = Guid.Empty;
		private string _ProgID;
		private string _Label;
		private bool _Visible = true;
		private bool _Enabled = true;
		private bool _Highlited;
		private SizeF _ItemSize;

		/// <summary>
		/// _Parent must be assigned before ClsidFromProgid runs, because the "&lt;group&gt;" ProgID
		/// takes its CLSID from the parent.
		/// </summary>
		public PanelItem(NavigationPanel panel, PanelGroup parent, ulong key, string label, string progID)
		{
			_Panel = panel;
			_Parent = parent;
			_Key = key;
			_Label = label;
			_ProgID = progID;
			_Clsid = ClsidFromProgid(progID);
		}

		#region IPanelItem Members
		public ulong Key
		{
			get
			{
				return _Key;
			}
		}

		public string ProgID
		{
			get
			{
				return _ProgID;
			}
		}

		public Guid Clsid
		{
			get
			{
				return _Clsid;
			}
		}

		public string Label
		{
			get
			{
				return _Label;
			}
			set
			{
				// Setters notify the panel only when the value actually changes, so repeated equal
				// assignments cause no update.
				if (_Label != value)
				{
					_Label = value;
					VisualUpdate();
				}
			}
		}

		public bool Visible
		{
			get
			{
				return _Visible;
			}
			set
			{
				if (_Visible != value)
				{
					_Visible = value;
					VisualUpdate();
				}
			}
		}

		public bool Enabled
		{
			get
			{
				return _Enabled;
			}
			set
			{
				if (_Enabled != value)
				{
					_Enabled = value;
					VisualUpdate();
				}
			}
		}

		internal bool Highlited
		{
			get
			{
				return _Highlited;
			}
			set
			{
				if (_Highlited != value)
				{
					_Highlited = value;
					VisualUpdate();
				}
			}
		}

		internal PanelGroup ParentGroup
		{
			get
			{
				return _Parent;
			}
		}

		#endregion

		#region IPanelObject Members
		/// <summary>
		/// Guid.Empty stands for no CLSID and makes this return false.
		/// </summary>
		bool IPanelObject40.GetClsid(out Guid guid)
		{
			guid = _Clsid;

			return (guid != Guid.Empty);
		}

		bool IPanelObject40.GetCurrentClsid(out Guid guid)
		{
			return ((IPanelObject40)this).GetClsid(out guid);
		}

		public SizeF ItemSize
		{
			get { return _ItemSize; }
			set { _ItemSize = value; }
		}

		/// <summary>
		/// Clears the CLSID whatever guid is passed, so GetClsid returns false afterwards.
		/// </summary>
		void IPanelObject40.RemoveClsid(Guid guid)
		{
			_Clsid = Guid.Empty;
		}

		void IPanelObject40.OpenWithoutEvents()
		{
			_Parent.RestoreCurrentItem(this, true);
		}
		#endregion

		private void VisualUpdate()
		{
			_Panel.VisualUpdate();
		}

		#region CLSIDs

		/// <summary>
		/// A "&lt;group&gt;" item shares its parent's CLSID. Without a parent, the string goes
		/// through the ordinary lookup.
		/// </summary>
		internal Guid ClsidFromProgid(string progid)
		{
			if (progid == "<group>" && _Parent != null)
			{
				return _Parent.Clsid;
			}

            return PanelGroup.ClsidFromProgid(progid);
		}

		#endregion

		#region History

		/// <summary>
		/// The group keeps history by CLSID, so items sharing a CLSID share one entry.
		/// </summary>
		internal void RemoveFromHistory()
		{
			_Parent.RemoveFromHistory(_Clsid);
		}

		internal void UpdateHistory()
		{
			_Parent.UpdateHistory(_Clsid);
		}

		#endregion
	}
	#endregion

	#region class History
	/// <summary>
	/// GUIDs ordered by last push, with the most recent at the end and each GUID present at most
	/// once.
	/// </summary>
	internal class History
	{
		protected List<Guid> _list = new List<Guid>();

		public bool IsEmpty()
		{
			return (_list.Count == 0);
		}

		public Guid Top
		{
			get
			{
				// An empty history reports Guid.Empty, the same value Push ignores.
				return (_list.Count > 0 ? _list[_list.Count - 1] : Guid.Empty);
			}
		}

		public void Push(Guid guid)
		{
			// Pushing an existing GUID moves it to the end: pushing B onto [A,B,C] gives [A,C,B].
			if (guid != Guid.Empty)
			{
				Remove(guid);
				_list.Add(guid);
			}
		}

		public void Remove(Guid guid)
		{
			_list.RemoveAll(delegate(Guid other) { return (guid.CompareTo(other) == 0); });
		}
	}
	#endregion

	#region class PanelGroupComparer
	internal class PanelGroupComparer : IComparer<IPanelGroup40>
	{
		public int Compare(IPanelGroup40 xGroup, IPanelGroup40 yGroup)
		{
			// Only the low 16 bits count, so sort values 0x10005 and 0x5 compare equal.
			ulong xVal = xGroup.SortProperty & 0xffff;
			ulong yVal = yGroup.SortProperty & 0xffff;

			if (xVal < yVal)
			{
				return -1;
			}
			else if (xVal == yVal)
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}
	}
	#endregion	

}
