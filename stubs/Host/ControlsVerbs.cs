// Verbs of the controls: 009 SimpleTabControl, 014 ViewHeader, 021 selector bar and A-Z register,
// 022 LxTabControl and navigation panel. Each shows the control in a window of its own, set up through its
// public or COM interface as the host program does, and prints the events it raises. An optional last
// argument (seconds) closes the window after that time.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using Tallatix.Common.UI.ABCControl;
using Tallatix.Common.UI.Navigation;
using Tallatix.Common.UI.SimpleTabControl;
using Tallatix.Common.UI.ViewHeader;

namespace Host
{
    public static partial class Verbs
    {
        /// <summary>Host TabControl2009 [seconds]: two SimpleTabControls in the 2009 look, headers on top and on the right side.</summary>
        public static int TabControl2009(string[] args)
        {
            Form form = new Form { Text = "SimpleTabControl", ClientSize = new Size(640, 300) };
            SimpleTabControl top = MakeTabControl(TabHeaderLocation.Top, new Rectangle(10, 10, 300, 280));
            SimpleTabControl right = MakeTabControl(TabHeaderLocation.Right, new Rectangle(330, 10, 300, 280));
            right.HeaderAutoFill = true;
            form.Controls.Add(top);
            form.Controls.Add(right);
            form.Shown += (s, e) =>
            {
                right.SelectedTabPageIndex = 2;
                foreach (SimpleTabControl tabs in new[] { top, right })
                {
                    Console.WriteLine(tabs.HeaderLocation + ":");
                    foreach (BaseTabPageViewInfo info in tabs.ViewInfo.HeaderInfo.Rows[0].Pages)
                    {
                        Console.WriteLine("  " + info.Page.Text + " " + info.Bounds + (info.IsActiveState ? " active" : ""));
                    }
                }
            };
            return ShowControls(form, args);
        }

        private static SimpleTabControl MakeTabControl(TabHeaderLocation location, Rectangle bounds)
        {
            SimpleTabControl tabs = new SimpleTabControl { Bounds = bounds, HeaderLocation = location };
            tabs.SetLook2009();
            foreach (string text in new[] { "Allgemein", "Adresse", "Bank", "Notizen" })
            {
                XtraTabPage page = tabs.TabPages.Add(text);
                page.Controls.Add(new Label { Text = "Seite " + text, Location = new Point(10, 10), AutoSize = true });
            }
            tabs.SelectedPageChanged += (s, e) => Console.WriteLine(location + ": selected " + tabs.SelectedTabPage.Text);
            return tabs;
        }

        /// <summary>Host ViewHeader [main text] [2009] [seconds]: the view header (in the 2009 look of the UI settings with "2009") with its drop-downs, lock state and close button.</summary>
        public static int ViewHeader(string[] args)
        {
            Form form = new Form { Text = "ViewHeader", ClientSize = new Size(700, 120) };
            ViewHeaderControl40 control = new ViewHeaderControl40 { Width = 700 };
            form.Controls.Add(control);
            IViewHeaderControl40 header = control;
            if (Array.IndexOf(args, "2009") >= 0) header.SetLook2009();
            header.MainText = args.Length > 0 && !IsSeconds(args[0]) && args[0] != "2009" ? args[0] : "Offene Posten aller Kunden und Lieferanten der Filiale Nord";
            header.UseDetailText = true;
            header.DetailText = "(Stand heute)";
            header.SetUseControl(ControlType.EndText, true);
            header.SetControlText(ControlType.EndText, "Ende");
            header.UseTimeModeButton = true;
            header.AddTimeModeEntry(1, "Monat");
            header.AddTimeModeEntry(2, "Quartal");
            header.AddTimeModeEntry(3, "Jahr");
            header.SelectedTimeMode = 1;
            header.SetYears(2022, 2026);
            header.SelectedYear = 2025;
            header.MonthText = "März";
            header.UseCustomButton = true;
            header.AddCustomEntry(10, "Alle Belege");
            header.AddCustomEntry(11, "Nur offene Belege");
            header.SelectedCustom = 10;
            header.SetClosedState(ControlType.Year, 2025, true);
            header.SizeToFit();
            control.SelectionChanging += (s, e) =>
            {
                // A closed (locked) year cannot be chosen.
                e.Cancel = e.ControlType == ControlType.Year && e.SelectedValue == 2024;
                Console.WriteLine("SelectionChanging " + e.ControlType + " " + e.SelectedValue + (e.Cancel ? " cancelled" : ""));
            };
            control.SelectionChanged += (s, e) => Console.WriteLine("SelectionChanged " + e.ControlType + " " + e.SelectedValue);
            control.Clicked += (s, e) => Console.WriteLine("Clicked " + e.ControlType);
            form.Shown += (s, e) => Console.WriteLine("header: " + header.MainText + " | year " + header.SelectedYear + " | month " + header.SelectedMonth
                                                      + " | time mode " + header.SelectedTimeMode + " | custom " + header.SelectedCustom + " | height " + header.OptimalHeight);
            return ShowControls(form, args);
        }

