// Stand-in for the LxMailCom COM server, which sent mail through the user's MAPI client. This one
// writes each message as an .eml file into a pickup folder: the registry value
// HKCU\Software\Tallatix\LxMailCom\PickupDirectory, else <temp>/LxMailCom.
using System;
using System.IO;
using System.Net.Mail;
using Microsoft.Win32;

namespace LXMAILCOMLib
{
    /// <summary>
    /// SendMsg works only between Logon and Logoff; it builds one MailMessage, adds the cc and
    /// attachment when given, and SmtpClient writes it into the pickup folder.
    /// </summary>
    public class LxMailCom10Class
    {
        private bool _loggedOn;

        public void Logon(int hwnd, string profile, string password, int flags, object reserved)
        {
            _loggedOn = true;
        }

        public void SendMsg(string to, string subject, string text, string attachmentPath, int flags, object reserved, string cc)
        {
            if (!_loggedOn)
                throw new InvalidOperationException("LxMailCom: not logged on");

            string dir = null;
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Tallatix\LxMailCom"))
            {
                if (key != null)
                    dir = key.GetValue("PickupDirectory") as string;
            }
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Path.GetTempPath(), "LxMailCom");
            Directory.CreateDirectory(dir);

            using (var message = new MailMessage("lisa@localhost", to, subject, text))
            using (var client = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = dir })
            {
                if (!string.IsNullOrEmpty(cc))
                    message.CC.Add(cc);
                if (!string.IsNullOrEmpty(attachmentPath))
                    message.Attachments.Add(new Attachment(attachmentPath));
                client.Send(message);
            }
        }

        public void Logoff()
        {
            _loggedOn = false;
        }
    }
}
