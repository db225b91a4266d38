using System.IO;
using Tallatix.BusinessComponents.Administration.Objects;
using Tallatix.BusinessComponents.Core.Objects;

namespace Lannetra.Common.Sepa.DirectDebit.Model
{
    /// <summary>
    /// Folders of the host installation the direct-debit parts read their templates, style sheets
    /// and help from; all lie below the session's application root.
    /// </summary>
    public static class ApplicationInfo
    {
        private const string FormFolderName = "Forms";
        private const string LfoApplicationShortName = "LFO";

        public static string HelpFileDirectDebit
        {
            get { return "SEPALAST.chm"; }
        }

        /// <summary>
        /// Folder of the Word templates.
        /// </summary>
        public static string FormPath
        {
            get { return Path.Combine(ApplicationRoot, FormFolderName); }
        }

        /// <summary>
        /// Folder holding the Sepa folder with the print style sheets.
        /// </summary>
        public static string HtmlPath
        {
            get { return ApplicationRoot; }
        }

        public static string HelpPath
        {
            get { return GetPath(PathParameter.HELPROOT, Path.Combine(ApplicationRoot, "Help")); }
        }

        /// <summary>
        /// 1 when the application runs as an option of LFO, i.e. LFO is enabled for the active
        /// company besides it; else 0.
        /// </summary>
        public static int IsOptionLfo(string applicationShortName)
        {
            var companyManager = SessionInstance.Instance.GetManager<ICompanyManager>();
            return applicationShortName != null &&
                   applicationShortName.ToUpperInvariant() != LfoApplicationShortName &&
                   companyManager.IsApplicationEnabled(LfoApplicationShortName) ? 1 : 0;
        }

        private static string ApplicationRoot
        {
            get { return GetPath(PathParameter.APPLICATIONROOT, Path.GetDirectoryName(typeof(ApplicationInfo).Assembly.Location)); }
        }

        private static string GetPath(PathParameter pathParameter, string defaultPath)
        {
            string path;
            return SessionInstance.Instance.Information.Paths.TryGetValue(pathParameter, out path) ? path : defaultPath;
        }
    }
}
