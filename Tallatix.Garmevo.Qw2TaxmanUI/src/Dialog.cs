using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;

namespace Tallatix.Garmevo.Qw2TaxmanUI
{
#if false // the second ISelectionDialog: ISelectionDialog.cs holds the one that is built
	/// <summary>
	/// Interface für Versionskompatibilität über ProgID
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[Guid("558B9ABD-3E6D-4678-915E-A52CF028FCD0")]
	[System.Security.SuppressUnmanagedCodeSecurity]
	public interface ISelectionDialog
	{

		/// <summary>
		/// Zeigt einen Dialog zur Selektion an.
		/// </summary>
		/// <param name="xml">
		/// Zeichenkette mit den Definition im XML-Format
		/// </param>
		/// <returns />
		int Show(string xml);

		/// <summary>
		/// Zeigt einen Dialog zum suchen einer Datei an.
		/// </summary>
		/// <returns />
		string SelectFile();

		/// <summary>
		/// Gibt die Selektierten Daten im XML-Format zurück.
		/// </summary>
		/// <value />
		string Xml
		{
			[return: MarshalAs(UnmanagedType.BStr)] // return a BSTR
			get;
		}

		/// <summary>
		/// Setzt die Hintergrundfarbe.
		/// </summary>
		/// <param name="alpha" />
		/// <param name="red" />
		/// <param name="green" />
		/// <param name="blue" />
		void SetBackColor(byte alpha, byte red, byte green, byte blue);

		/// <summary>
		/// Setzt die Vordergrundfarbe.
		/// </summary>
		/// <param name="alpha" />
		/// <param name="red" />
		/// <param name="green" />
		/// <param name="blue" />
		void SetForeColor(byte alpha, byte red, byte green, byte blue);

		/// <summary>
		/// Setzt den Fenstertitel. Normalerweise mit "Taxman".
		/// </summary>
		/// <value />
		string Title
		{
			[return: MarshalAs(UnmanagedType.BStr)] // return a BSTR
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

	}
#endif

	/// <summary>
	/// Öffentliche Schnittstelle zur Selektionsverwaltung
	/// </summary>
	[
	ClassInterface(ClassInterfaceType.None),
	Guid("484891AA-5E59-4da6-A30B-9B09E24A28A1"),
	ProgId("Tallatix.Garmevo.Qw2TaxmanUI"),
	ComVisible(true)]
	public class SelectionDialog : ISelectionDialog
	{
		/// <summary>
		/// Holds the XML from the last Show that ended with status 1 or 2. It is null until then.
		/// </summary>
		private string _xml;

		//Colors
		private bool _backColorSet = false;
		private bool _foreColorSet = false;
		private Color _backColor = new Color();
		private Color _foreColor = new Color();

		private string _Title;

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public SelectionDialog()
		{
		}

		/// <summary>
		/// <see cref="ISelectionDialog.Show"/>
		/// </summary>
		public int Show(string xml)
		{
			int returnValue = 0;

			SelectionForm selForm = null;
			try
			{
				selForm = new SelectionForm();

				// Colours are applied only after SetBackColor or SetForeColor has been called.
				// Otherwise the form keeps its own defaults.
				if (_backColorSet)
					selForm.BackColor = _backColor;
				if (_foreColorSet)
					selForm.ForeColorControls = _foreColor;

				// A null title falls back to "Taxman" and is stored, so later calls keep that
				// value. An empty string is passed to the form unchanged.
				if (_Title == null)
					_Title = "Taxman";
				selForm.Title = _Title;

				selForm.Xml = xml;
				// ShowDialog blocks until the form closes, so Status and Xml are read only after
				// the user has finished.
				selForm.ShowDialog();

				returnValue = selForm.Status;
				// Only status 1 or 2 copies the form's XML into _xml. Any other status leaves the
				// earlier value in place, so Xml may still return the selection from a previous
				// call.
				if ((returnValue == 1 || returnValue == 2))
				{
					//it's equal
					_xml = selForm.Xml;
					xml = _xml;
				}
				selForm.Close();
			}
			finally
			{
				// Dispose runs even when setup or ShowDialog throws, so the form's window
				// resources are released. The exception still reaches the COM caller.
				if (selForm != null)
				{
					selForm.Dispose();
					selForm = null;
				}
			}

			return returnValue;
		}

		/// <summary>
		/// <see cref="ISelectionDialog.SelectFile"/>
		/// </summary>
		public string SelectFile()
		{
			string returnValue = "";

			SelectionForm selForm = null;
			try
			{
				selForm = new SelectionForm();

				// The result stays "" unless the picker reports a chosen file.
				if (selForm.SelectFile(false))
				{
					returnValue = selForm.NewFilename;
				}
			}
			finally
			{
				if (selForm != null)
				{
					selForm.Dispose();
					selForm = null;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// <see cref="ISelectionDialog.Xml"/>
		/// </summary>
		public string Xml
		{
			get { return _xml; }
		}

		/// <summary>
		/// <see cref="ISelectionDialog.SetBackColor"/>
		/// </summary>
		public void SetBackColor([In] byte alpha, [In] byte red, [In] byte green, [In] byte blue)
		{
			_backColorSet = true;
			_backColor = Color.FromArgb(red, green, blue);
		}

		/// <summary>
		/// <see cref="ISelectionDialog.SetForeColor"/>
		/// </summary>
		public void SetForeColor([In] byte alpha, [In] byte red, [In] byte green, [In] byte blue)
		{
			_foreColorSet = true;
			_foreColor = Color.FromArgb(red, green, blue);
		}

		/// <summary>
		/// <see cref="ISelectionDialog.Title"/>
		/// </summary>
		public string Title
		{
			get { return _Title; }
			set { _Title = value; }
		}

	}

}
