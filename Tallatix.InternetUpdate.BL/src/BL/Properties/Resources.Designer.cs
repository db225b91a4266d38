namespace Tallatix.InternetUpdate.BL.Properties
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Tallatix.InternetUpdate.BL.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string BlockedUpdatesMessage
        {
            get
            {
                return ResourceManager.GetString("BlockedUpdatesMessage", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap helpNew32
        {
            get
            {
                object obj = ResourceManager.GetObject("helpNew32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string InstallAfterProgramShutDownQuestion
        {
            get
            {
                return ResourceManager.GetString("InstallAfterProgramShutDownQuestion", resourceCulture);
            }
        }

        internal static System.Drawing.Icon tallatix_windowicon
        {
            get
            {
                object obj = ResourceManager.GetObject("tallatix_windowicon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string TallatixInfoService
        {
            get
            {
                return ResourceManager.GetString("TallatixInfoService", resourceCulture);
            }
        }

        internal static string LisaFeedbackV1_0
        {
            get
            {
                return ResourceManager.GetString("LisaFeedbackV1_0", resourceCulture);
            }
        }

        internal static string MessageCannotStartAppBecauseUpdateIsBeeingInstalled
        {
            get
            {
                return ResourceManager.GetString("MessageCannotStartAppBecauseUpdateIsBeeingInstalled", resourceCulture);
            }
        }

        internal static string MessageFormNoInternet
        {
            get
            {
                return ResourceManager.GetString("MessageFormNoInternet", resourceCulture);
            }
        }

        internal static string MessageOneServerIsOverloaded
        {
            get
            {
                return ResourceManager.GetString("MessageOneServerIsOverloaded", resourceCulture);
            }
        }

        internal static string MessageServerOverloaded
        {
            get
            {
                return ResourceManager.GetString("MessageServerOverloaded", resourceCulture);
            }
        }

        internal static string UpdateComponents
        {
            get
            {
                return ResourceManager.GetString("UpdateComponents", resourceCulture);
            }
        }

        internal static System.Drawing.Icon weka_windowicon
        {
            get
            {
                object obj = ResourceManager.GetObject("weka_windowicon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
