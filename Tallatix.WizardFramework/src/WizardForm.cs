using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Tallatix.Common.HighDPI;

using LxContextHelpManagerLib;



namespace Tallatix.WizardFramework
{
	/// <summary>
	/// Summary description for WizardForm.
	/// </summary>
	public class WizardForm : System.Windows.Forms.Form, IWizardForm
	{
		private bool _isModified;

		private WizardPageBase _activePage;

		//display mode for wizard images NEEDED BY DESIGNER (do not delete)
		private Mode _wizardMode = Mode.WizardMode;

		private readonly WizardPageCollection _wizardPages = new WizardPageCollection();

		private readonly WizardItemCollection _wizardItems = new WizardItemCollection();

		private bool _allowSkipToVisitedNavigationItem = true;

		/// <summary>
		/// Property used by the designer
		/// </summary>
		[Category("Layout"),
			DefaultValue(true)]
		public Boolean NavigationBarVisible
		{
			get
			{
				return !this._splitContainerNavigationBarAndPage.Panel1Collapsed;
			}
			set
			{
				this._splitContainerNavigationBarAndPage.Panel1Collapsed = !value;

				Padding padding = this._splitContainerNavigationBarAndPage.Panel2.Padding; 

				// With the navigation bar collapsed, the page panel is the only panel and gets a
				// wider left padding.
				if (value == false)
				{
					padding.Left = 4;
				}
				else
				{
					padding.Left = 1;
				}

				this._splitContainerNavigationBarAndPage.Panel2.Padding = padding;
			}
		}
	
		INavigationBar NavigationBar
		{
			get
			{
				return this._navigationBar;
			}
		}

		SplitterPanel PagePanel
		{
			get
			{
				return this._splitContainerNavigationBarAndPage.Panel2;
			}
		}

		[Obsolete("Use the Items property instead", false)]
		public IWizardItemCollection WizardItems 
		{
			get
			{
				return _wizardItems;
			}
		}

		public IWizardItemCollection Items 
		{
			get
			{
				return _wizardItems;
			}
		}

		/// <summary>
		/// Gets the collection of wizard page instances that were added.
		/// </summary>
		public IWizardPageCollection WizardPages 
		{
			get
			{
				return _wizardPages;
			}
		}
		
		/// <summary>
		/// Gets or sets the index of the selected wizard item within the current collection.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public int SelectedItemIndex
		{
			get
			{
				return this._navigationBar.ActiveItemIndex;
			}
			set
			{
				if (!IsValidIndex(value))
				{
					throw new ArgumentOutOfRangeException("value", Properties.Resources.WizardForm_SelectedItemIndex_The_value_is_out_of_range);
				}

				// Setting the index directly raises no Selecting event and runs no page
				// validation. TrySelectIndex does both first.
				this._navigationBar.ActiveItemIndex = value;
				
				this.SetActivePage(value);
			}
		}

		/// <summary>
		/// Gets the current modified state.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected virtual Boolean Modified
		{
			get
			{
				return this._isModified;
			}
			set
			{
				this._isModified = value;
			}
		}
		
		/// <summary>
		/// Gets the currently selected page key.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public String SelectedKey
		{
			get
			{
				if (this._activePage != null)
				{
					return this._activePage.Name;
				}
				else
				{
					return String.Empty;
				}
			}
			set
			{
				// An unknown key is ignored without an error.
				int index = this.GetIndexByKey(value);

				if (IsValidIndex(index))
				{
					this.SelectedItemIndex = index;
				}
			}
		}

		/// <summary>
		/// Gets the currently selected page.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public WizardPageBase SelectedPage
		{
			get
			{
				return this._activePage;
			}
		}
		
