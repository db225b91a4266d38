/*
 * Shows a modal dialog over rows read from an XML data set: the user filters them by account,
 * category and year and ticks rows, and the kept rows and chosen settings are written back as XML.
 * SelectionForm_Load parses Xml into _ds and fills the controls while _Initialize is set. It then
 * calls HandleFilter, which rebuilds the grid's row filter and clears every tick. Ticks live only
 * in _Selections as row IDs, and LoadingRow redraws the checkboxes from that list. On OK,
 * StoreSelectedData deletes unticked rows and other accounts, StoreSettings updates SETTINGS and
 * INFO and serializes _ds back into Xml, and Status tells the caller which way the dialog ended.
 */
namespace Tallatix.Garmevo.Qw2TaxmanUI
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using Janus.Windows.GridEX;
	using System.Security.Permissions;
	using System.Runtime.InteropServices;
	using System.IO;
	using System.Globalization;
	using System.Threading;
	using System.Timers;
	using System.Resources;
	using Tallatix.Garmevo.Qw2TaxmanUI.Properties;

	/// <summary>
	/// Xml must be assigned before the form is shown, because Load reads it; Xml, NewFilename and
	/// Status carry the result after the form closes.
	/// </summary>
	[ComVisible(false)]
	public class SelectionForm : System.Windows.Forms.Form
	{
		#region Controls
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ComboBox cmbAccounts;
		private System.Windows.Forms.Label lblAccounts;
		private System.Windows.Forms.Label lblCategory;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label lblResult;
		private System.Windows.Forms.Label lblSum;
		private Janus.Windows.GridEX.GridEX gridEX1;
		private System.Windows.Forms.Button btnSelectFile;
		private System.Windows.Forms.RadioButton radImporttypSum;
		private System.Windows.Forms.Button btnSelectAll;
		private System.Windows.Forms.Button btnSelectNone;
		private System.Windows.Forms.Button btnSelectInverse;
		private System.Windows.Forms.CheckBox chkYearSelection;
		private System.Windows.Forms.RadioButton radImporttypList;
		private System.Windows.Forms.CheckedListBox cmbCategories;
		private System.Windows.Forms.CheckBox chkSelectCategories;
		private System.Windows.Forms.RadioButton radShowMemo;
		private System.Windows.Forms.RadioButton radShowReceiver;
		private System.Windows.Forms.GroupBox grpReceiverMemo;
		private System.Windows.Forms.ListBox lstSelectedCategories;
		private System.Windows.Forms.GroupBox grpSumOrList;
		private System.Windows.Forms.Label lblSelection;
		#endregion

		#region Private Fields
		/// <summary>
		/// Parsed from Xml in Load. The tables BUCHUNG, KONTO, SETTINGS and INFO are read by name,
		/// and the whole set is written back by StoreSettings.
		/// </summary>
		private DataSet _ds;
		/// <summary>
		/// Category names checked in cmbCategories. When the list is empty, HandleFilter adds no
		/// category term.
		/// </summary>
		private ArrayList _SelectedCategories = new ArrayList();
		/// <summary>
		/// IDs of ticked rows, boxed as Int64. ToggleSelection adds an ID only when it is absent,
		/// so no ID appears twice.
		/// </summary>
		private ArrayList _Selections = new ArrayList();
		private bool _Initialize;
		/// <summary>
		/// Counted in characters, not pixels; HandleSelectCategories turns it into a width.
		/// </summary>
		private int _CategoryListWidth;
		/// <summary>
		/// Holds the filtered sum after HandleFilter and the ticked sum after StoreSelectedData;
		/// StoreSettings writes whichever was computed last into INFO.
		/// </summary>
		private decimal _Total = 0.0m;
		/// <summary>
		/// These values serve both as the dialog's Status and as the open/closed state of the
		/// category list.
		/// </summary>
		private const int STATE_CLOSED = 0;
		private const int STATE_OPENED = 1;
		/// <summary>
		/// Stays STATE_CLOSED (0) unless OK succeeds (1) or SelectFile(true) picks a file (2).
		/// </summary>
		private int _Status;
		/// <summary>
		/// Name of the chosen account as shown in cmbAccounts; empty until the user changes the
		/// account box.
		/// </summary>
		private string _SelectedAccount;
		/// <summary>
		/// KONTO_Id of the chosen account, as text. When empty, HandleFilter adds no account term.
		/// </summary>
		private string _SelectedAccountID;
		private string _Xml;
		/// <summary>
		/// Empty unless SelectFile picked a file; StoreSettings writes it to DATEI only when it is
		/// not empty.
		/// </summary>
		private string _NewFilename;
		/// <summary>
		/// Taken from SETTINGS.VVZTR in Load and used both in the year check box text and in the
		/// year filter.
		/// </summary>
		private string _Year;
		private string _Title;
		/// <summary>
		/// Open or closed state of the category list, using the STATE_ constants; it starts at 0,
		/// which is closed.
		/// </summary>
		private int _SelectCategoriesState;
		/// <summary>
		/// Applied by SetupDialog, which runs only during Load, so ForeColorControls must be set
		/// before the form is shown.
		/// </summary>
		private Color _ForeColor = new Color();
		private System.Timers.Timer _timer = new System.Timers.Timer();
		#endregion

		#region Public Properties
		/// <summary>
		/// Input before the form is shown; after OK or SelectFile(true) it is replaced by the
		/// updated data set with its schema.
		/// </summary>
		public string Xml
		{
			get { return _Xml; }
			set { _Xml = value; }
		}

		/// <summary>
		/// Used only as the caption of the message that refuses OK.
		/// </summary>
		public string Title
		{
			get { return _Title; }
			set { _Title = value; }
		}

		public string NewFilename
		{
			get { return _NewFilename; }
		}

		/// <summary>
		/// 0 when cancelled or closed, 1 after OK, 2 after another file was chosen.
		/// </summary>
		public int Status
		{
			get { return _Status; }
		}

		public Color ForeColorControls
		{
			get { return _ForeColor; }
			set { _ForeColor = value; }
		}

		#endregion  Public Properties

		#region Constructor
		/// <summary>
		/// _NewFilename starts empty so that StoreSettings leaves DATEI alone unless a file is
		/// chosen.
		/// </summary>
		public SelectionForm()
		{
			_NewFilename = "";
			_timer.Interval = 300; // milliseconds
			_timer.Enabled = false;
			_timer.AutoReset = false;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectionForm));
			System.Resources.ResourceManager myRes = new System.Resources.ResourceManager("Tallatix.Garmevo.Qw2TaxmanUI.Properties.Resources", typeof(Tallatix.Garmevo.Qw2TaxmanUI.Properties.Resources).Assembly);

			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.cmbAccounts = new System.Windows.Forms.ComboBox();
			this.lblAccounts = new System.Windows.Forms.Label();
			this.lblCategory = new System.Windows.Forms.Label();
			this.lblResult = new System.Windows.Forms.Label();
			this.lblSum = new System.Windows.Forms.Label();
			this.gridEX1 = new Janus.Windows.GridEX.GridEX();
			this.btnSelectFile = new System.Windows.Forms.Button();
			this.grpSumOrList = new System.Windows.Forms.GroupBox();
			this.radImporttypList = new System.Windows.Forms.RadioButton();
			this.radImporttypSum = new System.Windows.Forms.RadioButton();
			this.grpReceiverMemo = new System.Windows.Forms.GroupBox();
			this.radShowMemo = new System.Windows.Forms.RadioButton();
			this.radShowReceiver = new System.Windows.Forms.RadioButton();
			this.btnSelectAll = new System.Windows.Forms.Button();
			this.btnSelectNone = new System.Windows.Forms.Button();
			this.btnSelectInverse = new System.Windows.Forms.Button();
			this.chkYearSelection = new System.Windows.Forms.CheckBox();
			this.cmbCategories = new System.Windows.Forms.CheckedListBox();
			this.chkSelectCategories = new System.Windows.Forms.CheckBox();
			this.lblSelection = new System.Windows.Forms.Label();
			this.lstSelectedCategories = new System.Windows.Forms.ListBox();
			((System.ComponentModel.ISupportInitialize)(this.gridEX1)).BeginInit();
			this.grpSumOrList.SuspendLayout();
			this.grpReceiverMemo.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.BackColor = System.Drawing.SystemColors.Control;
			// No DialogResult on the button: Mono closes a modal form as soon as a button's DialogResult
			// is set, before Click can refuse; btnOK_Click sets the form's result itself.
			this.btnOK.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnOK.Location = new System.Drawing.Point(504, 396);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(104, 24);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = myRes.GetString("OK");
			this.btnOK.UseVisualStyleBackColor = false;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnCancel.Location = new System.Drawing.Point(616, 396);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 24);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = myRes.GetString("Cancel");
			this.btnCancel.UseVisualStyleBackColor = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// cmbAccounts
			// 
			this.cmbAccounts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAccounts.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.cmbAccounts.ItemHeight = 13;
			this.cmbAccounts.Location = new System.Drawing.Point(16, 24);
			this.cmbAccounts.Name = "cmbAccounts";
			this.cmbAccounts.Size = new System.Drawing.Size(200, 21);
			this.cmbAccounts.TabIndex = 6;
			this.cmbAccounts.SelectedValueChanged += new System.EventHandler(this.cmbAccounts_SelectedValueChanged);
			// 
			// lblAccounts
			// 
			this.lblAccounts.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.lblAccounts.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblAccounts.Location = new System.Drawing.Point(16, 8);
			this.lblAccounts.Name = "lblAccounts";
			this.lblAccounts.Size = new System.Drawing.Size(88, 16);
			this.lblAccounts.TabIndex = 7;
			this.lblAccounts.Text = myRes.GetString("Account");
			// 
			// lblCategory
			// 
			this.lblCategory.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.lblCategory.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblCategory.Location = new System.Drawing.Point(232, 8);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(128, 14);
			this.lblCategory.TabIndex = 8;
			this.lblCategory.Text = myRes.GetString("Category");
			// 
			// lblResult
			// 
			this.lblResult.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lblResult.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.lblResult.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblResult.Location = new System.Drawing.Point(544, 334);
			this.lblResult.Name = "lblResult";
			this.lblResult.Size = new System.Drawing.Size(168, 16);
			this.lblResult.TabIndex = 10;
			this.lblResult.Text = myRes.GetString("Result");
			this.lblResult.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblSum
			// 
			this.lblSum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lblSum.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.lblSum.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.lblSum.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSum.Location = new System.Drawing.Point(368, 334);
			this.lblSum.Name = "lblSum";
			this.lblSum.Size = new System.Drawing.Size(144, 16);
			this.lblSum.TabIndex = 12;
			this.lblSum.Text = myRes.GetString("Sum");
			// 
			// gridEX1
			// 
			this.gridEX1.AlternatingColors = true;
			this.gridEX1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
			this.gridEX1.BuiltInTextsData = "<LocalizableData ID=\"LocalizableStrings\" Collection=\"true\"><GroupByBoxInfo>Ziehen" +
				" Sie eine Spalte hierher um danach zu gruppieren</GroupByBoxInfo></LocalizableData>";
			this.gridEX1.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
			this.gridEX1.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.gridEX1.Location = new System.Drawing.Point(0, 56);
			this.gridEX1.Name = "gridEX1";
			this.gridEX1.RowHeaders = Janus.Windows.GridEX.InheritableBoolean.Default;
			this.gridEX1.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
			this.gridEX1.Size = new System.Drawing.Size(720, 270);
			this.gridEX1.TabIndex = 13;
			this.gridEX1.LoadingRow += new Janus.Windows.GridEX.RowLoadEventHandler(this.gridEX1_LoadingRow);
			this.gridEX1.CellValueChanged += new Janus.Windows.GridEX.ColumnActionEventHandler(this.gridEX1_CellValueChanged);
			// 
			// btnSelectFile
			// 
			this.btnSelectFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelectFile.BackColor = System.Drawing.SystemColors.Control;
			this.btnSelectFile.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.btnSelectFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnSelectFile.Location = new System.Drawing.Point(560, 360);
			this.btnSelectFile.Name = "btnSelectFile";
			this.btnSelectFile.Size = new System.Drawing.Size(152, 24);
			this.btnSelectFile.TabIndex = 14;
			this.btnSelectFile.Text = myRes.GetString("SelectFile");
			this.btnSelectFile.UseVisualStyleBackColor = false;
			this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
			// 
			// grpSumOrList
			// 
			this.grpSumOrList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.grpSumOrList.Controls.Add(this.radImporttypList);
			this.grpSumOrList.Controls.Add(this.radImporttypSum);
			this.grpSumOrList.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.grpSumOrList.Location = new System.Drawing.Point(8, 363);
			this.grpSumOrList.Name = "grpSumOrList";
			this.grpSumOrList.Size = new System.Drawing.Size(168, 56);
			this.grpSumOrList.TabIndex = 15;
			this.grpSumOrList.TabStop = false;
			this.grpSumOrList.Text = myRes.GetString("GroupTxt");
			// 
			// radImporttypList
			// 
			this.radImporttypList.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.radImporttypList.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radImporttypList.Location = new System.Drawing.Point(16, 35);
			this.radImporttypList.Name = "radImporttypList";
			this.radImporttypList.Size = new System.Drawing.Size(136, 16);
			this.radImporttypList.TabIndex = 18;
			this.radImporttypList.Text = myRes.GetString("ImportByList");
			this.radImporttypList.Click += new System.EventHandler(this.radImporttypList_Click);
			// 
			// radImporttypSum
			// 
			this.radImporttypSum.Checked = true;
			this.radImporttypSum.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.radImporttypSum.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radImporttypSum.Location = new System.Drawing.Point(16, 16);
			this.radImporttypSum.Name = "radImporttypSum";
			this.radImporttypSum.Size = new System.Drawing.Size(136, 16);
			this.radImporttypSum.TabIndex = 0;
			this.radImporttypSum.TabStop = true;
			this.radImporttypSum.Text = myRes.GetString("ImportBySum");
			this.radImporttypSum.Click += new System.EventHandler(this.radImporttypSum_Click);
			// 
			// grpReceiverMemo
			// 
			this.grpReceiverMemo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.grpReceiverMemo.Controls.Add(this.radShowMemo);
			this.grpReceiverMemo.Controls.Add(this.radShowReceiver);
			this.grpReceiverMemo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.grpReceiverMemo.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.grpReceiverMemo.Location = new System.Drawing.Point(184, 363);
			this.grpReceiverMemo.Name = "grpReceiverMemo";
			this.grpReceiverMemo.Size = new System.Drawing.Size(168, 56);
			this.grpReceiverMemo.TabIndex = 17;
			this.grpReceiverMemo.TabStop = false;
			this.grpReceiverMemo.Text = myRes.GetString("RecieverMemo");
			// 
			// radShowMemo
			// 
			this.radShowMemo.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.radShowMemo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radShowMemo.Location = new System.Drawing.Point(21, 36);
			this.radShowMemo.Name = "radShowMemo";
			this.radShowMemo.Size = new System.Drawing.Size(127, 17);
			this.radShowMemo.TabIndex = 21;
			this.radShowMemo.Text = myRes.GetString("Memo");
			// 
			// radShowReceiver
			// 
			this.radShowReceiver.Checked = true;
			this.radShowReceiver.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.radShowReceiver.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radShowReceiver.Location = new System.Drawing.Point(21, 15);
			this.radShowReceiver.Name = "radShowReceiver";
			this.radShowReceiver.Size = new System.Drawing.Size(120, 17);
			this.radShowReceiver.TabIndex = 20;
			this.radShowReceiver.TabStop = true;
			this.radShowReceiver.Text = myRes.GetString("Reciever");
			// 
			// btnSelectAll
			// 
			this.btnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnSelectAll.BackColor = System.Drawing.SystemColors.Control;
			this.btnSelectAll.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.btnSelectAll.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnSelectAll.Location = new System.Drawing.Point(56, 334);
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Size = new System.Drawing.Size(48, 21);
			this.btnSelectAll.TabIndex = 18;
			this.btnSelectAll.Text = myRes.GetString("All");
			this.btnSelectAll.UseVisualStyleBackColor = false;
			this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
			// 
			// btnSelectNone
			// 
			this.btnSelectNone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnSelectNone.BackColor = System.Drawing.SystemColors.Control;
			this.btnSelectNone.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.btnSelectNone.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnSelectNone.Location = new System.Drawing.Point(112, 334);
			this.btnSelectNone.Name = "btnSelectNone";
			this.btnSelectNone.Size = new System.Drawing.Size(48, 21);
			this.btnSelectNone.TabIndex = 19;
			this.btnSelectNone.Text = myRes.GetString("None");
			this.btnSelectNone.UseVisualStyleBackColor = false;
			this.btnSelectNone.Click += new System.EventHandler(this.btnSelectNone_Click);
			// 
			// btnSelectInverse
			// 
			this.btnSelectInverse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnSelectInverse.BackColor = System.Drawing.SystemColors.Control;
			this.btnSelectInverse.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.btnSelectInverse.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnSelectInverse.Location = new System.Drawing.Point(168, 334);
			this.btnSelectInverse.Name = "btnSelectInverse";
			this.btnSelectInverse.Size = new System.Drawing.Size(71, 21);
			this.btnSelectInverse.TabIndex = 20;
			this.btnSelectInverse.Text = myRes.GetString("Inverse");
			this.btnSelectInverse.UseVisualStyleBackColor = false;
			this.btnSelectInverse.Click += new System.EventHandler(this.btnSelectInverse_Click);
			// 
			// chkYearSelection
			// 
			this.chkYearSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.chkYearSelection.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.chkYearSelection.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkYearSelection.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.chkYearSelection.Location = new System.Drawing.Point(520, 24);
			this.chkYearSelection.Name = "chkYearSelection";
			this.chkYearSelection.Size = new System.Drawing.Size(189, 20);
			this.chkYearSelection.TabIndex = 21;
			this.chkYearSelection.Text = myRes.GetString("YearSelectionChk");
			this.chkYearSelection.Click += new System.EventHandler(this.chkYearSelection_Click);
			// 
			// cmbCategories
			// 
			this.cmbCategories.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cmbCategories.CheckOnClick = true;
			this.cmbCategories.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.cmbCategories.Location = new System.Drawing.Point(232, 44);
			this.cmbCategories.Name = "cmbCategories";
			this.cmbCategories.Size = new System.Drawing.Size(208, 62);
			this.cmbCategories.TabIndex = 23;
			this.cmbCategories.Visible = false;
			this.cmbCategories.LostFocus += new System.EventHandler(this.cmbCategories_LostFocus);
			this.cmbCategories.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.cmbCategories_ItemCheck);
			// 
			// chkSelectCategories
			// 
			this.chkSelectCategories.Appearance = System.Windows.Forms.Appearance.Button;
			this.chkSelectCategories.BackColor = System.Drawing.SystemColors.Control;
			this.chkSelectCategories.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.chkSelectCategories.Image = ((System.Drawing.Image)(resources.GetObject("chkSelectCategories.Image")));
			this.chkSelectCategories.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkSelectCategories.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.chkSelectCategories.Location = new System.Drawing.Point(421, 26);
			this.chkSelectCategories.Name = "chkSelectCategories";
			this.chkSelectCategories.Size = new System.Drawing.Size(17, 16);
			this.chkSelectCategories.TabIndex = 24;
			this.chkSelectCategories.UseVisualStyleBackColor = false;
			this.chkSelectCategories.Click += new System.EventHandler(this.chkSelectCategories_Click);
			// 
			// lblSelection
			// 
			this.lblSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblSelection.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.lblSelection.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSelection.Location = new System.Drawing.Point(4, 337);
			this.lblSelection.Name = "lblSelection";
			this.lblSelection.Size = new System.Drawing.Size(51, 13);
			this.lblSelection.TabIndex = 25;
			this.lblSelection.Text = myRes.GetString("Selection");
			// 
			// lstSelectedCategories
			// 
			this.lstSelectedCategories.IntegralHeight = false;
			this.lstSelectedCategories.Location = new System.Drawing.Point(232, 23);
			this.lstSelectedCategories.Name = "lstSelectedCategories";
			this.lstSelectedCategories.Size = new System.Drawing.Size(208, 21);
			this.lstSelectedCategories.TabIndex = 29;
			this.lstSelectedCategories.Click += new System.EventHandler(this.lstSelectedCategories_Click);
			// 
			// SelectionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(720, 428);
			this.Controls.Add(this.cmbCategories);
			this.Controls.Add(this.lblSelection);
			this.Controls.Add(this.chkSelectCategories);
			this.Controls.Add(this.chkYearSelection);
			this.Controls.Add(this.btnSelectInverse);
			this.Controls.Add(this.btnSelectNone);
			this.Controls.Add(this.btnSelectAll);
			this.Controls.Add(this.btnSelectFile);
			this.Controls.Add(this.lblSum);
			this.Controls.Add(this.lblResult);
			this.Controls.Add(this.lblCategory);
			this.Controls.Add(this.lblAccounts);
			this.Controls.Add(this.cmbAccounts);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grpReceiverMemo);
			this.Controls.Add(this.grpSumOrList);
			this.Controls.Add(this.gridEX1);
			this.Controls.Add(this.lstSelectedCategories);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectionForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = myRes.GetString("ImportFromFile");
			this.Load += new System.EventHandler(this.SelectionForm_Load);
			this.Click += new System.EventHandler(this.SelectionForm_Click);
			((System.ComponentModel.ISupportInitialize)(this.gridEX1)).EndInit();
			this.grpSumOrList.ResumeLayout(false);
			this.grpReceiverMemo.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Qw2TaxmanUI input.xml [output.xml]: shows the dialog on the XML the tax program would hand to
		/// SelectionDialog.Show, prints the status and writes the resulting XML (to stdout without output.xml).
		/// </summary>
		[STAThread]
		static int Main(string[] args) 
		{
			// With no arguments, the form runs on its own message loop with no Xml assigned.
			if (args.Length == 0)
			{
				System.Windows.Forms.Application.Run(new SelectionForm());
				return 0;
			}
			SelectionDialog dialog = new SelectionDialog();
			int status;
			try
			{
				// The whole input file is read as text and passed to dialog.Show, whose return
				// value becomes the status.
				status = dialog.Show(File.ReadAllText(args[0]));
			}
			catch (Exception ex)
			{
				// The tax program gets the error from COM; the dialog has written it to Tallatix.log.
				Console.Error.WriteLine(ex.Message);
				// -1 as the exit code marks a failure, apart from the 0, 1 and 2 statuses.
				return -1;
			}
			// The status line is printed first, so it comes before any XML written to stdout.
			Console.WriteLine("Status=" + status);
			// A zero status writes no XML at all; a nonzero status writes to the second argument
			// if one is given, otherwise to stdout.
			if (status != 0 && args.Length > 1)
				File.WriteAllText(args[1], dialog.Xml);
			else if (status != 0)
				Console.WriteLine(dialog.Xml);
			// The dialog status becomes the process exit code.
			return status;
		}

		#region Events
		private void SelectionForm_Load(object sender, System.EventArgs e)
		{
            StringReader stringReader=null;
			try
			{
				_ds = new DataSet();
				// The invariant locale makes the data set's string comparisons, including those in
				// the KATEGORIE row filter, independent of the user's culture.
				_ds.Locale = System.Globalization.CultureInfo.InvariantCulture;
				stringReader = new System.IO.StringReader(Xml);
				// ReadSchema keeps the column types from the XML; later code casts BETRAG to
				// Decimal and ID to Int64.
				_ds.ReadXml(stringReader, XmlReadMode.ReadSchema);
                stringReader.Dispose();stringReader=null;

				ResourceManager myRes = new System.Resources.ResourceManager("Tallatix.Garmevo.Qw2TaxmanUI.Properties.Resources", typeof(Tallatix.Garmevo.Qw2TaxmanUI.Properties.Resources).Assembly);

				// SETTINGS must have at least one row; every settings read here and in
				// StoreSettings uses row 0.
				string strTest = _ds.Tables["SETTINGS"].Rows[0]["DATEI"].ToString();
				// The window title is the resource text followed by the file name stored in DATEI.
				this.Text = myRes.GetString("ImportData") + strTest;

				// _Initialize stops the account, category and grid events from filtering or
				// toggling while the controls are filled. It is cleared before the single
				// HandleFilter at the end.
				_Initialize = true;

				// This first binding only gives the grid its structure; HandleFilter replaces the
				// data source with a filtered view.
				DataViewManager TestView = new DataViewManager(_ds);
				gridEX1.DataSource = TestView;
				gridEX1.DataMember = "BUCHUNG";
				// RetrieveStructure builds grid columns from BUCHUNG's columns, so it must run
				// before SetupGrid looks them up by name.
				gridEX1.RetrieveStructure(false);
				gridEX1.Hierarchical = false;

				SetupGrid();
				// SetupDialog colours the labels from _ForeColor, which must already be set.
				SetupDialog();

				_SelectedAccount = "";
				_SelectedAccountID = "";
				// Index 0 is the no-account entry; cmbAccounts_SelectedValueChanged and
				// StoreSelectedData compare against this same literal.
				cmbAccounts.Items.Add("<Alle Konten>");
				DataTable accounts = _ds.Tables["KONTO"];
				DataColumn NameColumn = accounts.Columns["NAME"];
				foreach(DataRow element in accounts.Rows)
				{
					if (element[NameColumn] != null)
					{
						cmbAccounts.Items.Add(element[NameColumn]);								
					}
				}
				// Setting the index raises SelectedValueChanged, but the handler returns at once
				// while _Initialize is set.
				cmbAccounts.SelectedIndex = 0;
				lstSelectedCategories.Items.Add("<Alle Kategorien>");

				DataRow[] foundRows;
				// Select with no arguments returns every row, so all categories in BUCHUNG are
				// collected.
				foundRows = _ds.Tables["BUCHUNG"].Select();

				foreach(DataRow element in foundRows)
				{
					// Categories are gathered from the transactions themselves, with duplicates
					// skipped, in the order they first appear.
					if (cmbCategories.FindStringExact(element["KATEGORIE"].ToString()) == -1)
					{
						string Kategorie = element["KATEGORIE"].ToString();
						if (_CategoryListWidth < Kategorie.Length)
							_CategoryListWidth = Kategorie.Length;
						cmbCategories.Items.Add(Kategorie);
					}
				}

				// Selecting index 0 only highlights the first category; it does not check it, so
				// no category filter starts out active.
				if (cmbCategories.Items.Count > 0)
					cmbCategories.SelectedIndex = 0;

				string strSelection = _ds.Tables["SETTINGS"].Rows[0]["TYPAUSWAHL"].ToString();

				// When TYPAUSWAHL forces a list import, both import-type buttons are locked.
				if (strSelection.Equals("Buchungsliste"))
				{
					radImporttypList.Checked = true;
					radImporttypList.Enabled = false;
					radImporttypSum.Enabled = false;
				}
				else
				{
					// Without a forced list, TYP decides; any value other than "Buchungsliste",
					// including empty, selects sum import.
					string strTyp = _ds.Tables["SETTINGS"].Rows[0]["TYP"].ToString();
					if (strTyp.Equals("Buchungsliste"))
					{
						radImporttypList.Checked = true;
					}
					else
					{
						radImporttypSum.Checked = true;
					}
				}

				string strReceiverMemo = _ds.Tables["SETTINGS"].Rows[0]["RBBEZEICHNUNG"].ToString();

				// Only the exact text "Vzweck" selects the memo; any other value selects the
				// payee.
				if (strReceiverMemo.Equals("Vzweck"))
				{
					radShowMemo.Checked = true;
				}
				else
				{
					radShowReceiver.Checked = true;
				}

				// Setting Checked in code raises no Click, so the group state is set here after
				// both radio groups are filled.
				ToggleReceiverMemoGroup();

				_Year = _ds.Tables["SETTINGS"].Rows[0]["VVZTR"].ToString();
				chkYearSelection.Text = myRes.GetString("YearSelectionStr1") + _Year + myRes.GetString("YearSelectionStr2");

				string strYearSelection = _ds.Tables["SETTINGS"].Rows[0]["JAHRESBESCHRAENKUNG"].ToString();
				// Only the exact text "True" ticks the box; setting Checked in code raises no
				// Click, so the year filter is applied by the HandleFilter call below.
				chkYearSelection.Checked = strYearSelection.Equals("True");
                _Initialize = false;
				// This one call applies the loaded year setting, clears the ticks and fills the
				// count, category and sum labels.
				HandleFilter();
            }
            catch(Exception ex)
            {
                HandleException(ex);
                // The error is logged and then rethrown to whoever shows the form.
                throw;
            }
            finally
            {
                if (stringReader!=null)
                {
                    stringReader.Dispose();stringReader = null;
                }
            }
		}

        /// <summary>
        /// Writes the message and stack trace to the log only; handlers that also want the user to
        /// see the error call ShowException next.
        /// </summary>
        void HandleException(Exception ex)
        {
            LogFile.WriteLine("Garmevo " + ex.Message + "\n\t" + ex.StackTrace);
        }
        void ShowException(Exception ex){
            ResourceManager myRes = new System.Resources.ResourceManager("Tallatix.Garmevo.Qw2TaxmanUI.Properties.Resources", typeof(Tallatix.Garmevo.Qw2TaxmanUI.Properties.Resources).Assembly);
            MessageBox.Show( ex.Message,myRes.GetString("EmptyString"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
        }
        void ToggleReceiverMemoGroup()
        {
            // Payee or memo choice only applies to list imports, so the group is disabled while
            // sum import is selected.
            grpReceiverMemo.Enabled = !radImporttypSum.Checked;
        }

		/// <summary>
		/// Adds a checkbox column in front of the data columns, then captions, aligns and orders
		/// the data columns by name. BUCHUNG must therefore contain DATUM, EMPFAENGER, KATEGORIE,
		/// BETRAG, VZWECK, BUCHUNGSLISTE_Id and ID.
		/// </summary>
		void SetupGrid()
		{		
			ResourceManager myRes = new System.Resources.ResourceManager("Tallatix.Garmevo.Qw2TaxmanUI.Properties.Resources", typeof(Tallatix.Garmevo.Qw2TaxmanUI.Properties.Resources).Assembly);

			GridEXColumn CheckboxColumn = gridEX1.RootTable.Columns.Add();
			CheckboxColumn.Caption = myRes.GetString("X");
			// The key "Checkbox" is what LoadingRow writes the tick state into.
			CheckboxColumn.Key = "Checkbox";
			CheckboxColumn.TextAlignment = TextAlignment.Center;
			CheckboxColumn.HeaderAlignment = TextAlignment.Center;
			
			CheckboxColumn.ColumnType = ColumnType.CheckBox;
			// This is the only editable column, because every data column is set to NoEdit, so a
			// cell edit in the grid is a checkbox edit.
			CheckboxColumn.EditType = EditType.CheckBox;
			CheckboxColumn.DefaultValue = CheckState.Unchecked;
			CheckboxColumn.CheckBoxFalseValue = false;
			CheckboxColumn.CheckBoxNullValue = false;
			CheckboxColumn.CheckBoxTriState = false;
			CheckboxColumn.CheckBoxTrueValue = true;
			CheckboxColumn.Position = 0;
			CheckboxColumn.BoundMode = ColumnBoundMode.Bound;

			GridEXColumn DatumColumn = gridEX1.RootTable.Columns["DATUM"];
			DatumColumn.Caption = myRes.GetString("TitleDate");
			DatumColumn.HeaderAlignment = TextAlignment.Center;
			DatumColumn.TextAlignment = TextAlignment.Center;
			DatumColumn.EditType = EditType.NoEdit;			
			DatumColumn.Position = 1;

			GridEXColumn EmpfaengerColumn = gridEX1.RootTable.Columns["EMPFAENGER"];
			EmpfaengerColumn.Caption = myRes.GetString("TitlePayee");
			EmpfaengerColumn.HeaderAlignment = TextAlignment.Near;
			EmpfaengerColumn.TextAlignment = TextAlignment.Near;
			EmpfaengerColumn.EditType = EditType.NoEdit;								
			EmpfaengerColumn.Position = 2;

			GridEXColumn KategorieColumn = gridEX1.RootTable.Columns["KATEGORIE"];
			KategorieColumn.Caption = myRes.GetString("TitleCategory");
			KategorieColumn.HeaderAlignment = TextAlignment.Near;
			KategorieColumn.TextAlignment = TextAlignment.Near;
			KategorieColumn.EditType = EditType.NoEdit;
			KategorieColumn.Position = 3;

			GridEXColumn BetragColumn = gridEX1.RootTable.Columns["BETRAG"];
			BetragColumn.Caption = myRes.GetString("TitleAmt");
			BetragColumn.HeaderAlignment = TextAlignment.Far;
			BetragColumn.TextAlignment = TextAlignment.Far;
			BetragColumn.EditType = EditType.NoEdit;
			BetragColumn.Position = 4;
			BetragColumn.FormatMode = FormatMode.UseIfAvailable;
			// "c" formats amounts as currency in the current culture.
			BetragColumn.FormatString = "c";

			GridEXColumn VzweckColumn = gridEX1.RootTable.Columns["VZWECK"];
			VzweckColumn.Caption = myRes.GetString("Purpose");
			VzweckColumn.HeaderAlignment = TextAlignment.Near;
			VzweckColumn.TextAlignment = TextAlignment.Near;
			VzweckColumn.EditType = EditType.NoEdit;
			VzweckColumn.Position = 5;

			GridEXColumn BuchungslisteIDColumn = gridEX1.RootTable.Columns["BUCHUNGSLISTE_Id"];				
			BuchungslisteIDColumn.Position = 6;
			// Hidden, but it is still what the account filter compares against.
			BuchungslisteIDColumn.Visible = false;

			GridEXColumn IDColumn = gridEX1.RootTable.Columns["ID"];
			// Hidden, but LoadingRow, CellValueChanged and the select buttons read it to identify
			// rows.
			IDColumn.Visible = false;
			IDColumn.Position = 7;

			gridEX1.AutoSizeColumns();
			gridEX1.RowHeaders = InheritableBoolean.True;
		}

		/// <summary>
		/// Gives the labels and group boxes the colour from ForeColorControls; the buttons and grid
		/// keep their own colours.
		/// </summary>
		void SetupDialog()
		{
			chkYearSelection.ForeColor = _ForeColor;
			lblCategory.ForeColor = _ForeColor;
			lblAccounts.ForeColor = _ForeColor;
			lblSelection.ForeColor = _ForeColor;
			lblSum.ForeColor = _ForeColor;
			lblResult.ForeColor = _ForeColor;
			grpSumOrList.ForeColor = _ForeColor;
			grpReceiverMemo.ForeColor = _ForeColor;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// OK is refused when nothing is ticked, and DialogResult.None keeps the form open.
				if ((gridEX1.RecordCount == 0) || (_Selections.Count == 0 ))
				{
					ResourceManager myRes = new System.Resources.ResourceManager("Tallatix.Garmevo.Qw2TaxmanUI.Properties.Resources", typeof(Tallatix.Garmevo.Qw2TaxmanUI.Properties.Resources).Assembly);
					MessageBox.Show(myRes.GetString("Message1"), this.Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					this.DialogResult = DialogResult.None;
				} 
				else 
				{
					// StoreSelectedData runs first because it deletes unticked rows and computes
					// _Total, which StoreSettings then writes to INFO and serializes.
					StoreSelectedData();
					StoreSettings();
					_Status = STATE_OPENED;
					this.DialogResult = DialogResult.OK;
				}
			}
			catch (Exception ex) 
			{
				HandleException( ex);
				ShowException(ex);
				this.DialogResult = DialogResult.None;
			}			
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			try 
			{
				_Status = STATE_CLOSED;
			}
			catch (Exception ex) 
			{
				HandleException(ex);				
			}			
		}

		private void cmbAccounts_SelectedValueChanged(object sender, System.EventArgs e)
		{
			try 
			{
				if (_Initialize)
					return;

				// The account is taken from the item text, not from a bound value.
				_SelectedAccount = cmbAccounts.Items[cmbAccounts.SelectedIndex].ToString();
				// The all-accounts entry clears the account ID, so HandleFilter drops the account
				// term.
				if (_SelectedAccount == "<Alle Konten>")
				{
					_SelectedAccountID = "";
					HandleFilter();
                    lblResult.Text = gridEX1.RecordCount + " Datensätze gefunden.";
                    return;
				}
				// KONTO is searched by NAME for the first match, and its KONTO_Id is kept as text.
				// If no name matches, the previous ID stays and no refilter happens.
				DataTable dtAccount = _ds.Tables["KONTO"];
				DataColumn NameColumn = dtAccount.Columns["NAME"];
				foreach(DataRow element in dtAccount.Rows)
				{
					if (element[NameColumn] != null && _SelectedAccount == (string)element[NameColumn])
					{
						DataColumn idColumn = dtAccount.Columns["KONTO_Id"];
						_SelectedAccountID = element[idColumn].ToString();
						HandleFilter();
						break;
					}
				}
			} 
			catch (Exception ex) 
			{
				HandleException(ex);
                ShowException(ex);
			}			
		}

		/// <summary>
		/// Rebuilds the BUCHUNG row filter from the checked categories, the account ID and the year
		/// box, rebinds the grid and recomputes the count and the sum. With categories A and B,
		/// account 3 and year 2023 the filter is "(KATEGORIE = 'A' OR KATEGORIE = 'B') AND
		/// BUCHUNGSLISTE_Id = 3 AND DATUM &gt;= #1.1.2023# AND DATUM &lt; #1.1.2024#". It is called
		/// from Load, from the account, category and year handlers, and not while _Initialize is
		/// set.
		/// </summary>
		private void HandleFilter()
		{
            DataViewManager dvm = null;
			try 
			{
				// Changing any filter drops all ticks, including ticks on rows that stay visible,
				// so OK always sees only ticks made under the current filter.
				_Selections.Clear();
				dvm=new DataViewManager(_ds);
				System.Text.StringBuilder rowFilter = new System.Text.StringBuilder();
				if (_SelectedCategories.Count > 0) 
				{
					rowFilter.Append("(");
					int CaCount = _SelectedCategories.Count;
					for(int i=0; i<CaCount; i++) 
					{
						// Single quotes in a category name are doubled so the name stays one
						// string literal in the row filter; "Bob's" becomes 'Bob''s'.
						rowFilter.Append("KATEGORIE = '" + _SelectedCategories[i].ToString().Replace("'", "''")  + "'");
						// " OR " goes between terms only, so three categories give "(A OR B OR C)"
						// with no trailing operator.
						if (CaCount>1 && i<CaCount-1)
							rowFilter.Append(" OR " );
					}
					rowFilter.Append(")");
					lstSelectedCategories.Items.Clear();
					// The summary list shows one line, for example "1 Kategorie selektiert" or "3
					// Kategorien selektiert".
					lstSelectedCategories.Items.Add(CaCount + " Kategorie" + (CaCount==1 ? "" : "n") + " selektiert");
				}
				else
				{
					lstSelectedCategories.Items.Clear();
					lstSelectedCategories.Items.Add("Alle Kategorien");
				}
				if (_SelectedAccountID.Length > 0)
				{
					// " AND " is added only when an earlier term exists, so the filter never
					// starts with an operator; with no category, account or year it stays empty
					// and shows every row.
					if (rowFilter.Length > 0)
						rowFilter.Append(" AND ");
					// The ID is inserted without quotes, so it is compared as a number with
					// BUCHUNGSLISTE_Id.
					rowFilter.Append("BUCHUNGSLISTE_Id = " + _SelectedAccountID);
				}
				if (chkYearSelection.Checked)
				{
					if (rowFilter.Length > 0)
						rowFilter.Append(" AND ");
					// The year filter spans 1 January of _Year up to, but not including, 1 January
					// of the next year; for _Year "2023" intYear is 2024, giving "DATUM >=
					// #1.1.2023# AND DATUM < #1.1.2024#". _Year must parse as an integer or this
					// throws.
					int intYear = int.Parse(_Year, CultureInfo.InvariantCulture) + 1;
					rowFilter.Append("DATUM >= #1.1." + _Year + "# AND DATUM < #1.1." + intYear + "#" );
				}
				// A new DataViewManager is built and rebound on each call, so the grid reloads its
				// rows and LoadingRow sets every checkbox again from _Selections.
				dvm.DataViewSettings["BUCHUNG"].RowFilter = rowFilter.ToString();
				// The total row is switched on only long enough to read the sum of BETRAG, then
				// switched off again at the end of this method.
				gridEX1.RootTable.TotalRow = InheritableBoolean.True;
				gridEX1.RootTable.Columns["BETRAG"].AggregateFunction = AggregateFunction.Sum;
				gridEX1.RootTable.Columns["BETRAG"].TotalFormatMode = FormatMode.UseIfAvailable;
				gridEX1.RootTable.Columns["BETRAG"].TotalFormatString = "#.##0,00 €;-#.##0,00 €;0,00 €;";
				// Rebinding reloads the rows, and because _Selections was just cleared, LoadingRow
				// shows every box unticked.
				gridEX1.DataSource = dvm;
				gridEX1.DataMember = "BUCHUNG";
				// RecordCount is read after rebinding, so it counts only the rows that pass the
				// new filter.
				lblResult.Text = gridEX1.RecordCount + " Datensätze gefunden.";
				_Total = 0.0m;
				if (gridEX1.RecordCount > 0)
				{
					GridEXCell SummenZelle = gridEX1.GetTotalRow().Cells["BETRAG"];
					if (SummenZelle != null)
					{
						 // The grid's total is read back as text and parsed with the current
						 // culture, so the sum shown depends on how that culture writes decimals.
						 // The result is rounded to two places; with no rows _Total stays 0.
						 Decimal amt = Decimal.Parse( SummenZelle.Value.ToString(), System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.CurrentCulture);
						_Total = Decimal.Round(amt, 2);
					}
				}
				// The label always uses German formatting; a total of 1234.5 shows as "Summe:
				// 1.234,50 €".
				lblSum.Text = string.Format(new System.Globalization.CultureInfo("de-DE"), "Summe: {0:#,##0.00} €", _Total);
				gridEX1.RootTable.TotalRow = InheritableBoolean.False;
			}
			catch (Exception ) 
			{
				throw;
			}
		}

		/// <summary>
		/// Deletes every KONTO row except the chosen account, when one was chosen, and every
		/// BUCHUNG row whose ID is not ticked, then commits both tables. Only ticked rows remain
		/// for StoreSettings to serialize.
		/// </summary>
		private void StoreSelectedData()
		{
			// When the rows collection reports read-only, nothing is deleted and _Total keeps the
			// filtered sum.
			if (!_ds.Tables["BUCHUNG"].Rows.IsReadOnly)
			{
				// _SelectedAccount is empty only if the account box was never changed after
				// loading; in that case, or when "<Alle Konten>" is chosen, KONTO is left as it is.
				if (_SelectedAccount.Length > 0 && _SelectedAccount != "<Alle Konten>")
				{
					int iNumRows = _ds.Tables["KONTO"].Rows.Count;
					for (int i=iNumRows-1; i >= 0; i--)
					{
						// Column 1 of KONTO is compared with the chosen account name, and every
						// other account is deleted.
						if (!_SelectedAccount.Equals( _ds.Tables["KONTO"].Rows[i][1]))
						{
							_ds.Tables["KONTO"].Rows[i].Delete();
						}
					}
					// Committing removes the deleted accounts from the table before the XML is
					// written.
					_ds.Tables["KONTO"].AcceptChanges();
				}

				_Total = 0.0m;
				// Rows are walked from the end because Delete on an added row removes it at once,
				// which would shift the indexes still to come.
				for (int i=_ds.Tables["BUCHUNG"].Rows.Count -1; i >= 0; i--)
				{
					// Column 0 of BUCHUNG is taken as the Int64 row ID, the same value the grid's
					// "ID" column puts into _Selections. If column order changes, this cast fails
					// or compares the wrong value.
					Int64 rowId = (Int64) _ds.Tables["BUCHUNG"].Rows[i][0];
					// For example, with ticks {5, 9} and rows 3, 5, 7 and 9, rows 7 and 3 are
					// deleted in that order.
					if (!IsRowSelected(rowId))
					{
						_ds.Tables["BUCHUNG"].Rows[i].Delete();
					}
					else
					{
						// _Total is computed again here from only the ticked rows, each rounded to
						// two places before adding, and this value replaces the filtered sum shown
						// on screen.
						_Total = _Total + Decimal.Round( (Decimal) _ds.Tables["BUCHUNG"].Rows[i]["BETRAG"], 2);
					}
				}
				_ds.Tables["BUCHUNG"].AcceptChanges();
			}
		}

		/// <summary>
		/// Copies the dialog choices into SETTINGS row 0 and _Total into INFO row 0, commits, and
		/// serializes the whole data set into Xml. When it is reached through SelectFile(true), no
		/// rows have been removed and SUMME gets the filtered sum from the last HandleFilter.
		/// </summary>
		private void StoreSettings()
		{
            StringWriter stringWriter = null;
			try 
			{
				_ds.Tables["SETTINGS"].Rows[0].BeginEdit();
				// When TYPAUSWAHL fixes the type to a list, TYP is left unchanged; otherwise it
				// follows the radio buttons. This matches the locked radio buttons set up in
				// SelectionForm_Load.
				string strSelection = (string) _ds.Tables["SETTINGS"].Rows[0]["TYPAUSWAHL"];
				if (!strSelection.Equals("Buchungsliste"))
				{
					if (radImporttypList.Checked)
					{
						_ds.Tables["SETTINGS"].Rows[0]["TYP"] = "Buchungsliste";
					}
					else
					{
						_ds.Tables["SETTINGS"].Rows[0]["TYP"] = "Einzelwert";
					}
				}

				// The row choice is always recorded as "Markierte", whichever way the dialog ends.
				_ds.Tables["SETTINGS"].Rows[0]["BUCHUNGSAUSWAHL"] = "Markierte";
			
				if (radShowReceiver.Checked)
				{
					_ds.Tables["SETTINGS"].Rows[0]["RBBEZEICHNUNG"] = "Empfaenger";
				}
				else
				{
					_ds.Tables["SETTINGS"].Rows[0]["RBBEZEICHNUNG"] = "Vzweck";
				}
				// Written as "True" or "False", the same text that Load tests for.
				_ds.Tables["SETTINGS"].Rows[0]["JAHRESBESCHRAENKUNG"] = chkYearSelection.Checked ? "True" : "False";
				if (_NewFilename.Length > 0)
				{
					_ds.Tables["SETTINGS"].Rows[0]["DATEI"] = _NewFilename;
				}
				_ds.Tables["SETTINGS"].Rows[0].EndEdit();
				_ds.Tables["INFO"].Rows[0].BeginEdit();
				// INFO must have a row 0, or this line throws.
				_ds.Tables["INFO"].Rows[0]["SUMME"] = _Total;
				_ds.Tables["INFO"].Rows[0].EndEdit();
				// AcceptChanges runs before writing, so the XML holds only the current values with
				// no deleted rows or row states.
				_ds.AcceptChanges();

                Xml = "";
                stringWriter = new StringWriter(new System.Globalization.CultureInfo("de-DE"));
				// Writing the schema lets the next ReadSchema load restore the column types, such
				// as BETRAG as Decimal and ID as Int64.
				_ds.WriteXml(stringWriter, XmlWriteMode.WriteSchema);
                Xml = stringWriter.ToString();                
			}
            finally
            {
                if (stringWriter != null) { stringWriter.Dispose(); stringWriter = null; }
            }
		}

		private void gridEX1_LoadingRow(object sender, Janus.Windows.GridEX.RowLoadEventArgs e)
		{
			try
			{
				if (_Initialize)
					return;

				// Only data rows get a tick; group, total and other row types are skipped.
				if (e.Row.RowType == RowType.Record )
				{
					// The checkbox is not stored in the data. It is rebuilt from _Selections each
					// time a row loads, so a refresh shows the current selection.
					e.Row.Cells["Checkbox"].Value = IsRowSelected((Int64) e.Row.Cells["ID"].Value);
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);				
			}
		}

		private void gridEX1_CellValueChanged(object sender, Janus.Windows.GridEX.ColumnActionEventArgs e)
		{
			try
			{
				if (_Initialize)
					return;

				// The ID of the current row is read, so the edited checkbox has to be in that row.
				ToggleSelection((Int64)gridEX1.GetValue("ID"));
			}
			catch (Exception ex)
			{
				HandleException(ex);
                ShowException(ex);
			}
		}	

		private void btnSelectFile_Click(object sender, System.EventArgs e)
		{
			try 
			{
				if (SelectFile(true))
				{
					// The form closes with Status 2, and Xml already holds the settings with the
					// new DATEI.
					this.Close();
				}
			}
			catch (Exception ex) 
			{
				HandleException(ex);
                ShowException(ex);
			}			
		}

		/// <summary>
		/// When store is false, only _NewFilename is set; settings and status stay as they were.
		/// Returns false if the user cancels the file dialog.
		/// </summary>
		public bool SelectFile(bool store)
		{
			bool bResult = false;
            OpenFileDialog myDailog=null;
            try
            {
                myDailog = new OpenFileDialog();
                // Only files ending in .QDF are offered.
                myDailog.Filter = "Garmevo Dateien (*.QDF)|*.QDF";
                if (myDailog.ShowDialog() == DialogResult.OK)
                {
                    _NewFilename = myDailog.FileName;
                    if (store)
                    {
                        StoreSettings();
                        // This status is one above STATE_OPENED, so the caller can tell "another
                        // file chosen" apart from a normal OK.
                        _Status = STATE_OPENED+1;
                    }
                    bResult = true;
                }
            }
            finally
            {
                if (myDailog!=null)
                {
                    myDailog.Dispose(); myDailog = null;
                }
            }

			return bResult;
		}

		private bool IsRowSelected(Int64 RowID)
		{
			// Contains compares boxed Int64 values with Equals, so an ID matches by value; the
			// search is linear in the number of ticks.
			return _Selections.Contains(RowID);
		}

		private void ToggleSelection(Int64 RowID)
		{
			if (_Selections.Contains(RowID))
			{
				_Selections.Remove(RowID);
			} 
			else 
			{
				_Selections.Add(RowID);
			}
		}

		private void chkYearSelection_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// Click is raised after the check box has already toggled, so HandleFilter sees
				// the new Checked state.
				HandleFilter();
			}
			catch (Exception ex) 
			{
				HandleException(ex);
                ShowException(ex);
			}			
		}

		private void btnSelectAll_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// Select All clears the list first, so each toggle then adds; without the clear,
				// rows already ticked would be unticked.
				_Selections.Clear();
				int iNumRows = gridEX1.RecordCount;
				for (int i=0; i < iNumRows; i++)
				{
					// Only data rows are toggled, and the rows come from the filtered grid, so
					// only visible rows get ticked.
					if (gridEX1.GetRow(i).RowType == RowType.Record )
					{
						ToggleSelection((Int64)gridEX1.GetRow(i).Cells["ID"].Value);
					}
				}
				// The grid is redrawn so the checkboxes show the new _Selections.
				gridEX1.Refresh();
			}
			catch (Exception ex) 
			{
				HandleException(ex);
                ShowException(ex);
			}			
		}

		private void btnSelectNone_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// Clearing the list is enough, because the checkboxes are derived from it when the
				// grid redraws.
				_Selections.Clear();
				gridEX1.Refresh();
			}
			catch (Exception ex) 
			{
				HandleException(ex);
                ShowException(ex);
			}			
		}

		private void btnSelectInverse_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// Inverse toggles only rows that pass the current filter; ticks on hidden rows
				// cannot exist because HandleFilter clears them.
				int iNumRows = gridEX1.RecordCount;
				for (int i=0; i < iNumRows; i++)
				{
					if (gridEX1.GetRow(i).RowType == RowType.Record )
					{
						ToggleSelection((Int64)gridEX1.GetRow(i).Cells["ID"].Value);
					}
				}
				gridEX1.Refresh();
			}
			catch (Exception ex) 
			{
				HandleException(ex);
                ShowException(ex);
			}			
		}

		private void chkSelectCategories_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// The toggle is a check box drawn as a button; unchecking it at once keeps it from
				// looking pressed.
				chkSelectCategories.Checked = false;
				// The timer is one-shot (AutoReset false, 300 ms). It is set running here and
				// never turned off in this file, so after the first toggle, clicking this button,
				// losing focus on the list or clicking the form no longer opens or closes the
				// list.
				if (!_timer.Enabled)
				{
					_timer.Enabled = true;
					HandleSelectCategories();
				}
			}
			catch (Exception ex) 
			{
				HandleException(ex);
                ShowException(ex);
			}			
		}

		/// <summary>
		/// Opens or closes the checked list that drops down under the category box, flipping
		/// _SelectCategoriesState. A longest name of 20 characters gives a list 120 pixels wide and
		/// 148 pixels high.
		/// </summary>
		void HandleSelectCategories()
		{
			if (_SelectCategoriesState == STATE_CLOSED)
			{
				_SelectCategoriesState = STATE_OPENED;
				// The list width is estimated at six pixels per character of the longest category
				// name.
				cmbCategories.Size=new System.Drawing.Size(_CategoryListWidth*6 , 148);
				cmbCategories.Visible = true;
				// Focus goes into the list so that a later LostFocus can close it.
				cmbCategories.Focus();
			}
			else
			{
				_SelectCategoriesState = STATE_CLOSED;
				cmbCategories.Visible = false;
			}
		}

		private void cmbCategories_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			try
			{
				if (_Initialize)
					return;
				// ItemCheck fires before the check state changes, so e.NewValue is the value that
				// is about to be set.
				if (e.NewValue == CheckState.Checked)
				{
					// SelectedItem is used as the checked item. This assumes the click that checks
					// an item also selects it, which CheckOnClick provides.
					_SelectedCategories.Add(cmbCategories.SelectedItem.ToString());				
				}
				else
				{
					// Remove drops the first match, and each name is added only when it becomes
					// checked, so one removal undoes one addition.
					_SelectedCategories.Remove(cmbCategories.SelectedItem.ToString());				
				}
				// Every check or uncheck refilters right away and so clears all ticks.
				HandleFilter();
			}
			catch (Exception ex) 
			{
				HandleException(ex);
                ShowException(ex);
			}			
		}

		/// <summary>
		/// Leaving the list closes it through the same toggle used by the button.
		/// </summary>
		private void cmbCategories_LostFocus(object sender, System.EventArgs e)
		{
			try
			{
				if (!_timer.Enabled)
				{
					_timer.Enabled = true;
					HandleSelectCategories();
				}
			}
			catch (Exception ex) 
			{
				HandleException(ex);				
			}			
		}

		/// <summary>
		/// Both import-type buttons only refresh the payee or memo group; neither one refilters or
		/// changes the ticks.
		/// </summary>
		private void radImporttypSum_Click(object sender, System.EventArgs e)
		{
			try 
			{
                ToggleReceiverMemoGroup();
			}
			catch (Exception ex) 
			{
				HandleException(ex);
                ShowException(ex);
			}			
		}

		private void radImporttypList_Click(object sender, System.EventArgs e)
		{
			try
			{
                ToggleReceiverMemoGroup();
			}
			catch (Exception ex) 
			{
				HandleException(ex);
                ShowException(ex);
			}			
		}

		/// <summary>
		/// A click on the form background closes an open list. Focus moves to the toggle button
		/// first, so the list loses focus while it is still open.
		/// </summary>
		private void SelectionForm_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (_SelectCategoriesState == STATE_OPENED && !_timer.Enabled)
				{
					_timer.Enabled = true;
					chkSelectCategories.Focus();
					HandleSelectCategories();
				}
			}
			catch (Exception ex) 
			{
				HandleException(ex);				
			}			
		}

		private static void OnTimedEvent(Object source, ElapsedEventArgs e)
		{
			
		}

		/// <summary>
		/// The one-line summary under the category label acts as a second opener for the list.
		/// </summary>
		private void lstSelectedCategories_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (!_timer.Enabled)
				{
					_timer.Enabled = true;
					HandleSelectCategories();
				}
			}
			catch (Exception ex) 
			{
				HandleException(ex);
                ShowException(ex);
			}			
		}
		#endregion	
	}
}
