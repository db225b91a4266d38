/*
 * Extends the generated resource class with settings read from the appSettings section of the
 * application configuration, each with a built-in default. GetValueFromAppConfig is the single
 * lookup that every property below uses. The properties cache nothing, so each access reads the
 * configuration again. WindowIcon goes one step further: it takes the configured value as the name
 * of an icon property on Resources and reads that property by reflection.
 */
namespace Tallatix.InternetUpdate.BL.Properties
{
    class ResourcesEx : Resources
    {
        /// <summary>
        /// Any exception from the lookup, such as a missing key, ends in defaultvalue, so a
        /// misspelled key silently yields the default.
        /// </summary>
        internal static string GetValueFromAppConfig(string key, string defaultvalue)
        {
            try
            {
                var appReader = new System.Configuration.AppSettingsReader();
                var obj = appReader.GetValue(key, typeof(string));
                // GetValue was asked for typeof(string), so ToString returns that string as is.
                return obj.ToString();
            }
            catch
            {
                return defaultvalue;
            }
        }
        internal static System.Drawing.Icon WindowIcon
        {
          get 
          {
              // The configured value must equal the name of one of the static Icon properties on
              // Resources.
              var name = GetValueFromAppConfig("windowicon", "tallatix_windowicon");
              var ty = typeof(Resources);
              // Static together with Public and NonPublic is needed because the generated
              // properties are internal static.
              var pinfo = ty.GetProperty(name, 
                      System.Reflection.BindingFlags.Static 
                      | System.Reflection.BindingFlags.Public 
                      | System.Reflection.BindingFlags.NonPublic);
              // If no property has that name, GetProperty returns null and this line throws
              // NullReferenceException; a property of another type fails the Icon cast. The target
              // argument is ignored for a static property.
              return (System.Drawing.Icon)pinfo.GetValue(ty, null);
            }

        }
        public static string ProgramTitle
        {
          get
          {
              // Public, unlike the other settings, so code outside the assembly can read it.
              return GetValueFromAppConfig("programtitle", "Tallatix Info Service");
          }
        }
        internal static string TrayIcon
        {
          get 
          {
              return GetValueFromAppConfig("trayicon", "Images.tallatix_trayicon.bmp");
          }

        }
        internal static string TrayIconNoISCConnection
        {
            get
            {
                return GetValueFromAppConfig("trayicon_ISC_issue", "Images.tallatix_trayicon_no_ISC_connection.bmp");
            }

        }
        internal static string TrayIconUpdate
        {
            get
            {
                return GetValueFromAppConfig("trayiconupdate", "Images.tallatix_trayicon_update.bmp");
            }
        }
        internal static string CompanyName
        {
            get
            {
                return GetValueFromAppConfig("companyname", "Tallatix");
            }
        }
        internal static string SupportLink
        {
            get
            {
                return GetValueFromAppConfig("supportlink", "http://www.vendor.example/support/");
            }
        }
        internal static string FirewallLink
        {
            get
            {
                return GetValueFromAppConfig("firewalllink", 
@"http://www.vendor.example/support/portal_support/09018-0000/09018-0000-stammdaten/supportProductFAQDetail?ID=000000000013397&amp;searchTerms=None&amp;area=&amp;version=&amp;batchStart:int=0");
            }
        }
        internal static string HelpFile
        {
            get
            {
                return GetValueFromAppConfig("helpfile", "TallatixUpdateManager.chm");
            }
        }
        internal static string StatusUrl
        {
          get 
          {
              return GetValueFromAppConfig("statusurl", "http://status.download.vendor.example/");
          }
        }
        internal static string SystemReport
        {
            get
            {
                return GetValueFromAppConfig("systemreport", "systemreport@vendor.example");
            }
        }
        internal static string SystemReportSubject
        {
            get
            {
                return GetValueFromAppConfig("systemreportsubject", "Service-Report LISA");
            }
        }
        /// <summary>
        /// The default lists two registry subkey paths separated by a semicolon, with no hive
        /// prefix.
        /// </summary>
        internal static string RegBaseEx
        {
            get
            {
                return GetValueFromAppConfig("regbaseex", 
@"Software\Tallatix\Installiert;Software\Tallatix\Updates");
            }
        }
        /// <summary>
        /// Relative path; PathProvider.GetLogFileName joins it to the common application data
        /// folder.
        /// </summary>
        internal static string LogFile
        {
            get
            {
                return GetValueFromAppConfig("logfile", "Tallatix\\Update Manager\\Update Manager.txt");
            }
        }
        internal static string RssConfigSubPath
        {
            get
            {
                return GetValueFromAppConfig("rssconfigsubpath", "Tallatix\\Gemeinsame Dateien\\UpdateManager");
            }
        }
        /// <summary>
        /// Unlike RegBaseEx, this default carries the HKLM hive prefix in the string itself.
        /// </summary>
        internal static string RegFeedDir
        {
            get
            {
                return GetValueFromAppConfig("regfeeddir", 
@"HKLM\SOFTWARE\Tallatix\Gemeinsame Dateien\Update Manager\Verzeichnisse\Daten"
                    );
            }
        }
        /// <summary>
        /// Relative path with no drive or root.
        /// </summary>
        internal static string ConfigFileSubPath
        {
            get
            {
                return GetValueFromAppConfig("configfilesubpath", "Tallatix\\Update Manager\\Daten\\updatemanager-config.xml");
            }
        }
        internal static string MutexAssembly
        {
            get
            {
                return GetValueFromAppConfig("mutexassembly", "LxUpdateManager");
            }
        }
        /// <summary>
        /// Its default differs from that of MutexAssembly only in the case of the first letter.
        /// </summary>
        internal static string MutexIdentifier
        {
            get
            {
                return GetValueFromAppConfig("mutexidentifier", "lxUpdateManager");
            }
        }
        internal static string SetupMutexName
        {
            get
            {
                return GetValueFromAppConfig("setupmutexname", "Tallatix_Setup_running");
            }
        }
        internal static string ChannelName
        {
            get
            {
                return GetValueFromAppConfig("channelname", "LxIUUM_CmdLine");
            }
        }
    }
}
