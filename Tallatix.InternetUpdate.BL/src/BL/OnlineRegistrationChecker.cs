/*
 * Decides whether an update may go ahead when it needs product registration. CanProceed reads
 * ShowDlg from the item's INI file and section, and only the value 1 requires registration. If the
 * registration file does not show a registered status, PerformOnlineReg runs a yes/no dialog loop.
 * That loop can start the registration program, whose path is stored in the registry, with /s,
 * wait up to two minutes and re-read the status. True means no registration is needed, the product
 * is already registered, or registration succeeded.
 */
using System;
using System.Windows.Forms;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.Configuration;
using Hmg.Core.Diagnostics.Logging;


namespace Tallatix.InternetUpdate.BL
{
    // Wenn ich merke, dass ein Update sich auf einen Registry Block bezieht, der gesetzt werden muss, der aber noch nicht gesetzt ist,
    // muss ich mich für das Update anmelden.
    // Wenn die Anmeldung erfolgreich war, wird das Update heruntergeladen und installiert.

    public class OnlineRegistrationChecker
    {
        /// <summary>
        /// States of the dialog loop in PerformOnlineReg. The first question leads to
        /// StartOnlineRegistration on Yes or CancelOnlineRegistration on No. Start ends with true
        /// or moves to RegistrationNotSuccessFull. Cancel's Yes and NotSuccessFull's No lead to
        /// RegistrationCanBeRepeated, which shows an info message and ends with false. Cancel's No
        /// and NotSuccessFull's Yes try Start again.
        /// </summary>
        private enum FSA
        {
            PerformOnlineRegistration, StartOnlineRegistration, CancelOnlineRegistration, RegistrationNotSuccessFull, RegistrationCanBeRepeated
        }
        private static Logger logger = LogManager.GetLogger("OnlineRegistrationChecker");
        public OnlineRegistrationChecker()
        {
        }

        /// <summary>
        /// Returns false without starting anything when the registry value holding the program path
        /// is empty. It also returns false on any exception while starting or waiting. Otherwise
        /// the outcome comes from IsProductRegistered, not from the process exit code.
        /// </summary>
        private bool StartOnlineReg(IDownloadItem item)
        {
            // Name der Online-Registrierung steht in der Registry

            string onlineRegApplication = LxInfoService.General.RegUtil.GetRegString("HKLM\\Software\\Tallatix\\Installiert\\LxRegi2\\exe");


            if (onlineRegApplication == "")
            {
                OnlineRegistrationChecker.logger.Error("Eintrag HKLM\\Software\\Tallatix\\Installiert\\LxRegi2\\exe fehlt");
                return false;
            }
            try
            {
                OnlineRegistrationChecker.logger.Info("Online Registrierung aufgerufen: " + onlineRegApplication);

                System.Diagnostics.Process p = System.Diagnostics.Process.Start(onlineRegApplication, "/s");
                // Max 120 Sekunden warten, damit Nutzer nicht von Frage überfallen wird
                p.WaitForExit(120000);
                // Reached after the program exits or after the wait times out, so a program still
                // open after two minutes is judged by the file as it is at that moment.
                bool isProductRegistered = this.IsProductRegistered(item);
                return isProductRegistered;
            }
            catch (Exception)
            {
                return false;
            }

        }


