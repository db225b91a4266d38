using System.Runtime.InteropServices;

namespace Tallatix.Common.UI.ABCControl
{
    /// <summary>
    /// Schnittstelle eines Elements der Auswahlleiste (SelectorItem40) für die ActiveX-Seite
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("32F51B00-CB57-46B2-886A-AB6D1ED46DCB")]
    public interface ISelectorItem40
    {
        /// <summary>
        /// Die ID des Elements
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Der angezeigte Text des Elements
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Element aktiviert/deaktiviert
        /// </summary>
        bool Enabled { get; set; }
    }
}
