namespace CALBETEC.Mercury.Applications.AppDelivery.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/WsMercuryWebAPI/Delivery.asmx")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string DeliveryWebAPI {
            get {
                return ((string)(this["DeliveryWebAPI"]));
            }
            set {
                this["DeliveryWebAPI"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/WsMercuryWebAPI/AddressVerification.asmx")]
        public string AppDelivery_AddressWebAPI_AddressVerificationService {
            get {
                return ((string)(this["AppDelivery_AddressWebAPI_AddressVerificationService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/WsMercuryWebAPI/Delivery.asmx")]
        public string AppDelivery_DeliveryWebAPI_DPService {
            get {
                return ((string)(this["AppDelivery_DeliveryWebAPI_DPService"]));
            }
        }
    }
}