		/// <summary>
		/// Gets or sets the width of the panel hosting the navigation items.
		/// (The section on the left side.)
		/// </summary>
		[Description("The width of the panel hosting the navigation items.")]
		public int NavigationPanelWidth
		{
			get
			{
				return this._splitContainerNavigationBarAndPage.SplitterDistance;
			}
			set
			{
				// Zero and negative widths are ignored.
				if (value > 0)
				{
					this._splitContainerNavigationBarAndPage.SplitterDistance = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the spacing between the navigation item image and its text.
		/// </summary>
		[Description("The spacing between navigation item image and text.")]
		public int ImageTextSpacing
		{
			get
			{
				return this._navigationBar.ImageTextSpacing;
			}
			set
			{
				// Zero and negative values are ignored.
				if (value > 0)
				{
					this._navigationBar.ImageTextSpacing = value;
				}
			}
		}

		/// <summary>
		/// Sets all images in the navigation bar.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly")]
		public Size ImageSize
		{
			set
			{
				this._navigationBar.SetImagesSize(value.Width, value.Height);
			}
		}

		/// <summary>
		/// Gets or sets the display mode for navigation bar images.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.InvalidOperationException.#ctor(System.String)"),
		Browsable(true)]
		public Mode Mode
		{
			get
			{
				return this._wizardMode;
			}
			set
			{
				// These two modes change which buttons are visible, so they can only be set while
				// no item is selected. WizardMode and OptionMode can be set at any time.
				if (value == Mode.OptionModeWithoutBackNext || value == Mode.WizardModeWithAction)
				{
					if (this.SelectedItemIndex != -1)
					{
						string message = "The property WizardForm.Mode cannot be set any more at this time. Please set it in the designer.";
						
						throw new InvalidOperationException(message);
					}
				}

				this._wizardMode = value;
				// Item images are shown only in the two wizard modes.
				this._navigationBar.DisplayImages = ((value == Mode.WizardMode) || (value == Mode.WizardModeWithAction));
			}
		}

		/// <summary>
		/// Selects wizard item by new item index.
		/// </summary>
		public bool Select(int newItemIndex)
		{
			return _navigationBar.SelectItem(newItemIndex);
		}

		/// <summary>
		/// Changes the operational visibility of the specified wizard item.
		/// </summary>
		public void SetVisible(int itemIndex, bool visible)
		{
			_navigationBar.SetVisible(itemIndex, visible);

			// Hiding or showing an item can change which page is the last visible one, so the
			// buttons are refreshed.
			this.OnVisibleItemsChanged();
		}

		/// <summary>
		/// Determines whether the wizard item at the specified position is considered as visible.
		/// </summary>
		public bool IsVisible(int itemIndex)
		{
			return _navigationBar.IsVisible(itemIndex);
		}

		/// <summary>
		/// Changes the operational visibility of the specified wizard item.
		/// </summary>
		public void SetVisible(string key, bool visible)
		{
			int index = GetIndexByKey(key);

			if (IsValidIndex(index))
			{
				SetVisible(index, visible);
			}
		}

		/// <summary>
		/// Selects wizard item by new item key.
		/// </summary>
		public bool Select(string key)
		{
			int index = GetIndexByKey(key);

			return IsValidIndex(index) && Select(index);
		}

		/// <summary>
		/// Adds the specified wizard page to the bottom of the collection.
		/// </summary>
		public void Add(NavigationBarItem navigationBarItem, WizardPageBase page, String key)
		{
			if (page == null)
			{
				throw new ArgumentNullException("page");
			}

			// Set before Insert so the duplicate-key check sees the new key.
			page.Name = key;

			Add(navigationBarItem, page);
		}

		/// <summary>
		/// Adds the specified wizard page to the bottom of the collection.
		/// </summary>
		public void Add(NavigationBarItem navigationBarItem, WizardPageBase page)
		{
			Insert(this.NavigationBar.Items.Count, navigationBarItem, page);
		}

		/// <summary>
		/// Adds the specified wizard page to the bottom of the collection.
		/// </summary>
		public void Add(string navigationItemText, WizardPageBase page)
		{
			Add(new NavigationBarItem(navigationItemText), page);
		}

		/// <summary>
		/// Adds the specified wizard page to the bottom of the collection and sets the specified key.
		/// </summary>
		public void Add(string navigationItemText, WizardPageBase page, string key)
		{
			Add(new NavigationBarItem(navigationItemText), page, key);
		}

		/// <summary>
		/// Adds the specified wizard page to the bottom of the collection.
		/// </summary>
		public void Add(string navigationItemText, Image image, WizardPageBase page)
		{
			Add(new NavigationBarItem(navigationItemText, image), page);
		}

		/// <summary>
		/// Inserts the specified wizard page at the user specified index position of the collection.
		/// </summary>
		/// <param name="key">The name will be set accordingly.</param>
		public void Insert(int positionAt, NavigationBarItem navigationBarItem, WizardPageBase page, String key)
		{
			if (page == null)
			{
				throw new ArgumentNullException("page");
			}

			page.Name = key;

			Insert(positionAt, navigationBarItem, page);
		}

		/// <summary>
		/// Inserts the specified wizard page at the user specified index position of the collection.
		/// </summary>
		public void Insert(int positionAt, NavigationBarItem navigationBarItem, WizardPageBase page)
		{
			// A null page adds nothing, but the buttons are still refreshed.
			if (page != null)
			{
				page.ParentWizard = this;

				// The key check throws before any collection is touched. This keeps the navigation
				// bar items, _wizardPages and _wizardItems parallel by index.
				if (this.GetIndexByKey(page.Name) >= 0)
				{
					string message = string.Format(
						System.Globalization.CultureInfo.InvariantCulture,
						"The specified key '{0}' of the Page already exists. Please specify a different key or modify the 'Name' property of the Page. Insure that 'InitializeComponent' of your page was called.",
						page.Name
						);

					throw new ArgumentException(message);
				}

				// All three lists get the same position. Index lookups elsewhere, for example
				// GetNavigationBarItem checking against _wizardPages.Count, depend on that.
				_navigationBar.Items.Insert(positionAt, navigationBarItem);

				_wizardPages.Insert(positionAt, page);

				_wizardItems.Insert(positionAt, new WizardItem(navigationBarItem, page));

				page.Dock = DockStyle.Fill;
				this.PagePanel.Controls.Add(page);
				// Pages start hidden; only SetActivePage shows one.
				page.Visible = false;

				//if alraedy loaded register the page, otherwise on load
				bool isLoaded = this.IsHandleCreated;
				// Before the handle exists OnLoad registers all pages, so each page is registered
				// once on either path.
				if (isLoaded)
				{
					this.RegisterPage(page);
				}
			}

			this.OnVisibleItemsChanged();
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void RegisterPage(WizardPageBase page)
		{
			try
			{
				string dialogId = this.GetDialogIdForPage(page);
				RegisterControl(page, dialogId);
			}
			catch (Exception ex)
			{
				//only trace
				System.Diagnostics.Trace.WriteLine("Could not register Control for LxContextHelp:" + ex.GetBaseException().Message);
			}
		}

		private void RegisterPages()
		{
			foreach (WizardPageBase page in _wizardPages)
			{
				this.RegisterPage(page);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.RegisterPages();
		}

		/// <summary>
		/// Creates a standard button for a child class to add to the final UI.
		/// </summary>
		/// <param name="text">The text label</param>
		/// <returns>An initialized button instance.</returns>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		protected Button CreateCustomButton(string text)
		{
			Button button = new Button();
			button.Text = text;
			button.AutoSize = true;
			button.AutoSizeMode = AutoSizeMode.GrowAndShrink;

			// Same padding as the designer buttons, so custom buttons match them. The button is
			// not added to the form; pass it to AddCustomButton.
			button.Padding = new Padding(2, 1, 2, 1);
			button.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);

			return button;
		}
		
		/// <summary>
		/// Adds the specified Button-Control with an assigned Click-Event to the User-Interface.
		/// </summary>
		/// <param name="control">Control to be added.</param>
		public void AddCustomButton(Control control)
		{
			if (_flowLayoutPaneButtonslLeft != null)
			{
				this._flowLayoutPaneButtonslLeft.Controls.Add(control);
			}
		}
		
		/// <summary>
		/// Gets the unique dialog id for the context menu calls for the specified page.
		/// </summary>
		/// <param name="page">The page instance to compute the dialog id for.</param>
		/// <returns>A dialog id used for the context sensitive help.</returns>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public virtual String GetDialogIdForPage(WizardPageBase page)
		{
			if (page == null)
			{
				throw new ArgumentNullException("page");
			}

			// Example: form type "Ns.OrderWizard" and page Name "Address" give
			// "Ns.OrderWizard.Address". Renaming a page or the form class changes the help id.
			return this.GetType().FullName + "." + page.Name;
		}
		
		/// <summary>
		/// Helper function to register an specified control.
		/// </summary>
		/// <param name="control">The control to be registered. Usually an instance of Form or WizardPageBase.</param>
		/// <param name="dialogId">The unique id used to identify the control within the online help.</param>
		[SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		protected static void RegisterControl(IWin32Window control, string dialogId)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}

			ILXContextHelpManager manager = null;

			try
			{
				manager = new LXContextHelpManagerClass();
				// Reading Handle creates the window handle if it does not exist yet.
				System.IntPtr intPtr = control.Handle;

				// ToInt32 throws OverflowException for a value outside the int range. RegisterPage
				// turns that into a trace line.
				int handleAsInt = intPtr.ToInt32();
				if (handleAsInt != 0)
				{
					manager.RegisterDialog(handleAsInt, dialogId);
				}
			}
			finally
			{
				if (manager != null && Marshal.IsComObject(manager))
				{
					// Runs even when RegisterDialog throws, so the COM reference is released on
					// every path.
					Marshal.ReleaseComObject(manager);
				}
			}
		}

		/// <summary>
		/// Returns the position index of the page with the specified key.
		/// </summary>
		public int GetIndexByKey(string key)
		{
			return this._wizardPages.GetIndexByKey(key);
		}

		/// <summary>
		/// Removes the page with the specified index position.
		/// </summary>
		public void RemoveAt(int index)
		{
			if (index >= 0)
			{
				WizardPageBase page = this._wizardPages[index];
				
				// The active page is left before removal so its Leave runs while it is still in
				// the collections.
				if (ReferenceEquals(page, this._activePage))
				{
					this.SetActivePage((WizardPageBase)null);
				}
				
				this._navigationBar.Items.RemoveAt(index);

				this._wizardPages.RemoveAt(index);

				this._wizardItems.RemoveAt(index);

				page.ParentWizard = null;

				page.Visible = false;
				this.PagePanel.Controls.Remove(page);
			}

			// The navigation bar decides which page is shown after the removal. A negative index
			// only resyncs and refreshes.
			this.SynchonizePageWithNavigationBar();

			this.OnVisibleItemsChanged();
		}

		/// <summary>
		/// Removes the page with the specified key within the wizard prior to its activation.
		/// </summary>
		public void RemoveByKey(string key)
		{
			int index = GetIndexByKey(key);

			if (IsValidIndex(index))
			{
				RemoveAt(index);
			}
		}

		/// <summary>
		/// Removes the specified page within the wizard.
		/// </summary>
		public void Remove(WizardPageBase page)
		{
			int index = this._wizardPages.IndexOf(page);

			if (IsValidIndex(index))
			{
				RemoveAt(index);
			}
		}

		/// <summary>
		/// Sets the operational state of a button e.g. (enabled or disabled state).
		/// </summary>
		public void SetButtonState(Buttons buttonId, bool enable)
		{
			Button buttonInstance = this.GetButton(buttonId);
			
			if (buttonInstance != null)
			{
				buttonInstance.Enabled = enable;
			}
		}

		/// <summary>
		/// Sets the operational state of a button e.g. (visible or not visible state).
		/// </summary>
		public void SetButtonVisibility(Buttons buttonId, bool visible)
		{
			Button buttonInstance = this.GetButton(buttonId);

			if (buttonInstance != null)
			{
				buttonInstance.Visible = visible;
			}
		}

		/// <summary>
		/// Sets the visibility of all controll buttons in one place.
		/// </summary>
		private void SetAllButtonsVisiblity(bool back, bool next, bool save)
		{
			_buttonBack.Visible = back;
			_buttonNext.Visible = next;
			_buttonSave.Visible = save;
		}

		private static void UpdateButtonMargin(Control button, int x1, int x2)
		{
			Padding tmp = button.Margin;
			tmp.Left = x1;
			tmp.Right = x2;
			button.Margin = tmp;

		}

		private void OnVisibleItemsChanged()
		{
			// Skipped while nothing is selected, since UpdateButtonState reads the active page.
			if (SelectedItemIndex != -1)
			{
				UpdateButtonState();
			}
		}

		private void UpdateNavigationButtons()
		{
			// WizardMode and OptionMode leave button visibility as it is.
			// OptionModeWithoutBackNext shows only Save. WizardModeWithAction shows Next on every
			// page but the last visible one and Save only on it.
			switch (Mode)
			{
				case Mode.OptionModeWithoutBackNext:
					this.SetAllButtonsVisiblity(false, false, true);
					UpdateButtonMargin(this._buttonSave, 5, 5); //speziell wenn man zwei rechtsgebundene buttons sieht
					break;
				case Mode.WizardModeWithAction:
					{
						bool lastVisibleItem = _navigationBar.IsOnLastVisiblePage();

						this.SetAllButtonsVisiblity(true, !lastVisibleItem, lastVisibleItem);

						UpdateButtonMargin(this._buttonSave, 5, 10);

						UpdateButtonMargin(this._buttonAbort, 10, 0);
					}
					break;
			}
		}

		/// <summary>
		/// Sets the display text of the specified button.
		/// </summary>
		public void SetButtonText(Buttons buttonId, String text)
		{
			Button buttonInstance = this.GetButton(buttonId);

			if (buttonInstance != null)
			{
				buttonInstance.Text = text;
			}
		}

		/// <summary>
		/// Fires when the back button was pressed
		/// </summary>
		protected virtual void OnButtonBack()
		{
			int index = _navigationBar.GetPreviousEnabledAndVisibleIndex();

			if (index >= 0)
			{
				TrySelectIndex(index);
			}
		}

		/// <summary>
		/// Fires when the next button was pressed
		/// </summary>
		protected virtual void OnButtonNext()
		{
			int index = _navigationBar.GetNextEnabledAndVisibleIndex();

			if (index >= 0)
			{
				TrySelectIndex(index);
			}
		}

		/// <summary>
		/// Fires when the cancel button was pressed and the data was changed
		/// </summary>
		[SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions")]
		protected virtual void OnShowCancelDialog(CancelEventArgs ev)
		{
			// "Daten wurden geändert"
			// "Änderungen Speichern"
			DialogResult result = (System.Windows.Forms.MessageBox.Show(Properties.Resources.WizardForm_OnShowCancelDialog_DataChanged, Properties.Resources.WizardForm_OnShowCancelDialog_SaveChanges, System.Windows.Forms.MessageBoxButtons.YesNoCancel));

			// Yes saves and closes unless validation or save fails. No closes and drops the
			// changes. Cancel keeps the form open.
			switch (result)
			{
				case DialogResult.Yes:
					if (this.OnValidateAndSave() == false)
					{
						ev.Cancel = true;
						
						return;
					}
					break;
				case DialogResult.Cancel:
					ev.Cancel = true;
					break;
			}
		}

		/// <summary>
		/// Fires when the framework wants to query for an operational cancel
		/// </summary>
		protected virtual void OnQueryCancel(CancelEventArgs ev)
		{
			// QueryCancel handlers run first. When Modified is set the prompt still shows even if
			// a handler has already set Cancel.
			CancelEventHandler tmp = this.QueryCancel;
			if (tmp != null)
			{
				tmp(this, ev);
			}

			if (Modified)
			{
				this.OnShowCancelDialog(ev);
			}
		}
		
		/// <summary>
		/// Fires when the save button was pressed
		/// </summary>
		protected virtual void OnWizardSave()
		{
			Modified = false;
		}
	
		/// <summary>
		/// Fires when the cancel button was pressed
		/// </summary>
		protected virtual void OnWizardCancel()
		{
			Close();
		}
	
		/// <summary>
		/// Raises the Selected event.
		/// </summary>
		protected virtual void OnSelected(WizardEventArgs args)
		{
			EventHandler<WizardEventArgs> tmp = this.Selected;
			if (tmp != null)
			{
				tmp(this, args);
			}
		}

		/// <summary>
		/// Raises the Selecting event
		/// </summary>
		protected virtual void OnSelecting(WizardCancelEventArgs args)
		{
			EventHandler<WizardCancelEventArgs> tmp = this.Selecting;
			if (tmp != null)
			{
				tmp(this, args);
			}
		}

		/// <summary>
		/// Updates button state according to the current page.
		/// </summary>
		internal void UpdateButtons()
		{
			if (_activePage != null)
			{
				UpdateButtonState();
			}
		}

		/// <summary>
		/// Updates button state according to the current page.
		/// </summary>
		protected virtual void UpdateButtonState()
		{
			// Requires a non-null _activePage; callers check this first.
			bool lastVisibleItem = _navigationBar.IsOnLastVisiblePage();

			int previousPage = _navigationBar.GetPreviousEnabledAndVisibleIndex();
			bool buttonBackLogicalState = _activePage.GetButtonEnabledFlag(Buttons.Back);
			// Back needs both the page's own flag and an earlier enabled and visible item.
			_buttonBack.Enabled = (previousPage < 0) ? false : buttonBackLogicalState;

			bool buttonNextLogicalState = _activePage.GetButtonEnabledFlag(Buttons.Next);
			_buttonNext.Enabled = (lastVisibleItem) ? false : buttonNextLogicalState;

			// In OptionMode and OptionModeWithoutBackNext the Save enabled state is left to
			// SetButtonState.
			if (Mode == Mode.WizardMode || Mode == Mode.WizardModeWithAction)
			{
				bool buttonSaveLogicalState = _activePage.GetButtonEnabledFlag(Buttons.Save);
				_buttonSave.Enabled = (lastVisibleItem == false) ? false : buttonSaveLogicalState;
			}

			this._buttonAbort.Enabled = _activePage.GetButtonEnabledFlag(Buttons.Abort);
			
			UpdateNavigationButtons();
		}

		/// <summary>
		/// Gets a button instance by the specified pre-defined button id.
		/// </summary>
		/// <returns>The button instance or 'null' if invalid id.</returns>
		protected Button GetButton(Buttons buttonId)
		{
			Button buttonInstance;

			switch (buttonId)
			{
				case Buttons.Help:
					buttonInstance = _buttonHelp;
					break;
				case Buttons.Back:
					buttonInstance = _buttonBack;
					break;
				case Buttons.Next:
					buttonInstance = _buttonNext;
					break;
				case Buttons.Save:
					buttonInstance = _buttonSave;
					break;
				case Buttons.Abort:
					buttonInstance = _buttonAbort;
					break;
				default:
					// Unknown ids give null, and the Set... methods then do nothing.
					buttonInstance = null;
					break;
			}

			return buttonInstance;
		}

		/// <summary>
		/// Sychronize for performance issues.
		/// </summary>
		private void SynchonizePageWithNavigationBar()
		{
			int index = this._navigationBar.ActiveItemIndex;

			if (index >= 0)
			{
				WizardPageBase page = _wizardPages[index];
				SetActivePage(page);
			}
			else
			{
				this.SetActivePage((WizardPageBase)null);
			}
		}

		private bool IsValidIndex(int pageIndex)
		{
			return (pageIndex >= 0 && pageIndex < _wizardPages.Count);
		}

		private void SetActivePage(int pageIndex)
		{
			if (this.IsValidIndex(pageIndex))
			{
				SetActivePage(_wizardPages[pageIndex]);
				
			}
		}

		private void SetActivePage(WizardPageBase newActivePage)
		{
			// Selecting the page that is already active fires no Leave, Enter or Selected.
			if (!ReferenceEquals(newActivePage, this._activePage))
			{
				// Order: the old page gets Leave and is hidden, then the new page is shown and
				// gets Enter.
				if (this._activePage != null)
				{
					this._activePage.FireLeave(EventArgs.Empty);
					this._activePage.Visible = false;
				}

				this._activePage = newActivePage;

				if (newActivePage != null)
				{
					newActivePage.Visible = true;
					
					newActivePage.FireEnter(EventArgs.Empty);

					int index = this._wizardPages.IndexOf(newActivePage);
					WizardItem item = GetWizardItem(index);
					// Buttons and Selected are only updated for a page found in _wizardItems.
					// Clearing the page with null leaves the buttons as they were.
					if (item != null)
					{
						this.UpdateButtonState();
						this.OnSelected(new WizardEventArgs (item));
					}
				}
			}
		}

		private void TrySelectIndex(int newItemIndex)
		{
			if (IsValidIndex(newItemIndex))
			{
				bool queryCancel = QueryCancelPageChange(newItemIndex);

				if (queryCancel == false)
				{
					// Checked again because Selecting handlers and page validation run in between
					// and may change the page collection.
					if (IsValidIndex(newItemIndex))
					{
						this.SelectedItemIndex = newItemIndex;
					}
				}
			}
		}

		/// <summary>
		/// Returns true when the change must not happen. Selecting is raised before the page
		/// validates, so validation still runs when a handler has already cancelled. Either one
		/// blocks the change.
		/// </summary>
		private bool QueryCancelPageChange(int index)
		{
			WizardItem item = GetWizardItem(index);

			if (item != null)
			{
				WizardCancelEventArgs args = new WizardCancelEventArgs (item);
				
				this.OnSelecting(args);
				
				if (this._activePage != null)
				{
					// An equal index counts as backward. With no selection (-1) every valid index
					// counts as forward.
					bool forward = index > SelectedItemIndex;
					ValidationEventArgs.ValidationCause cause = forward ? ValidationEventArgs.ValidationCause.MoveForward : ValidationEventArgs.ValidationCause.MoveBackward;
				
					if (this._activePage.FireValidatePage(cause) == false)
					{
						return true;
					}
				}

				if (args.Cancel == true)
				{
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets the specified wizard item by its index position.
		/// </summary>
		public WizardItem ActiveWizardItem
		{
			get
			{
				return GetWizardItem(_navigationBar.ActiveItemIndex);
			}
		}

		/// <summary>
		/// Gets or sets the value that represents whether or not the "SkipToVisitedNavigationItem" logic is allowed.
		/// Default value = true (for backwards compatability)
		/// </summary>
		[DefaultValue(true),
		Category("Behavior")]
		public bool AllowSkipToVisitedNavigationItem
		{
			get { return _allowSkipToVisitedNavigationItem; }
			set { _allowSkipToVisitedNavigationItem = value; }
		}

		/// <summary>
		/// Gets the specified wizard item by its index position.
		/// </summary>
		public NavigationBarItem GetNavigationBarItem(String key)
		{
			int index = this.GetIndexByKey(key);
			
			if (index >= 0)
				return GetNavigationBarItem(index);
			else
				return null;
		}

		/// <summary>
		/// Gets the specified wizard item by its index position.
		/// </summary>
		public NavigationBarItem GetNavigationBarItem(int index)
		{
			if (IsValidIndex(index))
			{
				return _navigationBar.Items[index];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the specified wizard item by its index position.
		/// </summary>
		public WizardItem this[int index]
		{
			get
			{
				return GetWizardItem(index);
			}
		}

		/// <summary>
		/// Gets the specified wizard item by its key name.
		/// </summary>
		public WizardItem this[string key]
		{
			get
			{
				int index = this.GetIndexByKey(key);
				
				if (index >= 0)
				{
					return this[index];
				}
				else
				{
					return null;	
				}
			}
		}
		
		private WizardItem GetWizardItem(int itemIndex)
		{
			if (IsValidIndex(itemIndex))
			{
				return _wizardItems[itemIndex];
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Raised before the specified wizard item becomes selectable.
		/// </summary>
		public event EventHandler<WizardCancelEventArgs> Selecting;

		/// <summary>
		/// Raised after the specified wizard item becomes selectable.
		/// </summary>
		public event EventHandler<WizardEventArgs> Selected;

		/// <summary>
		/// Raised when the wizard dialog is closing.
		/// </summary>
		public event CancelEventHandler QueryCancel;

		#region Event handling

		private void buttonBack_Click(object sender, EventArgs e)
		{
			OnButtonBack();
		}

		private void buttonNext_Click(object sender, EventArgs e)
		{
			OnButtonNext();
		}

		protected bool OnValidateAndSave()
		{
			if (this._activePage != null)
			{
				if (this._activePage.FireValidatePage(ValidationEventArgs.ValidationCause.Save) == false)
				{
					return false;
				}
			}

			// Runs only after the active page passed validation with cause Save. With no active
			// page it saves without validating.
			OnWizardSave();

			return true;
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			// Close raises OnFormClosing and with it OnQueryCancel. Base OnWizardSave clears
			// Modified first, so the unsaved-changes prompt does not appear. An override that
			// neither calls base nor clears Modified gets the prompt after every save.
			if (OnValidateAndSave())
			{
				Close();
			}
		}

		private void buttonAbort_Click(object sender, EventArgs e)
		{
			OnWizardCancel();
		}

		private void _buttonHelp_Click(object sender, EventArgs e)
		{
			// Raised with point (0,0) because the request comes from a button, not a mouse
			// position.
			this.OnHelpRequested(new HelpEventArgs(new Point(0, 0)));
		}

		private void navigationBar_AfterSelect(object sender, NavigationBarSelectEventArgs e)
		{
			// After a click the navigation bar's active index decides which page is shown.
			SynchonizePageWithNavigationBar();
		}

		private void _navigationBar_BeforeSelect(object sender, NavigationBarCancelEventArgs e)
		{
			bool queryCancel = this.QueryCancelPageChange(e.NewIndex);

			if (queryCancel)
			{
				e.Cancel = true;
			}
		}

		protected virtual void OnBeforeHighlight(NavigationBarCancelEventArgs e)
		{
			// In the wizard modes the user may only click the item right after or right before the
			// current one, or a visited item when AllowSkipToVisitedNavigationItem is set. Option
			// modes allow any item. Clicking the current item (offset 0) or clicking while nothing
			// is selected is never cancelled here.
			if (Mode == Mode.WizardMode || Mode == Mode.WizardModeWithAction)
			{
				int currentIndex = this._navigationBar.ActiveItemIndex;

				if (currentIndex >= 0)
				{
					if (e.NewIndex >= 0)
					{
						int offset = e.NewIndex - currentIndex;

						if (offset > 0) // forward
						{
							// Get button back state so that the last page of our wizard is saftly detected.
							if (!this._buttonNext.Enabled)
							{
								e.Cancel = true;
								return;
							}

							// Allow to skip to pages that were already visited.
							if ((this._allowSkipToVisitedNavigationItem == true) && this._navigationBar.Items[e.NewIndex].Visited)
							{
							}
							else
							{
								int nextPageIndex = this._navigationBar.GetNextEnabledAndVisibleIndex();
								if (e.NewIndex != nextPageIndex)
								{
									e.Cancel = true;
									return;
								}
							}
						}
						else if(offset < 0) // backwards
						{
							// Get button next state so that the first page of the wizard is saftly detected.
							if (!this._buttonBack.Enabled)
							{
								e.Cancel = true;
								return;
							}
		
							// Allow to skip to pages that were already visited.
							if ((this._allowSkipToVisitedNavigationItem == true) && this._navigationBar.Items[e.NewIndex].Visited)
							{
								// Allow
							}
							else
							{					
								int previousPageIndex = this._navigationBar.GetPreviousEnabledAndVisibleIndex();
								if (e.NewIndex != previousPageIndex)
								{
									e.Cancel = true;
								}	
							}
						}
					}

				}
			}
		}

		private void _navigationBar_BeforeHighlight(object sender, NavigationBarCancelEventArgs e)
		{
			OnBeforeHighlight(e);
		}

		#endregion

		#region Form related

		/// <summary>
		/// Performs an operational extension to query a required cancellation.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);

			CancelEventArgs ev = new CancelEventArgs ();

			OnQueryCancel(ev);

			// Combined with |= so a cancel set by base or by a FormClosing handler is kept.
			e.Cancel |= ev.Cancel;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			// Runs on every layout but switches only once. After AutoScaleMode becomes Dpi the
			// condition stays false. The designer is skipped so it does not save scaled sizes.
			if (this.AutoScaleMode != System.Windows.Forms.AutoScaleMode.Dpi)
			{
				if ((this.Site == null) || (!this.Site.DesignMode))
				{
					this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
					this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

					foreach (Control control in this.Controls)
					{
						// Scaled from a 96 DPI base. At 144 DPI the factor is 1.5, so a 73×25
						// button becomes about 110×38. Scale also scales each control's children.
						control.Scale(this.AutoScaleFactor);

						DataGridView gridView = control as DataGridView;

						// Only grids placed directly on the form get their cells scaled here.
						if (gridView != null)
						{
							HighDPIHelper.GetInstance().ScaleGridCells(gridView);
						}
					}
				}
			}
			
			base.OnLayout(levent);
		}

		/// <summary>
		/// Lets derived forms run the base layout without the DPI switch in OnLayout.
		/// </summary>
		protected void OnLayoutForm(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of this type.
		/// </summary>
		public WizardForm()
		{
			InitializeComponent();
			// Mono raises the closing events already when the Abort button sets DialogResult on a modal form,
			// and again for Close() in OnWizardCancel; without the DialogResult there Abort asks once.
			if (Type.GetType("Mono.Runtime") != null) this._buttonAbort.DialogResult = System.Windows.Forms.DialogResult.None;

			// Double buffering limits flicker when pages are swapped.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>
		/// See base class documentation.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._buttonAbort = new System.Windows.Forms.Button();
			this._splitContainerMain = new Tallatix.WizardFramework.SplitContainerDPI();
			this._splitContainerNavigationBarAndPage = new Tallatix.WizardFramework.SplitContainerDPI();
			this._navigationBar = new Tallatix.WizardFramework.NavigationBar();
			this._flowLayoutPaneButtonslLeft = new System.Windows.Forms.FlowLayoutPanel();
			this._flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
			this._buttonSave = new System.Windows.Forms.Button();
			this._buttonNext = new System.Windows.Forms.Button();
			this._buttonBack = new System.Windows.Forms.Button();
			this._buttonHelp = new System.Windows.Forms.Button();
			this._groupBoxSeperator = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(this._splitContainerMain)).BeginInit();
			this._splitContainerMain.Panel1.SuspendLayout();
			this._splitContainerMain.Panel2.SuspendLayout();
			this._splitContainerMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._splitContainerNavigationBarAndPage)).BeginInit();
			this._splitContainerNavigationBarAndPage.Panel1.SuspendLayout();
			this._splitContainerNavigationBarAndPage.SuspendLayout();
			this._flowLayoutPanelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// _buttonAbort
			// 
			this._buttonAbort.Anchor = (AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this._buttonAbort.AutoSize = true;
			this._buttonAbort.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._buttonAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonAbort.Location = new System.Drawing.Point(237, 3);
			this._buttonAbort.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
			this._buttonAbort.Name = "_buttonAbort";
			this._buttonAbort.Padding = new System.Windows.Forms.Padding(2, 1, 2, 1);
			this._buttonAbort.Size = new System.Drawing.Size(73, 25);
			this._buttonAbort.TabIndex = 3;
			this._buttonAbort.Text = "A&bbrechen";
			this._buttonAbort.UseVisualStyleBackColor = true;
			this._buttonAbort.Click += new System.EventHandler(this.buttonAbort_Click);
			// 
			// _splitContainerMain
			// 
			this._splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this._splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this._splitContainerMain.IsSplitterFixed = true;
			this._splitContainerMain.Location = new System.Drawing.Point(0, 0);
			this._splitContainerMain.Name = "_splitContainerMain";
			this._splitContainerMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// _splitContainerMain.Panel1
			// 
			this._splitContainerMain.Panel1.Controls.Add(this._splitContainerNavigationBarAndPage);
			this._splitContainerMain.Panel1MinSize = 0;
			// 
			// _splitContainerMain.Panel2
			// 
			this._splitContainerMain.Panel2.Controls.Add(this._flowLayoutPaneButtonslLeft);
			this._splitContainerMain.Panel2.Controls.Add(this._flowLayoutPanelButtons);
			this._splitContainerMain.Panel2.Controls.Add(this._buttonHelp);
			this._splitContainerMain.Panel2.Controls.Add(this._groupBoxSeperator);
			this._splitContainerMain.Panel2MinSize = 48;
			this._splitContainerMain.Size = new System.Drawing.Size(716, 497);
			this._splitContainerMain.SplitterDistance = 445;
			this._splitContainerMain.TabIndex = 0;
			// 
			// _splitContainerNavigationBarAndPage
			// 
			this._splitContainerNavigationBarAndPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this._splitContainerNavigationBarAndPage.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this._splitContainerNavigationBarAndPage.Location = new System.Drawing.Point(0, 0);
			this._splitContainerNavigationBarAndPage.Name = "_splitContainerNavigationBarAndPage";
			// 
			// _splitContainerNavigationBarAndPage.Panel1
			// 
			this._splitContainerNavigationBarAndPage.Panel1.Controls.Add(this._navigationBar);
			this._splitContainerNavigationBarAndPage.Panel1.Padding = new System.Windows.Forms.Padding(6, 5, 1, 1);
			// 
			// _splitContainerNavigationBarAndPage.Panel2
			// 
			this._splitContainerNavigationBarAndPage.Panel2.Padding = new System.Windows.Forms.Padding(1, 5, 5, 1);
			this._splitContainerNavigationBarAndPage.Panel2MinSize = 0;
			this._splitContainerNavigationBarAndPage.Size = new System.Drawing.Size(716, 445);
			this._splitContainerNavigationBarAndPage.SplitterDistance = 188;
			this._splitContainerNavigationBarAndPage.TabIndex = 0;
			// 
			// _navigationBar
			// 
			this._navigationBar.ControlPadding = new System.Windows.Forms.Padding(4);
			this._navigationBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this._navigationBar.ItemRoundingDiameterBottomLeft = 6;
			this._navigationBar.ItemRoundingDiameterBottomRight = 6;
			this._navigationBar.ItemRoundingDiameterTopLeft = 6;
			this._navigationBar.ItemRoundingDiameterTopRight = 6;
			this._navigationBar.Location = new System.Drawing.Point(6, 5);
			this._navigationBar.Margin = new System.Windows.Forms.Padding(0);
			this._navigationBar.Name = "_navigationBar";
			this._navigationBar.Size = new System.Drawing.Size(181, 439);
			this._navigationBar.TabIndex = 0;
			this._navigationBar.AfterSelect += new System.EventHandler<NavigationBarSelectEventArgs>(this.navigationBar_AfterSelect);
			this._navigationBar.BeforeSelect += new System.EventHandler<NavigationBarCancelEventArgs>(this._navigationBar_BeforeSelect);
			this._navigationBar.BeforeHighlight += new System.EventHandler<NavigationBarCancelEventArgs>(this._navigationBar_BeforeHighlight);
			// 
			// _flowLayoutPaneButtonslLeft
			// 
			this._flowLayoutPaneButtonslLeft.Anchor = (AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this._flowLayoutPaneButtonslLeft.AutoSize = true;
			this._flowLayoutPaneButtonslLeft.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._flowLayoutPaneButtonslLeft.Location = new System.Drawing.Point(84, 38);
			this._flowLayoutPaneButtonslLeft.Name = "_flowLayoutPaneButtonslLeft";
			this._flowLayoutPaneButtonslLeft.Size = new System.Drawing.Size(0, 0);
			this._flowLayoutPaneButtonslLeft.TabIndex = 8;
			// 
			// _flowLayoutPanelButtons
			// 
			this._flowLayoutPanelButtons.Anchor = (AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this._flowLayoutPanelButtons.AutoSize = true;
			this._flowLayoutPanelButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._flowLayoutPanelButtons.Controls.Add(this._buttonAbort);
			this._flowLayoutPanelButtons.Controls.Add(this._buttonSave);
			this._flowLayoutPanelButtons.Controls.Add(this._buttonNext);
			this._flowLayoutPanelButtons.Controls.Add(this._buttonBack);
			this._flowLayoutPanelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this._flowLayoutPanelButtons.Location = new System.Drawing.Point(391, 7);
			this._flowLayoutPanelButtons.Name = "_flowLayoutPanelButtons";
			this._flowLayoutPanelButtons.Size = new System.Drawing.Size(313, 31);
			this._flowLayoutPanelButtons.TabIndex = 0;
			// 
			// _buttonSave
			// 
			this._buttonSave.Anchor = (AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this._buttonSave.AutoSize = true;
			this._buttonSave.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._buttonSave.Location = new System.Drawing.Point(158, 3);
			this._buttonSave.Margin = new System.Windows.Forms.Padding(10, 3, 5, 3);
			this._buttonSave.Name = "_buttonSave";
			this._buttonSave.Padding = new System.Windows.Forms.Padding(2, 1, 2, 1);
			this._buttonSave.Size = new System.Drawing.Size(69, 25);
			this._buttonSave.TabIndex = 2;
			this._buttonSave.Text = global::Tallatix.WizardFramework.Properties.Resources.wizardSaveText;
			this._buttonSave.UseVisualStyleBackColor = true;
			this._buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// _buttonNext
			// 
			this._buttonNext.Anchor = (AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this._buttonNext.AutoSize = true;
			this._buttonNext.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._buttonNext.Location = new System.Drawing.Point(77, 3);
			this._buttonNext.Margin = new System.Windows.Forms.Padding(5, 3, 10, 3);
			this._buttonNext.Name = "_buttonNext";
			this._buttonNext.Padding = new System.Windows.Forms.Padding(2, 1, 2, 1);
			this._buttonNext.Size = new System.Drawing.Size(61, 25);
			this._buttonNext.TabIndex = 1;
			this._buttonNext.Text = "&Weiter >";
			this._buttonNext.UseVisualStyleBackColor = true;
			this._buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// _buttonBack
			// 
			this._buttonBack.Anchor = (AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this._buttonBack.AutoSize = true;
			this._buttonBack.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._buttonBack.Location = new System.Drawing.Point(3, 3);
			this._buttonBack.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
			this._buttonBack.Name = "_buttonBack";
			this._buttonBack.Padding = new System.Windows.Forms.Padding(2, 1, 2, 1);
			this._buttonBack.Size = new System.Drawing.Size(64, 25);
			this._buttonBack.TabIndex = 0;
			this._buttonBack.Text = "< &Zurück";
			this._buttonBack.UseVisualStyleBackColor = true;
			this._buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
			// 
			// _buttonHelp
			// 
			this._buttonHelp.Anchor = (AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this._buttonHelp.BackColor = System.Drawing.Color.Transparent;
			this._buttonHelp.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this._buttonHelp.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this._buttonHelp.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this._buttonHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._buttonHelp.Image = global::Tallatix.WizardFramework.Properties.Resources.helpNew32;
			this._buttonHelp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._buttonHelp.Location = new System.Drawing.Point(9, 6);
			this._buttonHelp.Margin = new System.Windows.Forms.Padding(0);
			this._buttonHelp.Name = "_buttonHelp";
			this._buttonHelp.Size = new System.Drawing.Size(72, 35);
			this._buttonHelp.TabIndex = 1;
			this._buttonHelp.Text = "Hilfe";
			this._buttonHelp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._buttonHelp.UseVisualStyleBackColor = false;
			this._buttonHelp.Click += new System.EventHandler(this._buttonHelp_Click);
			// 
			// _groupBoxSeperator
			// 
			this._groupBoxSeperator.Anchor = (AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this._groupBoxSeperator.Location = new System.Drawing.Point(0, 2);
			this._groupBoxSeperator.Name = "_groupBoxSeperator";
			this._groupBoxSeperator.Size = new System.Drawing.Size(717, 2);
			this._groupBoxSeperator.TabIndex = 7;
			this._groupBoxSeperator.TabStop = false;
			// 
			// WizardForm
			// 
			this.CancelButton = this._buttonAbort as IButtonControl;
			this.ClientSize = new System.Drawing.Size(716, 497);
			this.Controls.Add(this._splitContainerMain);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WizardForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Wizard";
			this._splitContainerMain.Panel1.ResumeLayout(false);
			this._splitContainerMain.Panel2.ResumeLayout(false);
			this._splitContainerMain.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._splitContainerMain)).EndInit();
			this._splitContainerMain.ResumeLayout(false);
			this._splitContainerNavigationBarAndPage.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._splitContainerNavigationBarAndPage)).EndInit();
			this._splitContainerNavigationBarAndPage.ResumeLayout(false);
			this._flowLayoutPanelButtons.ResumeLayout(false);
			this._flowLayoutPanelButtons.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox _groupBoxSeperator;
		private Tallatix.WizardFramework.SplitContainerDPI _splitContainerMain;
		private System.Windows.Forms.Button _buttonSave;
		private System.Windows.Forms.Button _buttonNext;
		private System.Windows.Forms.Button _buttonAbort;
		private System.Windows.Forms.Button _buttonBack;
		private System.Windows.Forms.Button _buttonHelp;
		private Tallatix.WizardFramework.SplitContainerDPI _splitContainerNavigationBarAndPage;
		private Tallatix.WizardFramework.NavigationBar _navigationBar;
		private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelButtons;
		private System.Windows.Forms.FlowLayoutPanel _flowLayoutPaneButtonslLeft;
	}
}
