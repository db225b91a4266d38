/*
 * Declares a dual COM interface for a selection dialog, so COM clients can call it early-bound or
 * through IDispatch.
 */
using System;
using System.Runtime.InteropServices;

namespace Tallatix.Garmevo.Qw2TaxmanUI
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("162E65B1-F59A-4a04-8616-BBBB789E0C9D")]
    public interface ISelectionDialog
    {
        /// <summary>
        /// Late-bound callers bind by these DispIds, so renumbering one breaks them.
        /// </summary>
        [DispId(60001)]
        int Show([In]string xml);

        [DispId(60002)]
        string SelectFile();

        [DispId(60003)]
        string Xml { get; }

        /// <summary>
        /// Colour arrives as four separate ARGB bytes, each 0 to 255.
        /// </summary>
        [DispId(60004)]
        void SetBackColor([In]byte alpha, [In]byte red, [In]byte green, [In]byte blue);

        [DispId(60005)]
        string Title { get; set; }

        [DispId(60006)]
        void SetForeColor([In]byte alpha, [In]byte red, [In]byte green, [In]byte blue);
    }
}
