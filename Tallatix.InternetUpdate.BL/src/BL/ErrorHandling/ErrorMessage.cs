/*
 * Shows a German-language error dialog with a user message above a collapsible details box, sizes
 * both to fit the screen, and can mail a report. Callers set UserError and call SetErrorInfo
 * before ShowError, because ShowError measures both stored texts to resize the text boxes and the
 * form. ShowError leaves the details visible and OnLoad, run when the dialog opens, toggles them,
 * so the dialog first appears collapsed. The send-report button mails the message, the details and
 * the tail of a local log file through a COM mail component, then closes the dialog.
 */
#region

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.General;
using Tallatix.InternetUpdate.BL.Properties;

#endregion

namespace Tallatix.InternetUpdate.BL.ErrorHandling
{
    public class ErrorMessage : Form
    {
        private Button buttonClose;
        private Button buttonDetails;
        private TextBox labelDetails;
        private TextBox labelUserError;
        private string _UserError;
        private string _FullDetails;
        private GroupBox groupBox1;
        // Hõhe der User error Darstellung.
        private Size _SizeInitialUserError;
        // Hõhe der Details der User error Darstellung.
        private Size _SizeInitialDetails;
        private Button buttonSendReport;
        private ToolTip toolTip;
        private IContainer components;


        /// <summary>
        /// Stored for callers only; SetErrorInfo takes its own code argument and neither reads nor
        /// sets this field.
        /// </summary>
        private ErrorCode _ErrorCode;

        public ErrorMessage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hook zum Änderung des Titels
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = AppConfigValues.InfoServiceName + " - Fehlermeldung";
            // ShowError has just made the details visible, so this flip opens the dialog
            // collapsed, with the form shrunk by the details height.
            ToggleDetails();
            FormUtil.DefaultOnLoad(this);
        }

        public string UserError
        {
            get { return _UserError; }
            set
            {
                string work = value;
                // Turning CRLF into LF first and then every LF into CRLF makes mixed line endings
                // uniform, e.g. "a\nb\r\nc" becomes "a\r\nb\r\nc"; a null value throws here before
                // anything is stored.
                work = Regex.Replace(work, "\r\n", "\n");
                work = Regex.Replace(work, "\n", "\r\n");
                labelUserError.Text = work;
                _UserError = work;
            }
        }

        public ErrorCode ErrorCode
        {
            get
            {
                return _ErrorCode;
            }
            set
            {
                _ErrorCode = value;
            }
        }

        public void SetErrorInfo(ErrorCode errorCode, string details)
        {
            string os = "";
            string clr = "unknown";
            try
            {
                OperatingSystem osv = Environment.OSVersion;
                os = osv.ToString();
            }
            catch (Exception)
            {
                os = "Unknown operating system";
            }
            try
            {
                clr = Environment.Version.ToString();
            }
            catch (Exception)
            {
            }
            string work = details;
            // Same line-ending normalization as UserError, applied to the details text.
            work = Regex.Replace(work, "\r\n", "\n");
            work = Regex.Replace(work, "\n", "\r\n");

            // The version shown is the product version of the file holding this form's assembly,
            // not of the calling program.
            Assembly loadAssembly = GetType().Assembly;
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(loadAssembly.Location);
            string appVersionString = fvi.ProductVersion;

            // An error code whose integer value is 42 yields the number #00E00042, because D5 pads
            // to five digits.
            string errorAndNumberFormat = "Fehler: {0}\r\nFehlernummer: #00E{1:D5}";
            string errorstringAndNumber = string.Format(errorAndNumberFormat,
                errorCode.ToString(), (int)errorCode);
            // Details block: service name, error name and number, version, OS string, runtime
            // version, then the normalized details; SendError mails this same text.
            _FullDetails = AppConfigValues.InfoServiceName + "\r\n" + errorstringAndNumber + "\r\n Version: " +
                           appVersionString + "\r\n" +
                          os + "\r\n" +
                          "Common Language Runtime:" + clr + "\r\n" +
                          work;
            labelDetails.Text = _FullDetails;
        }

