namespace EcSlaveTestApplication {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed partial class Settings1 : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings1 defaultInstance = ((Settings1)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings1())));
        
        public static Settings1 Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int dwLinkModeIdx {
            get {
                return ((int)(this["dwLinkModeIdx"]));
            }
            set {
                this["dwLinkModeIdx"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool bUseRedundancy {
            get {
                return ((bool)(this["bUseRedundancy"]));
            }
            set {
                this["bUseRedundancy"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool bRasActive {
            get {
                return ((bool)(this["bRasActive"]));
            }
            set {
                this["bRasActive"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int dwLinkModeIdxRed {
            get {
                return ((int)(this["dwLinkModeIdxRed"]));
            }
            set {
                this["dwLinkModeIdxRed"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string szEniFilePath {
            get {
                return ((string)(this["szEniFilePath"]));
            }
            set {
                this["szEniFilePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("6000")]
        public uint dwRasSrvPort {
            get {
                return ((uint)(this["dwRasSrvPort"]));
            }
            set {
                this["dwRasSrvPort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool bLocalOrRemoteMaster {
            get {
                return ((bool)(this["bLocalOrRemoteMaster"]));
            }
            set {
                this["bLocalOrRemoteMaster"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string szRemoteIPAddress {
            get {
                return ((string)(this["szRemoteIPAddress"]));
            }
            set {
                this["szRemoteIPAddress"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("6000")]
        public int dwRemotePort {
            get {
                return ((int)(this["dwRemotePort"]));
            }
            set {
                this["dwRemotePort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int dwRemoteMasterInstance {
            get {
                return ((int)(this["dwRemoteMasterInstance"]));
            }
            set {
                this["dwRemoteMasterInstance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool bRemoteDownloadConfiguration {
            get {
                return ((bool)(this["bRemoteDownloadConfiguration"]));
            }
            set {
                this["bRemoteDownloadConfiguration"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool bAuxClockEnabled {
            get {
                return ((bool)(this["bAuxClockEnabled"]));
            }
            set {
                this["bAuxClockEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string szAdapterId {
            get {
                return ((string)(this["szAdapterId"]));
            }
            set {
                this["szAdapterId"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string szAdapterIdRed {
            get {
                return ((string)(this["szAdapterIdRed"]));
            }
            set {
                this["szAdapterIdRed"] = value;
            }
        }
    }
}
