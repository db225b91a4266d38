// Stand-in for DevExpress.XtraEditors.LabelControl (with DevExpress.Utils.WordWrap, TextOptions, AppearanceOptions and
// DevExpress.XtraEditors.LabelAutoSizeMode): a WinForms Label that takes font, back colour and vertical alignment from
// its appearance where the options say so; with AllowHtmlString the tags are left out of the text (Label paints Text).
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.Utils
{
    public enum WordWrap { Default, Wrap, NoWrap }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public WordWrap WordWrap { get; set; }
        public VertAlignment VAlignment { get; set; }
        public HorzAlignment HAlignment { get; set; }
    }

    /// <summary>An appearance with the flags that say which of its values apply, and its text options.</summary>
    public class AppearanceObjectEx : AppearanceObject
    {
        public AppearanceObjectEx()
        {
            Options = new AppearanceOptions();
            TextOptions = new TextOptions();
        }

        public AppearanceOptions Options { get; private set; }

        public TextOptions TextOptions { get; private set; }
    }
}

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    public class LabelControl : Label
    {
        private string _text;

        public LabelControl()
        {
            Appearance = new AppearanceObjectEx();
        }

        public AppearanceObjectEx Appearance { get; private set; }

        public bool AllowHtmlString { get; set; }

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return AutoSize ? LabelAutoSizeMode.Default : LabelAutoSizeMode.None; }
            set { AutoSize = value != LabelAutoSizeMode.None; }
        }

        public new BorderStyles BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Simple; }
            set { base.BorderStyle = value == BorderStyles.NoBorder || value == BorderStyles.Default ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                _text = value;
                base.Text = AllowHtmlString && value != null ? Regex.Replace(value, "<[^>]*>", string.Empty) : value;
            }
        }

        protected override void OnHandleCreated(System.EventArgs e)
        {
            if (Appearance.Options.UseFont)
            {
                Font = Appearance.Font;
            }

            if (Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty)
            {
                BackColor = Appearance.BackColor;
            }

            if (Appearance.Options.UseTextOptions && Appearance.TextOptions.VAlignment == VertAlignment.Top)
            {
                TextAlign = ContentAlignment.TopLeft;
            }

            // The tags are dropped only once AllowHtmlString is known (the designer sets Text after it or before it).
            Text = _text;
            base.OnHandleCreated(e);
        }
    }
}
