/*
 * Builds and runs an alphabet selector control that can be used from COM and from .NET, plus the
 * button class and event argument types used with selectors. CreateButtons clears the control and
 * fills it with items for one of three layouts: a single header item, letters grouped in threes,
 * or one item per letter. It runs once in the constructor and again whenever Grouped,
 * ShowNonAlphaSelector or ShowHeader is set. The context menu reads the three flags each time it
 * opens and writes changes back through those same setters, which raise both the public .NET
 * events and the private automation events. Static register and unregister functions add or remove
 * the class's CLSID registry keys. SelectorButton draws itself inside a region shaped by its
 * ButtonType and keeps its Text and Enabled in step with an attached SelectorItem40.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using Tallatix.UI;


namespace Tallatix.Common.UI.ABCControl
{
    /// <summary>
    /// ClassInterfaceType.None means COM clients get no generated class interface. They see
    /// IABCControl40 as the default interface and ISelectorControlEvents40 as the event source.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces"),
    Guid("7a77613e-cc3c-4663-927d-ef6d88606fe5"),
    ComVisible(true),
    ProgId("Tallatix.Common.UI.ABCControl40"),
    ClassInterface(ClassInterfaceType.None),
    ComDefaultInterface(typeof(IABCControl40)),
    ComSourceInterfaces(typeof(ISelectorControlEvents40)),
    SuppressMessage("Microsoft.Naming", "CA1705:LongAcronymsShouldBePascalCased"),
    SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ABCControl40 : SelectorControl40, IABCControl40
    {
        /// <summary>
        /// Starts true, so the constructor's first build uses the grouped layout.
        /// </summary>
        private bool _grouped = true;
        private bool _showNonAlpha = false;
        private bool _showheader = false;
        /// <summary>
        /// The grouped layout assumes this string has at least 26 characters. Eight groups of three
        /// take indexes 0 to 23, and the last group of two takes 24 and 25. A shorter string makes
        /// Substring throw.
        /// </summary>
        private string _abc = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        /// <summary>
        /// Stays empty until SetHeader is called. While it is empty, ShowHeader ignores every
        /// assignment and header mode can never be entered.
        /// </summary>
        private string _header = "";
        private ContextMenuStrip abcContextMenuStrip;
        private ToolStripMenuItem azRegisterMenuItem;
        private ToolStripMenuItem kurzRegisterMenuItem;
        private ToolStripMenuItem ausgeblendetMenuItem;

        // Eventhandler for AUTOMATION
        [ComVisible(false)]
        private delegate void GroupedChangedEventHandler(bool isGroupped);
        [ComVisible(false)]
        private delegate void  HeaderVisibleChangedEventHandler(bool isVisible);

        /// <summary>
        /// These private events carry only one flag. They are raised right after the matching
        /// public events, which carry both flags.
        /// </summary>
        private event GroupedChangedEventHandler GroupedChangedEvent;

        private event HeaderVisibleChangedEventHandler HeaderVisibleChangedEvent;
        
        
        /// <summary>
        /// The three menu items are created and stored in fields before CreateButtons runs. Their
        /// check states are not set here; the Opening handler fills them in from the current flags.
        /// </summary>
        public ABCControl40()
        {
            //
            // ContextmenueStrip: 
            //
            abcContextMenuStrip = new ContextMenuStrip();
            // Check states are worked out again on every opening, so no setter has to update the
            // menu when a flag changes.
            abcContextMenuStrip.Opening += new CancelEventHandler(
            this.abcContextMenuStrip_Opening);

            azRegisterMenuItem = new ToolStripMenuItem(
            "A-Z Register",
            null,
            new EventHandler(this.azRegister_Click));
            abcContextMenuStrip.Items.Add(azRegisterMenuItem);
            kurzRegisterMenuItem = new ToolStripMenuItem(
            "Kurzregister",
            null,
            new EventHandler(this.kurzRegister_Click));
            abcContextMenuStrip.Items.Add(kurzRegisterMenuItem);
            ausgeblendetMenuItem = new ToolStripMenuItem(
            "Ausgeblendet",
            null,
            new EventHandler(this.ausgeblendet_Click));
            abcContextMenuStrip.Items.Add(ausgeblendetMenuItem);

            // This menu replaces any ContextMenuStrip the base control might already hold.
            this.ContextMenuStrip = abcContextMenuStrip;

            // With the default flags, this first build gives "Alle" followed by nine grouped
            // letter items.
            CreateButtons();

        }

        /// <summary>
        /// Item Ids: the header is 200, "Alle" is 0, "-" is 100, and letter items are 1 to 9 when
        /// grouped or 1 to 26 when not. The header branch adds only the header and never sets
        /// SelectedItem.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "Tallatix.Common.UI.ABCControl.ISelectorItem.set_Text(System.String)")]
        private void  CreateButtons()
        {
	        // A new settings object is created on every rebuild, so spacing and colours are read
	        // fresh each time.
	        Tallatix.UI.ManagedUISettings uiSettings = new Tallatix.UI.ManagedUISettings();

	        //
	        // Laufleisten löschen
	        //
	        this.Clear();
        	
	        SelectorItem40 buttonItem = new SelectorItem40();

	        // Header mode needs both the flag and some header text. The Opening handler tests the
	        // same condition, so the menu and the layout always agree.
	        if (_showheader && !String.IsNullOrEmpty(_header))
	        {
                this.Spacing = uiSettings.GetMeasure(LxMeasure.lxMeasUISpacing);
		        this.DisabledColor = uiSettings.GetColor(LxColor.lxColUIWindowActiveText);

		        // Header Laufleiste
		        buttonItem.Text = _header;
		        // 200 lies outside the letter range (1 to 26) and is not the Id of "-" (100), so
		        // the header can't be mistaken for either.
		        buttonItem.Id = 200;
		        this.Add(buttonItem);

		        // Index 0 is the header, because it is the only item added after Clear. Enabled is
		        // set to false only after the buttons are refreshed, which leaves the header shown
		        // but not selectable.
		        this.SetButtonType(0, SelectorButtonType.Rounded);
		        MainPanel.RefreshButtons();
		        buttonItem.Enabled = false;
	        }
	        else
	        {

		        // The letter layouts use a different disabled colour from the header layout.
		        this.DisabledColor = uiSettings.GetColor(LxColor.lxColUIInactiveGridSelectedText);

		        //
		        // 'Alle' Laufleiste
		        //
		        buttonItem.Text = "Alle";
		        // The first item added, so here Id 0 and index 0 refer to the same "Alle" item.
		        buttonItem.Id = 0;
		        this.Add(buttonItem);

		        // When shown, "-" is placed between "Alle" and the letter items.
		        if (_showNonAlpha == true)
		        {
			        buttonItem = new SelectorItem40();
			        buttonItem.Text = "-";
			        buttonItem.Id = 100;

			        //
			        // '-' Laufleiste
			        //
			        this.Add(buttonItem);
		        }

		        int i;
		        // Grouped gives nine items, and Ids 1 to 9 follow the loop counter.
		        if (_grouped)
		        {
			        this.Spacing = uiSettings.GetMeasure(LxMeasure.lxMeasUISpacing);

			        //
			        // ABC Laufleisten
			        //
			        for (i = 0; i < 9; i++)
			        {
				        buttonItem = new SelectorItem40();
				        if (i < 8)
				        {
					        // Examples: i = 0 gives Substring(0,3) = "ABC", and i = 7 gives
					        // Substring(21,3) = "VWX".
					        buttonItem.Text = _abc.Substring(i * 3, 3);
				        }
				        else
				        {
					        // i = 8 gives Substring(24,2) = "YZ", the last two letters, so the
					        // final group is shorter than the others.
					        buttonItem.Text = _abc.Substring(i * 3, 2);
				        }
				        buttonItem.Id = i + 1;
				        this.Add(buttonItem);
			        }
		        }
		        else
		        {
			        i = 0;
			        // The ungrouped layout reads its spacing from a different measure than the
			        // grouped layout.
			        this.Spacing = uiSettings.GetMeasure(LxMeasure.lxMeasUISharpCorner);

			        //
			        // ABC Laufleisten
			        //
			        for (i = 0; i < _abc.Length; i++)
			        {
				        buttonItem = new SelectorItem40();
				        buttonItem.Text = _abc[i].ToString();
				        buttonItem.Id = i + 1;
				        this.Add(buttonItem);
			        }
		        }

		        // Every rebuild of a letter layout ends by setting SelectedItem to 0, which is the
		        // "Alle" item's Id and also its index. Any earlier selection is dropped.
		        this.SelectedItem = 0;
	        }
        }

        /// <summary>
        /// In header mode only "Ausgeblendet" is checked. Otherwise exactly one of "Kurzregister"
        /// (grouped) or "A-Z Register" (ungrouped) is checked.
        /// </summary>
        private void abcContextMenuStrip_Opening(object sender,  
            CancelEventArgs e)
        {
	        if (_showheader && !String.IsNullOrEmpty(_header))
	        {
		        this.kurzRegisterMenuItem.Checked = false;
		        this.azRegisterMenuItem.Checked = false;
		        this.ausgeblendetMenuItem.Enabled = true;
		        this.ausgeblendetMenuItem.Checked = true;
	        }
	        else
	        {
		        // Outside header mode, "Ausgeblendet" is enabled only when there is header text,
		        // because ShowHeader would ignore the click without it.
		        if (String.IsNullOrEmpty(_header))
		        {
			        this.ausgeblendetMenuItem.Enabled = false;
		        }
		        else
		        {
			        this.ausgeblendetMenuItem.Enabled = true;
		        }
		        if (_grouped)
		        {
			        this.kurzRegisterMenuItem.Checked = true;
			        this.azRegisterMenuItem.Checked = false;
			        this.ausgeblendetMenuItem.Checked =false;
		        }
		        else
		        {
			        this.kurzRegisterMenuItem.Checked = false;
			        this.azRegisterMenuItem.Checked = true;
			        this.ausgeblendetMenuItem.Checked = false;
		        }

	        }
        }

        /// <summary>
        /// A click on the item that is already checked does nothing, so picking the current mode
        /// causes no rebuild. Because the Grouped setter clears _showheader, choosing either letter
        /// mode also leaves header mode.
        /// </summary>
        private void azRegister_Click(object sender, EventArgs e)
        {
            if (azRegisterMenuItem.Checked == false)
            {
                Grouped = false;
            }
        }

        private void kurzRegister_Click(object sender,  
            EventArgs e)
        {
            if (kurzRegisterMenuItem.Checked == false)
            {
                Grouped = true;
            }
        }

        /// <summary>
        /// Reached only when header text exists, because the menu item is disabled otherwise. Even
        /// so, ShowHeader checks again and does nothing for an empty header.
        /// </summary>
        private void ausgeblendet_Click(object sender,  
            EventArgs e)
        {
            if (ausgeblendetMenuItem.Checked == false)
            {
                this.ShowHeader = true;
            }
        }

        /// <summary>
        /// Raises the public event first, with a snapshot of both flags, and then the private event
        /// with the grouped flag only.
        /// </summary>
        private void OnGrouppedChanged()
        {
	        if (GroupedChanged != null)
	        {
                ABCControlEventArgs args = new ABCControlEventArgs(_grouped, _showheader);
		        GroupedChanged(this, args);
            }
        	
	        if (GroupedChangedEvent != null)
	        {
		        GroupedChangedEvent(_grouped);
	        }
        }

        /// <summary>
        /// Same order as OnGrouppedChanged: the public event with both flags, then the private
        /// event with just the header flag.
        /// </summary>
        private void OnHeaderVisibleChanged()
        {
	        if (HeaderVisibleChanged != null)
	        {
                ABCControlEventArgs args = new ABCControlEventArgs(_grouped, _showheader);
		        HeaderVisibleChanged(this, args);
            }
        	
	        if (HeaderVisibleChangedEvent != null)
	        {
		        HeaderVisibleChangedEvent(_showheader);
	        }
        }

        // Eventhandler for .NET
        public event EventHandler<ABCControlEventArgs> GroupedChanged;
        
        public event EventHandler<ABCControlEventArgs> HeaderVisibleChanged;
       
       
        /// <summary>
        /// There is no check for an unchanged value. Every assignment rebuilds the items and raises
        /// both events, even when the value is the same.
        /// </summary>
        public bool Grouped
        {
            get { return _grouped; }
            set 
            { 
                _grouped = value;
                // Setting Grouped always leaves header mode, and that is why HeaderVisibleChanged
                // is also raised below.
                _showheader = false;
                // The control is hidden while its items are removed and added again, then shown
                // once the new set is complete.
                this.Visible = false;

                this.CreateButtons();            

                this.Visible = true;

                this.OnGrouppedChanged();
                this.OnHeaderVisibleChanged();
            }
        }

        /// <summary>
        /// Rebuilds without raising any event. In header mode the flag is only stored, and "-"
        /// appears after the next rebuild that uses a letter layout.
        /// </summary>
        public bool ShowNonAlphaSelector
        {
            get { return _showNonAlpha; }
            set
            {
                _showNonAlpha = value;
                this.Visible = false;

                this.CreateButtons();

                this.Visible = true;
            }
        }

        /// <summary>
        /// The index goes straight to the base indexer, and the result is cast to SelectorItem40.
        /// </summary>
        public SelectorItem40 GetABCControlItem(int index)
        {
            return (SelectorItem40)this[index];
        }


        /// <summary>
        /// Only stores the text and does not rebuild. New text appears at the next rebuild. If it
        /// is set to empty while the header is shown, the next rebuild falls back to a letter
        /// layout.
        /// </summary>
        public void SetHeader(string header)
        {
            _header = header;
        }

        /// <summary>
        /// Setting it to false rebuilds with whatever _grouped holds. Setting it to true with
        /// header text shows the single disabled header item.
        /// </summary>
        public bool ShowHeader
        {
            get { return _showheader; }
            set 
            {
                // With an empty header, the whole assignment is dropped: no flag change, no
                // rebuild and no event.
                if (String.IsNullOrEmpty(_header) == false)
                {
                    _showheader = value;

                    this.Visible = false;
                    this.CreateButtons();
                    this.Visible = true;

                    this.OnHeaderVisibleChanged();
                }
            }
        }

        /// <summary>
        /// Runs when the assembly is registered for COM. Under HKEY_CLASSES_ROOT\CLSID\{guid} it
        /// adds the Control, MiscStatus, TypeLib and Version subkeys.
        /// </summary>
        [ComRegisterFunction]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object,System.Object)")]
        private static void ComRegister(Type t)
        {
            // Register Type İnfo in CLASSES ROOT Part of the Registry
            String subKeyName = "CLSID\\" 
                                + t.GUID.ToString("B");
            // The key is opened for writing because new subkeys are created below it. Each subkey
            // handle is disposed in its own finally block, and the outer finally disposes this
            // key.
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(subKeyName,
                true);
            Microsoft.Win32.RegistryKey otherKey;
    
            try
            {
                // Create a SubKey regarding ActiveX Controls
                               regKey.CreateSubKey("Control").Close();

                // Create a SubKey regarding MiscStatus
                otherKey = regKey.CreateSubKey("MiscStatus");
                try
                {
                    // An empty name writes the subkey's default value.
                    otherKey.SetValue("", "1");
                }
                finally
                {
                    if (otherKey != null) otherKey.Dispose();
                }
        
                // Create a SubKey regarding Type Library
                otherKey = regKey.CreateSubKey("TypeLib");
                try
                {
                    // Extract the GUID of the ActiveX Control's Type Library
                    Guid tlGuid = Marshal.GetTypeLibGuidForAssembly(t.Assembly);
                    // The "B" format writes the GUID wrapped in braces, the same form used for the
                    // CLSID key name.
                    otherKey.SetValue("", tlGuid.ToString("B"));
                }
                finally
                {
                    if (otherKey != null) otherKey.Dispose();
                }
    
                // Create a SubKey regarding Version (must be two decimal digits)
                otherKey = regKey.CreateSubKey("Version");
                try
                {
                    Version verInfo = t.Assembly.GetName().Version;
                    string version = string.Format("{0}.{1}", verInfo.Major, verInfo.Minor);
                    // An assembly with no version set gives "0.0", which is replaced by "1.0".
                    if(version == "0.0")
                    {
                        version = "1.0";
                    }
                    otherKey.SetValue("", version);
                }
                finally
                {
                    if (otherKey != null) otherKey.Dispose();
                }
            }
            finally
            {
                if (regKey != null)
                    regKey.Dispose();
            }
        }

        [ComUnregisterFunction]
        private static void ComUnregister(Type t)
        {
            // Un-Register Type İnfo in CLASSES ROOT Part of the Registry
            String subKeyName = "CLSID\\"
                                + t.GUID.ToString("B");
            // Removes the whole CLSID key with every subkey under it. This overload throws if the
            // key does not exist.
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(subKeyName);
        
        }


    }



    /// <summary>
    /// Holds the grouped and header flags exactly as they were when the event was raised. Both
    /// values are read-only after construction.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1705:LongAcronymsShouldBePascalCased"),   
    ComVisible(false)]
    public class ABCControlEventArgs : EventArgs
    {
        private bool _isGroupped = false;
        private bool _isHeaderVisible = false;

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Groupped")]
        public ABCControlEventArgs(bool isGroupped, bool isHeaderVisible)
        {
            _isGroupped = isGroupped;
            _isHeaderVisible = isHeaderVisible;
        }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Groupped")]
        public bool IsGroupped
        {
            get
            {
                return _isGroupped;
            }
        }

        public bool IsHeaderVisible
        {
            get
            {
                return _isHeaderVisible;
            }
        }
    }

    /// <summary>
    /// Wraps the selector item an event refers to. The reference can't be changed after
    /// construction.
    /// </summary>
    [ComVisible(false)]
    public class SelectorControlEventArgs : EventArgs 
    {    
        private readonly SelectorItem40 _item;

        public SelectorControlEventArgs(SelectorItem40 item)
        {
            _item = item;
        }

        public SelectorItem40 Item
        {
            get { return _item; }
        }
    }
    
    /// <summary>
    /// Same item wrapper as above, but based on CancelEventArgs so a handler can set Cancel.
    /// </summary>
    [ComVisible(false)]
    public class SelectorControlCancelEventArgs : CancelEventArgs
    {
        private readonly SelectorItem40 _item;
        public SelectorControlCancelEventArgs(SelectorItem40 item)
        {
            _item = item;
        }

        public SelectorItem40 Item
        {
            get { return _item; }
        }
    }
    
    [ComVisible(false)]
    public partial class SelectorButton : Button
    {
        /// <summary>
        /// Decides both the outline built by GenerateRegion and how OnPaint chooses a font and
        /// draws the content.
        /// </summary>
        private SelectorButtonType _buttonType = SelectorButtonType.NoRounded;
        private bool _isSelected = false;
        private bool _isSelectable = true;
        /// <summary>
        /// Passed as both the width and the height of each AddArc box, so 4 is the corner's
        /// diameter, not its radius.
        /// </summary>
        private int _cornerRadius = 4;
        /// <summary>
        /// Null until GenerateRegion first runs. OnPaint falls back to default painting while it is
        /// null.
        /// </summary>
        private Region _btnRegion;
        private Color _unselectedColor = Color.FromArgb(116, 117, 123);
        private Color _selectedColor = Color.FromArgb(255, 102, 0);
        private Color _selectedForeColor = Color.White;
        private Color _underMouseColor = Color.Yellow;
        private Font _selectedFont = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel);
        /// <summary>
        /// Used in place of Font to measure and draw the arrow types' fixed text.
        /// </summary>
        private Font _arrowFont = new Font("Marlett", 15, FontStyle.Regular, GraphicsUnit.Pixel);
        private Color _disabledColor = Color.FromKnownColor(KnownColor.ControlText);
        private readonly string _leftArrowChar = "3";
        private readonly string _rightArrowChar = "4";
        /// <summary>
        /// Built in the constructor. When there is an image, it makes one colour transparent when
        /// the picture is drawn.
        /// </summary>
        private readonly System.Drawing.Imaging.ImageAttributes _attr;
        private StringFormat _fmt;
        private SelectorItem40 _item;
        private int _spacing = 3;
        private bool _isMouseOver;
        /// <summary>
        /// One path object is shared by GenerateRegion, which rebuilds it, and OnPaint, which draws
        /// its outline. It must be regenerated whenever the size or button type changes.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath _gp = new System.Drawing.Drawing2D.GraphicsPath();

        /// <summary>
        /// Types that share a case get the same outline. Any ButtonType value not listed throws, so
        /// a new enum member needs its own case here.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.NotImplementedException.#ctor(System.String)")]
        private void GenerateRegion()
        {
            _gp.Reset();
            switch (_buttonType)
            {
                case SelectorButtonType.NoRounded:
                case SelectorButtonType.NoRoundedPicture:
                    {
                        Rectangle rect = ClientRectangle;
                        _gp.AddRectangle(rect);
                        break;
                    }
                case SelectorButtonType.LeftRounded:
                case SelectorButtonType.LeftArrowRounded:
                    {
                        Rectangle rect = ClientRectangle;
                        _gp.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
                        _gp.StartFigure();
                        // Example for LeftRounded with a 30x20 client area: top edge (4,0)-(30,0),
                        // right edge down to (30,20), bottom edge back to (4,20). Then an arc in
                        // the box at (0,16), the left edge (0,16)-(0,4), and an arc in the box at
                        // (0,0).
                        _gp.AddLine(rect.Left + _cornerRadius, rect.Top, rect.Left + rect.Width, rect.Top);
                        _gp.AddLine(rect.Left + rect.Width, rect.Top, rect.Left + rect.Width, rect.Top + rect.Height);
                        _gp.AddLine(rect.Left + rect.Width, rect.Top + rect.Height, rect.Left + _cornerRadius, rect.Top + rect.Height);
                        _gp.AddArc(rect.Left, rect.Height - _cornerRadius, _cornerRadius, _cornerRadius, 90, 90);
                        _gp.AddLine(rect.Left, _cornerRadius, rect.Left, rect.Height - _cornerRadius);
                        _gp.AddArc(rect.Left, rect.Top, _cornerRadius, _cornerRadius, 180, 90);
                        _gp.CloseFigure();
                        break;
                    }
                case SelectorButtonType.RightRounded:
                case SelectorButtonType.RightArrowRounded:
                    {
                        Rectangle rect = ClientRectangle;
                        _gp.StartFigure();
                        _gp.AddLine(rect.Left + rect.Width - _cornerRadius, rect.Top + rect.Height, rect.Left, rect.Top + rect.Height);
                        _gp.AddLine(rect.Left, rect.Top + rect.Height, rect.Left, rect.Top);
                        _gp.AddLine(rect.Left, rect.Top, rect.Left + rect.Width - _cornerRadius, rect.Top);
                        // The right-hand arcs start at Width - 4 - 1. For a width of 30 that is x
                        // = 25, one pixel inside the right edge.
                        _gp.AddArc(rect.Width - _cornerRadius - 1, rect.Top, _cornerRadius, _cornerRadius, 270, 90);
                        // ClientRectangle.Top is 0, so this works out to Height - _cornerRadius,
                        // where the bottom-right arc begins.
                        _gp.AddLine(rect.Left + rect.Width, rect.Top + _cornerRadius, rect.Left + rect.Width, rect.Top * 2 + rect.Height - _cornerRadius);
                        _gp.AddArc(rect.Width - _cornerRadius-1, rect.Top + rect.Height - _cornerRadius, _cornerRadius, _cornerRadius, 0,90);
                        _gp.CloseFigure();
                        break;
                    }
                case SelectorButtonType.Rounded:
                    {
                        Rectangle rect = ClientRectangle;
                        _gp.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
                        _gp.StartFigure();
                        _gp.AddLine(rect.Left + _cornerRadius, rect.Top, rect.Left + rect.Width - _cornerRadius, rect.Top);
                        _gp.AddArc(rect.Width - _cornerRadius-1, rect.Top, _cornerRadius, _cornerRadius, 270, 90);
                        _gp.AddLine(rect.Left + rect.Width, rect.Top + _cornerRadius, rect.Left + rect.Width, rect.Top * 2 + rect.Height - _cornerRadius);
                        _gp.AddArc(rect.Width - _cornerRadius-1, rect.Top + rect.Height - _cornerRadius, _cornerRadius, _cornerRadius, 0,90);
                        _gp.AddLine(rect.Left + rect.Width - _cornerRadius, rect.Top + rect.Height, rect.Left + _cornerRadius, rect.Top + rect.Height);
                        _gp.AddArc(rect.Left, rect.Height - _cornerRadius, _cornerRadius, _cornerRadius, 90, 90);
                        _gp.AddLine(rect.Left, _cornerRadius, rect.Left, rect.Height - _cornerRadius);
                        _gp.AddArc(rect.Left, rect.Top, _cornerRadius, _cornerRadius, 180, 90);
                        _gp.CloseFigure();
                        break;
                    }

                default:
                    // Also reached when the constructor calls this method, if the default type is
                    // ever changed to an unlisted value.
                    throw new NotImplementedException("Unsupported button type");

            }

            // A new Region is built from the path on every call.
            _btnRegion = new Region(_gp);
        }

        /// <summary>
        /// Width is the measured text width plus _spacing on each side. For example, text 20 px
        /// wide with spacing 3 gives 26. The picture type uses the image width plus 3 instead.
        /// </summary>
        private void SetWidth()
        {
            if (_buttonType != SelectorButtonType.NoRoundedPicture)
            {
                Graphics g = CreateGraphics();
                Font f = Font;
                if (_buttonType == SelectorButtonType.LeftArrowRounded ||
                    _buttonType == SelectorButtonType.RightArrowRounded)
                {
                    f = _arrowFont;
                }
                // The size passed in is effectively unlimited, so the text is measured on one line
                // without being cut off.
                System.Drawing.Size size = g.MeasureString(Text, f, new System.Drawing.Size(int.MaxValue, int.MaxValue), _fmt).ToSize();
                // Width is only assigned when it actually changes. Each change triggers
                // OnSizeChanged, which regenerates the region and repaints.
                if (Width != size.Width + _spacing * 2)
                {
                    this.Width = size.Width + _spacing * 2;
                }
            }
            else
            {
                // Reads Image directly, so the picture type expects an image to be set.
                this.Width = this.Image.Width + 3;
            }
        }

        /// <summary>
        /// InitializeComponent must run first, because it loads Image from resources and the colour
        /// key below reads from that image.
        /// </summary>
        public SelectorButton()
        {
            // The region is generated here for the initial size. _fmt is assigned only after that
            // call.
            InitializeComponent();
            
            AutoSize = false;

            ForeColor = Color.FromArgb(255, 255, 255);

            GenerateRegion();

            _fmt = new StringFormat();
            _fmt.LineAlignment = StringAlignment.Center;
            _fmt.Alignment = StringAlignment.Center;

            // A one-pixel left margin leaves a gap between neighbouring buttons. The ButtonType
            // setter sets the same margin again, or zero for pictures.
            Margin = new Padding(1,0,0,0);

            _attr = new System.Drawing.Imaging.ImageAttributes();
            Bitmap bm = (Bitmap)Image;
            if (bm != null)
            {
                // Passing the same colour as both the low and the high key makes exactly the
                // colour of pixel (1,1) transparent.
                _attr.SetColorKey(bm.GetPixel(1, 1), bm.GetPixel(1, 1));
            }
        }

        /// <summary>
        /// The text colour is chosen in this order: selected colour, else mouse-over colour, else
        /// ForeColor. A disabled button then overrides all three with DisabledColor.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (DesignMode)
            {
                base.OnPaint(e);
                return;
            }
            // Falls back to default painting until a region exists.
            if (_btnRegion == null)
            {
		        base.OnPaint(e);
		        return;
	        }

	        // Setting Region clips both drawing and mouse hits to the shaped outline, so the
	        // full-rectangle fill below shows only inside the shape.
	        Region = _btnRegion;

	        Rectangle rect = ClientRectangle;
	        // Integer division: spacing 3 gives 3/2 = 1, so the text box loses one pixel on each
	        // side.
	        rect.Inflate(-_spacing/2, 0);

	        if (_btnRegion != null )
	        {
		        Color color;
		        Color foreColor;
		        Font font;

		        if (_isSelected)
		        {
			        color = _selectedColor;
			        foreColor = _selectedForeColor;
			        font = _selectedFont;
		        }
		        else
		        {
			        if (_isMouseOver)
			        {
				        foreColor = _underMouseColor;
			        }
			        else
			        {
				        foreColor = ForeColor;
			        }
			        color = _unselectedColor;
			        font = Font;
		        }

		        // Arrow types always use the arrow font and move the text down one pixel. The
		        // other types grow the text box by one pixel instead.
		        if (_buttonType == SelectorButtonType.RightArrowRounded ||
			        _buttonType == SelectorButtonType.LeftArrowRounded)
		        {
			        font = _arrowFont;
			        rect.Y += 1;
		        }
		        else
		        {
			        rect.Height += 1;
		        }
		        // Tested after the selected and mouse-over choices, so a disabled button always
		        // shows DisabledColor text.
		        if (!Enabled)
		        {
			        foreColor = DisabledColor;
		        }

                e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
		        // The fill and the outline use the same colour, and the region clips the fill, so
		        // the rounded corners end up smooth.
		        e.Graphics.FillRectangle(new SolidBrush(color), ClientRectangle);
                Pen pen = new Pen(new SolidBrush(color), 1);
                e.Graphics.DrawPath(pen, _gp);

		        // Draws the image at its own size with its top-left at (1,1), using the colour key
		        // set up in the constructor.
		        if (_buttonType == SelectorButtonType.NoRoundedPicture && Image != null)
		        {
			        System.Drawing.Rectangle destrect = new System.Drawing.Rectangle(1, 1, Image.Width, Image.Height);

			        e.Graphics.DrawImage(Image, destrect, 0, 0, Image.Width, Image.Height,
				        GraphicsUnit.Pixel, _attr);	
		        }
		        else
		        {
			        // _fmt centres the text both ways inside the rectangle adjusted above.
			        e.Graphics.DrawString(Text, font, new SolidBrush(foreColor), (System.Drawing.RectangleF)rect, _fmt);
		        }
	        }

        }

        /// <summary>
        /// The outline depends on ClientRectangle, so every resize rebuilds the region and
        /// repaints.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            GenerateRegion();
            Invalidate();
        }



        /// <summary>
        /// For arrow types, any other text is replaced by the fixed arrow character. That
        /// assignment runs this method again, and the second pass finds the text already correct
        /// and goes on.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (_buttonType == SelectorButtonType.RightArrowRounded && Text != _rightArrowChar)
            {
                Text = _rightArrowChar;
            }
            else if (_buttonType == SelectorButtonType.LeftArrowRounded && Text != _leftArrowChar)
            {
                Text = _leftArrowChar;
            }
            // The attached item's text is only written when it differs, which stops the item and
            // the button from updating each other in a loop.
            if (Item != null && Item.Text != Text)
            {
                Item.Text = Text;
            }
            base.OnTextChanged(e);
            SetWidth();
        }

        /// <summary>
        /// Mouse enter and leave only switch the flag and repaint. OnPaint uses the flag for an
        /// unselected button only.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
	        base.OnMouseEnter(e);
	        _isMouseOver = true;
	        Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _isMouseOver = false;
            Invalidate();
        }

        /// <summary>
        /// Passes the button's Enabled state to the item. _item_EnabledChanged does the reverse,
        /// passing the item's state back to the button.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (Item!=null)
            {
                Item.Enabled = Enabled;
            }
        }



        public Font SelectedFont 
        {
            get { return _selectedFont; }
            set 
            { 
                _selectedFont = value;
                Invalidate();
            }
        }

        public Color SelectedForeColor 
        {
            get { return _selectedForeColor; }
            set 
            { 
                _selectedForeColor = value;
                Invalidate();
            }
        }

        public Color UnderMouseColor 
        {
            get { return _underMouseColor; }
            set 
            { 
                _underMouseColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Assigning null is ignored, and the previous item stays attached. Copying the item's text
        /// runs OnTextChanged, which also resizes the button.
        /// </summary>
        public SelectorItem40 Item 
        {
            get { return _item; }
            set 
            {
                if (value != null)
                {
                _item = value;
                _item.EnabledChanged += new EventHandler<SelectorItemEventArgs>(_item_EnabledChanged);
                Text = _item.Text;
                }
            }
        }

        private void _item_EnabledChanged(object sender, SelectorItemEventArgs e)
        {
            Enabled = e.IsEnabled;
        }

        /// <summary>
        /// Always reports false, and setting it leaves the base value false, because width is
        /// managed only by SetWidth.
        /// </summary>
        public override bool AutoSize
        {
            get { return false; }
            set { base.AutoSize = false; }
        }

        /// <summary>
        /// _buttonType is assigned first, so the resize caused by the arrow text below already
        /// regenerates the correct shape.
        /// </summary>
        public SelectorButtonType ButtonType 
        {
            get { return _buttonType; }
            set 
            { 
                _buttonType = value;
                Margin = new Padding(1,0,0,0);
                if (_buttonType == SelectorButtonType.RightArrowRounded)
                {
                    Text = _rightArrowChar;
                }
                else if (_buttonType == SelectorButtonType.LeftArrowRounded)
                {
                    Text = _leftArrowChar;
                }
                // Pictures get no margin, and their width comes from the image rather than from
                // text.
                if (_buttonType == SelectorButtonType.NoRoundedPicture)
                {
                    Margin = new Padding(0,0,0,0);
                    SetWidth();
                }
                GenerateRegion();
                Invalidate();
            }
        }

        /// <summary>
        /// Assignments are ignored while the button can't be selected or is disabled, so a disabled
        /// button keeps whatever selection state it already has.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set 
            {
                if (_isSelectable && Enabled)
                {
                    _isSelected = value; 
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// When the button is disabled, any assignment, even true, clears both flags. Otherwise
        /// turning off selectability also clears the current selection.
        /// </summary>
        public bool IsSelectable
        {
            get { return _isSelectable; }
            set 
            {
                if (!Enabled)
                {
                    _isSelectable = false;
                    _isSelected = false;
                    Invalidate();
                    return;
                }
                _isSelectable = value;
                if (!_isSelectable && _isSelected)
                {
                    _isSelected = false;
                    Invalidate();
                }
            }
        }

        public Color SelectedColor
        {
            get { return _selectedColor; }
            set 
            { 
                _selectedColor = value;
                Invalidate();
            }
        }

        public Color UnselectedColor
        {
            get { return _unselectedColor; }
            set 
            { 
                _unselectedColor = value;
                Invalidate();
            }
        }

        public Color DisabledColor
        {
            get { return _disabledColor; }
            set 
            {
                _disabledColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Changes the width only. A repaint happens through OnSizeChanged when the width actually
        /// changes.
        /// </summary>
        public int Spacing
        {
            get { return _spacing; }
            set 
            {
                _spacing = value;
                SetWidth();
            }
        }
    }

}
