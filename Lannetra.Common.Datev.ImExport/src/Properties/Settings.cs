/*
 * Exposes one application settings object for this library through the static Default accessor,
 * which always returns the same shared instance.
 */
using System.Configuration;

namespace Lannetra.Common.Datev.ImExport.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        
        /// <summary>
        /// Synchronized wraps the new instance so that settings access from several threads is
        /// serialized; the static initializer builds it once per type load.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
