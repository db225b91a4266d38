namespace Tallatix.Common.UI.ABCControl
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Tallatix.UI;
    using Microsoft.Win32;

    /// <summary>
    /// Represents A tool bar where the buttons are switches. Only one button is activated
    /// and it looks pressed.
    /// </summary>
    [ComSourceInterfaces(typeof(ISelectorControlEvents40))]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Tallatix.Common.UI.SelectorControl40")]
    [Guid("06F2853F-6C61-4DB9-9053-91AE772F9DE5")]
    [ComDefaultInterface(typeof(ISelectorControl40))]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public partial class SelectorControl40 : UserControl, ISelectorControl40,
                                                     IList, IList<SelectorItem40>
    {
        #region Instance Variables

        private int _optimalHeight = 18;

        private Color _selectedBackColor;
        private Color _itemUnderMouseColor;
        private Font _selectedFont;
        private Color _selectedForeColor;
        private Color _disabledColor;
        private int _selectedItem;
        private int _spacing;

        #endregion

        #region Delegates

        /// <summary>
        /// The event handler for the event where the selection is about to change.
        /// </summary>
        /// <param name="index">The index of the selected item.</param>
        /// <param name="cancelEvent">the cancel flag.</param>
        [ComVisible(false)]
        private delegate void SelectionChangingEventHandler(int index, ref bool cancelEvent);

        /// <summary>
        /// The event handler for the event where the selection has changed.
        /// </summary>
        /// <param name="index">The index of the selected item.</param>
        [ComVisible(false)]
        private delegate void SelectionChangedEventHandler(int index);

        #endregion

        #region Events

        /// <summary>
        /// Occurs before the selected item changes. The change can be cancelled.
        /// </summary>
        public event EventHandler<SelectorControlCancelEventArgs> SelectionChanging;

        /// <summary>
        /// Occurs after the selected item has changed.
        /// </summary>
        public event EventHandler<SelectorControlEventArgs> SelectionChanged;

        /// <summary>
        /// The com event raised before the selected item changes.
        /// </summary>
        private event SelectionChangingEventHandler SelectionChangingEvent;

        /// <summary>
        /// The com event raised after the selected item has changed.
        /// </summary>
        private event SelectionChangedEventHandler SelectionChangedEvent;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectorControl40"/> class.
        /// </summary>
        public SelectorControl40()
        {
            // InitializeComponent must run first because it creates mainPanel, which the property
            // setters below iterate. The panel is still empty here, so these setters only store
            // the values that CreateSelectorButton later copies to each button.
            this.InitializeComponent();

            // Use Tallatix UI design
            ManagedUISettings UISettings = new ManagedUISettings();

            // This replaces the back color set by the designer with the value from the central
            // design settings.
            this.BackColor = UISettings.GetColor(LxColor.SelectionControlBackground);
            _selectedBackColor = UISettings.GetColor(LxColor.SelectionControlSelectedBackground);
            _selectedForeColor = UISettings.GetColor(LxColor.SelectionControlSelectedForeground);
            _itemUnderMouseColor = UISettings.GetColor(LxColor.SelectionControlMouseOverBackground);
            _disabledColor = UISettings.GetColor(LxColor.SelectionControlDisabledBackground);
            this.mainPanel.BackColor = UISettings.GetColor(LxColor.SelectionControlUnselectedBackground);
            this.ForeColor = UISettings.GetColor(LxColor.SelectionControlSelectedForeground);
            this.Font = UISettings.GetFont(LxFont.SelectionControlUnselected);
            this.SelectedFont = UISettings.GetFont(LxFont.SelectionControlUnselected);
            _spacing = UISettings.GetMeasure(LxMeasure.SelectorToolBarItemSpacing);
            this.mainPanel.Dock = DockStyle.Fill;
            this.mainPanel.AutoSize = false;
            // The handler is attached last, so the size changes made by InitializeComponent and
            // the settings above do not run it.
            this.mainPanel.SizeChanged += new EventHandler(this.MainPanel_SizeChanged);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the background color of the unselected items.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }

            set
            {
                base.BackColor = value;
                // Each style setter pushes its value to every existing button, and
                // CreateSelectorButton copies the stored value to buttons added later, so all
                // buttons stay consistent.
                foreach (SelectorButton selectorButton in this.mainPanel)
                {
                    selectorButton.UnselectedColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color of the item under the mouse.
        /// </summary>
        public Color ItemUnderMouseColor
        {
            get
            {
                return this._itemUnderMouseColor;
            }

            set
            {
                this._itemUnderMouseColor = value;
                foreach (SelectorButton selectorButton in this.mainPanel)
                {
                    selectorButton.UnderMouseColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color of the selected item.
        /// </summary>
        public Color SelectedBackColor
        {
            get
            {
                return this._selectedBackColor;
            }

            set
            {
                this._selectedBackColor = value;
                foreach (SelectorButton selectorButton in this.mainPanel)
                {
                    selectorButton.SelectedColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the selected item.
        /// </summary>
        public Color SelectedForeColor
        {
            get
            {
                return this._selectedForeColor;
            }

            set
            {
                this._selectedForeColor = value;
                foreach (SelectorButton selectorButton in this.mainPanel)
                {
                    selectorButton.SelectedForeColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of disabled items.
        /// </summary>
        public virtual Color DisabledColor
        {
            get
            {
                return this._disabledColor;
            }

            set
            {
                this._disabledColor = value;
                foreach (SelectorButton selectorButton in this.mainPanel)
                {
                    selectorButton.DisabledColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the font of the selected item.
        /// </summary>
        public Font SelectedFont
        {
            get
            {
                return this._selectedFont;
            }

            set
            {
                this._selectedFont = value;
                foreach (SelectorButton selectorButton in this.mainPanel)
                {
                    selectorButton.SelectedFont = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the font of the items.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }

            set
            {
                base.Font = value;
                foreach (SelectorButton selectorButton in this.mainPanel)
                {
                    selectorButton.Font = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the spacing of the items.
        /// </summary>
        public int Spacing
        {
            get
            {
                return this._spacing;
            }

            set
            {
                this._spacing = value;
                foreach (SelectorButton selectorButton in this.mainPanel)
                {
                    selectorButton.Spacing = this._spacing;
                }
            }
        }

        /// <summary>
        /// Gets the optimal height of the control.
        /// </summary>
        public int OptimalHeight
        {
            get
            {
                return this._optimalHeight;
            }
        }

        /// <summary>
        /// Gets or sets the index of the selected item.
        /// </summary>
        public int SelectedItem
        {
            get
            {
                return this._selectedItem;
            }

            set
            {
                // The value is stored before any check. A disabled button or a null slot resets it
                // to -1, and then no button state changes and no event is raised.
                int previousItem = this._selectedItem;
                this._selectedItem = value;
                if (this.mainPanel.Count > value)
                {
                    SelectorButton selectorButton = this.mainPanel[value];
                    if (selectorButton != null)
                    {
                        // Disabled items cannot be selected.
                        if (!selectorButton.Enabled)
                        {
                            this._selectedItem = -1;
                            return;
                        }

                        // A cancelled change returns before any button is touched, so the pressed
                        // button on screen and the selected index stay as they were.
                        if (this.OnSelectionChanging(selectorButton.Item))
                        {
                            this._selectedItem = previousItem;
                            return;
                        }

                        this.UnselectButtons();
                        selectorButton.IsSelected = true;
                        this.OnSelectionChanged(selectorButton.Item);
                        return;
                    }

                    this._selectedItem = -1;
                }
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Adjusts our height based on the height of our children.
        /// </summary>
        /// <param name="sender">
        /// The object that sent this event. In this case, the main panel.
        /// </param>
        /// <param name="e">Event arguments.</param>
        private void MainPanel_SizeChanged(object sender, EventArgs e)
        {
            // The panel fills the control, but its height is capped at OptimalHeight, and the
            // control then takes the panel's size. For example, a panel height of 24 with
            // OptimalHeight 18 becomes 18. Setting Height here raises SizeChanged again, but that
            // second pass finds the height equal to the cap and changes nothing more.
            if (this.mainPanel.Height > OptimalHeight)
            {
                this.mainPanel.Height = OptimalHeight;
            }

            this.Size = this.mainPanel.Size;
        }

        /// <summary>
        /// Whenever the user clicks any of our selector buttons, this method is called.
        /// </summary>
        /// <param name="sender">The selector button the user clicked.</param>
        /// <param name="e">Event Arguments.</param>
        private void SelectorButtonControlClick(object sender, EventArgs e)
        {
            // Retrieve the selector button the user just clicked.
            SelectorButton selectorButton = sender as SelectorButton;

            // Get the button type so we can pass it to the event for serviceability reasons
            if (selectorButton != null)
            {
                // The hook runs before the already-selected check, so a derived class gets the
                // call (for example, to show a popup) even when the pressed button is clicked
                // again. The coordinates give the button's bottom-right corner in panel
                // coordinates.
                this.SelectorButtonClicked(selectorButton.ButtonType, selectorButton.Location.X + selectorButton.Width, selectorButton.Location.Y + selectorButton.Height);

                // Is the selector button already selected?
                if (selectorButton.IsSelected)
                {
                    return;
                }

                // Create a selection changing event
                if (this.OnSelectionChanging(selectorButton.Item))
                {
                    return;
                }

                // Mark the selector button as selected or unselected.
                bool selected = !selectorButton.IsSelected;
                // All buttons are cleared before this one is marked, which keeps exactly one
                // pressed button.
                this.UnselectButtons();
                selectorButton.IsSelected = selected;
                if (selected)
                {
                    // The index is looked up by item after the change, so it matches the button's
                    // current position in the panel.
                    this._selectedItem = this.FindButtonIndex(selectorButton.Item);
                }
                else
                {
                    this._selectedItem = -1;
                }

                this.OnSelectionChanged(selectorButton.Item);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This method is called whenever one of the selector buttons is clicked. Derived
        /// classes can display a popup menu here.
        /// </summary>
        /// <param name="y">The y position of the popup menu.</param>
        /// <param name="x">The x position of the popup menu.</param>
        /// <param name="buttonType">The button type on which the user clicked.</param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "y")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "x")]
        protected virtual void SelectorButtonClicked(SelectorButtonType buttonType, int x, int y)
        {
            // does nothing here.
        }

        /// <summary>
        /// Marks all selector buttons as unselected.
        /// </summary>
        private void UnselectButtons()
        {
            foreach (SelectorButton selectorButton in this.mainPanel)
            {
                selectorButton.IsSelected = false;
            }
        }

        /// <summary>
        /// This method sets the corners so buttons on both sides of the bar will
        /// appear rounded.
        /// </summary>
        private void SetRoundButtons()
        {
            // Only the two end buttons are reassigned; middle buttons keep their type. For
            // example, removing the last of Left, NoRounded, Right leaves Left, Right. With a
            // single button left, both lookups hit the same button and the second assignment wins,
            // so it ends RightRounded.
            SelectorButton firstSelectorButton = this.mainPanel[0];

            if (firstSelectorButton != null)
            {
                firstSelectorButton.ButtonType = SelectorButtonType.LeftRounded;
            }

            SelectorButton lastSelectorButton = this.mainPanel[this.mainPanel.Count - 1];

            if (lastSelectorButton != null)
            {
                lastSelectorButton.ButtonType = SelectorButtonType.RightRounded;
            }
        }

        /// <summary>
        /// This method sets the size of the selector control based on the size of the
        /// main panel.
        /// </summary>
        private void SizeControl()
        {
            if (this.mainPanel.Count > 0)
            {
                // Get the last button from the main panel.
                SelectorButton selectorButton = this.mainPanel[this.mainPanel.Count - 1];

                int width = this.Width;

                if (selectorButton != null)
                {
                    // The width follows the right edge of the last button only while that button
                    // is visible; otherwise the current width is kept. An empty panel leaves the
                    // width unchanged.
                    if (selectorButton.Visible)
                    {
                        width = selectorButton.Bounds.Right;
                    }
                }

                if (this.Width != width)
                {
                    this.Width = width;
                }
            }
        }

        /// <summary>
        /// This method notifies the selector that we have a new selected item.
        /// </summary>
        private void OnSelectionChanged(SelectorItem40 item)
        {
            // The .NET event is raised first, then the COM event with the index that is current
            // after the change.
            EventHandler<SelectorControlEventArgs> handler = this.SelectionChanged;

            if (handler != null)
            {
                SelectorControlEventArgs eventArgs = new SelectorControlEventArgs(item);
                handler(this, eventArgs);
            }

            // Call the com event, too.
            SelectionChangedEventHandler comHandler = this.SelectionChangedEvent;
            if (comHandler != null)
            {
                comHandler(this._selectedItem);
            }
        }

        /// <summary>
        /// This method notifies the selector that a new selected item is about to change.
        /// </summary>
        private bool OnSelectionChanging(SelectorItem40 item)
        {
            EventHandler<SelectorControlCancelEventArgs> cancelHandler = this.SelectionChanging;
            if (cancelHandler != null)
            {
                SelectorControlCancelEventArgs eventArgs = new SelectorControlCancelEventArgs(item);
                cancelHandler(this, eventArgs);
                // .NET handlers run first. If one of them cancels, the method returns at once and
                // COM sinks never see the changing event.
                if (eventArgs.Cancel)
                {
                    return eventArgs.Cancel;
                }
            }

            // Call the com event, too.
            SelectionChangingEventHandler comHandler = this.SelectionChangingEvent;
            if (comHandler != null)
            {
                bool cancel = false;

                if (item != null)
                {
                    // The COM handler receives the control's current selected index rather than
                    // the item, and it is only called when an item is passed. Its cancel flag
                    // starts false, so a sink that leaves it alone lets the change go ahead.
                    comHandler(this._selectedItem, ref cancel);
                }

                if (cancel)
                {
                    return cancel;
                }
            }

            return false;
        }

        /// <summary>
        /// This method sets the optimal height of the control.
        /// </summary>
        protected void SetOptimalHeight(int newHeight)
        {
            this._optimalHeight = newHeight;
            // Only buttons created after this call get the new height, because
            // CreateSelectorButton reads _optimalHeight; existing buttons keep the height they
            // were built with.
            this.Height = this._optimalHeight;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// This method changes the position of an existing button.
        /// </summary>
        protected virtual void SetButtonType(SelectorItem40 item, SelectorButtonType type)
        {
            int index = this.FindButtonIndex(item);
            if (index > -1)
            {
                SelectorButton selectorButton = this.mainPanel[index];
                if (selectorButton != null)
                {
                    selectorButton.ButtonType = type;
                }
            }
        }

        /// <summary>
        /// This method changes the position of an existing button.
        /// </summary>
        protected virtual void SetButtonType(int index, SelectorButtonType type)
        {
            if (index > -1)
            {
                SelectorButton selectorButton = this.mainPanel[index];
                if (selectorButton != null)
                {
                    selectorButton.ButtonType = type;
                }
            }
        }

        /// <summary>
        /// This method creates a new selector button.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "bt")]
        protected SelectorButton CreateSelectorButton(SelectorItem40 item, SelectorButtonType bt)
        {
            SelectorButton selectorButton = new SelectorButton();
            // Each button reports clicks to this control, which handles the selection and raises
            // the events.
            selectorButton.Click += new EventHandler(this.SelectorButtonControlClick);
            selectorButton.ButtonType = bt;
            selectorButton.Font = this.Font;
            selectorButton.SelectedFont = this._selectedFont;
            selectorButton.SelectedColor = this._selectedBackColor;
            selectorButton.UnselectedColor = this.BackColor;
            selectorButton.UnderMouseColor = this._itemUnderMouseColor;
            selectorButton.DisabledColor = this._disabledColor;
            selectorButton.Spacing = this._spacing;
            selectorButton.Height = this._optimalHeight;
            selectorButton.Item = item;

            // A new button always starts unselected, even when it is inserted at the index held in
            // _selectedItem.
            selectorButton.IsSelected = false;

            return selectorButton;
        }

        /// <summary>
        /// This method adds a button to our internal list of buttons.
        /// </summary>
        protected void AddSelectorButton(SelectorItem40 item)
        {
            // The two end buttons get rounded corners and middle buttons get none. Adding three
            // items in turn gives Left; then Left, Right; then Left, NoRounded, Right. When there
            // is one button, it is set to LeftRounded again because the earlier call gave it
            // LeftRounded at Count 0.
            SelectorButtonType bt = SelectorButtonType.RightRounded;

            if (this.mainPanel.Count == 0)
            {
                // There are no buttons yet. Set the button as left
                bt = SelectorButtonType.LeftRounded;
            }
            else if (this.mainPanel.Count == 1)
            {
                SelectorButton firstSelectorButton = this.mainPanel[0];
                if (firstSelectorButton != null)
                {
                    firstSelectorButton.ButtonType = SelectorButtonType.LeftRounded;
                }
            }
            else
            {
                SelectorButton lastSelectorButton = this.mainPanel[this.mainPanel.Count - 1];
                if (lastSelectorButton != null)
                {
                    // The button that was last until now becomes a middle button, and the new
                    // button becomes the right end.
                    lastSelectorButton.ButtonType = SelectorButtonType.NoRounded;
                }
            }

            SelectorButton selectorButton = this.CreateSelectorButton(item, bt);

            // Add it to the main panel
            this.mainPanel.Add(selectorButton);

            // Resize the control based on the size of the main panel.
            this.SizeControl();
        }

        /// <summary>
        /// This method removes a button from our internal list of buttons.
        /// </summary>
        protected void RemoveSelectorButton(SelectorItem40 item)
        {
            // Are there any items?
            if (this.mainPanel.Count == 0)
            {
                return;
            }

            // Check all items
            foreach (SelectorButton selectorButton in this.mainPanel)
            {
                if (selectorButton.Item == item)
                {
                    // Only the first button with a matching item is removed. The loop stops right
                    // after the removal so the enumeration does not go on over a changed panel.
                    this.mainPanel.Remove(selectorButton);
                    break;
                }
            }

            // Set the first and last buttons
            this.SetRoundButtons();

            // Adjust size of control
            this.SizeControl();
        }

        /// <summary>
        /// This method removes a button from our internal list of buttons.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "idx")]
        protected void RemoveSelectorButtonAt(int idx)
        {
            // Are there any items?
            if (this.mainPanel.Count == 0)
            {
                return;
            }

            // Is the index in bounds?
            if (idx < this.mainPanel.Count)
            {
                this.mainPanel.RemoveAt(idx);

                // Set the first and last buttons
                this.SetRoundButtons();

                // Adjust size of control
                this.SizeControl();
            }
        }

        /// <summary>
        /// Removes all items from the selector control.
        /// </summary>
        protected void ClearToolBar()
        {
            // The panel is cleared without changing _selectedItem, and no selection events are
            // raised.
            this.mainPanel.Clear();

            // Resize the control based on the size of the main panel.
            this.SizeControl();
        }

        /// <summary>
        /// This method is used to find a selection button based on information.
        /// </summary>
        /// <param name="item">The info on which to find a selection button.</param>
        /// <returns>The index of the selection button with the passed info, or -1 if there is none.</returns>
        protected int FindButtonIndex(SelectorItem40 item)
        {
            // Retrieve the index of the selector button the user just clicked.
            int index = -1;

            foreach (SelectorButton selectorButton in this.mainPanel)
            {
                index++;

                // This compares items with ==, and the position is counted in the panel's
                // enumeration order. The first match wins, and no match returns -1.
                if (selectorButton.Item == item)
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// This method inserts a selector button into our internal list.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "idx")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Buttion")]
        protected int InsertButtion(SelectorItem40 item, int idx)
        {
            int retVal = -1;

            // Are we out of bounds?
            if (mainPanel.Count <= idx)
            {
                // Then we will just add the item.
                AddSelectorButton(item);

                // Get the index.
                retVal = this.mainPanel.Count;
            }
            else
            {
                SelectorButtonType type = SelectorButtonType.NoRounded;

                // Check the index to see if we need to change the left button back to NoRounded
                if (idx == 0)
                {
                    // Inserting at the front makes the new button the left end, and the old first
                    // button becomes a middle button. Other positions are between existing
                    // buttons, so the ends keep their types.
                    type = SelectorButtonType.LeftRounded;

                    SelectorButton selectorButton = this.mainPanel[0];
                    if (selectorButton != null)
                    {
                        selectorButton.ButtonType = SelectorButtonType.NoRounded;
                    }
                }

                // Create the selector button.
                SelectorButton sb = CreateSelectorButton(item, type);

                // Insert the item at the passed index
                this.mainPanel.Insert(idx, sb);

                // Update the size of the control. Since it is in the middle, we don't need to update the round buttons.
                this.SizeControl();
            }

            return retVal;
        }

        /// <summary>
        /// The main panel.
        /// </summary>
        protected SelectorControlPanel MainPanel
        {
            get
            {
                return this.mainPanel;
            }
        }

        #endregion

        #region ISelectorControl40 Members

        /// <summary>
        /// Adds an item to the selector control.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public void AddSelectorItem(SelectorItem40 item)
        {
            this.Add(item);
        }

        /// <summary>
        /// Removes an item from the selector control.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        public void RemoveSelectorItem(SelectorItem40 item)
        {
            this.Remove(item);
        }

        /// <summary>
        /// Removes the item at the given index from the selector control.
        /// </summary>
        /// <param name="index">The index of the item to remove.</param>
        public void RemoveSelectorItemAt(int index)
        {
            this.RemoveAt(index);
        }

        /// <summary>
        /// Gets the item at the given index.
        /// </summary>
        /// <param name="index">The index of the item.</param>
        /// <returns>The item at the given index.</returns>
        public SelectorItem40 GetSelectorControlItem(int index)
        {
            return (SelectorItem40)this[index];
        }

        #endregion

        #region IList<SelectorItem40> Members

        /// <summary>
        /// Adds an item to the selector control.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public void Add(SelectorItem40 item)
        {
            if (item != null)
            {
                this.AddSelectorButton(item);
            }
        }

        /// <summary>
        /// Determines whether the selector control contains the item.
        /// </summary>
        /// <param name="item">The item to look for.</param>
        /// <returns>True if the item is contained otherwise false.</returns>
        public bool Contains(SelectorItem40 item)
        {
            // Null is never contained, because Add ignores null items.
            return item != null && this.FindButtonIndex(item) > -1;
        }

        /// <summary>
        /// Copies the items to an array.
        /// </summary>
        /// <param name="array">The target array.</param>
        /// <param name="arrayIndex">The index in the array at which copying begins.</param>
        public void CopyTo(SelectorItem40[] array, int arrayIndex)
        {
            if (array != null)
            {
                int targetIndex = arrayIndex;
                for (int index = 0; index < this.Count; index++)
                {
                    SelectorButton selectorButton = this.mainPanel[index];
                    if (selectorButton != null)
                    {
                        array.SetValue(selectorButton.Item, targetIndex);
                        targetIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Removes an item from the selector control.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        /// <returns>True if an item was passed otherwise false.</returns>
        public bool Remove(SelectorItem40 item)
        {
            if (item != null)
            {
                this.RemoveSelectorButton(item);
                // This returns true for any non-null item, whether or not a matching button was
                // found and removed.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the index of an item.
        /// </summary>
        /// <param name="item">The item to look for.</param>
        /// <returns>The index of the item.</returns>
        public int IndexOf(SelectorItem40 item)
        {
            if (item != null)
            {
                return this.FindButtonIndex(item);
            }

            return -1;
        }

        /// <summary>
        /// Inserts an item at the given index.
        /// </summary>
        /// <param name="index">The index at which to insert.</param>
        /// <param name="item">The item to insert.</param>
        public void Insert(int index, SelectorItem40 item)
        {
            if (item != null)
            {
                this.InsertButtion(item, index);
            }
        }

        /// <summary>
        /// Gets or sets the item at the given index.
        /// </summary>
        /// <param name="index">The index of the item.</param>
        /// <returns>The item at the given index.</returns>
        SelectorItem40 IList<SelectorItem40>.this[int index]
        {
            get
            {
                SelectorButton selectorButton = this.mainPanel[index];
                if (selectorButton != null)
                {
                    return selectorButton.Item;
                }

                return null;
            }

            set
            {
                SelectorItem40 item = value;
                if (item != null)
                {
                    SelectorButton selectorButton = this.mainPanel[index];
                    if (selectorButton != null)
                    {
                        // Only the item of the existing button is replaced; its type, colors and
                        // selection state stay as they are. A null value is ignored.
                        selectorButton.Item = item;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an enumerator over the items.
        /// </summary>
        /// <returns>The enumerator.</returns>
        IEnumerator<SelectorItem40> IEnumerable<SelectorItem40>.GetEnumerator()
        {
            foreach (SelectorButton selectorButton in this.mainPanel)
            {
                // A null button yields a null item, so an enumeration gives one entry per panel
                // slot.
                yield return selectorButton != null ? selectorButton.Item : null;
            }
        }

        #endregion

        #region IList Members

        /// <summary>
        /// Adds an item to the selector control.
        /// </summary>
        /// <param name="value">The item to add.</param>
        /// <returns>The number of items, or -1 if nothing was added.</returns>
        public int Add(object value)
        {
            // A value that is not a SelectorItem40 throws InvalidCastException from this cast. A
            // null value passes the cast and makes the method return -1.
            SelectorItem40 item = (SelectorItem40)value;
            if (item != null)
            {
                IList<SelectorItem40> list = this;
                list.Add(item);
                // This returns the count after the add, for example 3 after adding the third item,
                // not the item's index.
                return this.mainPanel.Count;
            }

            return -1;
        }

        /// <summary>
        /// Determines whether the selector control contains the item.
        /// </summary>
        /// <param name="value">The item to look for.</param>
        /// <returns>True if the item is contained otherwise false.</returns>
        public bool Contains(object value)
        {
            // A value that is not a SelectorItem40 throws InvalidCastException from this cast. A
            // null value passes the cast and gives false.
            SelectorItem40 item = (SelectorItem40)value;
            if (item != null)
            {
                IList<SelectorItem40> list = this;
                return list.Contains(item);
            }

            return false;
        }

        /// <summary>
        /// Removes all items from the selector control.
        /// </summary>
        public void Clear()
        {
            this.ClearToolBar();
        }

        /// <summary>
        /// Gets the index of an item.
        /// </summary>
        /// <param name="value">The item to look for.</param>
        /// <returns>The index of the item.</returns>
        public int IndexOf(object value)
        {
            // A value that is not a SelectorItem40 throws InvalidCastException from this cast. A
            // null value passes the cast and gives -1.
            SelectorItem40 item = (SelectorItem40)value;
            if (item != null)
            {
                IList<SelectorItem40> list = this;
                return list.IndexOf(item);
            }

            return -1;
        }

        /// <summary>
        /// Inserts an item at the given index.
        /// </summary>
        /// <param name="index">The index at which to insert.</param>
        /// <param name="value">The item to insert.</param>
        public void Insert(int index, object value)
        {
            SelectorItem40 item = (SelectorItem40)value;
            if (item != null)
            {
                IList<SelectorItem40> list = this;
                list.Insert(index, item);
            }
        }

        /// <summary>
        /// Removes an item from the selector control.
        /// </summary>
        /// <param name="value">The item to remove.</param>
        public void Remove(object value)
        {
            SelectorItem40 item = (SelectorItem40)value;
            if (item != null)
            {
                IList<SelectorItem40> list = this;
                list.Remove(item);
            }
        }

        /// <summary>
        /// Removes the item at the given index.
        /// </summary>
        /// <param name="index">The index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            this.RemoveSelectorButtonAt(index);
        }

        /// <summary>
        /// Gets or sets the item at the given index.
        /// </summary>
        /// <param name="index">The index of the item.</param>
        /// <returns>The item at the given index.</returns>
        public object this[int index]
        {
            get
            {
                IList<SelectorItem40> list = this;
                return list[index];
            }

            set
            {
                SelectorItem40 item = (SelectorItem40)value;
                if (item != null)
                {
                    IList<SelectorItem40> list = this;
                    list[index] = item;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the list is read only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the list has a fixed size.
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Copies the items to an array.
        /// </summary>
        /// <param name="array">The target array.</param>
        /// <param name="index">The index in the array at which copying begins.</param>
        public void CopyTo(Array array, int index)
        {
            if (array != null)
            {
                int targetIndex = index;
                for (int buttonIndex = 0; buttonIndex < this.Count; buttonIndex++)
                {
                    SelectorButton selectorButton = this.mainPanel[buttonIndex];
                    if (selectorButton != null)
                    {
                        // Null slots are skipped without leaving a gap: targetIndex advances only
                        // for items that were copied. SetValue throws if the array's element type
                        // cannot hold a SelectorItem40.
                        array.SetValue(selectorButton.Item, targetIndex);
                        targetIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of items.
        /// </summary>
        public int Count
        {
            get
            {
                return this.mainPanel.Count;
            }
        }

        /// <summary>
        /// Gets the object used to synchronize access.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                // The control itself is the lock object for callers that synchronize on SyncRoot.
                return this;
            }
        }

        /// <summary>
        /// Gets a value indicating whether access is synchronized.
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an enumerator over the items.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator GetEnumerator()
        {
            IEnumerable<SelectorItem40> items = this;
            return items.GetEnumerator();
        }

        #endregion

        #region COM Registration

        /// <summary>
        /// Registers the control as an ActiveX control.
        /// </summary>
        /// <param name="t">The type being registered.</param>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object,System.Object)")]
        [ComRegisterFunction]
        private static void ComRegister(Type t)
        {
            // This runs after the standard COM registration, which has already created the CLSID
            // key that OpenSubKey opens here with write access. The extra keys let ActiveX hosts
            // list and embed the type as a control.
            string keyName = "CLSID\\" + t.GUID.ToString("B");
            using (RegistryKey classKey = Registry.ClassesRoot.OpenSubKey(keyName, true))
            {
                classKey.CreateSubKey("Control").Close();

                using (RegistryKey miscStatusKey = classKey.CreateSubKey("MiscStatus"))
                {
                    miscStatusKey.SetValue(string.Empty, "1");
                }

                using (RegistryKey typeLibKey = classKey.CreateSubKey("TypeLib"))
                {
                    Guid typeLibId = Marshal.GetTypeLibGuidForAssembly(t.Assembly);
                    typeLibKey.SetValue(string.Empty, typeLibId.ToString("B"));
                }

                using (RegistryKey versionKey = classKey.CreateSubKey("Version"))
                {
                    Version version = t.Assembly.GetName().Version;
                    string versionText = string.Format("{0}.{1}", version.Major, version.Minor);
                    if (versionText == "0.0")
                    {
                        versionText = "1.0";
                    }

                    versionKey.SetValue(string.Empty, versionText);
                }
            }
        }

        /// <summary>
        /// Removes the ActiveX registration of the control.
        /// </summary>
        /// <param name="t">The type being unregistered.</param>
        [ComUnregisterFunction]
        private static void ComUnregister(Type t)
        {
            string keyName = "CLSID\\" + t.GUID.ToString("B");
            // Deletes the whole CLSID tree, including the keys the standard registration wrote,
            // not only the keys that ComRegister added.
            Registry.ClassesRoot.DeleteSubKeyTree(keyName);
        }

        #endregion
    }

    /// <summary>
    /// This class provides support for events related to changes in the selector items.
    /// </summary>
    [ComVisible(false)]
    public class SelectorItemEventArgs : EventArgs
    {
        #region Instance Variables

        /// <summary>
        /// The value is set once in the constructor and never changes afterwards.
        /// </summary>
        private readonly bool _isEnabled;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectorItemEventArgs"/> class.
        /// </summary>
        /// <param name="isEnabled">True if the item is enabled otherwise false.</param>
        public SelectorItemEventArgs(bool isEnabled)
        {
            this._isEnabled = isEnabled;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this item is enabled.
        /// </summary>
        /// <value>True if the item is enabled otherwise false.</value>
        public bool IsEnabled
        {
            get
            {
                return this._isEnabled;
            }
        }

        #endregion
    }
}
