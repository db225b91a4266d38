using System.ComponentModel;
using System.Diagnostics;

namespace Lannetra.Common.Sepa.DirectDebit.View
{
    /// <summary>
    /// The Mono path beside Process.Start(document): Mono's Process.Start finds no program for a
    /// document or web address, so the desktop's opener xdg-open is started with it. Without
    /// xdg-open this fails with ERROR_NO_ASSOCIATION (1155), as Windows' shell does for a file
    /// type no program is associated with.
    /// </summary>
    public static class DesktopOpener
    {
        private const int ErrorNoAssociation = 1155;

        public static void Open(string path)
        {
            try
            {
                Process.Start(new ProcessStartInfo("xdg-open", "\"" + path + "\"") { UseShellExecute = false });
            }
            catch (Win32Exception)
            {
                throw new Win32Exception(ErrorNoAssociation);
            }
        }
    }
}
