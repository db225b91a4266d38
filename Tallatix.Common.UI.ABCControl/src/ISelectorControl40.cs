using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Tallatix.Common.UI.ABCControl;

namespace Tallatix.Common.UI.ABCControl
{
    /// <summary>
    /// Schnittstelle für den ActiveX Control LxSelectorControl40
    /// </summary>
    [ComVisible(true)]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("A084313D-EF78-4A1D-A0EF-FDF914CDB843")]
    public interface ISelectorControl40 : IList
    {
        /// <summary>
        /// Hintergrundfarbe des Steuerelements
        /// </summary>
        Color BackColor
        {
            // The dual interface exposes these members to COM clients by both vtable and dispatch,
            // so their order and signatures must stay stable once registered.
            get;
            set;
        }

        /// <summary>
        /// Hintergrundfarbe des aktivierten Tabs des Steuerelements
        /// </summary>
        Color SelectedBackColor
        {
            get;
            set;
        }

        /// <summary>
        /// Vordergrundfarbe des Steuerelements
        /// </summary>
        Color ForeColor
        {
            get;
            set;
        }

        /// <summary>
        /// Vordergrundfarbe des aktivierten Tabs des Steuerelements
        /// </summary>
        Color SelectedForeColor
        {
            get;
            set;
        }

        /// <summary>
        /// Benutzte Schrift des Steuerelements
        /// </summary>
        Font Font
        {
            get;
            set;
        }

        /// <summary>
        /// Benutzte Schrift des aktivierten Tabs des Steuerelements
        /// </summary>
        Font SelectedFont
        {
            get;
            set;
        }

        /// <summary>
        /// Abstände der einzelnen Tabs zueinander
        /// </summary>
        int Spacing
        {
            // Gap between adjacent entries; a negative value is not rejected by this surface and
            // would be passed on to layout.
            get;
            set;
        }

        /// <summary>
        /// Optimale Höhe der Kopfzeile
        /// </summary>
        int OptimalHeight
        {
            // Read-only because it is computed by the control, typically from the fonts and
            // spacing, so hosts can size the header without measuring text themselves.
            get;
        }
       
        /// <summary>
        /// Aktuell im Control ausgewähltes Item 
        /// rein aktive X-Schicht, im Hintergrund SelectorControlIndex()
        /// </summary>
        int SelectedItem
        {
            // This index is the COM-facing selection, so hosts set and read it by position rather
            // than by item ID.
            get;
            set;
        }



        /// <summary>
        /// Element in der Auswahlleiste hinzufügen
        /// </summary>
        void AddSelectorItem(SelectorItem40 item);
       

        /// <summary>
        /// Element aus der Auswahlleiste entfernen
        /// </summary>
        void RemoveSelectorItem(SelectorItem40 item);

        /// <summary>
        /// Element an der gewünschten indizierten Stelle entfernen
        /// </summary>
        void RemoveSelectorItemAt(int index);

        /// <summary>
        /// Returns the entry at the given position; the index range follows the list order
        /// established by AddSelectorItem and the removal methods.
        /// </summary>
        SelectorItem40 GetSelectorControlItem(int index);
        
       
    }
}
