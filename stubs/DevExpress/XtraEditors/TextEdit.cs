// Stand-in for DevExpress.XtraEditors.TextEdit with its RepositoryItemTextEdit properties (appearance, regular
// expression mask, maximum length, look and feel): a WinForms TextBox that refuses keys the mask does not allow
// and shows its ToolTip text on hover. Partial: members other callers need go into files of their own.
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, RegEx }

    public class MaskProperties
    {
        public string EditMask { get; set; }
        public MaskType MaskType { get; set; }

        /// <summary>True when the text may stand in the editor: empty, or the whole text matches the mask.</summary>
        internal bool Allows(string text)
        {
            return MaskType != MaskType.RegEx || string.IsNullOrEmpty(EditMask) || text.Length == 0 ||
                   Regex.IsMatch(text, "^(?:" + EditMask + ")$");
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemTextEdit : ISupportInitialize
    {
        private readonly TextEdit _owner;

        public RepositoryItemTextEdit(TextEdit owner)
        {
            _owner = owner;
            Appearance = new AppearanceObjectEx();
            Mask = new MaskProperties();
            LookAndFeel = new UserLookAndFeel();
        }

        public AppearanceObjectEx Appearance { get; private set; }
        public MaskProperties Mask { get; private set; }
        public UserLookAndFeel LookAndFeel { get; private set; }
        public int MaxLength { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            _owner.MaxLength = MaxLength > 0 ? MaxLength : short.MaxValue;
            if (Appearance.Options.UseFont)
            {
                _owner.Font = Appearance.Font;
            }
        }
    }
}

namespace DevExpress.XtraEditors
{
    public partial class TextEdit : TextBox
    {
        private ToolTip _toolTip;
        private string _toolTipText;

        public TextEdit()
        {
            Properties = new Repository.RepositoryItemTextEdit(this);
        }

        public Repository.RepositoryItemTextEdit Properties { get; private set; }

        public string ToolTip
        {
            get { return _toolTipText; }
            set
            {
                _toolTipText = value;
                (_toolTip ?? (_toolTip = new ToolTip())).SetToolTip(this, value);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar))
            {
                string text = Text.Substring(0, SelectionStart) + e.KeyChar + Text.Substring(SelectionStart + SelectionLength);
                e.Handled = !Properties.Mask.Allows(text);
            }

            base.OnKeyPress(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _toolTip != null)
            {
                _toolTip.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
