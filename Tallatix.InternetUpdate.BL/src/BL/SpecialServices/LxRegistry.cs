using System;
using System.IO;
using Microsoft.Win32;

namespace Tallatix.InternetUpdate.BL.SpecialServices
{
    public class LxRegistry
    {
        private const string regHKLM = "HKLM";
        private const string regHKCU = "HKCU";

        public LxRegistry()
        {
        }

        /// <summary>
        /// Example: "/rHKLM\\Software\\X\\Inst;bin" reads value "Inst" under HKLM\Software\X and
        /// returns that value combined with "bin". Returns empty when no hive name is found or a
        /// key is missing.
        /// </summary>
        public static string GetLxPathFromRegistry(string regvalue)
        {
            // nachfolgende Registry-Syntax wird zerlegt: /rHKLM\\Designer;Pfad

            if (regvalue == string.Empty || regvalue == null)
            {
                return string.Empty;
            }

            regvalue = regvalue.Trim();
            // The "/r" prefix is optional; the text is trimmed first, so leading spaces do not
            // hide it.
            if (regvalue.StartsWith("/r", StringComparison.Ordinal))
            {
                regvalue = regvalue.Substring(2, regvalue.Length - 2);
            }

            String hive;
            // HKLM takes precedence when both hive names appear. Anything before the hive name is
            // discarded.
            int hiveIndex = regvalue.IndexOf(regHKLM);
            if (hiveIndex == -1)
            {
                hiveIndex = regvalue.IndexOf(regHKCU);
                if (hiveIndex == -1)
                {
                    return string.Empty;
                }

                hive = regHKCU;
            }
            else
            {
                hive = regHKLM;
            }
            regvalue = regvalue.Substring(hiveIndex);

            String[] arRegistry = regvalue.Split(';');
            // ArRegistry kann danach aussehen: 'HKLM\\Software\\valvavel\\BiberNet 3 Designer;Path'

            RegistryKey regKey;
            // Auswahl HKLM oder HKCU:
            if (hive.Equals(regHKLM))
            {
                regKey = Registry.LocalMachine;
            }
            else
            {
                regKey = Registry.CurrentUser;
            }
            // Pfad im Registry 'Software\\valvavel\\BiberNet 3 Designer' nun in einzelne RegistryKeys zerlegen
            String[] subKeys = arRegistry[0].Split('\\');
            // öffnen des RegKeys im Tiefstem Level (ohne letzten Key) der statt dessen in value enthalten ist
            for (int i = 1; (i < subKeys.Length - 1); i++)
            {
                regKey = regKey.OpenSubKey(subKeys[i]);
                if (regKey == null)
                {
                    return string.Empty;
                }
            }

            // The cast throws if the value is not a string. A missing value gives null.
            String keyValue = (String)regKey.GetValue(subKeys[subKeys.Length - 1]);
            regKey.Close();
            // schliesse RegKey

            // Übergabe von KeyValue möglich: HKLM\\Software\\myKey;KeyValue
            // überprüfen, ob KeyValue vorhanden und falls ja: beides kombinieren
            if (arRegistry.Length == 2)
            {
                return keyValue == null ? string.Empty : Path.Combine(keyValue, arRegistry[1]);
            }
            else
            {
                return keyValue;
            }
        }
    }
}
