/*
 * Checks a downloaded file against the base64 digest and signature its download item carries.
 * VerifySignatures hashes the file at item.FullName with SHA-1, compares the hash byte by byte
 * with the decoded digest through CompareByteArrays, and only on a match verifies the DSA
 * signature with key parameters loaded from an embedded XML resource. Outcomes are recorded in
 * item.SignatureCheckResult, and unless silent is set a message box reports a missing file, a hash
 * mismatch, success or a failed signature.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Hmg.Core.Diagnostics.Logging;
using System.Security.Cryptography;
using System.Reflection;
using Properties=Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate.BL.SignatureHandling
{
    public class SignatureManager
    {
        private static Logger logger = LogManager.GetLogger("SignatureManaager");

        public SignatureManager()
        {
        }

        /// <summary>
        /// Both null counts as equal and one null as unequal; otherwise lengths must match, and the
        /// first differing index returns false, e.g. {1,2} against {1,3} stops at index 1.
        /// </summary>
        public static bool CompareByteArrays(byte[] data1, byte[] data2)
        {
            if (data1 == null && data2 == null)
            {
                return true;
            }
            if ((data1 == null) || (data2 == null))
            {
                return false;
            }
            if (data1.Length != data2.Length)
            {
                return false;
            }
            for (int i = 0; i < data1.Length; ++i)
            {
                if (data1[i] != data2[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Überprüfung der digitalen Signaturen
        /// </summary>
        public static bool VerifySignatures(IDownloadItem item, bool silent)
        {
            string strBase64Sign = item.SignatureBase64;
            string strBase64HashValue = item.DigestValueBase64;

            // An empty digest or signature leaves nothing to check: the result becomes NotChecked
            // and the method returns false.
            if (strBase64Sign == "" || strBase64HashValue == "")
            {
                item.SignatureCheckResult = eSignatureCheckResult.NotChecked;
                return false;
            }

            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Tallatix.InternetUpdate.BL.SignatureHandling.PubEncrypt.xml"))
            {
                DSACryptoServiceProvider provider = new DSACryptoServiceProvider();
                XmlDocument docKey = new XmlDocument();

                // If the key resource is missing, the method returns false and leaves
                // SignatureCheckResult as it was.
                if (stream == null)
                {
                    return false;
                }
                docKey.Load(stream);
                // The whole XML document is handed to the provider as its key.
                provider.FromXmlString(docKey.OuterXml);

                SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();

                string fileName = item.FullName;
                byte[] computedHash = null;
                string strMessage;
                // nötig, wenn sich die Update-Packs einmal auf der lokalen Platte befinden
                if (!File.Exists(fileName))
                {
                    if (silent == false)
                    {
                        strMessage = String.Format("Die Datei '{0}' existiert nicht. \nBitte laden Sie diesen Eintrag erst herunter.", fileName);
                        MessageBox.Show(strMessage);
                    }
                    return false;
                }
                using (Stream fileToCheck = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    // The hash covers the whole file and is computed before any base64 value is
                    // decoded.
                    computedHash = sha1.ComputeHash(fileToCheck);
                }

                byte[] hash;
                try
                {
                    // An undecodable digest is logged and counts as a hash failure, with no
                    // message box even when silent is false.
                    hash = Convert.FromBase64String(strBase64HashValue);
                }
                catch (Exception e)
                {
                    logger.Error("Hashwert-Format fehlerhaft:" + e.Message);
                    item.SignatureCheckResult = eSignatureCheckResult.HashFail;
                    return false;
                }

                // The digest is checked before the signature, so a damaged or partly downloaded
                // file ends as HashFail rather than SignatureFail.
                if (!CompareByteArrays(hash, computedHash))
                {
                    item.SignatureCheckResult = eSignatureCheckResult.HashFail;
                    if (silent == false)
                    {
                        strMessage = String.Format("Die Überprüfung der Datei '{0}' ergab einen Prüfsummenfehler. Bitte laden Sie diesen Eintrag erneut herunter.", fileName);
                        MessageBox.Show(strMessage);
                    }
                    return false;
                }

                byte[] sign;
                try
                {
                    sign = Convert.FromBase64String(strBase64Sign);
                }
                catch (Exception e)
                {
                    logger.Error("Signatur-Format fehlerhaft:" + e.Message);
                    item.SignatureCheckResult = eSignatureCheckResult.SignatureFail;
                    return false;
                }

                // The DSA check is run on the computed hash, which at this point equals the
                // decoded digest.
                if (provider.VerifySignature(computedHash, sign))
                {
                    item.SignatureCheckResult = eSignatureCheckResult.Valid;
                    if (silent == false)
                    {
                        MessageBox.Show("Die Echtheitsüberprüfung war erfolgreich. \nAlle Dateien wurden als authentisch erkannt.");
                    }
                    return true;
                }
                else
                {
                    if (silent == false)
                    {
                        strMessage = String.Format("Die Überprüfung der Datei '{0}' ergab, dass sie nicht authentisch ist, fehlerhaft ist oder durch einen Angreifer modifiziert wurde. Bitte laden Sie diesen Eintrag erneut herunter.", fileName);
                        MessageBox.Show(strMessage);

                    }
                    item.SignatureCheckResult = eSignatureCheckResult.SignatureFail;
                    return false;
                }
            }
        }
    }
}
