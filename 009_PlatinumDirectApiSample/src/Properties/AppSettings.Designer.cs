namespace Platinum_DirectApi_Sample.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.1.0.0")]
    internal sealed class AppSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static AppSettings defaultInstance = ((AppSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new AppSettings())));
        
        public static AppSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>The direct-API server (GetToken and the messages); none is known, so it is set in the program's config.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DirectApiHostUrl {
            get {
                return ((string)(this["DirectApiHostUrl"]));
            }
        }
        
        /// <summary>The shared secret the requests are signed with.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DirectApiSecretKey {
            get {
                return ((string)(this["DirectApiSecretKey"]));
            }
        }
        
        /// <summary>The correlation id sent with each request (none when empty).</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DirectApiCorrelationHeader {
            get {
                return ((string)(this["DirectApiCorrelationHeader"]));
            }
        }
        
        /// <summary>The program's key at the server (the profile's AppKey).</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ApplicationKey {
            get {
                return ((string)(this["ApplicationKey"]));
            }
        }
        
        /// <summary>The server's path for an event.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("api/v2/direct/Event")]
        public string EventAction {
            get {
                return ((string)(this["EventAction"]));
            }
        }
        
        /// <summary>The server's path for the device profile (the one-time ping).</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("api/v2/direct/Profile")]
        public string ProfileAction {
            get {
                return ((string)(this["ProfileAction"]));
            }
        }
    }
}
