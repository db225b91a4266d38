using System;
using System.Windows.Forms;

namespace Lannetra.Common.Tools
{
    /// <summary>
    /// Shows the wait cursor while a using block runs; Dispose brings back the cursor shown before.
    /// </summary>
    public sealed class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor;

        public WaitCursor()
        {
            _previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = _previousCursor;
        }
    }
}
