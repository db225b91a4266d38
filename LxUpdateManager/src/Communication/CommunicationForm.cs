/*
 * A hidden Windows Forms window that passes command-line arguments between processes over a named
 * CopyData channel. The constructor that takes a manager attaches the form's handle to CopyData,
 * joins the channel and subscribes to incoming data. String arrays received on that channel are
 * logged and handed to the manager's ParseArgs, and Send posts an array on the same channel name.
 * The radio buttons and text box let a shown form send a page argument or a typed line by hand.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate.Communication
{
    public class CommunicationForm : Form
    {
        private static readonly Logger logger = LogManager.GetLogger("CommunicationForm");

        private Container components;
        /// <summary>
        /// Read once when the type initializes; the receive handler compares against it, so sender
        /// and receiver must use the same name.
        /// </summary>
        public static readonly string channelName = ResourcesEx.ChannelName;
        private CopyData copyData = new CopyData();
        private TextBox textBoxCommandLine;
        private Button buttonSend;
        private RadioButton radioButtonPage0;
        private RadioButton radioButtonPage1;
        private RadioButton radioButtonPage2;
        private RadioButton radioButtonUser;
        /// <summary>
        /// Null under the parameterless constructor; only the receive handler reads it.
        /// </summary>
        private IMainFormManager _mainFormManager;

        public CommunicationForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Only this constructor joins the channel. The parameterless one leaves no receiver and a
        /// null manager.
        /// </summary>
        public CommunicationForm(IMainFormManager mainFormManager)
        {
            this.InitializeComponent();
            this._mainFormManager = mainFormManager;
            if (this.copyData != null)
            {
                // Reading Handle creates the window handle, so this hidden form can receive
                // messages without ever being shown.
                this.copyData.AssignHandle(this.Handle);
                this.copyData.Channels.Add(CommunicationForm.channelName);
                this.copyData.DataReceived += new DataReceivedEventHandler(this.copyData_DataReceived);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBoxCommandLine = new System.Windows.Forms.TextBox();
            this.buttonSend = new System.Windows.Forms.Button();
            this.radioButtonPage0 = new System.Windows.Forms.RadioButton();
            this.radioButtonPage1 = new System.Windows.Forms.RadioButton();
            this.radioButtonPage2 = new System.Windows.Forms.RadioButton();
            this.radioButtonUser = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            this.textBoxCommandLine.Location = new System.Drawing.Point(16, 152);
            this.textBoxCommandLine.Name = "textBoxCommandLine";
            this.textBoxCommandLine.Size = new System.Drawing.Size(216, 20);
            this.textBoxCommandLine.TabIndex = 0;
            this.textBoxCommandLine.Text = "/page:News";
            this.buttonSend.Location = new System.Drawing.Point(16, 184);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new System.Drawing.Size(216, 48);
            this.buttonSend.TabIndex = 1;
            this.buttonSend.Text = "Send Now";
            this.buttonSend.Click += new EventHandler(this.buttonSend_Click);
            this.radioButtonPage0.Checked = true;
            this.radioButtonPage0.Location = new System.Drawing.Point(24, 24);
            this.radioButtonPage0.Name = "radioButtonPage0";
            this.radioButtonPage0.Size = new System.Drawing.Size(104, 24);
            this.radioButtonPage0.TabIndex = 2;
            this.radioButtonPage0.TabStop = true;
            this.radioButtonPage0.Text = "/page:Update";
            this.radioButtonPage1.Location = new System.Drawing.Point(24, 48);
            this.radioButtonPage1.Name = "radioButtonPage1";
            this.radioButtonPage1.Size = new System.Drawing.Size(104, 24);
            this.radioButtonPage1.TabIndex = 3;
            this.radioButtonPage1.Text = "/page:News";
            this.radioButtonPage2.Location = new System.Drawing.Point(24, 80);
            this.radioButtonPage2.Name = "radioButtonPage2";
            this.radioButtonPage2.Size = new System.Drawing.Size(104, 24);
            this.radioButtonPage2.TabIndex = 4;
            this.radioButtonPage2.Text = "/page:Config";
            this.radioButtonUser.Location = new System.Drawing.Point(24, 112);
            this.radioButtonUser.Name = "radioButtonUser";
            this.radioButtonUser.Size = new System.Drawing.Size(104, 24);
            this.radioButtonUser.TabIndex = 5;
            this.radioButtonUser.Text = "User defined";
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(257, 248);
            this.Controls.Add((System.Windows.Forms.Control)this.radioButtonUser);
            this.Controls.Add((System.Windows.Forms.Control)this.radioButtonPage2);
            this.Controls.Add((System.Windows.Forms.Control)this.radioButtonPage1);
            this.Controls.Add((System.Windows.Forms.Control)this.radioButtonPage0);
            this.Controls.Add((System.Windows.Forms.Control)this.buttonSend);
            this.Controls.Add((System.Windows.Forms.Control)this.textBoxCommandLine);
            this.Name = "CommunicationForm";
            this.ShowInTaskbar = false;
            this.Text = "CommunicationForm (hidden)";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
        /// <summary>
        /// Returns text such as "(Prozess:1234)" for a process with id 1234.
        /// </summary>
        private string GetProcessDescr()
        {
            var process = System.Diagnostics.Process.GetCurrentProcess();
            // The process id tells sender and receiver apart in a shared log.
            return "(Prozess:" + process.Id + ")";
        }

        private void copyData_DataReceived(object sender, DataReceivedEventArgs e)
        {
            logger.Info("Empfange Kommandozeilenparameter" + GetProcessDescr());
            // Messages on other channels are logged but ignored.
            if (e.ChannelName.Equals(CommunicationForm.channelName))
            {
                // The payload must be a string[]; any other type throws InvalidCastException here.
                string[] args = (string[])e.Data;
                // Elements are joined with spaces, so {"a b"} and {"a", "b"} produce the same log
                // line.
                logger.Info ("Verarbeite Kommandozeilenparameter:"+GetProcessDescr()+ "'"+String.Join(" ",args)+"'");
                this._mainFormManager.ParseArgs(args);
            }
        }

        /// <summary>
        /// The array is sent as a plain object; the receiving handler casts it back to string[].
        /// </summary>
        public void Send(string[] args)
        {
            if (this.copyData != null)
                this.copyData.Channels[CommunicationForm.channelName].Send((object)args);
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            // The buttons share one container, so at most one is checked. Page0 starts checked. If
            // none is checked, str stays null and a one-element array holding null is sent.
            string str = null;
            // The first checked button wins. The user-defined option sends the text box contents
            // rather than its own label.
            if (this.radioButtonPage0.Checked)
                str = this.radioButtonPage0.Text;
            else if (this.radioButtonPage1.Checked)
                str = this.radioButtonPage1.Text;
            else if (this.radioButtonPage2.Checked)
                str = this.radioButtonPage2.Text;
            else if (this.radioButtonUser.Checked)
                str = this.textBoxCommandLine.Text;
            // The whole text goes as one argument, so "/page:News x" arrives as a single element,
            // not two.
            this.Send(new string[1] { str });
        }
    }
}
