using System.Drawing;
using System.Windows.Forms;

namespace Lannetra.Common.Sepa.GenerationWizard
{
	public class PanelNoScrollOnFocus : Panel
	{
		/// <summary>
		/// Returning the current DisplayRectangle location keeps the scroll position unchanged when
		/// a child control gets focus.
		/// </summary>
		protected override Point ScrollToControl(Control activeControl)
		{
			//scroll always to x, y = 0 to prevent the annoying jump to the focused control by the framework
			return DisplayRectangle.Location;
		}
	}
}
