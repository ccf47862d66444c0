namespace Lanrovel.ParameterDialogs.Devicei900 {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.ParameterDialogs.Devicei900.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap fb_ramp_generator_70x40 {
            get {
                object obj = ResourceManager.GetObject("fb_ramp_generator_70x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap fb_signal_flow_70x40 {
            get {
                object obj = ResourceManager.GetObject("fb_signal_flow_70x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string FeedbackEvaluation {
            get {
                return ResourceManager.GetString("FeedbackEvaluation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Field_oriented_control__ASM____no_SLVC_905x525 {
            get {
                object obj = ResourceManager.GetObject("Field_oriented_control__ASM____no_SLVC_905x525", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Field_oriented_control__ASM____SLVC_905x525 {
            get {
                object obj = ResourceManager.GetObject("Field_oriented_control__ASM____SLVC_905x525", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Field_oriented_control__ASM__1345x525 {
            get {
                object obj = ResourceManager.GetObject("Field_oriented_control__ASM__1345x525", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Field_oriented_control__ASM__2250x500 {
            get {
                object obj = ResourceManager.GetObject("Field_oriented_control__ASM__2250x500", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Field_oriented_control__SM____no_SL_PSM_975x525 {
            get {
                object obj = ResourceManager.GetObject("Field_oriented_control__SM____no_SL_PSM_975x525", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Field_oriented_control__SM____SL_PSM_975x525 {
            get {
                object obj = ResourceManager.GetObject("Field_oriented_control__SM____SL_PSM_975x525", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Field_oriented_control__SM__1000x525 {
            get {
                object obj = ResourceManager.GetObject("Field_oriented_control__SM__1000x525", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Field_oriented_control__SM__1975x500 {
            get {
                object obj = ResourceManager.GetObject("Field_oriented_control__SM__1975x500", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string FieldOrientedControl_ASM_ {
            get {
                return ResourceManager.GetString("FieldOrientedControl(ASM)", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string FieldOrientedControl_SM_ {
            get {
                return ResourceManager.GetString("FieldOrientedControl(SM)", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Flexible_IO_configuration_725x1375 {
            get {
                object obj = ResourceManager.GetObject("Flexible_IO_configuration_725x1375", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Flexible_IO_configuration_750x1150 {
            get {
                object obj = ResourceManager.GetObject("Flexible_IO_configuration_750x1150", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Following_error_300x325 {
            get {
                object obj = ResourceManager.GetObject("Following_error_300x325", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Forced_ventilated_standard_motor_225x175 {
            get {
                object obj = ResourceManager.GetObject("Forced_ventilated_standard_motor_225x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Fourway_control_switch_0_50x55 {
            get {
                object obj = ResourceManager.GetObject("Fourway_control_switch_0_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Fourway_control_switch_1_50x55 {
            get {
                object obj = ResourceManager.GetObject("Fourway_control_switch_1_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Fourway_control_switch_2_50x55 {
            get {
                object obj = ResourceManager.GetObject("Fourway_control_switch_2_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Fourway_control_switch_3_60x70 {
            get {
                object obj = ResourceManager.GetObject("Fourway_control_switch_3_60x70", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Friction_compensation_1000_400 {
            get {
                object obj = ResourceManager.GetObject("Friction_compensation_1000_400", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Friction_compensation_1450x350 {
            get {
                object obj = ResourceManager.GetObject("Friction_compensation_1450x350", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Friction_compensation_1525x350 {
            get {
                object obj = ResourceManager.GetObject("Friction_compensation_1525x350", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Friction_curve_350_350 {
            get {
                object obj = ResourceManager.GetObject("Friction_curve_350_350", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Friction_curve_875x350 {
            get {
                object obj = ResourceManager.GetObject("Friction_curve_875x350", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Friction_identification_1100_400 {
            get {
                object obj = ResourceManager.GetObject("Friction_identification_1100_400", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Friction_identification_1175x400 {
            get {
                object obj = ResourceManager.GetObject("Friction_identification_1175x400", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string FrontView {
            get {
                return ResourceManager.GetString("FrontView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Function {
            get {
                return ResourceManager.GetString("Function", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Gear2 {
            get {
                object obj = ResourceManager.GetObject("Gear2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Gearbox_switch_0_50x55 {
            get {
                object obj = ResourceManager.GetObject("Gearbox_switch_0_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Gearbox_switch_1_50x55 {
            get {
                object obj = ResourceManager.GetObject("Gearbox_switch_1_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Gearbox_switch_2_50x55 {
            get {
                object obj = ResourceManager.GetObject("Gearbox_switch_2_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Gearbox_switch_3_50x55 {
            get {
                object obj = ResourceManager.GetObject("Gearbox_switch_3_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Grind_in_brake_1_500x275 {
            get {
                object obj = ResourceManager.GetObject("Grind in brake 1 500x275", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string HeartbeatTimeX {
            get {
                return ResourceManager.GetString("HeartbeatTimeX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string HighPositioningAccuracy {
            get {
                return ResourceManager.GetString("HighPositioningAccuracy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string HighPositioningAccuracyTooltip {
            get {
                return ResourceManager.GetString("HighPositioningAccuracyTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string HighStability {
            get {
                return ResourceManager.GetString("HighStability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string HighStabilityTooltip {
            get {
                return ResourceManager.GetString("HighStabilityTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Hiperface_absolute_value_EncoderSubD15_175x150 {
            get {
                object obj = ResourceManager.GetObject("Hiperface_absolute_value_EncoderSubD15_175x150", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode__Minus_1_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode__Minus_1_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode__Minus_2_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode__Minus_2_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_1_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_1_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_17_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_17_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_18_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_18_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_19a_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_19a_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_19b_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_19b_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_2_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_2_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_21a_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_21a_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_21b_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_21b_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_33_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_33_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_34_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_34_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_34_500x1751 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_34_500x1751", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_3a_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_3a_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_3b_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_3b_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_5a_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_5a_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap homing_mode_5b_500x175 {
            get {
                object obj = ResourceManager.GetObject("homing_mode_5b_500x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap HTL_IO_2DI___force_50x110 {
            get {
                object obj = ResourceManager.GetObject("HTL_IO_2DI___force_50x110", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap HTL_IO_2DI___no_force_50x110 {
            get {
                object obj = ResourceManager.GetObject("HTL IO 2DI - no force 50x110", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap HTL_IO_2DO___force_50x110 {
            get {
                object obj = ResourceManager.GetObject("HTL_IO_2DO___force_50x110", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap HTL_IO_2DO___no_force_50x110 {
            get {
                object obj = ResourceManager.GetObject("HTL IO 2DO - no force 50x110", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap HTL_IO_4DI___force_50x210_png {
            get {
                object obj = ResourceManager.GetObject("HTL_IO_4DI___force_50x210_png", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap HTL_IO_4DI___no_force_50x210_png {
            get {
                object obj = ResourceManager.GetObject("HTL IO 4DI - no force 50x210.png", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string i {
            get {
                return ResourceManager.GetString("i", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_FieldbusModulBlindplate_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_FieldbusModulBlindplate_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_FieldbusModulCANopen_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_FieldbusModulCANopen_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_FieldbusModulEtherCAT_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_FieldbusModulEtherCAT_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_FieldbusModulEtherNet_IP_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_FieldbusModulEtherNet_IP_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_FieldbusModulProfibus_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_FieldbusModulProfibus_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_FieldbusModulProfinet_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_FieldbusModulProfinet_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_FieldbusModulUnknown_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_FieldbusModulUnknown_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_motor_brake_and_line_100x125 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_motor_brake_and_line_100x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_motor_brake_and_line_V2_100x125 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_motor_brake_and_line_V2_100x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_motor_brake_and_line_V3_100x125 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_motor_brake_and_line_V3_100x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_motor_brake_and_line_V4_100x125 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_motor_brake_and_line_V4_100x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_powerline_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_powerline_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_x106_x107_200x200 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_x106_x107_200x200", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_X109_125x150 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_X109_125x150", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DC_x5_200x200 {
            get {
                object obj = ResourceManager.GetObject("i900_DC_x5_200x200", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DL_10x85 {
            get {
                object obj = ResourceManager.GetObject("i900_DL_10x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_DR_10x85 {
            get {
                object obj = ResourceManager.GetObject("i900_DR_10x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_IO_extension_A_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900_IO_extension_A_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_IO_extension_B_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900_IO_extension_B_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_kinematic_limited_200x125 {
            get {
                object obj = ResourceManager.GetObject("i900_kinematic_limited_200x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_kinematic_modulo_200x125 {
            get {
                object obj = ResourceManager.GetObject("i900_kinematic_modulo_200x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_kinematic_speed_control_200x125 {
            get {
                object obj = ResourceManager.GetObject("i900_kinematic_speed_control_200x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_motor_control {
            get {
                object obj = ResourceManager.GetObject("i900_motor_control", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_power_supply_and_line_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900_power_supply_and_line_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_Resistor_motor_brake_and_line_100x125 {
            get {
                object obj = ResourceManager.GetObject("i900_Resistor_motor_brake_and_line_100x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_Resistor_motor_brake_and_line_V2_100x125 {
            get {
                object obj = ResourceManager.GetObject("i900_Resistor_motor_brake_and_line_V2_100x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_Resistor_motor_brake_and_line_V3_100x125 {
            get {
                object obj = ResourceManager.GetObject("i900_Resistor_motor_brake_and_line_V3_100x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_Resistor_motor_brake_and_line_V4_100x125 {
            get {
                object obj = ResourceManager.GetObject("i900_Resistor_motor_brake_and_line_V4_100x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_safety_SOB_70x140 {
            get {
                object obj = ResourceManager.GetObject("i900_safety_SOB_70x140", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_safety_SOC_70x140 {
            get {
                object obj = ResourceManager.GetObject("i900_safety_SOC_70x140", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_safety_STO_70x140 {
            get {
                object obj = ResourceManager.GetObject("i900_safety_STO_70x140", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_x100_x101_200x200 {
            get {
                object obj = ResourceManager.GetObject("i900_x100_x101_200x200", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_x105_200x200 {
            get {
                object obj = ResourceManager.GetObject("i900_x105_200x200", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_X105_50x150 {
            get {
                object obj = ResourceManager.GetObject("i900_X105_50x150", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_X106_130x75 {
            get {
                object obj = ResourceManager.GetObject("i900_X106_130x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_x106_x107_200x200 {
            get {
                object obj = ResourceManager.GetObject("i900_x106_x107_200x200", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_X107_130x75 {
            get {
                object obj = ResourceManager.GetObject("i900_X107_130x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_X109_125x150 {
            get {
                object obj = ResourceManager.GetObject("i900_X109_125x150", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_X109_55x50 {
            get {
                object obj = ResourceManager.GetObject("i900-X109 55x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_X3_130x175 {
            get {
                object obj = ResourceManager.GetObject("i900_X3_130x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900_x5_200x200 {
            get {
                object obj = ResourceManager.GetObject("i900_x5_200x200", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModul2xSubD9_A_1_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModul2xSubD9_A_1_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModul2xSubD9_A_2_25x10 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModul2xSubD9_A_2_25x10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModul2xSubD9_B_1_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModul2xSubD9_B_1_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModul2xSubD9_B_2_25x10 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModul2xSubD9_B_2_25x10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModulBlindplate_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModulBlindplate_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModulBlindplate_A_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModulBlindplate_A_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModulBlindplate_B_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModulBlindplate_B_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModulSubD15_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModulSubD15_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModulSubD15_A_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModulSubD15_A_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModulSubD15_B_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModulSubD15_B_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModulSubD9_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModulSubD9_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModulSubD9_A_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModulSubD9_A_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModulSubD9_B_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModulSubD9_B_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModulUnknown_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModulUnknown_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModulUnknown_A_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModulUnknown_A_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FeedbackModulUnknown_B_25x85 {
            get {
                object obj = ResourceManager.GetObject("i900FeedbackModulUnknown_B_25x85", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FieldbusModulBlindplate_45x75 {
            get {
                object obj = ResourceManager.GetObject("i900FieldbusModulBlindplate_45x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FieldbusModulBlindplate_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900FieldbusModulBlindplate_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FieldbusModulCANopen_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900FieldbusModulCANopen_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FieldbusModulEtherCAT_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900FieldbusModulEtherCAT_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FieldbusModulEtherNet_IP_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900FieldbusModulEtherNet_IP_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FieldbusModulProfibus_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900FieldbusModulProfibus_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FieldbusModulProfinet_45x75 {
            get {
                object obj = ResourceManager.GetObject("i900FieldbusModulProfinet_45x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FieldbusModulProfinet_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900FieldbusModulProfinet_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i900FieldbusModulUnknown_70x75 {
            get {
                object obj = ResourceManager.GetObject("i900FieldbusModulUnknown_70x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i950_DC_feedback_0_20_425x500 {
            get {
                object obj = ResourceManager.GetObject("i950_DC_feedback_0_20_425x500", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i950_DC_feedback_10_11_425x500 {
            get {
                object obj = ResourceManager.GetObject("i950_DC_feedback_10_11_425x500", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i950_feedback_0_20_425x500 {
            get {
                object obj = ResourceManager.GetObject("i950_feedback_0_20_425x500", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i950_feedback_10_11_425x500 {
            get {
                object obj = ResourceManager.GetObject("i950_feedback_10_11_425x500", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i950_feedback_425x400 {
            get {
                object obj = ResourceManager.GetObject("i950 feedback 425x400", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i950_feedback_425x425 {
            get {
                object obj = ResourceManager.GetObject("i950_feedback_425x425", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap i950_X216 {
            get {
                object obj = ResourceManager.GetObject("i950-X216", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_canopen_logo_100x50 {
            get {
                object obj = ResourceManager.GetObject("ic_canopen_logo_100x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ic_canopen_logo_150x75 {
            get {
                object obj = ResourceManager.GetObject("ic_canopen_logo_150x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ic_cross_cutter {
            get {
                return ResourceManager.GetString("ic_cross_cutter", resourceCulture);
            }
        }
    
        
        /// <summary>
        ///   Looks up a localized string similar to Calculating.
        /// </summary>
        public static string Calculating {
            get {
                return ResourceManager.GetString("Calculating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Writing parameter values.
        /// </summary>
        public static string WritingParameterValues {
            get {
                return ResourceManager.GetString("WritingParameterValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while calculating parameter values:.
        /// </summary>
        public static string ErrorWhileCalculatingParameterValues {
            get {
                return ResourceManager.GetString("ErrorWhileCalculatingParameterValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while reading parameter:.
        /// </summary>
        public static string ErrorWhileReadingParameter {
            get {
                return ResourceManager.GetString("ErrorWhileReadingParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value is not initialized..
        /// </summary>
        public static string ValueIsNotInitialized {
            get {
                return ResourceManager.GetString("ValueIsNotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following parameters are not available:.
        /// </summary>
        public static string TheFollowingParametersAreNotAvailable {
            get {
                return ResourceManager.GetString("TheFollowingParametersAreNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Estimate and derive motor parameters.
        /// </summary>
        public static string EstimateAndDeriveMotorParametersHeadline {
            get {
                return ResourceManager.GetString("EstimateAndDeriveMotorParametersHeadline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while writing parameter:.
        /// </summary>
        public static string ErrorWhileWritingParameter {
            get {
                return ResourceManager.GetString("ErrorWhileWritingParameter", resourceCulture);
            }
        }
        
        public static string ApplicationQSDescValue0 {
            get {
                return ResourceManager.GetString("ApplicationQSDescValue0", resourceCulture);
            }
        }
        
        public static string ApplicationQSDescValue1 {
            get {
                return ResourceManager.GetString("ApplicationQSDescValue1", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap stop_ramp2_300x225 {
            get {
                object obj = ResourceManager.GetObject("stop_ramp2_300x225", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
