/*
 * Converts pixel values between the 96 DPI design base and the screen DPI through one shared
 * instance. _Init reads the screen DPI lazily on the first scaling or DPI query and caches it
 * until Invalidate clears the flag, so the next call reads it again. On Mono the DPI comes from a
 * screen Graphics; elsewhere it comes from the screen device context through User32 and Gdi32.
 * MulDiv performs the rounded multiply-divide behind every Scale and Unscale method, and the grid
 * and control helpers apply it to sizes and positions.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace Tallatix.Common.HighDPI {
	[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="DPI")]
	public class HighDPIHelper {
		#region private structure
		[DllImport("kernel32.dll", EntryPoint="MulDiv")]
		private static extern int NativeMulDiv( int nNumber, int nNumerator, int nDenominator );
		/// <summary>
		/// Evaluated once when the type loads, this flag selects the managed paths in MulDiv and
		/// _Init.
		/// </summary>
		private static readonly bool _isMono = Type.GetType("Mono.Runtime") != null;
		private static int MulDiv( int nNumber, int nNumerator, int nDenominator ) {
			// Mono has no kernel32: the same rounded 64-bit product, -1 for a zero denominator.
			if(!_isMono) return NativeMulDiv(nNumber, nNumerator, nDenominator);
			// The long product avoids int overflow before the division; for example, 10 * 120 / 96
			// = 12.5 rounds to 13.
			return nDenominator == 0 ? -1 : (int)Math.Round((long)nNumber * nNumerator / (double)nDenominator, MidpointRounding.AwayFromZero);
		}
		[DllImport("User32.dll")]
		private static extern IntPtr GetDC( IntPtr hWnd );
		[DllImport("User32.dll")]
		private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC );
		[DllImport("Gdi32.dll")] 
		private static extern int GetDeviceCaps( IntPtr hDC  , int nIndex   ); 
		private const int LOGPIXELSX = 88;
		private const int LOGPIXELSY = 90;
		#endregion private structure

		#region private variables
		/// <summary>
		/// Created eagerly with the type, so GetInstance never returns null.
		/// </summary>
		private static HighDPIHelper _instance = new HighDPIHelper();
		private bool _fInitialized;
		private int _dpiX;
		private int _dpiY;
		#endregion private variables

		#region constructors
		/// <summary>
		/// These 96 values stay in force if GetDC fails, because _Init still marks itself
		/// initialized without reading anything.
		/// </summary>
		private HighDPIHelper() {
			_dpiX = 96;
			_dpiY = 96; 
		}
		#endregion constructors


		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public static HighDPIHelper GetInstance() {
			return _instance;
		}

		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="DPIX")]
		public int GetDPIX() {
			_Init();
			return _dpiX;
		}

		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="DPIY")]
		public int GetDPIY() {
			_Init();
			return _dpiY;
		}
	
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="x")]
		public int ScaleX(int x) {
			_Init();
			return MulDiv(x, _dpiX, 96);
		}

		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="y")]
		public int ScaleY(int y) {
			_Init();
			return MulDiv(y, _dpiY, 96);
		}

		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="x")]
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="Unscale")]
		public int UnscaleX(int x) {
			_Init();
			// This is the inverse of ScaleX: at 120 DPI, UnscaleX(13) = 13 * 96 / 120 = 10.4,
			// which rounds to 10.
			return MulDiv(x, 96, _dpiX);
		}

		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="y")]
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="Unscale")]
		public int UnscaleY(int y) {
			_Init();
			return MulDiv(y, 96, _dpiY);
		}

		/// <summary>
		/// Scale datagrids columns widths, height and rows height
		/// </summary>
		public void ScaleGridCells(DataGridView grid) {
			if(grid == null) return;

			// The template is scaled so that rows added later get the new height, while existing
			// rows are scaled one by one.
			grid.RowTemplate.Height = ScaleY(grid.RowTemplate.Height);
			foreach(DataGridViewRow row in grid.Rows) {
				row.Height = ScaleY(row.Height);
			}

			foreach(DataGridViewColumn col in grid.Columns) {
				col.Width = ScaleX(col.Width);
			}
		}

		/// <summary>
		/// Scale size of a control
		/// </summary>
		public void ScaleControl(Control ctrl) {
			if(ctrl == null) return;
			ctrl.Size = new Size(ScaleX(ctrl.Width), ScaleY(ctrl.Height));
		}

		/// <summary>
		/// Scale size and move position of a control
		/// </summary>
		public void ScaleAndMoveControl(Control ctrl) {
			if(ctrl == null) return;
			ctrl.Location = new Point(ScaleX(ctrl.Location.X),ScaleY(ctrl.Location.Y));
			ctrl.Size = new Size(ScaleX(ctrl.Width), ScaleY(ctrl.Height));
		}


	    /// <summary>
	    /// Set high DPI scale
	    /// </summary>
	    public void SetScaleToControls(Control control, SizeF autoScaleFactor)
	    {
            if (control != null)
            {
                // Control.Scale scales the child controls too, so each receives the factor once.
                control.Scale(autoScaleFactor);
            }
	    }
		


		public void Invalidate() {
			_fInitialized = false;
		}
		#region private methods
		private void _Init() {
			// The Mono branch sets _fInitialized, so the native block below is then skipped.
			if(!_fInitialized && _isMono) {
				// Mono has no User32/Gdi32: the screen DPI from a screen Graphics.
				using(Graphics g = Graphics.FromHwnd(IntPtr.Zero)) {
					_dpiX = (int)Math.Round(g.DpiX);
					_dpiY = (int)Math.Round(g.DpiY);
				}
				_fInitialized = true;
			}
			if(!_fInitialized) {
				IntPtr hDC = GetDC(IntPtr.Zero);
				// If no device context is returned, the cached values stay unchanged but the flag
				// is still set, so there is no retry until Invalidate.
				if(hDC != IntPtr.Zero) {
					_dpiX = GetDeviceCaps(hDC, LOGPIXELSX);
					_dpiY = GetDeviceCaps(hDC, LOGPIXELSY);
					ReleaseDC(IntPtr.Zero, hDC); 
				}
				_fInitialized = true;
			}
		}
		#endregion private methods
	}
}
