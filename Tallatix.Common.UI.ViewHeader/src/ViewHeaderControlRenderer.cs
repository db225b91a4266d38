using System.Drawing;
using System.Windows.Forms;
using Tallatix.UI;

namespace Tallatix.Common.UI.ViewHeader
{
    /// <summary>
    /// Paints the header's tool strip in plain colours: the strip background and border, the
    /// background of a drop-down button under the mouse or open, and that button's text.
    /// </summary>
    public class ViewHeaderControlRenderer : ToolStripProfessionalRenderer
    {
        public Color ButtonDropDownBackgroundColor { get; set; }

        public Color ToolstripBackgroundColor { get; set; }

        public Color ToolstripBorderColor { get; set; }

        public Color SelectedTextColor { get; set; }

        /// <summary>
        /// Takes the colours of the 2009 look: the strip in the header colour, a chosen button in the
        /// dialog band colour with menu-coloured text.
        /// </summary>
        public void SetDefaultColors()
        {
            ManagedUISettings uiSettings = new ManagedUISettings();
            ToolstripBackgroundColor = uiSettings.GetColor(LxColor.ViewHeaderText);
            ToolstripBorderColor = ToolstripBackgroundColor;
            ButtonDropDownBackgroundColor = uiSettings.GetColor(LxColor.ViewHeaderBackground);
            SelectedTextColor = uiSettings.GetColor(LxColor.ViewHeaderMenu);
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip is ToolStripDropDown)
            {
                base.OnRenderToolStripBackground(e);
                return;
            }
            using (SolidBrush brush = new SolidBrush(ToolstripBackgroundColor))
            {
                e.Graphics.FillRectangle(brush, e.AffectedBounds);
            }
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip is ToolStripDropDown)
            {
                base.OnRenderToolStripBorder(e);
                return;
            }
            using (Pen pen = new Pen(ToolstripBorderColor))
            {
                Rectangle r = e.ToolStrip.ClientRectangle;
                e.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
            }
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            if (e.Item.Selected || e.Item.Pressed)
            {
                using (SolidBrush brush = new SolidBrush(ButtonDropDownBackgroundColor))
                {
                    e.Graphics.FillRectangle(brush, new Rectangle(Point.Empty, e.Item.Size));
                }
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            if (e.Item is ToolStripDropDownButton && (e.Item.Selected || e.Item.Pressed))
            {
                e.TextColor = SelectedTextColor;
            }
            base.OnRenderItemText(e);
        }
    }
}
