using System;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.InternetUpdate.BL.Configuration;

namespace Tallatix.InternetUpdate.UI
{
    /// <summary>
    /// Tells the user about updates that wait for him with a popup over the notification area:
    /// found updates when the update mode downloads nothing by itself, downloaded updates when it
    /// does not install them. At most one popup a day (the date of the last one is kept in the
    /// configuration), and none while a window of the program is open, since that shows the
    /// updates itself.
    /// </summary>
    public class EventManager
    {
        private static readonly Logger logger = LogManager.GetLogger("EventManager");
        private static readonly TimeSpan PopupInterval = TimeSpan.FromDays(1);

        private readonly CoreForm _coreForm;

        public EventManager(CoreForm coreForm)
        {
            _coreForm = coreForm;
        }

        /// <summary>
        /// Called on the window's thread when a search found updates.
        /// </summary>
        public void UpdatesAvailableEvent(int updateCount)
        {
            _coreForm.UpdateExclamationMode();
            if (updateCount <= 0 || _coreForm.IsActivated || ConfigManager.Instance.IsAutoDownload)
            {
                return;
            }
            ShowPopup(updateCount == 1
                ? "Es ist eine neue Aktualisierung verfügbar."
                : string.Format("Es sind {0} neue Aktualisierungen verfügbar.", updateCount));
        }

        /// <summary>
        /// Called on the window's thread when updates were downloaded automatically and wait for installation.
        /// </summary>
        public void UpdatesDownloadedEvent(int updateCount)
        {
            _coreForm.UpdateExclamationMode();
            if (updateCount <= 0 || _coreForm.IsActivated)
            {
                return;
            }
            ShowPopup(string.Format("{0} Aktualisierung(en) heruntergeladen und bereit zur Installation.", updateCount));
        }

        private void ShowPopup(string text)
        {
            var config = ConfigManager.Instance;
            if (DateTime.Now - config.LastPopupDate < PopupInterval)
            {
                logger.Info("Kein Hinweis, der letzte war am " + config.LastPopupDate);
                return;
            }
            config.LastPopupDate = DateTime.Now;
            config.WriteXML();

            var taskbarNotifier = new TaskbarNotifierForm();
            taskbarNotifier.UpdateInformation = true;
            taskbarNotifier.Show(_coreForm,
                                 _coreForm.PopupTitle,
                                 text,
                                 "Jetzt anzeigen", 700, 30000, 2500,
                                 MainForm.Page.PageUpdate,
                                 "Später");
        }
    }
}