        public DialogResult ShowError(IWin32Window parent)
        {
            // Set visible so the toggle in OnLoad collapses it once the dialog opens.
            labelDetails.Visible = true;
            // Initiale Located von UserError und Details ermitteln.
            _SizeInitialUserError = labelUserError.Size;
            _SizeInitialDetails = labelDetails.Size;

            // 2012-01-23 Änderung wegen Fehlermeldungen
            // Die Fehlermeldung muss auf den
            // verf. Platz angepasst werden.
            // Also suchen wir die möglichen Bereiche.
            Rectangle workArea = Screen.GetWorkingArea(this);
            // Für den Text (Fehlermeldung) sind
            // 4/5 des Bereichs vorgesehen.
            // Der Rest für die Details.
            // Ggf. müssen die Details scrollbar werden.
            float maxHeight = workArea.Height * 4 / 5;
            // The cap above is computed in integer arithmetic before becoming float, e.g. a
            // 1000-pixel work area gives 800. Both texts are measured wrapped at their box widths.
            Size sizeUserError = MeasureString(_UserError, labelUserError.Width, labelUserError.Font);
            Size sizeDetails = MeasureString(_FullDetails, labelDetails.Width, labelDetails.Font);
            int sizeSum = sizeUserError.Height + sizeDetails.Height;
            // When both heights together exceed the cap, they are scaled by the same factor, e.g.
            // 600 and 400 under a cap of 800 become 480 and 320; text beyond the new height stays
            // reachable through the vertical scroll bars.
            if (sizeSum > maxHeight && sizeSum != 0)
            {
                sizeUserError.Height = ((int) (sizeUserError.Height*maxHeight/sizeSum));
                sizeDetails.Height = ((int) (sizeDetails.Height*maxHeight/sizeSum));
            }
            labelUserError.Size = new Size(labelUserError.Width, sizeUserError.Height);
            labelDetails.Size = new Size(labelDetails.Width, sizeDetails.Height);
            // The form grows by the total change of both boxes from their initial heights; with
            // the numbers above and initial heights of 88 that is 392 + 232 = 624 pixels.
            int formHeight = labelUserError.Height - _SizeInitialUserError.Height;
            formHeight += labelDetails.Height - _SizeInitialDetails.Height;
            // Details move down by the growth of the user error box so they stay below it, e.g.
            // 104 + 392 = 496 for a top of 104.
            int top = labelDetails.Location.Y - (_SizeInitialUserError.Height - labelUserError.Height);
            Size = new Size(Width, Height + formHeight);
            labelDetails.Location = new Point(labelDetails.Location.X, top);
            if (parent != null)
            {
                return ShowDialog(parent);
            }
            return ShowDialog();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        private void InitializeComponent()
        {
            //
            // Initialize the form
            //
            components = new Container();
            labelUserError = new System.Windows.Forms.TextBox();
            buttonDetails = new System.Windows.Forms.Button();
            buttonClose = new System.Windows.Forms.Button();
            labelDetails = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonSendReport = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            SuspendLayout();
            //
            // labelUserError
            //
            labelUserError.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left)
                                                      | AnchorStyles.Right)));
            labelUserError.BorderStyle = System.Windows.Forms.BorderStyle.None;
            labelUserError.Location = new System.Drawing.Point(8, 8);
            labelUserError.Multiline = true;
            labelUserError.Name = "labelUserError";
            labelUserError.ReadOnly = true;
            labelUserError.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            labelUserError.Size = new System.Drawing.Size(392, 88);
            labelUserError.TabIndex = 0;
            labelUserError.Text = "labelUserError";
            //
            // buttonDetails
            //
            buttonDetails.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Left)));
            buttonDetails.Location = new System.Drawing.Point(8, 208);
            buttonDetails.Name = "buttonDetails";
            buttonDetails.Size = new System.Drawing.Size(75, 23);
            buttonDetails.TabIndex = 1;
            buttonDetails.Text = "Details <<";
            buttonDetails.Click += new System.EventHandler(buttonDetails_Click);
            //
            // buttonClose
            //
            buttonClose.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            buttonClose.Location = new System.Drawing.Point(160, 208);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new System.Drawing.Size(96, 23);
            buttonClose.TabIndex = 2;
            buttonClose.Text = "S&chließen";
            buttonClose.Click += new System.EventHandler(buttonClose_Click);
            //
            // labelDetails
            //
            labelDetails.Anchor = ((AnchorStyles) (((AnchorStyles.Bottom | AnchorStyles.Left)
                                                    | AnchorStyles.Right)));
            labelDetails.BorderStyle = System.Windows.Forms.BorderStyle.None;
            labelDetails.Location = new System.Drawing.Point(8, 104);
            labelDetails.Multiline = true;
            labelDetails.Name = "labelDetails";
            labelDetails.ReadOnly = true;
            labelDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            labelDetails.Size = new System.Drawing.Size(392, 88);
            labelDetails.TabIndex = 3;
            labelDetails.Text = "labelDetails";
            //
            // groupBox1
            //
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Location = new System.Drawing.Point(0, 192);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(408, 8);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            //
            // buttonSendReport
            //
            this.buttonSendReport.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSendReport.Location = new System.Drawing.Point(272, 208);
            this.buttonSendReport.Name = "buttonSendReport";
            this.buttonSendReport.Size = new System.Drawing.Size(128, 23);
            this.buttonSendReport.TabIndex = 5;
            this.buttonSendReport.Text = "Fehlerreport senden";
            this.toolTip.SetToolTip(this.buttonSendReport, "Mit dem Versenden dieses Fehlerberichts als Mail helfen Sie uns, die Qualität unse" +
                    "rer Programme zu verbessern.");
            this.buttonSendReport.Click += new System.EventHandler(this.buttonSendReport_Click);
            //
            // toolTip
            //
            this.toolTip.AutoPopDelay = 30000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;
            this.toolTip.ShowAlways = true;
            //
            // ErrorMessage
            //
            AcceptButton = buttonClose;
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            ClientSize = new System.Drawing.Size(408, 238);
            this.Controls.Add(this.buttonSendReport);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(labelDetails);
            this.Controls.Add(labelUserError);
            this.Controls.Add(buttonClose);
            this.Controls.Add(buttonDetails);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ErrorMessage";
            ShowInTaskbar = false;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

            //
            // Let the form define itself
            //
            ResumeLayout(false);
            PerformLayout();
        }


        private Size MeasureString(string str, int maxWidth, Font font)
        {
            // A temporary Graphics of this form measures the text wrapped at maxWidth, and
            // rounding up keeps the box from being shorter than the measured text.
            Graphics g = CreateGraphics();
            SizeF size = g.MeasureString(str, font, maxWidth);
            g.Dispose();
            return new Size((int) Math.Ceiling(size.Width), (int) Math.Ceiling(size.Height));
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonDetails_Click(object sender, EventArgs e)
        {
            ToggleDetails();
        }

        private void ToggleDetails()
        {
            // Flips visibility and resizes the form by the details height in the matching
            // direction, so calls alternate between collapsing and expanding; the button text
            // shows the state.
            labelDetails.Visible = !labelDetails.Visible;
            int offset;
            if (labelDetails.Visible)
            {
                offset = labelDetails.Height;
                buttonDetails.Text = "Details <<";
            }
            else
            {
                offset = -labelDetails.Height;
                buttonDetails.Text = "Details >>";
            }

            Size = new Size(Width,
                            Height + offset);
        }

        private void SendError()
        {
            LXMAILCOMLib.LxMailCom10Class mailControl = null;
            try
            {
                // If the COM mail component cannot be created, the user is told and the method
                // returns without sending, which the click handler treats as success and closes
                // the dialog.
                mailControl = new LXMAILCOMLib.LxMailCom10Class();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                    "Die COM-Komponente 'LxMailCom.dll' konnte nicht geladen werden. Bitte Stellen Sie sicher, dass Sie korrekt registriert ist: \r\n'" +
                    ex.Message + "'", ConfigManager.Instance.LISA, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }


            if (mailControl == null)
            {
                return;
            }
            // Logoff in the finally below runs after a successful Logon, even when reading the log
            // or sending throws.
            mailControl.Logon(0, "", "", 0, new object());
            try
            {
                string logText = "";
                // Any failure while finding or reading this log leaves logText empty, and the
                // report is still sent.
                try
                {
                    string app = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    string logFilespec = Path.Combine(app, "Tallatix\\LxWebAccess\\Konfiguration\\LxWebAccess.log");
                    if (File.Exists(logFilespec))
                    {
                        using (FileStream fstream = File.Open(logFilespec, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // At most the last 5000 bytes are read: a 12000-byte file is read from
                            // offset 7000, a 3000-byte file from offset 0.
                            long length = fstream.Length;
                            long readLength = Math.Min(length, 5000);
                            try
                            {
                                fstream.Seek(-readLength, SeekOrigin.End);
                            }
                            catch (Exception)
                            {
                                // das geht auch wenn man nciht so weit hintern seek kann.
                                // dann muessen wir von vorne anfangen
                            }
                            using (StreamReader reader = new StreamReader(fstream))
                            {
                                logText = reader.ReadToEnd();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // naja, dann eben nicht ...
                }
                // The mailed text joins the user error, the full details from SetErrorInfo and the
                // log tail; the first placeholder gets an empty string.
                string msgText = string.Format("{0} Fehler: {1}, Details {2} " + "LxWebAccessLog\r\n" + " {3}", "", _UserError, _FullDetails, logText);
                {
                    // The application log is attached only if the file exists; otherwise an empty
                    // attachment name is passed.
                    string LogFileName = PathProvider.GetLogFileName();
                    if (!File.Exists(LogFileName))
                    {
                        LogFileName = "";
                    }

                    mailControl.SendMsg(ResourcesEx.SystemReport, ResourcesEx.SystemReportSubject, msgText, LogFileName, 0,
                                        new object(), "");
                }
            }
            finally
            {
                mailControl.Logoff();
            }
            //Die mailControl freigeben
            try
            {
                // A failure to release the COM object is ignored.
                Marshal.ReleaseComObject(mailControl);
            }
            catch (Exception)
            {
            }
        }

        private void buttonSendReport_Click(object sender, EventArgs e)
        {
            // An exception from sending is swallowed and skips Close, so the dialog stays open; a
            // normal return, including the COM-creation failure path, closes it.
            try
            {
                SendError();
                Close();
            }
            catch (Exception)
            {
            }
        }

    }
}
