/*
 * Tests the UI settings lookups and the high-DPI helper. Colours, measures and fonts are looked up
 * by key after Init. An unknown colour key returns the given fallback colour. DPI scaling is
 * checked against the screen DPI read through GDI+, on a shown form and on a panel scaled by an
 * explicit factor.
 */
using System.Drawing;
using Tallatix.Common.HighDPI;
using Tallatix.UI;
using Xunit;

namespace UIFoundations.Tests
{
    public class UISettingsTests
    {
        [Fact]
        public void TheCallersKeysGiveColoursMeasuresAndUsableFonts()
        {
            var settings = new ManagedUISettings();
            settings.Init("");

            Color selected = settings.GetColor(LxColor.SelectionControlSelectedBackground);
            // The selected selection control background is the system highlight colour, compared
            // by ARGB.
            Assert.Equal(SystemColors.Highlight.ToArgb(), selected.ToArgb());
            Assert.Equal(255, settings.GetColor(LxColor.ViewHeaderBackground).A);
            Color fallback = Color.FromArgb(0x11, 0x22, 0x33);
            // The key 99999 matches no colour, so the colour passed as the fallback comes back.
            Assert.Equal(fallback.ToArgb(), settings.GetColor((LxColor)99999, fallback).ToArgb());
            Assert.True(settings.GetMeasure(LxMeasure.TabPageLeftIndent) > 0);
            Assert.True(settings.GetMeasure(LxMeasure.ViewHeaderTitleHeight) > 0);
            using (Font font = settings.GetFont(LxFont.SelectionControlUnselected))
            {
                Assert.True(font.Size > 0);
            }
            using (Font font = settings.GetFont(LxFont.ViewBoldLabel))
            {
                Assert.True(font.Bold);
            }
        }

        [Fact]
        public void HighDpiScalesFromTheDesignBaseOf96Dpi()
        {
            HighDPIHelper dpi = HighDPIHelper.GetInstance();
            dpi.Invalidate();
            int dpiX;
            using (Graphics g = Graphics.FromHwnd(System.IntPtr.Zero))
            {
                dpiX = (int)g.DpiX;
            }

            Assert.Equal(dpiX, dpi.GetDPIX());
            // The scaled value is rounded to the nearest whole number. At 144 dpi, (14400 + 48) /
            // 96 gives 150.
            Assert.Equal((100 * dpiX + 48) / 96, dpi.ScaleX(100));
            // Unscaling a scaled value must give back the original 100.
            Assert.Equal(100, dpi.UnscaleX(dpi.ScaleX(100)));
            using (var form = new HighDPIForm())
            {
                var button = new System.Windows.Forms.Button { Bounds = new Rectangle(10, 10, 120, 30) };
                form.Controls.Add(button);
                form.Show();
                // Showing the form scales the button's 120 px width by the DPI factor.
                Assert.Equal(dpi.ScaleX(120), button.Width);
                Assert.Equal(System.Windows.Forms.AutoScaleMode.Dpi, form.AutoScaleMode);
            }

            // A control nested in a panel gets the factor once, as the panel does.
            using (var panel = new System.Windows.Forms.Panel { Bounds = new Rectangle(0, 0, 200, 100) })
            {
                var button = new System.Windows.Forms.Button { Bounds = new Rectangle(10, 10, 40, 20) };
                panel.Controls.Add(button);
                dpi.SetScaleToControls(panel, new SizeF(2, 2));
                // With a factor of 2, the 200 by 100 panel becomes 400 by 200, and the button at
                // 10,10 sized 40 by 20 moves to 20,20 and becomes 80 by 40.
                Assert.Equal(new Size(400, 200), panel.Size);
                Assert.Equal(new Rectangle(20, 20, 80, 40), button.Bounds);
            }
        }
    }
}
