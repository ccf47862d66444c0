#pragma warning disable 1591

namespace Lanrovel.Safety.PlausibilityCheckBase {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class PlausibilityCheck_ISeries {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PlausibilityCheck_ISeries() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanrovel.Safety.PlausibilityCheckBase.PlausibilityCheck_ISeries", typeof(PlausibilityCheck_ISeries).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string PLAUSICHECK_FAILED_BRAKEMODE_PARAMETERIZED {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_BRAKEMODE_PARAMETERIZED", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_CAS_SOURCE_SDIN {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_CAS_SOURCE_SDIN", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_CASCADING_SDIN1_CONTROL {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_CASCADING_SDIN1_CONTROL", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_INCORRECTVALUE_REASON {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_INCORRECTVALUE_REASON", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_MOTOR_ENCODER_GEARBOX_FACTORS {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_MOTOR_ENCODER_GEARBOX_FACTORS", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_MOTOR_ENCODER_POSITION_ENCODER {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_MOTOR_ENCODER_POSITION_ENCODER", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_MOTOR_FEEDBACK {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_MOTOR_FEEDBACK", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_MOTOR_FEEDBACK_INCORRECTLY_PARAMETERIZED {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_MOTOR_FEEDBACK_INCORRECTLY_PARAMETERIZED", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_MOTOR_FEEDBACK_INCORRECTLY_PARAMETERIZED_REASON {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_MOTOR_FEEDBACK_INCORRECTLY_PARAMETERIZED_REASON", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_MOTOR_FEEDBACK_REASON {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_MOTOR_FEEDBACK_REASON", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_MOTOR_TIMELAG_INCORRECT {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_MOTOR_TIMELAG_INCORRECT", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_MOTOR_TIMELAG_INCORRECT_REASON {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_MOTOR_TIMELAG_INCORRECT_REASON", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_MUTINGPASSWORD_NOTSET {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_MUTINGPASSWORD_NOTSET", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_OMS_INCORRECT {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_OMS_INCORRECT", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_OMS_INCORRECT_REASON1 {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_OMS_INCORRECT_REASON1", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_OMS_INCORRECT_REASON2 {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_OMS_INCORRECT_REASON2", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_PDSS_LOWER_POSITION_LIMIT {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_PDSS_LOWER_POSITION_LIMIT", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_RESPONSE_TIME_SPEED_ACQ {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_RESPONSE_TIME_SPEED_ACQ", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_RESPONSE_TIME_SPEED_ACQ_REASON {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_RESPONSE_TIME_SPEED_ACQ_REASON", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SBBUSCONFIGURATION {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SBBUSCONFIGURATION", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SBUS_PARAMETERIZED {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SBUS_PARAMETERIZED", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SBUS_SVCONFIGURATION_SBC {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SBUS_SVCONFIGURATION_SBC", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SCA_LOWER_POSITION_LIMIT {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SCA_LOWER_POSITION_LIMIT", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SCS_LOWER_LIMIT {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SCS_LOWER_LIMIT", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SDIN {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SDIN", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SDIN1_DEACTIVATED {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SDIN1_DEACTIVATED", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SDIN1_PARAMETERIZED {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SDIN1_PARAMETERIZED", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SDIN2_DEACTIVATED {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SDIN2_DEACTIVATED", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SDIN2_PARAMETERIZED {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SDIN2_PARAMETERIZED", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SDIN3_DEACTIVATED {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SDIN3_DEACTIVATED", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SDIN3_PARAMETERIZED {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SDIN3_PARAMETERIZED", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SDIN4_DEACTIVATED {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SDIN4_DEACTIVATED", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SDIN4_PARAMETERIZED {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SDIN4_PARAMETERIZED", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SHOM_DIAGNOSTIC_MISPARAMETERIZATION {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SHOM_DIAGNOSTIC_MISPARAMETERIZATION", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SHOM_DIAGNOSTIC_MISPARAMETERIZATION_REASON {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SHOM_DIAGNOSTIC_MISPARAMETERIZATION_REASON", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SHOM_LOWER_DIAGNOSTIC_LIMIT {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SHOM_LOWER_DIAGNOSTIC_LIMIT", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SHOM_MAX_COMP_SLIP {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SHOM_MAX_COMP_SLIP", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SHOM_MAX_COMP_SLIP_REASON {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SHOM_MAX_COMP_SLIP_REASON", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SHOM_MISPARAMETERIZATION {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SHOM_MISPARAMETERIZATION", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SLP_LOWER_POSITION_LIMIT {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SLP_LOWER_POSITION_LIMIT", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SS1DELAY_STO_INCORRECT {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SS1DELAY_STO_INCORRECT", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_SS1DELAY_STO_INCORRECT_REASON {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_SS1DELAY_STO_INCORRECT_REASON", resourceCulture);
            }
        }
        
        public static string PLAUSICHECK_FAILED_TOLERANCE_WITHIN_RANGE {
            get {
                return ResourceManager.GetString("PLAUSICHECK_FAILED_TOLERANCE_WITHIN_RANGE", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
