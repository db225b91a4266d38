/*
 * Runs a nine-page wizard that loads a company's bank data, generates IBAN and BIC values and
 * saves the results. Pages are shown or hidden according to the result counts held by the shared
 * SepaBankDataManager. Navigation is limited to the neighbouring visible page. Selecting the
 * generate page runs loading and generation and then advances by itself, and selecting the
 * transfer page saves any marked items. Company info, the data manager, the company-info provider
 * and the browser are each created on first access and cached. Printing turns the owner lists into
 * XML, transforms it to HTML with an XSL sheet and shows a print preview.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;

using Microsoft.Win32;

using Lannetra.Common.Sepa.CompanyInfo.DataProvider;
using Lannetra.Common.Sepa.CompanyInfo.Interfaces;
using Lannetra.Common.Sepa.DataExchangeContainer;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.GenerationWizard.Properties;
using Lannetra.Common.Tools;

using Tallatix.BusinessComponents.Administration.Objects;
using Tallatix.BusinessComponents.Core.Objects;
using Tallatix.Common.Exceptions.Presentation;
using Tallatix.WizardFramework;
using LxHhlp10;

namespace Lannetra.Common.Sepa.GenerationWizard {
  public class SepaGenerationWizardForm : WizardFormDPI, IDisposable {
    private const string _xmlTagRoot = "root";
    private const string _xmlTagDate = "Date";
    private const string _xmlTagCompany = "Company";
    private const string _xmlTagOwnerLists = "OwnerLists";
    private const string _printStyleSheetFileName = "SepaGenerationWizardPrint.xsl";
    private const string _noDetailsPrintStyleSheetFileName = "SepaGenerationWizardPrintNoDetails.xsl";
    private const string _htmlSubDirName = "Sepa";
    /// <summary>
    /// Registry key holding the per-user flag that ConditionsRead reads and writes.
    /// </summary>
    private const string _registrySubPath = @"HKEY_CURRENT_USER\Software\Tallatix\Gemeinsame Dateien\Optionen";
    private const string _registryValueName = "SepaConditionsRead";
    private const string _helpFileName = "SEPAASSI.chm";

    private string _applicationShortName;
    private string _context;
    private ISepaCompanyInfoDataProvider _sepaCompanyInfoProvider;
    private ReadOnlyCollection<ISepaCompanyInfo> _sepaCompanyInfoList;
    /// <summary>
    /// Cached result of SepaCurrentCompanyInfo; OnWizardSave reads this field directly, so that
    /// getter must have run first, as it does through CurrentCompanyName when data is loaded.
    /// </summary>
    private ISepaCompanyInfo _sepaCurrentCompanyInfo;
    /// <summary>
    /// True until OnWizardSave, so closing the wizard after saving skips the confirmation prompt.
    /// </summary>
    private bool _showQueryCancel;
    private SepaBankDataManager _sepaBankDataManager;
    private WebBrowser _webBrowser;
    private bool _disposed;
    /// <summary>
    /// Layout is suspended so that size, mode and panel width are applied in one pass; QueryCancel
    /// and Shown are wired here once.
    /// </summary>
    private void InitializeComponent() {
      this.SuspendLayout();

      ((Form) this).ClientSize = new Size(1002, 703);
      base.Mode = Mode.Small;
      this.Name = "SepaGenerationWizardForm";
      base.NavigationPanelWidth = 230;
      this.Text = "IBAN + BIC generieren";

      base.QueryCancel += new CancelEventHandler(this.SepaGenerationWizardForm_QueryCancel);
      this.Shown += new EventHandler(this.SepaGenerationWizardForm_Shown);

      this.ResumeLayout(false);
    }

    public static bool ConditionsRead {
      get {
        // A missing key makes GetValue return null and a missing value returns the default 0;
        // both, and any non-integer value, read as false.
        object val = Registry.GetValue(_registrySubPath, _registryValueName, 0);
        return val is int && (int) val == 1;
      }
      set {
        // Stores 1 or 0, so a later read of this flag matches the bool that was set.
        Registry.SetValue(_registrySubPath, _registryValueName, value ? 1 : 0);
      }
    }

    public SepaGenerationWizardForm(string context, string applicationShortName) {
      // The context is kept and later passed to InitContext when the session is started in InitBC.
      if (context != "Standard" && context != "StandardSQLite" && context != "Professional") {
        throw new ArgumentOutOfRangeException("context", "Only the values 'Standard', 'StandardSQLite' and 'Professional' are allowed!");
      }

      // Initialize sets button text and visibility, so it runs before InitializeComponent and
      // InitializePages.
      // Under Mono a window handle made this early leaves the pages added later outside the
      // form's window, so there the form registers once it is shown.
      if (Type.GetType("Mono.Runtime") == null) {
        WizardForm.RegisterControl((IWin32Window)this, GetType().ToString());
      }
      // Must be assigned before InitializePages, whose UpdatePageVisibility creates the
      // SepaBankDataManager from this name.
      _applicationShortName = applicationShortName;
      _context = context;
      _disposed = false;
      _showQueryCancel = true;
      Initialize();
      InitializeComponent();
      InitializePages();
    }

    public string CurrentCompanyName {
      get {
        // If no listed company is flagged current, SepaCurrentCompanyInfo is null and this getter
        // throws a NullReferenceException.
        return SepaCurrentCompanyInfo.Name;
      }
    }

    public ReadOnlyCollection<ISepaCompanyInfo> SepaCompanyInfoList {
      get {
        // Loaded once; later changes to the company list are not picked up by this form.
        if (_sepaCompanyInfoList == null) {
          _sepaCompanyInfoList = LoadSepaCompanyInfoList();
        }

        return _sepaCompanyInfoList;
      }
    }

    public SepaBankDataManager SepaBankDataManager {
      get {
        if (_sepaBankDataManager == null) {
          _sepaBankDataManager = new SepaBankDataManager(_applicationShortName);
          // Subscribed only when the manager is created, so the handler is attached exactly once
          // per manager instance.
          _sepaBankDataManager.SavingDataProviderChanged += this.OnSavingDataProviderChanged;
        }

        return _sepaBankDataManager;
      }
    }

    /// <summary>
    /// Set from outside this class; OnSelected saves on the transfer page only when it is above
    /// zero.
    /// </summary>
    public int MarkedForSavingCount {
      get; set;
    }

    private ISepaCompanyInfoDataProvider SepaCompanyInfoProvider {
      get {
        if (_sepaCompanyInfoProvider == null) {
          // Depends on the session's path table, which InitBC prepares when the form is shown.
          string companyRoot = SessionInstance.Instance.Information.Paths[PathParameter.COMPANYROOT];
          _sepaCompanyInfoProvider = new SepaCompanyInfoDataProvider(companyRoot);
        }

        return _sepaCompanyInfoProvider;
      }
    }

    private ISepaCompanyInfo SepaCurrentCompanyInfo {
      get {
        if (_sepaCurrentCompanyInfo == null) {
          // The list is sorted with the current company first, so a match is normally the first
          // entry; with no match the field stays null and the search repeats on each access.
          foreach (ISepaCompanyInfo sepaCompanyInfo in SepaCompanyInfoList) {
            if (sepaCompanyInfo.CurrentCompany) {
              _sepaCurrentCompanyInfo = sepaCompanyInfo;
              break;
            }
          }
        }

        return _sepaCurrentCompanyInfo;
      }
    }

    private WebBrowser Browser {
      get {
        if (_webBrowser == null) {
          _webBrowser = new WebBrowser();
          // Parenting adds the browser to this form's controls, and DocumentCompleted is hooked
          // once, at creation.
          _webBrowser.Parent = this;
          _webBrowser.DocumentCompleted += this.OnWebBrowserDocumentCompleted;
        }

        return _webBrowser;
      }
    }

    private static string SepaHtmlDir {
      get {
        // Stylesheets, images and linked files for printing are all resolved relative to this
        // directory.
        string helpFile = SessionInstance.Instance.Information.Paths[PathParameter.APPLICATIONROOT];
        return Path.Combine(helpFile, _htmlSubDirName);
      }
    }

    private void SepaGenerationWizardForm_Shown(object sender, EventArgs e) {
      if (Type.GetType("Mono.Runtime") != null) {
        WizardForm.RegisterControl((IWin32Window)this, GetType().ToString());
      }

      // Session setup runs here rather than in the constructor, before the button states are first
      // computed.
      InitBC();
      UpdateWizardButtons(false);
    }

    /// <summary>
    /// Backward clicks are allowed only to the nearest visible earlier page and forward clicks only
    /// to the nearest visible later page; for example, on index 4 with index 3 hidden, going back
    /// accepts only index 2.
    /// </summary>
    protected override void OnSelecting(WizardCancelEventArgs args) {
      if (args == null) {
        return;
      }

      int clickedPageId = base.GetIndexByKey(args.Page.GetType().Name);
      if (clickedPageId < base.SelectedItemIndex) {
        if (GetPreviousVisiblePageId(base.SelectedItemIndex) != clickedPageId) {
          args.Cancel = true;
        }
      }
      else {

        // Leaving the overview forward needs the conditions flag; the warning appears for any
        // forward click from that page, even one that the next check also cancels.
        if (!ConditionsRead && base.SelectedPage is SepaGenerationWizardPageOverview) {
          MessageBox.Show(this, Resources.InformationReadConfirmationText,
            Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
          args.Cancel = true;
        }

        // GetNextVisiblePageId returns -1 when no later page is visible, which never equals a real
        // index, so the click is cancelled.
        if (GetNextVisiblePageId(base.SelectedItemIndex) != clickedPageId) {
          args.Cancel = true;
        }
      }

      base.OnSelecting(args);
    }

    protected override void OnSelected(WizardEventArgs args) {
      if (args == null) {
        return;
      }

      SepaGenerationWizardPageBase sepaWizardPageBase = args.Page as SepaGenerationWizardPageBase;
      if (sepaWizardPageBase != null) {
        // The page is initialized before base.OnSelected so that it holds current data when it is
        // displayed.
        sepaWizardPageBase.InitializePage();
      }

      base.OnSelected(args);
      UpdateWizardButtons(false);

      SepaGenerationWizardPageGenerateData sepaGenerationWizardPageGenerateData = sepaWizardPageBase as SepaGenerationWizardPageGenerateData;
      if (sepaGenerationWizardPageGenerateData != null) {
        using (new WaitCursor()) {
          // Load and generation run on the UI thread, which is blocked for these four seconds of
          // sleep plus the loading time.
          Thread.Sleep(1000);
          this.SepaBankDataManager.LoadAllData(CurrentCompanyName);
          this.SepaBankDataManager.GenerateIbanBicForAllBankItems();
          Thread.Sleep(3000);
          // Visibility must be updated before OnButtonNext so that the advance lands on the first
          // page that now has results.
          this.UpdatePageVisibility();
          // Lets pending paint messages run before the automatic advance.
          Application.DoEvents();
          base.OnButtonNext();
        }
      }

      SepaGenerationWizardPageDataTransfer sepaGenerationWizardPageDataTransfer = sepaWizardPageBase as SepaGenerationWizardPageDataTransfer;
      if (sepaGenerationWizardPageDataTransfer != null && MarkedForSavingCount > 0) {
        using (new WaitCursor()) {
          // Skipped when nothing is marked, so entering the transfer page with zero marked items
          // saves nothing.
          SaveAllData();
        }
      }
    }

    protected override void OnWizardSave() {
      _sepaCurrentCompanyInfo.LastChecked = DateTime.Now;
      // For example, 5 existing entries plus 3 of 4 clear results marked for saving gives 8;
      // corrected results are not part of this sum.
      _sepaCurrentCompanyInfo.SepaRecords = this.SepaBankDataManager.BankListIbanBicExistingData.Count +
          this.SepaBankDataManager.BankListIbanBicClearResults.Count(item => (item.MarkedForSaving));
      _sepaCurrentCompanyInfo.TotalRecords = this.SepaBankDataManager.BankItemTotalCount;
      this.SepaCompanyInfoProvider.Save(_sepaCurrentCompanyInfo);

      // Cleared before base.OnWizardSave so that closing after the save raises no prompt.
      _showQueryCancel = false;
      base.OnWizardSave();
    }

    private void SepaGenerationWizardForm_QueryCancel(object sender, CancelEventArgs e) {
      if (_showQueryCancel) {
        string text = Resources.QueryCancelText;
        if (this.SepaBankDataManager.WereDataTransferred) {
          // The second sentence is appended only when the manager reports that data was already
          // transferred.
          text = string.Format(CultureInfo.CurrentCulture, "{0}\n{1}", Resources.QueryCancelText, Resources.QueryCancelText2);
        }

        // Answering No cancels the close; Yes lets the wizard close.
        if (MessageBox.Show(this, text, Text, MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.No) {
          e.Cancel = true;
        }
      }
    }

    private void OnSavingDataProviderChanged(object sender, DataProviderChangedEventArgs args) {
      if (args == null) {
        return;
      }

      // Only the finished notification recomputes the buttons, which re-enables those that
      // SaveAllData disabled.
      if (args.Finished) {
        UpdateWizardButtons(false);
      }
    }

    private void OnWebBrowserDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
      WebBrowser wb = (WebBrowser) sender;
      // Paths can be rewritten only after the document has been parsed, which is why this runs in
      // DocumentCompleted before the preview opens.
      InjectPathsInHtml(wb.Document);
      wb.ShowPrintPreviewDialog();
    }

    protected override void OnHelpRequested(HelpEventArgs hevent) {
      if (hevent == null) {
        throw new ArgumentNullException("hevent");
      }

      base.OnHelpRequested(hevent);
      hevent.Handled = true;

      // Each page type maps to a fixed topic id in the help file; a page not listed passes 0.
      int topic = 0;
      if (base.SelectedPage is SepaGenerationWizardPageWelcome) {
        topic = 131073;
      }
      else if (base.SelectedPage is SepaGenerationWizardPageOverview) {
        topic = 131074;
      }
      else if (base.SelectedPage is SepaGenerationWizardPageGenerateData) {
        topic = 131075;
      }
      else if (base.SelectedPage is SepaGenerationWizardPageExistingData) {
        topic = 131076;
      }
      else if (base.SelectedPage is SepaGenerationWizardPageClearResults) {
        topic = 131077;
      }
      else if (base.SelectedPage is SepaGenerationWizardPageDataTransfer) {
        topic = 131078;
      }
      else if (base.SelectedPage is SepaGenerationWizardPageUnclearResults) {
        topic = 131079;
      }
      else if (base.SelectedPage is SepaGenerationWizardPageSummary) {
        topic = 131080;
      }
      else if (base.SelectedPage is SepaGenerationWizardPageCorrectedResults) {
        topic = 131081;
      }

      string helpFolder = SessionInstance.Instance.Information.Paths[PathParameter.HELPROOT];
      ILXHelp2 helpSystem = new LXHelpClass();
      helpSystem.CallHelp(0, Path.Combine(helpFolder, _helpFileName), 0xf, topic);
    }

    private void HandleThreadException(object sender, ThreadExceptionEventArgs e) {
      ExceptionDialogs.ShowExceptionToCustomer(e.Exception);
      MessageBox.Show(this, Resources.ErrorOccured,
        Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
      // Rethrows after informing the user, so the exception still propagates out of the handler.
      throw e.Exception;
    }

    public void Show(IWin32Window owner) {
      // The handler is attached only for the duration of the call; base.Show returns once the form
      // is displayed, whereas the ShowDialog overloads keep it attached until the dialog closes.
      Application.ThreadException += this.HandleThreadException;

      try {
        base.Show(owner);
      }
      finally {
        Application.ThreadException -= this.HandleThreadException;
      }
    }

    public DialogResult ShowDialog() {
      Application.ThreadException += this.HandleThreadException;

      try {
        return base.ShowDialog();
      }
      finally {
        Application.ThreadException -= this.HandleThreadException;
      }
    }

    public DialogResult ShowDialog(IWin32Window owner) {
      Application.ThreadException += this.HandleThreadException;

      try {
        return base.ShowDialog(owner);
      }
      finally {
        Application.ThreadException -= this.HandleThreadException;
      }
    }

    public void PrintLists(IList<GridViewOwnerCollection> ownerListCollection, bool includeDetails) {
      if (ownerListCollection == null) {
        throw new ArgumentNullException("ownerListCollection");
      }

      string htmlData;
      string xmlData;
      // Both the XML build and the transform run under the wait cursor; the display step below
      // does not.
      using (WaitCursor cursor = new WaitCursor()) {
        xmlData = GetXmlPrintData(ownerListCollection);
        htmlData = TransformXmlPrintData(xmlData, includeDetails);
      }

      // Mono has no WebBrowser: the page is written to the temp folder and opened with the
      // desktop's opener.
      if (Type.GetType("Mono.Runtime") != null) {
        // The file is always SepaGenerationWizardPrint.html in the temp folder, so each print
        // overwrites the previous one.
        string htmlFile = Path.Combine(Path.GetTempPath(), Path.ChangeExtension(_printStyleSheetFileName, "html"));
        File.WriteAllText(htmlFile, htmlData, Encoding.UTF8);
        System.Diagnostics.Process.Start("xdg-open", "\"" + htmlFile + "\"");
        return;
      }

      // Assigning the text starts loading; OnWebBrowserDocumentCompleted then rewrites paths and
      // opens the print preview.
      Browser.DocumentText = htmlData;
    }

    public void ExportLists(IList<GridViewOwnerCollection> ownerListCollection, bool includeDetails) {
      if (ownerListCollection == null) {
        throw new ArgumentNullException("ownerListCollection");
      }

      using (SaveFileDialog saveFileDialog = new SaveFileDialog()) {
        try {
          saveFileDialog.DefaultExt = "xlsx";
          saveFileDialog.Filter = "MS Excel-Arbeitsblatt (*.xlsx)|*.xlsx|Alle Dateien (*.*)|*.*";
          saveFileDialog.FilterIndex = 1;

          DialogResult dialogResult = saveFileDialog.ShowDialog(this);
          // Cancelling the dialog returns without any message.
          if (dialogResult != DialogResult.OK) {
            return;
          }

          using (WaitCursor cursor = new WaitCursor()) {
            SepaExcelExport exporter = new SepaExcelExport(includeDetails);
            exporter.ExportToFile(saveFileDialog.FileName, CurrentCompanyName, ownerListCollection);
          }

          MessageBox.Show(this, Resources.ExportedSuccesfull, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (IOException) {
          string errorText = string.Format(CultureInfo.CurrentCulture, Properties.Resources.ExportedFailed, saveFileDialog.FileName);
          MessageBox.Show(this, errorText, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

          // Reopens the dialog recursively so another file can be chosen; this repeats until an
          // export succeeds, the user cancels, or a different exception is thrown.
          ExportLists(ownerListCollection, includeDetails);
        }
      }
    }

    private void Initialize() {
      SetButtonText(Buttons.Finish, Resources.SaveButtonText);
      SetButtonVisibility(Buttons.Help, true);
    }

    /// <summary>
    /// The order of the calls fixes the page indexes used by the navigation checks and the
    /// back-button rules.
    /// </summary>
    private void InitializePages() {
      AddWizardPage(typeof(SepaGenerationWizardPageWelcome));
      AddWizardPage(typeof(SepaGenerationWizardPageOverview));
      AddWizardPage(typeof(SepaGenerationWizardPageGenerateData));
      AddWizardPage(typeof(SepaGenerationWizardPageExistingData));
      AddWizardPage(typeof(SepaGenerationWizardPageClearResults));
      AddWizardPage(typeof(SepaGenerationWizardPageCorrectedResults));
      AddWizardPage(typeof(SepaGenerationWizardPageDataTransfer));
      AddWizardPage(typeof(SepaGenerationWizardPageUnclearResults));
      AddWizardPage(typeof(SepaGenerationWizardPageSummary));

      // Runs before any data is loaded, so each result page is visible only if the manager's list
      // for it already holds items.
      UpdatePageVisibility();
      base.SelectedItemIndex = 0;
    }

    private void AddWizardPage(Type pageType) {
      // Pages are created through their parameterless constructor by type name.
      HeaderWizardPage hwp = (HeaderWizardPage) pageType.Assembly.CreateInstance(pageType.FullName);

      try {
        Add(hwp.Title, hwp);
      }
      catch {
        // The page is disposed if Add throws and the exception is rethrown; a null instance also
        // lands here, because reading its Title fails.
        if (hwp != null) {
          hwp.Dispose();
          hwp = null;
        }

        throw;
      }
    }

    private void UpdatePageVisibility() {
      SetVisible(typeof(SepaGenerationWizardPageExistingData).Name, this.SepaBankDataManager.BankListIbanBicExistingData.Count > 0);
      SetVisible(typeof(SepaGenerationWizardPageClearResults).Name, this.SepaBankDataManager.BankListIbanBicClearResults.Count > 0);
      SetVisible(typeof(SepaGenerationWizardPageCorrectedResults).Name, this.SepaBankDataManager.BankListIbanBicCorrectedResult.Count > 0);
      // For example, 0 clear results and 2 corrected results hide ClearResults but show
      // CorrectedResults and DataTransfer.
      SetVisible(typeof(SepaGenerationWizardPageDataTransfer).Name, this.SepaBankDataManager.BankListIbanBicClearResults.Count > 0 || this.SepaBankDataManager.BankListIbanBicCorrectedResult.Count > 0);
      SetVisible(typeof(SepaGenerationWizardPageUnclearResults).Name, this.SepaBankDataManager.BankListIbanBicUnclearResults.Count > 0);

      UpdateWizardButtons(false);
    }

    private void UpdateWizardButtons(bool dataTransferIsInProgress) {
      // Next button text.
      SetButtonText(Buttons.Next, Resources.NextButtonTextDefault);
      // The accept text goes on ClearResults only when no corrected results exist; otherwise
      // CorrectedResults, which follows it, carries that text.
      if (base.SelectedPage is SepaGenerationWizardPageClearResults && this.SepaBankDataManager.BankListIbanBicCorrectedResult.Count == 0) {
        SetButtonText(Buttons.Next, Resources.NextButtonTextAcceptValues);
      }

      if (base.SelectedPage is SepaGenerationWizardPageCorrectedResults) {
        SetButtonText(Buttons.Next, Resources.NextButtonTextAcceptValues);
      }

      // Help is disabled during a transfer and on the generate and summary pages.
      bool enabled = !dataTransferIsInProgress && !(base.SelectedPage is SepaGenerationWizardPageGenerateData) && !(base.SelectedPage is SepaGenerationWizardPageSummary);
      SetButtonState(Buttons.Help, enabled);

      // Next button.
      enabled = !dataTransferIsInProgress && !(base.SelectedPage is SepaGenerationWizardPageGenerateData);
      SetButtonState(Buttons.Next, enabled);

      // Previous button.
      SetButtonState(Buttons.Back, GetBackButtonEnabledState(dataTransferIsInProgress));

      // Focus goes to Next if it is visible and otherwise to Finish.
      Button button = base.GetButton(Buttons.Next);
      if (button != null && button.Visible) {
        button.Select();
      }
      else {
        button = base.GetButton(Buttons.Finish);
        if (button != null && button.Visible) {
          button.Select();
        }
      }

      Refresh();
    }

    private bool GetBackButtonEnabledState(bool dataTransferIsInProgress) {
      if (dataTransferIsInProgress) {
        return false;
      }

      if (SelectedItemIndex == 0) {
        return false;
      }

      // Back is blocked on the generate page and on the page after it, because selecting that page
      // again would repeat loading and generation in OnSelected.
      if (base.SelectedPage is SepaGenerationWizardPageGenerateData) {
        return false;
      }

      int prevVisibleItem = GetPreviousVisiblePageId(SelectedItemIndex);
      if (prevVisibleItem >= 0) {
        if (base[prevVisibleItem].Page is SepaGenerationWizardPageGenerateData) {
          return false;
        }
      }

      // After a transfer, neither the transfer page nor the page after it can go back, so the
      // transfer page is not entered a second time.
      if (SepaBankDataManager.WereDataTransferred) {
        if (base.SelectedPage is SepaGenerationWizardPageDataTransfer) {
          return false;
        }

        if (prevVisibleItem >= 0) {
          if (base[prevVisibleItem].Page is SepaGenerationWizardPageDataTransfer) {
            return false;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Returns -1 when no visible page follows; callers compare the result with a real index.
    /// </summary>
    private int GetNextVisiblePageId(int pageId) {
      for (int i = pageId + 1; i < Items.Count; i++) {
        if (base.IsVisible(i)) {
          return i;
        }
      }

      return -1;
    }

    /// <summary>
    /// Returns -1 when no visible page precedes the given one, for example from index 0.
    /// </summary>
    private int GetPreviousVisiblePageId(int pageId) {
      for (int i = pageId - 1; i >= 0; i--) {
        if (base.IsVisible(i)) {
          return i;
        }
      }

      return -1;
    }

    private void SaveAllData() {
      // Buttons stay disabled until the manager raises SavingDataProviderChanged with Finished
      // set.
      UpdateWizardButtons(true);
      this.SepaBankDataManager.SaveAllData();
    }

    /// <summary>
    /// Sorts the current company first and the rest by name in the current culture; for example B,
    /// A (current), C becomes A, B, C.
    /// </summary>
    private static int SepaCompanyInfoComparison(ISepaCompanyInfo info1, ISepaCompanyInfo info2) {
      if (info1.CurrentCompany && info2.CurrentCompany) {
        return 0;
      }

      if (info1.CurrentCompany) {
        return -1;
      }

      if (info2.CurrentCompany) {
        return 1;
      }

      return string.Compare(info1.Name, info2.Name, StringComparison.CurrentCulture);
    }

    private ReadOnlyCollection<ISepaCompanyInfo> LoadSepaCompanyInfoList() {
      ICompanyManager companyManager = SessionInstance.Instance.GetManager<ICompanyManager>();
      ICompanyInfo activeCompanyInfo = companyManager.GetActiveCompanyInfo();
      ReadOnlyCollection<ICompanyInfo> bcCompanyInfoList = companyManager.LoadCompanyInfoList(CompanyInfoFilter.None);

      List<ISepaCompanyInfo> unsortedSepaCompanyInfolist = new List<ISepaCompanyInfo>();
      foreach (ICompanyInfo bcCompanyInfo in bcCompanyInfoList) {
        SepaCompanyInfo sepaCompanyInfo = new SepaCompanyInfo();
        sepaCompanyInfo.Id = bcCompanyInfo.Guid;
        sepaCompanyInfo.Name = bcCompanyInfo.Name;
        // Companies are matched by Guid, so the active company is flagged however its name is
        // written.
        if (bcCompanyInfo.Guid == activeCompanyInfo.Guid) {
          sepaCompanyInfo.CurrentCompany = true;
        }

        unsortedSepaCompanyInfolist.Add(sepaCompanyInfo);
      }

      unsortedSepaCompanyInfolist.Sort(SepaCompanyInfoComparison);
      ReadOnlyCollection<ISepaCompanyInfo> sepaCompanyInfoList = new ReadOnlyCollection<ISepaCompanyInfo>(unsortedSepaCompanyInfolist);
      // The sorted, read-only list is passed to the provider's FillList before being cached.
      SepaCompanyInfoProvider.FillList(sepaCompanyInfoList);

      return sepaCompanyInfoList;
    }

    private void InitBC() {
      // The kernel is started from a Fragments folder next to this assembly, together with the
      // constructor's context, only if no session exists yet.
      if (!SessionInstance.Instance.Initialized) {
        string applicationRoot = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        string fragmentsDir = Path.Combine(applicationRoot, "Fragments");
        SessionInstance.Instance.InitKernel(fragmentsDir);
        SessionInstance.Instance.InitContext(_context);
      }

      // An existing short name on the session is kept; this form's name is used only when the
      // session has none.
      if (string.IsNullOrEmpty(SessionInstance.Instance.StandardApplicationShortName)) {
        SessionInstance.Instance.StandardApplicationShortName = _applicationShortName;
      }
    }

    private string GetXmlPrintData(IList<GridViewOwnerCollection> ownerListCollection) {
      StringBuilder sb = new StringBuilder();

      using (XmlWriter writer = XmlWriter.Create(sb)) {
        writer.WriteStartDocument();
        writer.WriteStartElement(_xmlTagRoot);

        // The date is formatted day.month.year and sits beside the company name under the root
        // element, followed by one block per owner list.
        writer.WriteElementString(_xmlTagDate, DateTime.Now.ToString("dd.MM.yyyy", CultureInfo.CurrentCulture));
        writer.WriteElementString(_xmlTagCompany, CurrentCompanyName);

        writer.WriteStartElement(_xmlTagOwnerLists);
        foreach (GridViewOwnerCollection ownerList in ownerListCollection) {
          ownerList.WriteXml(writer);
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
      }

      return sb.ToString();
    }

    [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
    private static string TransformXmlPrintData(string xmlData, bool includeDetails = true) {
      StringBuilder sb = new StringBuilder();

      XslCompiledTransform transform = new XslCompiledTransform();
      transform.Load(includeDetails ? Path.Combine(SepaHtmlDir, _printStyleSheetFileName) : Path.Combine(SepaHtmlDir, _noDetailsPrintStyleSheetFileName));

      using (StringReader stringReader = new StringReader(xmlData)) {
        using (XmlReader reader = XmlReader.Create(stringReader)) {
          using (XmlWriter writer = XmlWriter.Create(sb)) {
            transform.Transform(reader, writer);
          }
        }
      }

      return sb.ToString();
    }

    private static void InjectPathsInHtml(HtmlDocument htmlDocument) {
      // Only the file name of each image source is kept and placed under SepaHtmlDir; for example
      // img/logo.png becomes SepaHtmlDir/logo.png.
      foreach (HtmlElement htmlElement in htmlDocument.Images) {
        string fileName = Path.GetFileName(htmlElement.GetAttribute("src"));
        htmlElement.SetAttribute("src", Path.Combine(SepaHtmlDir, fileName));
      }

      foreach (HtmlElement htmlElement in htmlDocument.GetElementsByTagName("link")) {
        string fileName = htmlElement.GetAttribute("href");
        // Link hrefs are combined whole, so subfolders are kept, and an absolute href stays
        // unchanged under Path.Combine.
        htmlElement.SetAttribute("href", Path.Combine(SepaHtmlDir, fileName));
      }
    }

    protected override void Dispose(bool disposing) {
      // The flag makes repeated calls harmless; the manager and browser are released only when
      // disposing, and base.Dispose runs once.
      if (!_disposed) {
        if (disposing) {
          if (_sepaBankDataManager != null) {
            _sepaBankDataManager.Dispose();
            _sepaBankDataManager = null;
          }

          if (_webBrowser != null) {
            _webBrowser.Dispose();
            _webBrowser = null;
          }
        }

        _disposed = true;
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// Throws ObjectDisposedException once Dispose has run.
    /// </summary>
    protected void CheckIfObjectIsDisposed() {
      if (_disposed) {
        throw new ObjectDisposedException(this.GetType().ToString());
      }
    }
  }
}
