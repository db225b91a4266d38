/*
 * Supplies the program's title through one shared instance: Lisa loads it lazily from resources
 * and caches it, and the static InfoServiceName forwards to that instance for use as a dialog
 * caption.
 */
using System;
using System.Configuration;

namespace Tallatix.InternetUpdate.BL.Configuration
{
    public class AppConfigValues
    {
        private static AppConfigValues _AppConfigValues = new AppConfigValues();

        public static AppConfigValues Instance
        {
            get { return _AppConfigValues; }
        }

        private string _lisa;

        public string Lisa
        {
            get
            {
                // A cached non-null title is returned without reading resources again; assigning
                // null to Lisa makes the next read load it anew.
                if (_lisa != null)
                {
                    return _lisa;
                }

                try
                {
                    AppSettingsReader appSettingsReader = new AppSettingsReader();
                    _lisa = Properties.ResourcesEx.ProgramTitle;
                }
                catch (Exception)
                {
                    // Any exception while reading ProgramTitle falls back to the
                    // TallatixInfoService resource string.
                    _lisa = Properties.Resources.TallatixInfoService;
                }

                return _lisa;
            }
            set
            {
                _lisa = value;
            }
        }

        #region ApplicationConstants

            public static string InfoServiceName
            {
                get {
                    return Instance.Lisa;
                }
            }

        #endregion
    }
}
