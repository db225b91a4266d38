using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
namespace Tallatix.Common.UI.ABCControl
{
    /// <summary>
    /// Store COM visible methods requred to connect Windows Forms events to COM ActiveX events.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("9FCD91F6-5F00-446F-BA1B-0743DEEB7CD8")]
    public interface ISelectorControlEvents40
    {
        /// <summary>
        /// Ereignis wenn die Auswahl einer neuen Adresse gerade erfolgt und die Auswahl geändert werden soll
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
        [method: DispId(1)]
        void SelectionChangingEvent(int index, ref bool cancelEvent);

        /// <summary>
        /// Ereignis wenn die Auswahl einer neuen Adresse im Steuerelement erfolgt ist
        /// </summary>
        [method: DispId(2)]
        void SelectionChangedEvent(int index);

        /// <summary>
        /// Ereignis wenn das Gruppieren der Adressen erfolgt/rueckgaengig gemacht ist
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Groupped")]
        [method: DispId(3)]
        void GroupedChangedEvent(bool isGroupped);

        /// <summary>
        /// Ereignis wenn die Kopfzeile angezeigt/geschlossen wird
        /// </summary>
        [method: DispId(4)]
        void HeaderVisibleChangedEvent(bool isHeaderVisible);
    }


    /// <summary>
    /// Typ der Steuerelementknöpfe
    /// </summary>
    public enum SelectorButtonType
    {
        /// <summary>
        /// Knopf am linken Rand des Steuerelements, rund
        /// </summary>
        LeftRounded, 

        /// <summary>
        ///  Knopf am rechten Rand des Steuerelements, rund
        /// </summary>
        RightRounded,

        /// <summary>
        ///  Knopf uns Steuerelement, nicht rund
        /// </summary>
        NoRounded,

        /// <summary>
        /// Freistehender Knopf, rund
        /// </summary>
        Rounded,

        /// <summary>
        /// Knopf am linken Rand des Steuerelements, abgerundet mit Pfeil nach links
        /// </summary>
        LeftArrowRounded, 

        /// <summary>
        /// Knopf am rechten Rand des Steuerelements, abgerundet mit Pfeil nach rechts
        /// </summary>
        RightArrowRounded,

        /// <summary>
        /// Knopf im Steuerelement, eckig mit Grafik
        /// </summary>
        NoRoundedPicture
    }
}
