/*
 * Reads a type's COM class GUID, ProgId and category id from its attributes, and writes or removes
 * the matching entries under HKEY_CLASSES_ROOT\CLSID. RegisterModule combines the GUID and
 * category id to add an "Implemented Categories" subkey beneath the class's existing CLSID key.
 * UnregisterModule removes that CLSID key with everything below it. GetProgId is not used by
 * either registry method. Failures inside either registry method reach the caller as
 * UserException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace Lannetra.Common.ExternDasiModuleIntegration
{
    public static class COMWithCatid
    {
        /// <summary>
        /// Collects GuidAttribute values, inherited ones included because of
        /// GetCustomAttributes(true). First throws InvalidOperationException when no GuidAttribute
        /// is present, so such a type cannot be registered.
        /// </summary>
        public static string GetGuid(System.Reflection.MemberInfo type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            IEnumerable<string> results =
                from att in type.GetCustomAttributes(true)
                where att is System.Runtime.InteropServices.GuidAttribute
                select (att as System.Runtime.InteropServices.GuidAttribute).Value;

            return results.First();
        }

        /// <summary>
        /// Uses the same lookup for ProgIdAttribute and throws the same way when that attribute is
        /// missing.
        /// </summary>
        public static string GetProgId(System.Reflection.MemberInfo type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            IEnumerable<string> results =
                from att in type.GetCustomAttributes(true)
                where att is System.Runtime.InteropServices.ProgIdAttribute
                select (att as System.Runtime.InteropServices.ProgIdAttribute).Value;

            return results.First();
        }

        /// <summary>
        /// Yields null when the stored string does not parse as a Guid, and throws like GetGuid
        /// when the attribute is absent.
        /// </summary>
        public static string GetCatid(System.Reflection.MemberInfo type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            IEnumerable<string> results =
                from att in type.GetCustomAttributes(true)
                where att is global::Lannetra.Common.ExternDasiModuleIntegration.CatidAttribute
                select (att as global::Lannetra.Common.ExternDasiModuleIntegration.CatidAttribute).Catid;

            return results.First();
        }

        /// <summary>
        /// Registry-Element für Catid in der Registry anlegen.
        /// </summary>
        public static void RegisterModule(System.Type type)
        {
            // This check sits outside the try, so a null argument surfaces as
            // ArgumentNullException instead of being wrapped.
            if (type == null)
                throw new ArgumentNullException("type");
            try
            {
                string guid = GetGuid(type);
                string catid = GetCatid(type);

                RegistryKey rootKey = Registry.ClassesRoot;
                //CAUTION: This is for 32 bit. Please match the registry database view if you make a 64 bit version, see MSDN "RegistryView" parameter!
                RegistryKey subKey = rootKey.OpenSubKey("CLSID\\{" + guid + "}", /*writable=*/true);
                // The CLSID key is opened, not created, so it must already exist. Trim removes any
                // braces, so a catid of "{x}" or "x" both give "Implemented Categories\{x}".
                subKey.CreateSubKey("Implemented Categories\\{" + catid.Trim('{', '}') + "}");
                subKey.Close();
            }
            catch (Exception e)
            {
                // Any failure in the try, such as a missing attribute or CLSID key, is rethrown
                // with the type name and the original exception as inner exception.
                string errorMessage = "Fehler beim Registrieren von " + type.ToString();
                throw new Tallatix.Common.Exceptions.UserException(errorMessage, e);
            }
        }

        /// <summary>
        /// CLSID-Schlüssel des Typs aus der Registry löschen falls noch vorhanden.
        /// </summary>
        public static void UnregisterModule(System.Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            try
            {
                string guid = GetGuid(type);
                RegistryKey rootKey = Registry.ClassesRoot;
                //CAUTION: This is for 32 bit. Please match the registry database view if you make a 64 bit version, see MSDN "RegistryView" parameter!
                string guidKey = "CLSID\\{" + guid + "}";

                // DeleteSubKeyTree throws when the key is missing, so this check turns
                // unregistering an unregistered type into a no-op. Deleting the tree also removes
                // the category entry that RegisterModule added.
                if (rootKey.OpenSubKey(guidKey) != null)
                {
                    rootKey.DeleteSubKeyTree(guidKey);
                }
            }
            catch (Exception e)
            {
                string errorMessage = "Fehler beim Deregistrieren von " + type.ToString();
                throw new Tallatix.Common.Exceptions.UserException(errorMessage, e);
            }
        }
    }
}
