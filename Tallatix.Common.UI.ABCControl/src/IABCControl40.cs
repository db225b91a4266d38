using System.Runtime.InteropServices;

namespace Tallatix.Common.UI.ABCControl
{
    /// <summary>
    /// Schnittstelle für den ActiveX Control ABCControl40: die Auswahlleiste als A-Z Register
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("71450521-71AC-415D-AA3B-7A494D78A6BB")]
    public interface IABCControl40 : ISelectorControl40
    {
        /// <summary>
        /// Buchstaben in Gruppen (Kurzregister) statt einzeln (A-Z Register)
        /// </summary>
        bool Grouped { get; set; }

        /// <summary>
        /// Eintrag "-" für Namen, die nicht mit einem Buchstaben beginnen
        /// </summary>
        bool ShowNonAlphaSelector { get; set; }

        /// <summary>
        /// Statt des Registers die Überschrift (SetHeader) zeigen
        /// </summary>
        bool ShowHeader { get; set; }

        /// <summary>
        /// Text der Überschrift setzen
        /// </summary>
        void SetHeader(string header);

        /// <summary>
        /// Das Element an der gewünschten Stelle
        /// </summary>
        SelectorItem40 GetABCControlItem(int index);
    }
}
