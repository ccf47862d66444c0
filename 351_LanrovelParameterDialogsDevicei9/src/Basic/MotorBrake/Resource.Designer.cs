// Written for the build: the strongly-typed class for the motor brake page's Resource.resx, which the
// first commit names but does not hold. Only the members the page calls; no part holds the texts, so each
// string is its own name, and each image is one blank placeholder.
namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake {
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string DisabledBec {
            get {
                return ResourceManager.GetString("DisabledBec", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Grind_in_brake_1_500x275 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Grind_in_brake_1_500x275", resourceCulture);
            }
        }
        
        internal static string LoginToRemoveAccessProtection {
            get {
                return ResourceManager.GetString("LoginToRemoveAccessProtection", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Motor_brake_1125x250 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Motor_brake_1125x250", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Motor_brake_1_70x30 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Motor_brake_1_70x30", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Motor_brake_2_70x30 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Motor_brake_2_70x30", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Motor_brake_control_switch_0_50x55 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Motor_brake_control_switch_0_50x55", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Motor_brake_control_switch_1_50x55 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Motor_brake_control_switch_1_50x55", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Motor_brake_control_switch_2_50x55 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Motor_brake_control_switch_2_50x55", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Motor_brake_control_switch_3_50x55 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Motor_brake_control_switch_3_50x55", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Motor_brake_mode_switch_0_50x55 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Motor_brake_mode_switch_0_50x55", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Motor_brake_mode_switch_1_50x55 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Motor_brake_mode_switch_1_50x55", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Motor_brake_mode_switch_2_50x55 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Motor_brake_mode_switch_2_50x55", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Motor_brake_switch_R2a_70x30 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Motor_brake_switch_R2a_70x30", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Motor_brake_switch_R2b_70x30 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Motor_brake_switch_R2b_70x30", resourceCulture);
            }
        }
        
        internal static string OnlineConnectionNecessary {
            get {
                return ResourceManager.GetString("OnlineConnectionNecessary", resourceCulture);
            }
        }
        
        internal static string OnlineOnly {
            get {
                return ResourceManager.GetString("OnlineOnly", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Progressbar_1_250x20 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Progressbar_1_250x20", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Progressbar_20_250x20 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Progressbar_20_250x20", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Progressbar_40_250x20 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Progressbar_40_250x20", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Progressbar_60_250x20 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Progressbar_60_250x20", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Progressbar_80_250x20 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Progressbar_80_250x20", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap SBC_220x175 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("SBC_220x175", resourceCulture);
            }
        }
        
        internal static string ValueTooSmallCheckTheSettings {
            get {
                return ResourceManager.GetString("ValueTooSmallCheckTheSettings", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap i900_x106_x107_200x200 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("i900_x106_x107_200x200", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ic_info_16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("ic_info_16x16", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ic_led_error_red_16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("ic_led_error_red_16x16", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap message_abort_40x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("message_abort_40x40", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap message_warning_20x20 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("message_warning_20x20", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap message_warning_40x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("message_warning_40x40", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap reference_1_16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("reference_1_16x16", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap reference_2_16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("reference_2_16x16", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap reference_3_16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("reference_3_16x16", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap reference_4_16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("reference_4_16x16", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap reference_5_16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("reference_5_16x16", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap right_32x32 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("right_32x32", resourceCulture);
            }
        }
    }
}
