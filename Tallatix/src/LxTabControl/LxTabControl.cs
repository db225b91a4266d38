/*
 * Draws a TabControl entirely by hand. With user painting on, OnPaint fills the client area with
 * the back colour, then paints each tab as a rounded-top shape in the active or inactive colour,
 * with an optional image list icon and centred text. Last, it frames the selected page's display
 * area in that page's colour. The six Lx property setters and the add, remove and selection-change
 * handlers each just call Invalidate, so any such change leads to a full repaint. Painting also
 * writes ForeColor and BackColor onto every TabPage, so page colours follow the control's
 * settings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing; 
using System.Diagnostics.CodeAnalysis;
using Tallatix.Common.HighDPI;

namespace LxTabControl
{
	[ToolboxBitmap(typeof(TabControl))]
	[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Torlero")]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
	public class LxTabControl : TabControl
	{
		#region neue Consts, Vars, Enums etc

		#region Constructor
		/// <summary>
		/// These styles make OnPaint replace the system drawing. DoubleBuffer with
		/// AllPaintingInWmPaint paints into one off-screen buffer to avoid flicker, and
		/// ResizeRedraw repaints everything on resize because tab and page rectangles move.
		/// </summary>
		public LxTabControl()
		{
			// Creates the components container that Dispose later releases.
			InitializeComponent();
            
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			this.ControlAdded += new System.Windows.Forms.ControlEventHandler(LxTabControl_ControlAdded);
			this.ControlRemoved += new System.Windows.Forms.ControlEventHandler(LxTabControl_ControlRemoved);
			this.SelectedIndexChanged += new EventHandler(LxTabControl_SelectedIndexChanged);
		}
		#endregion

		#region Variables

		/// <summary>
		/// Fills the whole area behind the tabs and pages.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Torlero")]
		[Browsable(true)]
		public Color LxBackColor
		{
			get { return _lxBackColor; }
			set
			{
				_lxBackColor = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Radius of the two top corners of each tab. The arcs use a square of twice this value, so
		/// the default of 4 scaled pixels gives 8-pixel corner squares.
		/// </summary>
		[Browsable(true)]
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Torlero")]
		public int LxTabRoundRadius
		{
			get { return _lxTabRoundRadius; }
			set
			{
				_lxTabRoundRadius = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Becomes the selected page's BackColor and tab fill, and is also the colour of the frame
		/// around that page.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Torlero")]
		[Browsable(true)]
		public Color LxActiveTabColor
		{
			get { return _lxActiveTabColor; }
			set
			{
				_lxActiveTabColor = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Becomes the BackColor and tab fill of every page that is not selected.
		/// </summary>
		[Browsable(true)]
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Torlero")]
		public Color LxInactiveTabColor
		{
			get { return _lxInactiveTabColor; }
			set
			{
				_lxInactiveTabColor = value;
				Invalidate();
			}
		}
		[Browsable(true)]
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Torlero")]
		public Color LxTextColor
		{
			get { return _lxTextColor; }
			set
			{
				_lxTextColor = value;
				Invalidate();
			}
		}
		/// <summary>
		/// OnPaint takes tab sizes from GetTabRect, not from this value.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Torlero")]
		[Browsable(true)]
		public int LxTabWidth
		{
			get { return _lxTabWidth; }
			set
			{
				_lxTabWidth = value;
				Invalidate();
			}
		}

		private Color _lxBackColor = Color.FromArgb(116, 117, 122);
		private Color _lxActiveTabColor = Color.FromArgb(64, 65, 70);
		private Color _lxInactiveTabColor = Color.FromArgb(116, 117, 122);
		/// <summary>
		/// Default sizes go through HighDPIHelper.ScaleX rather than being fixed pixel counts, and
		/// are computed once per instance at construction.
		/// </summary>
		private int _lxTabRoundRadius = HighDPIHelper.GetInstance().ScaleX(4);
		private Color _lxTextColor = Color.White;
		private int _lxTabWidth = HighDPIHelper.GetInstance().ScaleX(60);
		#endregion

		#region Event-Handling & Invalidation
		/// <summary>
		/// A selection change moves the active colour and the page frame, so the whole control is
		/// repainted.
		/// </summary>
		void LxTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

		void LxTabControl_ControlAdded(object sender, ControlEventArgs e)
		{
			Invalidate();
		}

		void LxTabControl_ControlRemoved(object sender, ControlEventArgs e)
		{
			Invalidate();
		}
		#endregion
		#endregion

		#region ..:: Normal code :..
		#region Component Designer generated code

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			// The components container is released only on explicit disposal; base disposal runs
			// in both cases.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion

		/// <summary>
		/// Diese Methode unterstützt das Paint und zeichnet das Control
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Raises the Paint event for any subscribers before the custom drawing.
			base.OnPaint(e);

			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

			//nur wenn visible ist, dann wird Control gezeichnet
			if (Visible == true)
			{
				// Grössen ermitteln
				Rectangle r = ClientRectangle; //Größe
				// The page area, used at the end to frame the selected page.
				Rectangle p = DisplayRectangle;

				// Grows the fill area by one pixel on every side: a 200x100 client area at (0,0)
				// becomes 202x102 at (-1,-1).
				r.X -= 1;
				r.Y -= 1;
				r.Width += 2;
				r.Height += 2;

				//Hintergrund zeichnen
				Brush bgTop = new SolidBrush(_lxBackColor); 
				e.Graphics.FillRectangle(bgTop, r);
				bgTop.Dispose();

				//jede Tab einzeln einfärben e rechnen 
				for (int i = 0; i < TabCount; i++)
				{
					// Each page's own ForeColor and BackColor are overwritten here on every paint.
					TabPages[i].ForeColor = _lxTextColor;
					if (SelectedIndex == i)
					{
						TabPages[i].BackColor = _lxActiveTabColor;
					}
					else
					{
						TabPages[i].BackColor = _lxInactiveTabColor;
					}

					//Größe holen
					Rectangle recb = GetTabRect(i);
					// A float copy of the tab rectangle is kept for text layout and is narrowed
					// when an icon is drawn, while recb stays whole for the outline.
					RectangleF bUnchanged = (RectangleF)GetTabRect(i);

					// The outline runs up the left side, round both top corners and down the right
					// side, then back along a line one pixel below the tab. The right edge sits 2
					// pixels inside the tab rectangle. Example: tab x 10..70 at top 2 with radius
					// 4 gives the left line up to y 10, a top line from x 18 to 60 and the right
					// side at x 68.
					System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
					path.AddLine(recb.Left, recb.Bottom + 1, recb.Left, recb.Top + (_lxTabRoundRadius * 2));
					path.AddArc(recb.Left, recb.Top, (_lxTabRoundRadius * 2), (_lxTabRoundRadius * 2), 180, 90);
					path.AddLine(recb.Left + (_lxTabRoundRadius * 2), recb.Top, recb.Right - (_lxTabRoundRadius * 2) - 2, recb.Top);
					path.AddArc(recb.Right - (_lxTabRoundRadius * 2) - 2, recb.Top, (_lxTabRoundRadius * 2), (_lxTabRoundRadius * 2), 270, 90);
					path.AddLine(recb.Right - 2, recb.Top + (_lxTabRoundRadius * 2), recb.Right - 2, recb.Bottom + 1);
					path.AddLine(recb.Right - 2, recb.Bottom + 1, recb.Left, recb.Bottom + 1);
					path.CloseFigure();

					// Fill and outline share the tab colour, so the outline only completes the
					// smoothed edge.
					Brush tabBrush = new SolidBrush(TabPages[i].BackColor);
					e.Graphics.FillPath(tabBrush, path);
					Pen tabPen = new Pen(TabPages[i].BackColor);
					e.Graphics.DrawPath(tabPen, path);

					tabBrush.Dispose();
					tabPen.Dispose();

					//Linienverkürzung am aktiven Tab
					if (SelectedIndex == i)
					{
						Pen hackenpen = new Pen(TabPages[i].BackColor);
						//vorhandene Linie übermalen

						//obere Linie
						e.Graphics.DrawLine(hackenpen, recb.Left+1, recb.Bottom, recb.Right-1, recb.Bottom);
						//untere Linie
						e.Graphics.DrawLine(hackenpen, recb.Left+1, recb.Bottom+1, recb.Right-1, recb.Bottom+1);
						hackenpen.Dispose();
					}

					//wenn Icon vorhanden teildie Textanzeige auf zb
					if ((TabPages[i].ImageIndex >= 0) && (ImageList != null) && (ImageList.Images[TabPages[i].ImageIndex] != null))
					{

						int IconMarginLeft = HighDPIHelper.GetInstance().ScaleX(2);
						int IconMarginBetween = HighDPIHelper.GetInstance().ScaleX(2);

						Image iconImage = ImageList.Images[TabPages[i].ImageIndex];
						Rectangle iconRect = new Rectangle(recb.X + IconMarginLeft, recb.Y + 1, iconImage.Width, iconImage.Height);
						float usedWidth = IconMarginLeft + iconImage.Width + IconMarginBetween;

						//Icon vertikal zentrieren
						iconRect.Y += (recb.Height - iconImage.Height) / 2;

						// Removes margin, icon and gap from the left of the text area. With 2+16+2
						// = 20, a 60-wide tab leaves 40 pixels starting 20 in, and the text
						// centres there.
						bUnchanged.X += usedWidth;
						bUnchanged.Width -= usedWidth;

						e.Graphics.DrawImage(iconImage, iconRect);

					}

					//Text zuordnen
					StringFormat stringformat = new StringFormat();//Format des Textes
					stringformat.Alignment = StringAlignment.Center;// horizentales ausrichten
					stringformat.LineAlignment = StringAlignment.Center;// vertikales ausrichten
					Brush tb = new SolidBrush(TabPages[i].ForeColor);//Farbe des Textes
					e.Graphics.DrawString(TabPages[i].Text, this.Font, tb, bUnchanged, stringformat); //Text laut ermittelten Kriterien in die Mitte der recb zeichnen
				}

				// SelectedTab is null when there are no pages, so the frame is skipped.
				if (SelectedTab != null)
				{
					//Rahmen um das tabpage
					TabPage tab = SelectedTab;
					Color tcolor = tab.BackColor;
					Pen pen = new Pen(tcolor);

					// Two rectangles cover the border between page and background in the page
					// colour. Display area (4,24,192,72) gives first (3,23,193,73), then
					// (2,22,195,75).
					p.X -= 1;
					p.Y -= 1;
					p.Width += 1;
					p.Height += 1;
					e.Graphics.DrawRectangle(pen, p);
					p.X -= 1;
					p.Y -= 1;
					p.Width += 2;
					p.Height += 2;
					e.Graphics.DrawRectangle(pen, p);

					pen.Dispose();
				}
			}

		}
		#endregion

	}
}