        /// <summary>Host SelectorBar [seconds]: a selector bar (add, insert, remove, select) and the A-Z register.</summary>
        public static int SelectorBar(string[] args)
        {
            Form form = new Form { Text = "SelectorControl40 / ABCControl40", ClientSize = new Size(640, 120) };
            SelectorControl40 bar = new SelectorControl40 { Location = new Point(10, 10) };
            form.Controls.Add(bar);
            ISelectorControl40 selector = bar;
            foreach (string text in new[] { "Alle", "Offen", "Erledigt" })
            {
                selector.AddSelectorItem(new SelectorItem40 { Id = selector.Count, Text = text, Enabled = true });
            }
            selector.Insert(1, new SelectorItem40 { Id = 9, Text = "Neu", Enabled = true });
            selector.AddSelectorItem(new SelectorItem40 { Id = 8, Text = "Archiv", Enabled = true });
            selector.RemoveSelectorItemAt(4);
            selector.SelectedItem = 2;
            bar.SelectionChanging += (s, e) => Console.WriteLine("bar SelectionChanging " + e.Item.Text);
            bar.SelectionChanged += (s, e) => Console.WriteLine("bar SelectionChanged " + e.Item.Text + " (index " + selector.SelectedItem + ")");

            ABCControl40 abc = new ABCControl40 { Location = new Point(10, 50) };
            form.Controls.Add(abc);
            IABCControl40 register = abc;
            register.SetHeader("Kunden");
            register.ShowNonAlphaSelector = true;
            abc.SelectionChanged += (s, e) => Console.WriteLine("abc SelectionChanged " + e.Item.Text + " (id " + e.Item.Id + ")");
            abc.GroupedChanged += (s, e) => Console.WriteLine("abc GroupedChanged grouped=" + e.IsGroupped + " header=" + e.IsHeaderVisible);
            abc.HeaderVisibleChanged += (s, e) => Console.WriteLine("abc HeaderVisibleChanged header=" + e.IsHeaderVisible);
            form.Shown += (s, e) =>
            {
                Console.WriteLine("bar: " + string.Join(", ", Texts(selector)) + "; selected " + selector.SelectedItem);
                Console.WriteLine("abc: " + string.Join(", ", Texts(register)) + "; selected " + register.SelectedItem);
            };
            return ShowControls(form, args);
        }

        private static string[] Texts(ISelectorControl40 selector)
        {
            string[] texts = new string[selector.Count];
            for (int i = 0; i < texts.Length; i++) texts[i] = selector.GetSelectorControlItem(i).Text;
            return texts;
        }

        /// <summary>Host Navigation [seconds]: LxTabControl with pages and icons, and the navigation panel with groups and items.</summary>
        public static int Navigation(string[] args)
        {
            Form form = new Form { Text = "LxTabControl / NavigationPanel", ClientSize = new Size(640, 320) };
            LxTabControl.LxTabControl tabs = new LxTabControl.LxTabControl { Bounds = new Rectangle(220, 10, 410, 300), ImageList = new ImageList() };
            foreach (Color color in new[] { Color.Orange, Color.LightGreen, Color.SkyBlue })
            {
                Bitmap icon = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(icon)) g.FillEllipse(new SolidBrush(color), 1, 1, 14, 14);
                tabs.ImageList.Images.Add(icon);
            }
            string[] pages = { "Kunden", "Lieferanten", "Artikel" };
            for (int i = 0; i < pages.Length; i++)
            {
                tabs.TabPages.Add(new TabPage(pages[i]) { ImageIndex = i });
            }
            tabs.SelectedIndexChanged += (s, e) => Console.WriteLine("tab " + tabs.SelectedTab.Text);
            form.Controls.Add(tabs);

            NavigationPanel panel = new NavigationPanel { Bounds = new Rectangle(10, 10, 200, 300) };
            form.Controls.Add(panel);
            IPanelGroups40 groups = panel;
            // ProgIDs of classes the host has loaded, so each view has a CLSID.
            GC.KeepAlive(new[] { typeof(ViewHeaderControl40), typeof(ABCControl40) });
            IPanelItems40 stamm = groups.Add(1, "Stammdaten", "Tallatix.Common.UI.ViewHeader40", 2).Items;
            stamm.Add(11, "Kunden", "Tallatix.Common.UI.ABCControl40");
            stamm.Add(12, "Lieferanten", "Tallatix.Common.UI.SelectorControl40");
            stamm.Add(13, "Übersicht", "<group>");
            IPanelItems40 buch = groups.Add(2, "Buchhaltung", "Tallatix.Common.UI.SelectorControl40", 1).Items;
            buch.Add(21, "Offene Posten", "Tallatix.Common.UI.ViewHeader40");
            buch.Add(22, "Mahnwesen", "Tallatix.Common.UI.ABCControl40");
            groups.Add(3, "Auswertungen", "", 3);
            panel.OnBeforeGroupChange += g => Console.WriteLine("OnBeforeGroupChange " + ((IPanelGroup40)g).Label);
            panel.OnGroupChange += g => Console.WriteLine("OnGroupChange " + ((IPanelGroup40)g).Label);
            panel.OnBeforeItemChange += (g, i) => Console.WriteLine("OnBeforeItemChange " + ((IPanelItem40)i).Label);
            panel.OnItemChange += (g, i) =>
            {
                Guid current;
                ((IPanelObject40)g).GetCurrentClsid(out current);
                Console.WriteLine("OnItemChange " + ((IPanelItem40)i).Label + ", group's current view " + current);
            };
            form.Shown += (s, e) =>
            {
                for (long i = 0; i < groups.Count; i++)
                {
                    IPanelGroup40 group = groups.Group(i);
                    Console.WriteLine("group " + group.Key + " " + group.Label + " sort " + group.SortProperty + " clsid " + group.Clsid + " items " + group.Items.Count);
                }
                Console.WriteLine("OpenByKey(1): " + groups.OpenByKey(1));
            };
            return ShowControls(form, args);
        }

        private static bool IsSeconds(string arg)
        {
            int seconds;
            return int.TryParse(arg, out seconds);
        }

        private static int ShowControls(Form form, string[] args)
        {
            if (args.Length > 0 && IsSeconds(args[args.Length - 1]))
            {
                Timer timer = new Timer { Interval = int.Parse(args[args.Length - 1]) * 1000 };
                timer.Tick += (s, e) => form.Close();
                timer.Start();
            }
            Application.Run(form);
            return 0;
        }
    }
}
