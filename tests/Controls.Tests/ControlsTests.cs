/*
 * Tests of the UI controls, each building its control in code, driving it through its interfaces,
 * properties or simulated clicks, and checking layout, event order or the colour of pixels drawn
 * by DrawToBitmap. The covered controls are a DevExpress-based tab control with headers on the
 * right, the view header drop-downs (year, month, time mode), the selector and ABC register bars,
 * the navigation panel with its groups and items, and LxTabControl. No test shares state with
 * another: each creates and disposes its own control inside a using block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using Tallatix.Common.HighDPI;
using Tallatix.Common.UI.ABCControl;
using Tallatix.Common.UI.Navigation;
using Tallatix.Common.UI.SimpleTabControl;
using Tallatix.Common.UI.ViewHeader;
using Tallatix.UI;
using Xunit;

namespace Controls.Tests
{
    public class SimpleTabControlTests
    {
        /// <summary>
        /// Shared setup for both tab tests: a 300 by 200 control with three pages and index 1
        /// selected, so the middle tab is the active one. HeaderAutoFill makes the tabs stretch
        /// along the header row, which the layout test checks through the last tab's right edge.
        /// </summary>
        private static SimpleTabControl Make(TabHeaderLocation location)
        {
            SimpleTabControl tabs = new SimpleTabControl { Size = new Size(300, 200), HeaderLocation = location, HeaderAutoFill = true };
            tabs.SetLook2009();
            foreach (string text in new[] { "Allgemein", "Adresse", "Bank" }) tabs.TabPages.Add(text);
            tabs.SelectedTabPageIndex = 1;
            return tabs;
        }

        [Fact]
        public void RightHeaderTabsStartAtTheSettingsPointTwoPixelsApartAndFillTheRow()
        {
            using (SimpleTabControl tabs = Make(TabHeaderLocation.Right))
            {
                BaseTabRowViewInfo row = tabs.ViewInfo.HeaderInfo.Rows[0];
                List<Rectangle> bounds = row.Pages.Select(p => p.Bounds).ToList();
                Assert.Equal(new ManagedUISettings().GetMeasure(LxMeasure.TabPageRightStartPointX), bounds[0].X);
                Assert.Equal(bounds[0].Right + 2, bounds[1].X);
                Assert.Equal(bounds[1].Right + 2, bounds[2].X);
                Assert.Equal(row.Client.Width - 2, bounds[2].Right);
                Assert.Equal(new Rectangle(0, 0, 300 - row.Bounds.Height, 200), tabs.ViewInfo.PageClientBounds);
            }
        }

        [Fact]
        public void ActiveRightTabIsPaintedOnTheRightEdgeInItsHeaderColour()
        {
            using (SimpleTabControl tabs = Make(TabHeaderLocation.Right))
            using (Bitmap bitmap = new Bitmap(300, 200))
            {
                tabs.DrawToBitmap(bitmap, new Rectangle(0, 0, 300, 200));
                BaseTabPageViewInfo active = tabs.ViewInfo.HeaderInfo.Rows[0].Pages[1];
                Assert.True(active.IsActiveState);
                // the header frame turns onto the right edge: its x runs down, its y runs left from the edge
                Color inside = bitmap.GetPixel(300 - active.Bounds.Height / 2, active.Bounds.X + 4);
                Color expected = tabs.ViewInfo.GetDefaultAppearance(TabPageAppearance.Header).BackColor;
                // Colours are compared through ToArgb because Color equality also compares
                // named-colour state, so two colours with the same ARGB values could otherwise
                // differ.
                Assert.Equal(expected.ToArgb(), inside.ToArgb());
            }
        }
    }

    public class ViewHeaderTests
    {
        /// <summary>
        /// Finds the toolbar's drop-down by item name. Single throws unless the control holds
        /// exactly one ToolStrip, and the cast throws if the named item is not a drop-down button.
        /// </summary>
        private static ToolStripDropDownButton DropDown(ViewHeaderControl40 control, string name)
        {
            ToolStrip strip = control.Controls.OfType<ToolStrip>().Single();
            return (ToolStripDropDownButton)strip.Items[name];
        }

        [Fact]
        public void ChoosingAnEntryRaisesChangingAndChangedAndACancelKeepsTheSelection()
        {
            using (ViewHeaderControl40 control = new ViewHeaderControl40())
            {
                IViewHeaderControl40 header = control;
                header.SetYears(2023, 2025);
                header.SelectedYear = 2025;
                header.SetClosedState(ControlType.Year, 2024, true);
                List<string> events = new List<string>();
                control.SelectionChanging += (s, e) => { events.Add("changing " + e.SelectedValue); e.Cancel = e.SelectedValue == 2024; };
                control.SelectionChanged += (s, e) => events.Add("changed " + e.ControlType + " " + e.SelectedValue);
                control.Clicked += (s, e) => events.Add("clicked " + e.ControlType);

                ToolStripDropDownButton year = DropDown(control, "_dropDownYear");
                year.PerformClick();
                year.DropDownItems["2024"].PerformClick();
                Assert.Equal(2025, header.SelectedYear);
                Assert.Equal("2025", header.YearText);
                year.DropDownItems["2023"].PerformClick();
                Assert.Equal(2023, header.SelectedYear);
                Assert.Equal(new[] { "clicked Year", "changing 2024", "changing 2023", "changed Year 2023" }, events);
            }
        }

        [Fact]
        public void EntriesAreSelectedByIdAndByTextAndALockedEntryShowsTheLock()
        {
            using (ViewHeaderControl40 control = new ViewHeaderControl40())
            {
                IViewHeaderControl40 header = control;
                header.AddTimeModeEntry(1, "Monat");
                header.AddTimeModeEntry(2, "Quartal");
                // Setting the text selects the entry whose label matches, so "Quartal" gives id 2.
                // An id with no entry, such as 7, leaves SelectedTimeMode at -1. Month 3 is shown
                // with its German name.
                header.TimeModeText = "Quartal";
                Assert.Equal(2, header.SelectedTimeMode);
                header.SelectedMonth = 3;
                Assert.Equal("März", header.MonthText);
                header.SelectedTimeMode = 7;
                Assert.Equal(-1, header.SelectedTimeMode);

                // Locking month 3 while it is selected puts an image on the month drop-down.
                // Selecting the unlocked month 4 clears that image again.
                header.SetClosedState(ControlType.Month, 3, true);
                Assert.NotNull(DropDown(control, "_dropDownMonth").Image);
                header.SelectedMonth = 4;
                Assert.Null(DropDown(control, "_dropDownMonth").Image);
            }
        }

        [Fact]
        public void WithoutMovingControlsTheStripTakesTheControlsHeight()
        {
            using (ViewHeaderControl40 control = new ViewHeaderControl40 { Size = new Size(400, 30) })
            {
                // With MoveControlsEnabled off, the strip takes the full 30 px height of the
                // control.
                control.MoveControlsEnabled = false;
                Assert.Equal(30, control.Controls.OfType<ToolStrip>().Single().Height);
            }
        }
    }

    public class SelectorTests
    {
        private static SelectorItem40 Item(int id, string text)
        {
            return new SelectorItem40 { Id = id, Text = text, Enabled = true };
        }

        [Fact]
        public void ItemsAreAddedInsertedAndRemovedAndACancelledSelectionKeepsTheOldOne()
        {
            using (SelectorControl40 control = new SelectorControl40())
            {
                ISelectorControl40 bar = control;
                bar.AddSelectorItem(Item(1, "Alle"));
                bar.AddSelectorItem(Item(2, "Offen"));
                bar.Insert(1, Item(3, "Neu"));
                bar.RemoveSelectorItemAt(2);
                Assert.Equal(new[] { "Alle", "Neu" }, Enumerable.Range(0, bar.Count).Select(i => bar.GetSelectorControlItem(i).Text));

                List<string> events = new List<string>();
                control.SelectionChanging += (s, e) => { events.Add("changing " + e.Item.Text); e.Cancel = e.Item.Id == 1; };
                control.SelectionChanged += (s, e) => events.Add("changed " + e.Item.Text);
                bar.SelectedItem = 1;
                bar.SelectedItem = 0;
                Assert.Equal(1, bar.SelectedItem);
                Assert.Equal(new[] { "changing Neu", "changed Neu", "changing Alle" }, events);
            }
        }

        [Fact]
        public void TheRegisterGroupsLettersOrShowsThemSingleOrShowsTheHeaderAndTheContextMenuSwitches()
        {
            using (ABCControl40 control = new ABCControl40())
            {
                IABCControl40 abc = control;
                List<string> events = new List<string>();
                control.GroupedChanged += (s, e) => events.Add("grouped " + e.IsGroupped);
                control.HeaderVisibleChanged += (s, e) => events.Add("header " + e.IsHeaderVisible);
                // By default the register shows Alle plus letter groups, with Alle selected.
                Assert.Equal("Alle ABC DEF GHI JKL MNO PQR STU VWX YZ", Texts(abc));
                Assert.Equal(0, abc.SelectedItem);

                abc.ShowNonAlphaSelector = true;
                control.ContextMenuStrip.Items[0].PerformClick(); // A-Z Register
                Assert.False(abc.Grouped);
                // Ungrouped with the non-alpha entry, the positions run 0 Alle, 1 "-", then 2 to
                // 27 for A to Z. Position 27 is therefore Z, whose Id is 26.
                Assert.Equal("Alle - A B C D E F G H I J K L M N O P Q R S T U V W X Y Z", Texts(abc));
                Assert.Equal(26, abc.GetABCControlItem(27).Id);

                abc.ShowHeader = true; // no header text yet: ignored
                Assert.False(abc.ShowHeader);
                abc.SetHeader("Kunden");
                control.ContextMenuStrip.Items[2].PerformClick(); // Ausgeblendet
                // Once a header text is set and shown, the register holds a single disabled item
                // carrying the header text and Id 200.
                Assert.Equal("Kunden", Texts(abc));
                Assert.False(abc.GetABCControlItem(0).Enabled);
                Assert.Equal(200, abc.GetABCControlItem(0).Id);
                // The test expects exactly one GroupedChanged event and two HeaderVisibleChanged
                // events, in this order.
                Assert.Equal(new[] { "grouped False", "header False", "header True" }, events);
            }
        }

        /// <summary>
        /// The ABC control is passed here as an ISelectorControl40, which compiles only because
        /// IABCControl40 converts to that interface.
        /// </summary>
        private static string Texts(ISelectorControl40 selector)
        {
            return string.Join(" ", Enumerable.Range(0, selector.Count).Select(i => selector.GetSelectorControlItem(i).Text));
        }
    }

    public class NavigationTests
    {
        [Fact]
        public void GroupsAreOrderedByTheLowBitsOfTheirSortValueAndOpenByKeyRaisesTheEvents()
        {
            using (NavigationPanel panel = new NavigationPanel())
            {
                IPanelGroups40 groups = panel;
                groups.Add(1, "Stammdaten", "", 0x10003);
                groups.Add(2, "Buchhaltung", "", 2);
                groups.Add(3, "Auswertungen", "", 3);
                // The low bits of 0x10003 give 3, so Stammdaten ranks after Buchhaltung (2) and
                // shares the value 3 with Auswertungen, which is listed after it. Changing key 3's
                // sort value to 1 then moves Auswertungen to the front, and the call returns true
                // for an existing key.
                Assert.Equal("Buchhaltung Stammdaten Auswertungen", Labels(groups));
                Assert.True(groups.ChangeGroupSortProperty(3, 1));
                Assert.Equal("Auswertungen Buchhaltung Stammdaten", Labels(groups));

                List<string> events = new List<string>();
                // The "before" event receives the group to be opened while CurrentGroup is still
                // null, and the "after" event already sees the new current group. An unknown key
                // returns false and raises neither event, so the list ends with two entries.
                panel.OnBeforeGroupChange += g => events.Add("before " + ((IPanelGroup40)g).Label + " " + (groups.CurrentGroup == null));
                panel.OnGroupChange += g => events.Add("after " + groups.CurrentGroup.Label);
                Assert.True(groups.OpenByKey(1));
                Assert.False(groups.OpenByKey(9));
                Assert.Equal(new[] { "before Stammdaten True", "after Stammdaten" }, events);
            }
        }

        [Fact]
        public void OpenedItemsMakeTheHistoryOfTheirGroup()
        {
            using (NavigationPanel panel = new NavigationPanel())
            {
                IPanelGroup40 group = ((IPanelGroups40)panel).Add(1, "Stammdaten", "Tallatix.Common.UI.ViewHeader40");
                IPanelItem40 kunden = group.Items.Add(11, "Kunden", "Tallatix.Common.UI.ABCControl40");
                IPanelItem40 lieferanten = group.Items.Add(12, "Lieferanten", "Tallatix.Common.UI.SelectorControl40");
                // The type name given for an item resolves to that type's GUID.
                Assert.Equal(typeof(ABCControl40).GUID, kunden.Clsid);

                Guid current;
                ((IPanelObject40)kunden).OpenWithoutEvents();
                ((IPanelObject40)lieferanten).OpenWithoutEvents();
                ((IPanelObject40)group).GetCurrentClsid(out current);
                Assert.Equal(typeof(SelectorControl40).GUID, current);
                Assert.Same(lieferanten, group.Items.CurrentItem);

                group.Items.Remove(lieferanten);
                ((IPanelObject40)group).GetCurrentClsid(out current);
                Assert.Equal(typeof(ABCControl40).GUID, current);
            }
        }

        [Fact]
        public void ClickingAnItemOfTheOpenGroupRaisesTheItemEvents()
        {
            using (ClickablePanel panel = new ClickablePanel { Size = new Size(200, 300) })
            {
                IPanelGroup40 group = ((IPanelGroups40)panel).Add(1, "Stammdaten", "");
                group.Items.Add(11, "Kunden", "");
                IPanelItem40 lieferanten = group.Items.Add(12, "Lieferanten", "");
                ((IPanelGroups40)panel).OpenByKey(1);
                List<string> events = new List<string>();
                panel.OnBeforeItemChange += (g, i) => events.Add("before " + ((IPanelItem40)i).Label);
                panel.OnItemChange += (g, i) => events.Add("after " + ((IPanelGroup40)g).Items.CurrentItem.Label);

                HighDPIHelper dpi = HighDPIHelper.GetInstance();
                // The offsets go through the DPI helper, so the same logical point is hit at any
                // scaling. The expected events show that the point falls on the second item,
                // Lieferanten: the before event gets the clicked item, and the after event finds
                // it as the group's CurrentItem.
                panel.Click(new Point(dpi.ScaleX(16) + 5, dpi.ScaleY(24) + dpi.ScaleY(20) + 5));
                Assert.Equal(new[] { "before Lieferanten", "after Lieferanten" }, events);
            }
        }

        private class ClickablePanel : NavigationPanel
        {
            /// <summary>
            /// Exposes the protected OnMouseClick so the test can click without a real mouse.
            /// </summary>
            public void Click(Point point)
            {
                OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            }
        }

        private static string Labels(IPanelGroups40 groups)
        {
            List<string> labels = new List<string>();
            // The groups are indexed by a long counter up to Count, in their sorted order.
            for (long i = 0; i < groups.Count; i++) labels.Add(groups.Group(i).Label);
            return string.Join(" ", labels);
        }

        [Fact]
        public void LxTabControlPaintsTheSelectedTabInTheActiveColour()
        {
            using (Form form = new Form())
            using (LxTabControl.LxTabControl tabs = new LxTabControl.LxTabControl { Size = new Size(300, 200), ImageList = new ImageList() })
            using (Bitmap bitmap = new Bitmap(300, 200))
            {
                tabs.ImageList.Images.Add(new Bitmap(16, 16));
                tabs.TabPages.Add(new TabPage("Kunden") { ImageIndex = 0 });
                tabs.TabPages.Add(new TabPage("Artikel"));
                // The tab control is hosted in a form that is shown before the selection changes
                // and the control is drawn.
                form.Controls.Add(tabs);
                form.Show();
                tabs.SelectedIndex = 1;
                tabs.DrawToBitmap(bitmap, new Rectangle(0, 0, 300, 200));
                Rectangle tab = tabs.GetTabRect(1);
                // Both tabs are sampled at the same height, 2 px above the bottom of tab 1 and 3
                // px in from each tab's left edge. The selected tab must show LxActiveTabColor and
                // the other tab LxInactiveTabColor.
                Assert.Equal(tabs.LxActiveTabColor.ToArgb(), bitmap.GetPixel(tab.X + 3, tab.Bottom - 2).ToArgb());
                Assert.Equal(tabs.LxInactiveTabColor.ToArgb(), bitmap.GetPixel(tabs.GetTabRect(0).X + 3, tab.Bottom - 2).ToArgb());
            }
        }
    }
}
