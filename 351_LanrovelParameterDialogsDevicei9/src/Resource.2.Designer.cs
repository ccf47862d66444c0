namespace Lanrovel.ParameterDialogs.Devicei900 {
    public partial class Resource {
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_cross_cutter_100x100 {
            get {
                object obj = ResourceManager.GetObject("ic_cross_cutter_100x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_cross_cutter_50x50 {
            get {
                object obj = ResourceManager.GetObject("ic_cross_cutter_50x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_error_16x16 {
            get {
                object obj = ResourceManager.GetObject("ic_error_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ethercat_logo_100x50 {
            get {
                object obj = ResourceManager.GetObject("ic_ethercat_logo_100x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ethercat_logo_150x75 {
            get {
                object obj = ResourceManager.GetObject("ic_ethercat_logo_150x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ethercat_logo_150x751 {
            get {
                object obj = ResourceManager.GetObject("ic_ethercat_logo_150x751", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ethercat_logo_150x752 {
            get {
                object obj = ResourceManager.GetObject("ic_ethercat_logo_150x752", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ethernet_ip_logo_100x50 {
            get {
                object obj = ResourceManager.GetObject("ic_ethernet_ip_logo_100x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ethernet_ip_logo_150x75 {
            get {
                object obj = ResourceManager.GetObject("ic_ethernet_ip_logo_150x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_firewall_logo {
            get {
                object obj = ResourceManager.GetObject("ic_firewall_logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_info_16x16 {
            get {
                object obj = ResourceManager.GetObject("ic_info_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_led_error_red_16x16 {
            get {
                object obj = ResourceManager.GetObject("ic_led_error_red_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_left_32x32 {
            get {
                object obj = ResourceManager.GetObject("ic_left_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_opc_ua_logo_150x75 {
            get {
                object obj = ResourceManager.GetObject("ic_opc_ua_logo_150x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_profibus_logo_100x50 {
            get {
                object obj = ResourceManager.GetObject("ic_profibus_logo_100x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_profibus_logo_150x75 {
            get {
                object obj = ResourceManager.GetObject("ic_profibus_logo_150x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_refresh_16x16 {
            get {
                object obj = ResourceManager.GetObject("ic_refresh_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_refresh_32x32 {
            get {
                object obj = ResourceManager.GetObject("ic_refresh_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_safety_over_ethercat_logo_150x75 {
            get {
                object obj = ResourceManager.GetObject("ic_safety_over_ethercat_logo_150x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TA003: Drive profile.
        /// </summary>
        public static string ic_ta_ac_drive_profile {
            get {
                return ResourceManager.GetString("ic_ta_ac_drive_profile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_ac_drive_profile_100x100 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_ac_drive_profile_100x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_ac_drive_profile_50x50 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_ac_drive_profile_50x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TA005: Drive profile CiA 402.
        /// </summary>
        public static string ic_ta_cia402 {
            get {
                return ResourceManager.GetString("ic_ta_cia402", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_cia402_100x100 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_cia402_100x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_cia402_50x50 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_cia402_50x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TA006: CiA 402 advanced.
        /// </summary>
        public static string ic_ta_cia402_advanced {
            get {
                return ResourceManager.GetString("ic_ta_cia402_advanced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_cia402_advanced_100x100 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_cia402_advanced_100x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TA012: Electronic gear.
        /// </summary>
        public static string ic_ta_electronic_gear {
            get {
                return ResourceManager.GetString("ic_ta_electronic_gear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_electronic_gear_100x100 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_electronic_gear_100x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_electronic_gear_50x50 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_electronic_gear_50x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TA007: Speed control.
        /// </summary>
        public static string ic_ta_speed_control {
            get {
                return ResourceManager.GetString("ic_ta_speed_control", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_speed_control_100x100 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_speed_control_100x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_speed_control_50x50 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_speed_control_50x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TA008: Syncronisation.
        /// </summary>
        public static string ic_ta_syncronisation {
            get {
                return ResourceManager.GetString("ic_ta_syncronisation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_syncronisation_100x100 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_syncronisation_100x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_syncronisation_50x50 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_syncronisation_50x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TA015: Table positioning.
        /// </summary>
        public static string ic_ta_table_positioning {
            get {
                return ResourceManager.GetString("ic_ta_table_positioning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_table_positioning_100x100 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_table_positioning_100x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_table_positioning_50x50 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_table_positioning_50x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drive mode unknown.
        /// </summary>
        public static string ic_ta_unknown {
            get {
                return ResourceManager.GetString("ic_ta_unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TA000: User.
        /// </summary>
        public static string ic_ta_user {
            get {
                return ResourceManager.GetString("ic_ta_user", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_user_100x100 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_user_100x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_user_50x50 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_user_50x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_winder_100x100 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_winder_100x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_ta_winder_50x50 {
            get {
                object obj = ResourceManager.GetObject("ic_ta_winder_50x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TA016: Winder, speed controlled.
        /// </summary>
        public static string ic_ta_winder_speed_controlled {
            get {
                return ResourceManager.GetString("ic_ta_winder_speed_controlled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TA017: Winder, torque controlled.
        /// </summary>
        public static string ic_ta_winder_torque_controlled {
            get {
                return ResourceManager.GetString("ic_ta_winder_torque_controlled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_virtual_master_100x100 {
            get {
                object obj = ResourceManager.GetObject("ic_virtual_master_100x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_virtual_master_50x50 {
            get {
                object obj = ResourceManager.GetObject("ic_virtual_master_50x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The parameter identification has been aborted..
        /// </summary>
        public static string IdentificationAborted {
            get {
                return ResourceManager.GetString("IdentificationAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameter identification is still in progress. Please stop parameter identification first..
        /// </summary>
        public static string IdentificationAlreadyRunning {
            get {
                return ResourceManager.GetString("IdentificationAlreadyRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The parameter identification has been successfully completed. Please click the button &apos;Load&apos; to transfer the calculated parameters to your drive..
        /// </summary>
        public static string IdentificationCompletedSuccessfully {
            get {
                return ResourceManager.GetString("IdentificationCompletedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The parameter identification has been not successfully completed..
        /// </summary>
        public static string IdentificationWasNotCompletedSuccessfully {
            get {
                return ResourceManager.GetString("IdentificationWasNotCompletedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The " \ &apos; parameters are being identified. Please wait..
        /// </summary>
        public static string IdentifyingInputParameters {
            get {
                return ResourceManager.GetString("IdentifyingInputParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Increments (inc) per revolution.
        /// </summary>
        public static string IncPerRev {
            get {
                return ResourceManager.GetString("IncPerRev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Initial_diameter_identification_1175x500 {
            get {
                object obj = ResourceManager.GetObject("Initial_diameter_identification_1175x500", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initialization phase.
        /// </summary>
        public static string Initialization {
            get {
                return ResourceManager.GetString("Initialization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The initialization of controller settings has been aborted by user..
        /// </summary>
        public static string InitializationOfControllerSettingsAborted {
            get {
                return ResourceManager.GetString("InitializationOfControllerSettingsAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The initialization of monitoring settings has been aborted by user..
        /// </summary>
        public static string InitializationOfMonitoringSettingsAborted {
            get {
                return ResourceManager.GetString("InitializationOfMonitoringSettingsAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initialization of controller block.
        /// </summary>
        public static string InitializeControllerSettingsHeadline {
            get {
                return ResourceManager.GetString("InitializeControllerSettingsHeadline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initialize inverter characteristic.
        /// </summary>
        public static string InitializeInverterCharacteristic {
            get {
                return ResourceManager.GetString("InitializeInverterCharacteristic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initialization of monitoring block.
        /// </summary>
        public static string InitializeMonitoringSettingsHeadline {
            get {
                return ResourceManager.GetString("InitializeMonitoringSettingsHeadline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initialization of speed controller block.
        /// </summary>
        public static string InitializeSpeedControllerSettingsHeadline {
            get {
                return ResourceManager.GetString("InitializeSpeedControllerSettingsHeadline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap InteractionPanelBackground {
            get {
                object obj = ResourceManager.GetObject("InteractionPanelBackground", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap InteractionPanelBackground_697x131 {
            get {
                object obj = ResourceManager.GetObject("InteractionPanelBackground_697x131", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_1300x1265 {
            get {
                object obj = ResourceManager.GetObject("Interface_1300x1265", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_1325x850 {
            get {
                object obj = ResourceManager.GetObject("Interface 1325x850", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_1400x1125 {
            get {
                object obj = ResourceManager.GetObject("Interface_1400x1125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_1400x1300 {
            get {
                object obj = ResourceManager.GetObject("Interface_1400x1300", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_1400x1375 {
            get {
                object obj = ResourceManager.GetObject("Interface_1400x1375", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_Basic_Drive_Functions_1400x475 {
            get {
                object obj = ResourceManager.GetObject("Interface_Basic_Drive_Functions_1400x475", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_EG_1400x1375 {
            get {
                object obj = ResourceManager.GetObject("Interface_EG_1400x1375", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_Overview_1_1400x425 {
            get {
                object obj = ResourceManager.GetObject("Interface_Overview_1_1400x425", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_Overview_1_a_1400x425 {
            get {
                object obj = ResourceManager.GetObject("Interface_Overview_1_a_1400x425", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_Overview_1_b_1400x425 {
            get {
                object obj = ResourceManager.GetObject("Interface_Overview_1_b_1400x425", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_Overview_2_1400x650 {
            get {
                object obj = ResourceManager.GetObject("Interface_Overview_2_1400x650", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_Overview_2_a_1400x700 {
            get {
                object obj = ResourceManager.GetObject("Interface_Overview_2_a_1400x700", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_Overview_2_b_1400x700 {
            get {
                object obj = ResourceManager.GetObject("Interface_Overview_2_b_1400x700", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_switch_L_closed_70x50 {
            get {
                object obj = ResourceManager.GetObject("Interface_switch_L_closed_70x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_switch_L_open_70x50 {
            get {
                object obj = ResourceManager.GetObject("Interface_switch_L_open_70x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_switch_R_closed_70x50 {
            get {
                object obj = ResourceManager.GetObject("Interface_switch_R_closed_70x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_switch_R_open_70x50 {
            get {
                object obj = ResourceManager.GetObject("Interface_switch_R_open_70x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_TablePos_1400x1375 {
            get {
                object obj = ResourceManager.GetObject("Interface_TablePos_1400x1375", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_Virtual_Master_1400x625 {
            get {
                object obj = ResourceManager.GetObject("Interface_Virtual_Master_1400x625", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interface_WinderDancer_1400x1375 {
            get {
                object obj = ResourceManager.GetObject("Interface_WinderDancer_1400x1375", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interpolation_cyclic_sync_position_mode_850x600 {
            get {
                object obj = ResourceManager.GetObject("Interpolation_cyclic_sync_position_mode_850x600", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap interpolation_cyclic_sync_torque_mode_750x525 {
            get {
                object obj = ResourceManager.GetObject("interpolation_cyclic_sync_torque_mode_750x525", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interpolation_cyclic_sync_velocity_mode_850x600 {
            get {
                object obj = ResourceManager.GetObject("Interpolation_cyclic_sync_velocity_mode_850x600", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interpolation_torque_offset_825x475 {
            get {
                object obj = ResourceManager.GetObject("Interpolation_torque_offset_825x475", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Interpolation_velocity_825x475 {
            get {
                object obj = ResourceManager.GetObject("Interpolation_velocity_825x475", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define interpolation point 1.
        /// </summary>
        public static string InterpolationPoint1 {
            get {
                return ResourceManager.GetString("InterpolationPoint1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define interpolation point 2.
        /// </summary>
        public static string InterpolationPoint2 {
            get {
                return ResourceManager.GetString("InterpolationPoint2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An invalid value was entered for one or more parameters..
        /// </summary>
        public static string InvalidParameterValue {
            get {
                return ResourceManager.GetString("InvalidParameterValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap inverter_i900_A_125x175 {
            get {
                object obj = ResourceManager.GetObject("inverter_i900_A_125x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap inverter_i900_A_50x150 {
            get {
                object obj = ResourceManager.GetObject("inverter_i900_A_50x150", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap inverter_i900_B_125x175 {
            get {
                object obj = ResourceManager.GetObject("inverter_i900_B_125x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap inverter_i900_B_50x150 {
            get {
                object obj = ResourceManager.GetObject("inverter_i900_B_50x150", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inverter has no definition of the sensor characteristic.
        /// </summary>
        public static string InverterWithoutPredefinedSensorCharacteristic {
            get {
                return ResourceManager.GetString("InverterWithoutPredefinedSensorCharacteristic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_AI___force_75x100 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_AI___force_75x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_AI___no_force_75x100 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_AI___no_force_75x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_AI_1200x100 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_AI_1200x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_AI_600x100 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_AI_600x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_DI___force_50x225 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_DI___force_50x225", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_DI___force_50x225_1 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_DI___force_50x225_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_DI___no_force_50x225 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_DI___no_force_50x225", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_DI___no_force_50x225_1 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_DI___no_force_50x225_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_DI_1000x225 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_DI_1000x225", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_DI_600x200 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_DI_600x200", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_DO___force_50x75_1 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_DO___force_50x75_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_DO___no_force_50x75 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_DO___no_force_50x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_DO___no_force_50x75_1 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_DO___no_force_50x75_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_DO_1000x75 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_DO_1000x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_configuration_DO_600x50 {
            get {
                object obj = ResourceManager.GetObject("IO_configuration_DO_600x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_ext__configuration_DI___force_50x275 {
            get {
                object obj = ResourceManager.GetObject("IO_ext__configuration_DI___force_50x275", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_ext__configuration_DI___no_force_50x275 {
            get {
                object obj = ResourceManager.GetObject("IO_ext__configuration_DI___no_force_50x275", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_ext__configuration_DO___force_50x275 {
            get {
                object obj = ResourceManager.GetObject("IO_ext__configuration_DO___force_50x275", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_ext__configuration_DO___no_force_50x275 {
            get {
                object obj = ResourceManager.GetObject("IO_ext__configuration_DO___no_force_50x275", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_terminal_extension_1100x675 {
            get {
                object obj = ResourceManager.GetObject("IO_terminal_extension_1100x675", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IO_terminals_1100x650 {
            get {
                object obj = ResourceManager.GetObject("IO_terminals_1100x650", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This information is mandatory (green).
        /// </summary>
        public static string IsMandatory {
            get {
                return ResourceManager.GetString("IsMandatory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Isolation class.
        /// </summary>
        public static string IsolationClass {
            get {
                return ResourceManager.GetString("IsolationClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is there a brake?.
        /// </summary>
        public static string IsThereABrake {
            get {
                return ResourceManager.GetString("IsThereABrake", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Kinematic_1_100x350 {
            get {
                object obj = ResourceManager.GetObject("Kinematic_1_100x350", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Kinematic_1_100x550 {
            get {
                object obj = ResourceManager.GetObject("Kinematic_1_100x550", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Kinematic_2_100x375 {
            get {
                object obj = ResourceManager.GetObject("Kinematic_2_100x375", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Kinematic_2_50x70 {
            get {
                object obj = ResourceManager.GetObject("Kinematic_2_50x70", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Kinematic_formula_1_125x200 {
            get {
                object obj = ResourceManager.GetObject("Kinematic_formula_1_125x200", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Kinematic_formula_2_75x100 {
            get {
                object obj = ResourceManager.GetObject("Kinematic_formula_2_75x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Kinematic_formula_3_75x50 {
            get {
                object obj = ResourceManager.GetObject("Kinematic_formula_3_75x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Kinematic_formula_4_125x100 {
            get {
                object obj = ResourceManager.GetObject("Kinematic_formula_4_125x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Kinematic_formula_5_220x25 {
            get {
                object obj = ResourceManager.GetObject("Kinematic_formula_5_220x25", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick stop can only be used with Drive enabled!.
        /// </summary>
        public static string labelQuickStop1 {
            get {
                return ResourceManager.GetString("labelQuickStop1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When quick stop is set the drive is stopped using the linear quick stop time and all users are set to local!.
        /// </summary>
        public static string labelQuickStop2 {
            get {
                return ResourceManager.GetString("labelQuickStop2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No data for encoder 2 available.
        /// </summary>
        public static string LblNoDataForEncoder {
            get {
                return ResourceManager.GetString("LblNoDataForEncoder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap LED_error_red_16x16 {
            get {
                object obj = ResourceManager.GetObject("LED_error_red_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap LED_off_grey_16x16 {
            get {
                object obj = ResourceManager.GetObject("LED_off_grey_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap LED_on_green_16x16 {
            get {
                object obj = ResourceManager.GetObject("LED_on_green_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Length_counter_875x150 {
            get {
                object obj = ResourceManager.GetObject("Length_counter_875x150", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap limited_150x100 {
            get {
                object obj = ResourceManager.GetObject("limited_150x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Limited_150x100_ {
            get {
                object obj = ResourceManager.GetObject("Limited_150x100_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap line_50x10 {
            get {
                object obj = ResourceManager.GetObject("line_50x10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linear movement.
        /// </summary>
        public static string LinearMovement {
            get {
                return ResourceManager.GetString("LinearMovement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load Parameter.
        /// </summary>
        public static string LoadParameter {
            get {
                return ResourceManager.GetString("LoadParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred by loading parameters into drive..
        /// </summary>
        public static string LoadParameterError {
            get {
                return ResourceManager.GetString("LoadParameterError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The parameters have been identified and you can load the calculated parameters to your drive by pressing the ‘Load’ button!.
        /// </summary>
        public static string LoadPostionAndSpeedControllers {
            get {
                return ResourceManager.GetString("LoadPostionAndSpeedControllers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Login_logout_32x32 {
            get {
                object obj = ResourceManager.GetObject("Login_logout_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To remove access protection you need to login..
        /// </summary>
        public static string LoginToRemoveAccessProtection {
            get {
                return ResourceManager.GetString("LoginToRemoveAccessProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - m -.
        /// </summary>
        public static string M {
            get {
                return ResourceManager.GetString("M", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap manual_jog_450x250 {
            get {
                object obj = ResourceManager.GetObject("manual_jog_450x250", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap manual_line_jogging_450x250 {
            get {
                object obj = ResourceManager.GetObject("manual_line_jogging_450x250", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Manual_Open_Loop_profiles_700x425 {
            get {
                object obj = ResourceManager.GetObject("Manual_Open_Loop_profiles_700x425", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Mark_and_correction_window_1_1200x350 {
            get {
                object obj = ResourceManager.GetObject("Mark_and_correction_window_1_1200x350", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Mark_and_correction_window_2_1200x350 {
            get {
                object obj = ResourceManager.GetObject("Mark_and_correction_window_2_1200x350", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Mark_and_correction_window_tool_950x275 {
            get {
                object obj = ResourceManager.GetObject("Mark_and_correction_window_tool_950x275", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Mark_window_tool {
            get {
                object obj = ResourceManager.GetObject("Mark_window_tool", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Mark1 {
            get {
                object obj = ResourceManager.GetObject("Mark1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
