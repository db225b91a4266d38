// Stand-in for the native web access's connection settings dialog: edits the proxy/* values of the configuration.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tallatix.Components.LxWebAccess
{
    /// <summary>
    /// The constructor loads proxy/useSystemProxy, proxy/mode, proxy/address and proxy/port,
    /// checking the first mode when the stored one is unparsable or outside 0 to 3; the
    /// system-proxy box disables every other input. OK writes all four values back, the mode as the
    /// checked button's index, address and port trimmed, while Cancel writes nothing.
    /// </summary>
    internal class ConfigurationDialog : Form
    {
        private readonly ILxWebAccess _webAccess;
        private readonly CheckBox _systemProxy = new CheckBox { Name = "_systemProxy", Text = "Einstellungen des Systems übernehmen", Location = new Point(12, 12), Size = new Size(330, 22) };
        private readonly RadioButton[] _modes =
        {
            new RadioButton { Name = "_mode0", Text = "Kein Proxy", Location = new Point(28, 40), Size = new Size(300, 22) },
            new RadioButton { Name = "_mode1", Text = "Automatische Proxyauswahl", Location = new Point(28, 64), Size = new Size(300, 22) },
            new RadioButton { Name = "_mode2", Text = "Manuelle Proxyeinstellung", Location = new Point(28, 88), Size = new Size(300, 22) },
            new RadioButton { Name = "_mode3", Text = "Proxyermittlung durch Script", Location = new Point(28, 142), Size = new Size(300, 22) }
        };
        private readonly TextBox _address = new TextBox { Name = "_address", Location = new Point(48, 114), Size = new Size(200, 22) };
        private readonly TextBox _port = new TextBox { Name = "_port", Location = new Point(256, 114), Size = new Size(60, 22) };
        private readonly Button _ok = new Button { Name = "_ok", Text = "OK", Location = new Point(156, 176), Size = new Size(90, 26) };
        private readonly Button _cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(252, 176), Size = new Size(90, 26) };

        public ConfigurationDialog(ILxWebAccess webAccess)
        {
            _webAccess = webAccess;
            Text = "Verbindungseinstellungen";
            ClientSize = new Size(354, 214);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(_systemProxy);
            Controls.AddRange(_modes);
            Controls.AddRange(new Control[] { _address, _port, _ok, _cancel });
            AcceptButton = _ok;
            CancelButton = _cancel;
            _systemProxy.Checked = webAccess.GetConfigurationValue("proxy/useSystemProxy") == "true";
            int mode;
            int.TryParse(webAccess.GetConfigurationValue("proxy/mode"), out mode);
            _modes[mode >= 0 && mode < _modes.Length ? mode : 0].Checked = true;
            _address.Text = webAccess.GetConfigurationValue("proxy/address");
            _port.Text = webAccess.GetConfigurationValue("proxy/port");
            _systemProxy.CheckedChanged += (sender, e) => EnableModes();
            EnableModes();
            _ok.Click += _ok_Click;
        }

        private void EnableModes()
        {
            foreach (var mode in _modes)
                mode.Enabled = !_systemProxy.Checked;
            _address.Enabled = _port.Enabled = !_systemProxy.Checked;
        }

        private void _ok_Click(object sender, EventArgs e)
        {
            _webAccess.SetConfigurationValue("proxy/useSystemProxy", _systemProxy.Checked ? "true" : "false");
            _webAccess.SetConfigurationValue("proxy/mode", Array.FindIndex(_modes, m => m.Checked).ToString());
            _webAccess.SetConfigurationValue("proxy/address", _address.Text.Trim());
            _webAccess.SetConfigurationValue("proxy/port", _port.Text.Trim());
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
