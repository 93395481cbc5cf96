/*
 * Exposes one user-scoped setting, LastLoginUsername, through a single shared instance wrapped by
 * ApplicationSettingsBase.Synchronized so reads and writes from several threads are serialized.
 */
using System.Configuration;
using System.Diagnostics;

namespace DalveRo.Properties 
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastLoginUsername {
            get {
                // Reads through the base indexer and casts to string; the default is an empty
                // string, and an assignment stays in memory until Save is called on Default.
                return ((string)(this["LastLoginUsername"]));
            }
            set {
                this["LastLoginUsername"] = value;
            }
        }
    }
}
