namespace FSCRLib.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EllaVan\\File Server Change Reporter")]
        public string PRODUCT_CODE_VALUE {
            get {
                return ((string)(this["PRODUCT_CODE_VALUE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".consolidated")]
        public string CONSOLIDATED_SAVEAS_EXTENSION {
            get {
                return ((string)(this["CONSOLIDATED_SAVEAS_EXTENSION"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\d{14}\\.(evt|evtx)$")]
        public string AUTOSAVE_TIMESTAMP_EXT_REGEX {
            get {
                return ((string)(this["AUTOSAVE_TIMESTAMP_EXT_REGEX"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\d+\\.(evt|evtx)$")]
        public string AUTOSAVE_COUNTER_EXT_REGEX {
            get {
                return ((string)(this["AUTOSAVE_COUNTER_EXT_REGEX"]));
            }
        }
    }
}
