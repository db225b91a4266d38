using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace Tallatix.Common.UI.ABCControl
{
    /// <summary>
    /// Klasse mit der Elemente für den LxSelectorControl beschreiben werden.
    /// Macht das zur DoppeldeutigKlasse auf dem ActiveX-Seite 
    /// und der Klasse auf dem Managed Seite klarer.
    /// Benutzt vom ActiveX-Seite
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("4FBD45A3-8EF6-4B64-A26B-187812FCF4A7")]
    [ComDefaultInterface(typeof(ISelectorItem40))]
    public class SelectorItem40 : ISelectorItem40
    {
        /// <summary>
        /// Die ID vom SelectorItem 
        /// </summary>
        private int _id;

        /// <summary>
        /// Der Text vom SelectorItem
        /// </summary>
        private string _text;

        /// <summary>
        /// Enabled Merker
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// Get the ID vom SelectorItem
        /// </summary>
        public int Id
        {
            // Plain storage with no validation: duplicates, zero or negative IDs are accepted as
            // given.
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Get the text vom SelectorItem
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            // Null is stored as given; callers drawing the text must handle a missing value.
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Das SelectorItem aktivieren/deaktivieren
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                // Raised on every assignment, even when the value is unchanged, so subscribers
                // must tolerate repeated notifications carrying the same state.
                OnEnabledChanged();
            }
        }

        /// <summary>
        /// Ereignis beim Ändern der Eigenschaft Enabled
        /// </summary>
        public event EventHandler<SelectorItemEventArgs> EnabledChanged;

        /// <summary>
        /// Ereignis beim Ändern der Eigenschaft Enabled auslösen
        /// </summary>
        /// <remarks>
        /// Interne Methode (nicht direkt vom ActiveX Steuerelement aufrufbar.
        /// </remarks>
        private void OnEnabledChanged()
        {
            // The delegate is copied to a local first so that a subscriber detaching on another
            // thread between the null check and the call cannot cause a null reference.
            EventHandler<SelectorItemEventArgs> handler = EnabledChanged;
            if (handler != null)
            {
                // The event arguments carry the new enable state taken from the field after
                // assignment, so handlers need not read it back from the sender.
                SelectorItemEventArgs e = new SelectorItemEventArgs(_isEnabled);
                handler(this, e);
            }
        }
    }
}
