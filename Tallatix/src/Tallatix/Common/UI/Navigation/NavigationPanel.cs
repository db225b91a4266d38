using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Tallatix.Common.HighDPI;

namespace Tallatix.Common.UI.Navigation
{
	#region class NavigationPanel
	/// <summary>
	/// The navigation panel: groups keyed by number, in the order of their SortProperty, each with
	/// its items. The current group shows its items under its header; a click opens a group or an
	/// item and raises the before/after events.
	/// </summary>
	[ComVisible(true)]
	[Guid("882F4C0B-4354-4643-8C7E-E9BB36065D1C")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IPanelGroups40))]
	public class NavigationPanel : UserControl, IPanelGroups40
	{
		private List<PanelGroup> _Groups = new List<PanelGroup>();
		private PanelGroup _CurrentGroup;
		private PanelItem _HighlitedItem;
		private int _GroupHeight = HighDPIHelper.GetInstance().ScaleY(24);
		private int _ItemHeight = HighDPIHelper.GetInstance().ScaleY(20);
		private int _ItemIndent = HighDPIHelper.GetInstance().ScaleX(16);

		public event OnBeforeGroupChangeHandler OnBeforeGroupChange;
		public event OnGroupChangeHandler OnGroupChange;
		public event OnBeforeItemChangeHandler OnBeforeItemChange;
		public event OnItemChangeHandler OnItemChange;

		public NavigationPanel()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
			BackColor = SystemColors.Window;
		}

		#region IPanelGroups Members
		public IPanelGroup40 Add(ulong keyGroup, string labelGroup, string progidGroup)
		{
			return Add(keyGroup, labelGroup, progidGroup, 0);
		}

		/// <summary>
		/// A group under a key the panel already holds is returned as it is. Groups with equal sort
		/// values keep the order in which they were added.
		/// </summary>
		public IPanelGroup40 Add(ulong keyGroup, string labelGroup, string progidGroup, ulong sortValue)
		{
			IPanelGroup40 existing = GroupFromKey(keyGroup);
			if (existing != null)
			{
				return existing;
			}
			PanelGroup group = new PanelGroup(this, keyGroup, labelGroup, progidGroup, sortValue);
			_Groups.Add(group);
			SortGroups();
			return group;
		}

		public IPanelGroup40 Group(long index)
		{
			return _Groups[(int)index];
		}

		public IPanelGroup40 GroupFromKey(ulong keyGroup)
		{
			return _Groups.Find(delegate(PanelGroup group) { return group.Key == keyGroup; });
		}

		public IPanelGroup40 GroupFromProgId(string programIdentifier)
		{
			return _Groups.Find(delegate(PanelGroup group) { return group.ProgID == programIdentifier; });
		}

		public IPanelGroup40 CurrentGroup
		{
			get { return _CurrentGroup; }
		}

		public void Remove(IPanelGroup40 group)
		{
			PanelGroup panelGroup = group as PanelGroup;
			if (panelGroup != null && _Groups.Remove(panelGroup))
			{
				if (_CurrentGroup == panelGroup)
				{
					_CurrentGroup = null;
				}
				VisualUpdate();
			}
		}

		public void RemoveByKey(ulong keyGroup)
		{
			Remove(GroupFromKey(keyGroup));
		}

		/// <summary>
		/// Opens a group of this panel that is visible and enabled, between the before and after
		/// group events; false for any other.
		/// </summary>
		public bool Open(IPanelGroup40 group)
		{
			PanelGroup panelGroup = group as PanelGroup;
			if (panelGroup == null || !_Groups.Contains(panelGroup) || !panelGroup.Visible || !panelGroup.Enabled)
			{
				return false;
			}
			if (OnBeforeGroupChange != null)
			{
				OnBeforeGroupChange(panelGroup);
			}
			_CurrentGroup = panelGroup;
			VisualUpdate();
			if (OnGroupChange != null)
			{
				OnGroupChange(panelGroup);
			}
			return true;
		}

		public bool OpenByKey(ulong keyGroup)
		{
			return Open(GroupFromKey(keyGroup));
		}

		public long Count
		{
			get { return _Groups.Count; }
		}

		public void OpenWithoutEvents(IPanelGroup40 group)
		{
			PanelGroup panelGroup = group as PanelGroup;
			if (panelGroup != null && _Groups.Contains(panelGroup))
			{
				_CurrentGroup = panelGroup;
				VisualUpdate();
			}
		}

		public bool ChangeGroupSortProperty(ulong groupID, ulong newSortValue)
		{
			PanelGroup group = GroupFromKey(groupID) as PanelGroup;
			if (group == null)
			{
				return false;
			}
			group.SortProperty = newSortValue;
			SortGroups();
			return true;
		}
		#endregion

		#region Opening items
		/// <summary>
		/// Makes the item current in its group and the group current in the panel, and puts the
		/// item's view on top of the group's history.
		/// </summary>
		internal void OpenItem(PanelGroup group, PanelItem item, bool withEvents)
		{
			if (withEvents && OnBeforeItemChange != null)
			{
				OnBeforeItemChange(group, item);
			}
			_CurrentGroup = group;
			group.SetCurrentItem(item);
			VisualUpdate();
			if (withEvents && OnItemChange != null)
			{
				OnItemChange(group, item);
			}
		}
		#endregion

		#region Drawing
		internal void VisualUpdate()
		{
			Invalidate();
		}

		private void SortGroups()
		{
			// OrderBy keeps groups with equal sort values in the order they were added.
			List<PanelGroup> sorted = _Groups.OrderBy(delegate(PanelGroup group) { return (IPanelGroup40)group; }, new PanelGroupComparer()).ToList();
			_Groups.Clear();
			_Groups.AddRange(sorted);
			VisualUpdate();
		}

		/// <summary>
		/// The rows of the panel from the top: each visible group's header, and under the current
		/// group its visible items.
		/// </summary>
		private IEnumerable<KeyValuePair<Rectangle, object>> Rows()
		{
			int y = 0;
			foreach (PanelGroup group in _Groups)
			{
				if (!group.Visible)
				{
					continue;
				}
				yield return new KeyValuePair<Rectangle, object>(new Rectangle(0, y, Width, _GroupHeight), group);
				y += _GroupHeight;
				if (group != _CurrentGroup)
				{
					continue;
				}
				foreach (PanelItem item in group.ItemList)
				{
					if (item.Visible)
					{
						yield return new KeyValuePair<Rectangle, object>(new Rectangle(_ItemIndent, y, Width - _ItemIndent, _ItemHeight), item);
						y += _ItemHeight;
					}
				}
			}
		}

		private object HitTest(Point point)
		{
			foreach (KeyValuePair<Rectangle, object> row in Rows())
			{
				if (row.Key.Contains(point))
				{
					return row.Value;
				}
			}
			return null;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (Font boldFont = new Font(Font, FontStyle.Bold))
			{
				foreach (KeyValuePair<Rectangle, object> row in Rows())
				{
					Rectangle r = row.Key;
					PanelGroup group = row.Value as PanelGroup;
					if (group != null)
					{
						Color back = group == _CurrentGroup ? SystemColors.Highlight : SystemColors.ControlDark;
						Color fore = !group.Enabled ? SystemColors.GrayText : group == _CurrentGroup ? SystemColors.HighlightText : SystemColors.ControlLightLight;
						using (SolidBrush brush = new SolidBrush(back))
						{
							e.Graphics.FillRectangle(brush, r.X, r.Y, r.Width, r.Height - 1);
						}
						TextRenderer.DrawText(e.Graphics, group.Label, boldFont, Rectangle.Inflate(r, -4, 0), fore,
							TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
						continue;
					}
					PanelItem item = (PanelItem)row.Value;
					bool current = _CurrentGroup != null && _CurrentGroup.CurrentItem == item;
					Color itemColor = !item.Enabled ? SystemColors.GrayText : item.Highlited ? SystemColors.HotTrack : SystemColors.WindowText;
					TextRenderer.DrawText(e.Graphics, item.Label, current ? boldFont : Font, r, itemColor,
						TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				}
			}
		}
		#endregion

		#region Mouse
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			object hit = HitTest(e.Location);
			PanelGroup group = hit as PanelGroup;
			if (group != null)
			{
				Open(group);
				return;
			}
			PanelItem item = hit as PanelItem;
			if (item != null && item.Enabled)
			{
				item.ParentGroup.RestoreCurrentItem(item, false);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			SetHighlited(HitTest(e.Location) as PanelItem);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			SetHighlited(null);
		}

		private void SetHighlited(PanelItem item)
		{
			if (_HighlitedItem == item)
			{
				return;
			}
			if (_HighlitedItem != null)
			{
				_HighlitedItem.Highlited = false;
			}
			_HighlitedItem = item;
			if (item != null)
			{
				item.Highlited = true;
			}
		}
		#endregion
	}
	#endregion
}
