namespace Tallatix.InternetUpdate
{
    /// <summary>
    /// The pages of the update program that the tray menu, the command line and the popups open.
    /// </summary>
    public class MainForm
    {
        public enum Page
        {
            PageUpdate,
            PageNews,
            PageOptions,
            StartCenter,
            StartCenterSearchNow
        }
    }
}
