/*
 * Shows one message in two halves divided by a draggable splitter. The upper half holds the title,
 * the date and a feed browser with the news item's description. The lower half holds a hosted
 * ActiveX web browser that loads an HTML file. Callers fill the control through setters, and each
 * setter updates its own widget directly. Printing goes through the hosted browser and runs only
 * when the browser reports printing as enabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.Marketing;
using SHDocVw;

namespace Tallatix.InternetUpdate
{
    public class MessageControl : UserControl
    {
        private string _htmlFile;
        private AxSHDocVw.AxWebBrowser axWebBrowser;
        private Container components;
        private Panel _panelExplorer;
        private Label _labelDate;
        private FeedControlSplitter _splitterMessage;
        private Panel _panelSplitUpper;
        private Label _labelTitle;
        private FeedControlWebBrowser _feedControlWebBrowser1;
        private Panel _panelSplitLower;

        public DateTime Date
        {
            set
            {
                // Uses the current culture's short date pattern after a German label.
                _labelDate.Text = "Datum: " + value.ToString("d");
            }
        }

        public String Title
        {
            get
            {
                return _labelTitle.Text;
            }
            set
            {
                _labelTitle.Text = value;
            }
        }

        public INewsItem NewsItem
        {
            set
            {
                INewsItem newsItem = value;
                // A null value throws here, because FeedItem and Description are read without a
                // check.
                _feedControlWebBrowser1.SetContent(newsItem.FeedItem, null, newsItem.Description);
            }
        }


        public String HtmlFile
        {
            set
            {
                _htmlFile = value;
                try
                {
                    // Only the URL is supplied; the optional Navigate arguments are passed as null
                    // refs.
                    object empty = null;
                    object dummy1 = null;
                    object dummy2 = null;
                    object dummy3 = null;
                    axWebBrowser.Navigate(_htmlFile, ref empty, ref dummy1, ref dummy2, ref dummy3);
                }
                catch (System.Runtime.InteropServices.COMException e)
                {
                    Error.DiagnosticsMessage(this.ParentForm, "Die html-Seite \"" + _htmlFile + "\" konnte nicht angezeigt werden." + e.Message);
                }
            }
        }


        #region own

        public MessageControl()
        {
            InitializeComponent();
            // Painting everything in WM_PAINT with double buffering reduces flicker when the
            // control resizes.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }


        private bool IsPrinterEnabled()
        {
            // QueryStatusWB returns an OLECMDF bit set, and printing counts as possible only when
            // the ENABLED bit is set.
            int res = (int)axWebBrowser.QueryStatusWB(SHDocVw.OLECMDID.OLECMDID_PRINT);
            if ((res & (int)SHDocVw.OLECMDF.OLECMDF_ENABLED) == 0)
            {
                return false;
            }
            return true;
        }

        public void PrintPage()
        {
            object dummy = "";
            if (!IsPrinterEnabled())
            {
                return;
            }
            // PROMPTUSER opens the print dialog, so the user can still cancel.
            axWebBrowser.ExecWB(SHDocVw.OLECMDID.OLECMDID_PRINT, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_PROMPTUSER, ref dummy, ref dummy);
        }


        #endregion

        #region Vom Designer erzeugt

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Add order matters for docking: the last-added top panel docks first, the splitter goes
        /// below it, and the fill panel takes the remaining space.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MessageControl));
            this.axWebBrowser = new AxSHDocVw.AxWebBrowser();
            this._panelExplorer = new Panel();
            _labelDate = new Label();
            _splitterMessage = new FeedControlSplitter();
            _panelSplitUpper = new Panel();
            _feedControlWebBrowser1 = new FeedControlWebBrowser();
            _labelTitle = new Label();
            _panelSplitLower = new Panel();
            ((ISupportInitialize)(this.axWebBrowser)).BeginInit();
            _panelExplorer.SuspendLayout();
            _panelSplitUpper.SuspendLayout();
            _panelSplitLower.SuspendLayout();
            this.SuspendLayout();
            // 
            // axWebBrowser
            // 
            this.axWebBrowser.Dock = DockStyle.Fill;
            this.axWebBrowser.Enabled = true;
            this.axWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.axWebBrowser.OcxState = ((AxHost.State)(resources.GetObject("axWebBrowser.OcxState")));
            this.axWebBrowser.Size = new System.Drawing.Size(600, 254);
            this.axWebBrowser.TabIndex = 0;
            // 
            // _panelExplorer
            // 
            _panelExplorer.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            _panelExplorer.Controls.Add(this.axWebBrowser);
            _panelExplorer.Location = new System.Drawing.Point(0, 0);
            _panelExplorer.Name = "_panelExplorer";
            _panelExplorer.Size = new System.Drawing.Size(600, 254);
            _panelExplorer.TabIndex = 4;
            // 
            // _labelDate
            // 
            _labelDate.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            _labelDate.Location = new System.Drawing.Point(480, 8);
            _labelDate.Name = "_labelDate";
            _labelDate.Size = new System.Drawing.Size(112, 16);
            _labelDate.TabIndex = 5;
            // 
            // _splitterMessage
            // 
            _splitterMessage.BorderStyle = BorderStyle.FixedSingle;
            _splitterMessage.Dock = DockStyle.Top;
            _splitterMessage.Location = new System.Drawing.Point(0, 144);
            _splitterMessage.Name = "_splitterMessage";
            _splitterMessage.Size = new System.Drawing.Size(600, 8);
            _splitterMessage.TabIndex = 6;
            _splitterMessage.TabStop = false;
            // 
            // _panelSplitUpper
            // 
            _panelSplitUpper.Controls.Add(this._feedControlWebBrowser1);
            _panelSplitUpper.Controls.Add(_labelTitle);
            _panelSplitUpper.Controls.Add(_labelDate);
            _panelSplitUpper.Dock = DockStyle.Top;
            _panelSplitUpper.Location = new System.Drawing.Point(0, 0);
            _panelSplitUpper.Name = "_panelSplitUpper";
            _panelSplitUpper.Size = new System.Drawing.Size(600, 144);
            _panelSplitUpper.TabIndex = 7;
            // 
            // _feedControlWebBrowser1
            // 
            _feedControlWebBrowser1.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            _feedControlWebBrowser1.Location = new System.Drawing.Point(0, 24);
            _feedControlWebBrowser1.Name = "_feedControlWebBrowser1";
            _feedControlWebBrowser1.Size = new System.Drawing.Size(600, 120);
            _feedControlWebBrowser1.TabIndex = 7;
            // 			
            // _labelTitle
            // 
            _labelTitle.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            _labelTitle.Location = new System.Drawing.Point(8, 8);
            _labelTitle.Name = "_labelTitle";
            _labelTitle.Size = new System.Drawing.Size(456, 16);
            _labelTitle.TabIndex = 6;
            // 
            // _panelSplitLower
            // 
            _panelSplitLower.Controls.Add(_panelExplorer);
            _panelSplitLower.Dock = DockStyle.Fill;
            _panelSplitLower.Location = new System.Drawing.Point(0, 152);
            _panelSplitLower.Name = "_panelSplitLower";
            _panelSplitLower.Size = new System.Drawing.Size(600, 264);
            _panelSplitLower.TabIndex = 8;
            // 
            // MessageControl
            // 
            this.Controls.Add(_panelSplitLower);
            this.Controls.Add(_splitterMessage);
            this.Controls.Add(_panelSplitUpper);
            this.Name = "MessageControl";
            this.Size = new System.Drawing.Size(600, 416);
            ((ISupportInitialize)(this.axWebBrowser)).EndInit();
            _panelExplorer.ResumeLayout(false);
            _panelSplitUpper.ResumeLayout(false);
            _panelSplitLower.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        #endregion
    }
}