        private bool PerformOnlineReg(IDownloadItem item)
        {
            FSA state = FSA.PerformOnlineRegistration;

            // The loop is left only through its return statements; every state either returns or
            // sets the next state before break.
            while (true)
            {
                switch (state)
                {
                    case FSA.RegistrationCanBeRepeated:
                        // Abbruch
                        ErrorHandling.Error.InfoMessage("Die Aktualisierung kann nicht durchgeführt werden, Sie können den Vorgang jederzeit erneut starten.");
                        return false;

                    case FSA.PerformOnlineRegistration:
                        // Wollen Sie die Aktualisierung durchführen, unter der Voraussetzung, dass Sie dafür registriert sind?
                        // Sie müssen zuerst registriert sein. Wollen Sie dies jetzt durchführen?

                        if (MessageBox.Show("Diese Aktualisierung ist nur für registrierte Produkte verfügbar. Wollen Sie die Registrierung jetzt durchführen?",
                            ConfigManager.Instance.LISA, MessageBoxButtons.YesNo) == DialogResult.Yes)
                            state = FSA.StartOnlineRegistration;
                        else
                            state = FSA.CancelOnlineRegistration;

                        break;


                    case FSA.StartOnlineRegistration:
                        if (this.StartOnlineReg(item))
                        {
                            return true;
                        }
                        else
                        {
                            state = FSA.RegistrationNotSuccessFull;
                        }

                        break;

                    case FSA.CancelOnlineRegistration:
                        if (MessageBox.Show("Diese Aktualisierung ist nur für registrierte Produkte verfügbar. Ohne Registrierung kann die Aktualisierung nicht durchgeführt werden. Wollen Sie die Installation der Aktualisierung abbrechen?",
                            ConfigManager.Instance.LISA, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            state = FSA.RegistrationCanBeRepeated;
                        }
                        else
                        {
                            state = FSA.StartOnlineRegistration;
                        }
                        break;

                    case FSA.RegistrationNotSuccessFull:
                        // Leide kann die Registrierung nicht bestätigt werden. Einverstanden?
                        // Sie muessen zuerst registriert sein. Einverstanden?

                        if (MessageBox.Show("Die Online-Registrierung war nicht erfolgreich. Möchten Sie es erneut probieren? ",
                            ConfigManager.Instance.LISA, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            state = FSA.StartOnlineRegistration;
                        }
                        else
                        {
                            state = FSA.RegistrationCanBeRepeated;
                        }

                        break;

                    default:
                        return true;
                }
            }
            
        }


        /// <summary>
        /// Registered means the OnlineRegFile exists and its Reg section's Status, trimmed, is
        /// anything but 0. An empty file name or a missing file gives false. Example: Status= 0
        /// gives false and Status=1 gives true.
        /// </summary>
        internal bool IsProductRegistered(IDownloadItem item)
        {

            string regFilename = item.OnlineRegFile;
            OnlineRegistrationChecker.logger.Info("Name: " + item.Name);

            if (regFilename != "" && System.IO.File.Exists(regFilename))
            {
                string status = LxInfoService.General.IniFile.GetValue(regFilename, "Reg", "Status");

                OnlineRegistrationChecker.logger.Info("Reg File gefunden:" + regFilename);
                OnlineRegistrationChecker.logger.Info("Status=" + status);



                if (status.Trim() == "0")
                    return false;
                else
                    return true;
            }

            OnlineRegistrationChecker.logger.Info("Reg File nicht gefunden:" + regFilename);
            return false;
        }

        /// <summary>
        /// A null item never requires registration. Otherwise only a trimmed ShowDlg value of 1 in
        /// the item's LDC file section does, so 0, empty or other values do not.
        /// </summary>
        internal bool IsOnlineRegistrationRequired(IDownloadItem item)
        {

            if (item != null)
            {

                string showDlg = LxInfoService.General.IniFile.GetValue(item.LDCFilename, item.Section, "ShowDlg");

                if (showDlg.Trim() == "1")
                    return true;


            }
            return false;
        }

        // Wenn Online-Registrierung nicht erforderlich ist dann true
        // Wenn Online-Registrierung erforderlich ist 
        // und das Programm noch nicht registriert wurde
        // und nach Registrierung, das Programm nicht registriert ist, dann false
        // ansonsten true

        public bool CanProceed(IDownloadItem item)
        {

            bool isRegistrationRequired = this.IsOnlineRegistrationRequired(item);
            if (isRegistrationRequired)
            {
                // An already registered product skips the dialogs, so message boxes appear only
                // when the status check fails.
                if (this.IsProductRegistered(item))
                    return true;
                else
                {
                    // Blocks on modal message boxes and possibly on the registration program, so
                    // the caller waits until the user leaves the dialog loop.
                    bool isRegistered = this.PerformOnlineReg(item);
                    return isRegistered;
                }
            }
            else
                return true;

        }
    }
}
