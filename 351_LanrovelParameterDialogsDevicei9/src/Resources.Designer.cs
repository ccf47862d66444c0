namespace Lanrovel.ParameterDialogs.Devicei900 {
    public partial class Resource {

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Mark2 {
            get {
                object obj = ResourceManager.GetObject("Mark2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MarkWndow_Register {
            get {
                object obj = ResourceManager.GetObject("MarkWndow_Register", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Master.
        /// </summary>
        public static string Master {
            get {
                return ResourceManager.GetString("Master", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Master_value_correction_1700x625 {
            get {
                object obj = ResourceManager.GetObject("Master_value_correction_1700x625", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Master_velocity_limitation_1175x400 {
            get {
                object obj = ResourceManager.GetObject("Master_velocity_limitation_1175x400", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MasterSpeedLimitation {
            get {
                object obj = ResourceManager.GetObject("MasterSpeedLimitation", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap masterSpeedLimitation_Graphs_500_600 {
            get {
                object obj = ResourceManager.GetObject("masterSpeedLimitation_Graphs_500_600", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MasterValue_Correction {
            get {
                object obj = ResourceManager.GetObject("MasterValue_Correction", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MasterValue_Correction_1000_500 {
            get {
                object obj = ResourceManager.GetObject("MasterValue_Correction_1000_500", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap masterVelLimitation {
            get {
                object obj = ResourceManager.GetObject("masterVelLimitation", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max.Load.
        /// </summary>
        public static string MaxLoad {
            get {
                return ResourceManager.GetString("MaxLoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap message_abort_20x20 {
            get {
                object obj = ResourceManager.GetObject("message_abort_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap message_abort_40x40 {
            get {
                object obj = ResourceManager.GetObject("message_abort_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap message_info_40x40 {
            get {
                object obj = ResourceManager.GetObject("message_info_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap message_question_40x40 {
            get {
                object obj = ResourceManager.GetObject("message_question_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap message_warning_20x20 {
            get {
                object obj = ResourceManager.GetObject("message_warning_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap message_warning_40x40 {
            get {
                object obj = ResourceManager.GetObject("message_warning_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap modulo_150x100 {
            get {
                object obj = ResourceManager.GetObject("modulo_150x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Modulo_150x100_ {
            get {
                object obj = ResourceManager.GetObject("Modulo_150x100_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - Asynchronous periodic and event-controlled process data.
        ///- Synchronous (fixed bus cycle) process data.
        ///- Parameter data (SDO): Read/write parameters..
        /// </summary>
        public static string MoreComplexBaseModelDescription {
            get {
                return ResourceManager.GetString("MoreComplexBaseModelDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_1_70x30 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_1_70x30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_1125x225 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_1125x225", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_1125x250 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_1125x250", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_2_70x30 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_2_70x30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_control_switch_0_50x55 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_control_switch_0_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_control_switch_1_50x55 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_control_switch_1_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_control_switch_2_50x55 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_control_switch_2_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_control_switch_3_50x55 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_control_switch_3_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_mode_switch_0_50x55 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_mode_switch_0_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_mode_switch_1_50x55 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_mode_switch_1_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_mode_switch_2_50x55 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_mode_switch_2_50x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_no_switch_70x30 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_no_switch_70x30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_switch_R2a_70x30 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_switch_R2a_70x30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_brake_switch_R2b_70x30 {
            get {
                object obj = ResourceManager.GetObject("Motor_brake_switch_R2b_70x30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap motor_control_out_of_the_box_500x75 {
            get {
                object obj = ResourceManager.GetObject("motor_control_out_of_the_box_500x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap motor_control_simple_load_500x75 {
            get {
                object obj = ResourceManager.GetObject("motor_control_simple_load_500x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap motor_control_ta_defined_500x75 {
            get {
                object obj = ResourceManager.GetObject("motor_control_ta_defined_500x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap motor_control_with_elasticity_500x75 {
            get {
                object obj = ResourceManager.GetObject("motor_control_with_elasticity_500x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap motor_control_with_elasticity_greyed_500x75 {
            get {
                object obj = ResourceManager.GetObject("motor_control_with_elasticity_greyed_500x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_model__ASM__850x500 {
            get {
                object obj = ResourceManager.GetObject("Motor_model__ASM__850x500", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Motor_model__SM__850x500 {
            get {
                object obj = ResourceManager.GetObject("Motor_model__SM__850x500", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to T12.
        /// </summary>
        public static string Motor_T12 {
            get {
                return ResourceManager.GetString("Motor_T12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to T14.
        /// </summary>
        public static string Motor_T14 {
            get {
                return ResourceManager.GetString("Motor_T14", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to T16.
        /// </summary>
        public static string Motor_T16 {
            get {
                return ResourceManager.GetString("Motor_T16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to T34.
        /// </summary>
        public static string Motor_T34 {
            get {
                return ResourceManager.GetString("Motor_T34", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to T8.
        /// </summary>
        public static string Motor_T8 {
            get {
                return ResourceManager.GetString("Motor_T8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor circuit configuration.
        /// </summary>
        public static string MotorCircuitConfiguration {
            get {
                return ResourceManager.GetString("MotorCircuitConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor control mode must be set to &apos;Servo control (VFCplus)&apos; or &apos;Field-oriented control (VCkadv/VCkadvSM)&apos;..
        /// </summary>
        public static string MotorControlModeMustBeSetToServoControlMode {
            get {
                return ResourceManager.GetString("MotorControlModeMustBeSetToServoControlMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor description index (CDA21126) doesn&apos;t contain any descrption. Please do the manual selction of the motor. 
        ///.
        /// </summary>
        public static string MotorDescriptionIndexIsEmptyLabel {
            get {
                return ResourceManager.GetString("MotorDescriptionIndexIsEmptyLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor description index (CDA21126) is pointing to empty motor description (CDA21127) or smart card with no motor description is connected..
        /// </summary>
        public static string MotorDescriptionIndexIsEmptyText {
            get {
                return ResourceManager.GetString("MotorDescriptionIndexIsEmptyText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The motor parameter identification failed due to errors in the device..
        /// </summary>
        public static string MotorParameterIdentificationFailedBecauseOfDeviceInternalErrors {
            get {
                return ResourceManager.GetString("MotorParameterIdentificationFailedBecauseOfDeviceInternalErrors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor Parameter Identification finished with undefined result..
        /// </summary>
        public static string MotorParameterIdentificationFinishedWithUndefinedResult {
            get {
                return ResourceManager.GetString("MotorParameterIdentificationFinishedWithUndefinedResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor parameter identification is running, Please wait..
        /// </summary>
        public static string MotorParameterIdentificationIsRunningPleaseWait {
            get {
                return ResourceManager.GetString("MotorParameterIdentificationIsRunningPleaseWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor Parameter Identification aborted..
        /// </summary>
        public static string MotorParameterIdentificationWasAbortedByUser {
            get {
                return ResourceManager.GetString("MotorParameterIdentificationWasAbortedByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor parameters identified successfully..
        /// </summary>
        public static string MotorParametersIdentifiedSuccessfully {
            get {
                return ResourceManager.GetString("MotorParametersIdentifiedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position and speed controllers.
        /// </summary>
        public static string MotorPositionAndSpeedControllers {
            get {
                return ResourceManager.GetString("MotorPositionAndSpeedControllers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor type.
        /// </summary>
        public static string MotorType {
            get {
                return ResourceManager.GetString("MotorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to By using multiple digital inputs (&apos;DI1-7&apos;) for modes’ selection, the target direction of UP and DOWN will be indeterminate at control word edge. Address this parameter to solve the problem..
        /// </summary>
        public static string MultipleDigitalInputWarning {
            get {
                return ResourceManager.GetString("MultipleDigitalInputWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Newer version of the tool is available. Your tool will be updated after restarting it after the current action is finished..
        /// </summary>
        public static string NewerToolVersionIsRecommended {
            get {
                return ResourceManager.GetString("NewerToolVersionIsRecommended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next.
        /// </summary>
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap NO_Negation_42x13 {
            get {
                object obj = ResourceManager.GetObject("NO_Negation_42x13", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No brake was detected..
        /// </summary>
        public static string NoBrakeWasDetected {
            get {
                return ResourceManager.GetString("NoBrakeWasDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Node Address X.
        /// </summary>
        public static string NodeAddressX {
            get {
                return ResourceManager.GetString("NodeAddressX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Node_ID.
        /// </summary>
        public static string NodeId {
            get {
                return ResourceManager.GetString("NodeId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No load.
        /// </summary>
        public static string NoLoad {
            get {
                return ResourceManager.GetString("NoLoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No parameters have been changed..
        /// </summary>
        public static string NoParametersHaveBeenChanged {
            get {
                return ResourceManager.GetString("NoParametersHaveBeenChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap NormierungDancerrIstposition_1150_550 {
            get {
                object obj = ResourceManager.GetObject("NormierungDancerrIstposition_1150_550", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap NOT {
            get {
                object obj = ResourceManager.GetObject("NOT", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap NOT_2_42x13 {
            get {
                object obj = ResourceManager.GetObject("NOT_2_42x13", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap NOT_42x13 {
            get {
                object obj = ResourceManager.GetObject("NOT_42x13", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not connected functions are being hidden..
        /// </summary>
        public static string NotConnectedFunctionsHidden {
            get {
                return ResourceManager.GetString("NotConnectedFunctionsHidden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No thermal sensor exists in the controller..
        /// </summary>
        public static string NoThermalSensorExists {
            get {
                return ResourceManager.GetString("NoThermalSensorExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not supported by this application.
        /// </summary>
        public static string NotSupportedByApplication {
            get {
                return ResourceManager.GetString("NotSupportedByApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The functions are not supported by this device version..
        /// </summary>
        public static string NotSupportedByThisDeviceVersion {
            get {
                return ResourceManager.GetString("NotSupportedByThisDeviceVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No..
        /// </summary>
        public static string NumberShort {
            get {
                return ResourceManager.GetString("NumberShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to of Motor.
        /// </summary>
        public static string OfMotor {
            get {
                return ResourceManager.GetString("OfMotor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Onboard EtherCAT stack doesn&apos;t exist.
        ///Would you like to configure EtherCAT onboard module?.
        /// </summary>
        public static string OnboardEtherCATText1 {
            get {
                return ResourceManager.GetString("OnboardEtherCATText1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Onboard EtherCAT stack doesn&apos;t exist on the connected smartcard(maybe because the smartcard have no rights for this).
        ///Due there is no smart card that contain the above mentioned module, module configuration have to be disabled..
        /// </summary>
        public static string OnboardEtherCATText2 {
            get {
                return ResourceManager.GetString("OnboardEtherCATText2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This action requires online connection..
        /// </summary>
        public static string Online_Connection_Required {
            get {
                return ResourceManager.GetString("Online_Connection_Required", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This action requires online connection.
        ///Please connect to the device..
        /// </summary>
        public static string OnlineConnectionNecessary {
            get {
                return ResourceManager.GetString("OnlineConnectionNecessary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available in online mode only.
        /// </summary>
        public static string OnlineOnly {
            get {
                return ResourceManager.GetString("OnlineOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Online-connection required.
        /// </summary>
        public static string OnlineRequired {
            get {
                return ResourceManager.GetString("OnlineRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation Aborted.
        /// </summary>
        public static string OperationAborted {
            get {
                return ResourceManager.GetString("OperationAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation completed successfully.
        /// </summary>
        public static string OperationCompletedSuccessfully {
            get {
                return ResourceManager.GetString("OperationCompletedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation Finished With Error(s), see messages listed below.
        /// </summary>
        public static string OperationFinishedWithErrors {
            get {
                return ResourceManager.GetString("OperationFinishedWithErrors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Optimized following error.
        /// </summary>
        public static string OptimizedFollowingError {
            get {
                return ResourceManager.GetString("OptimizedFollowingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value adaptation via DCTRL-UNXX scaling exceeds the limit (32767) and will not be performed. Please confirm this warning (and the subsequent one).
        ///
        ///Up-scaling of the parameter DCTRL-ERR.C has been switched off (DCTRL-OERR1.C/DCTRL-OERR2.C &apos;Override the preset Lanrovel gearbox&apos; = &apos;Yes&apos;).
        ///
        ///After control modes change, the following error window may be too small. Use automatic tuning to optimize the following error window..
        /// </summary>
        public static string OptimizedFollowingErrorTooltip {
            get {
                return ResourceManager.GetString("OptimizedFollowingErrorTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap OR1 {
            get {
                object obj = ResourceManager.GetObject("OR1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Oscillation_damping_775x400 {
            get {
                object obj = ResourceManager.GetObject("Oscillation_damping_775x400", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output.
        /// </summary>
        public static string Output {
            get {
                return ResourceManager.GetString("Output", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Panel_HTL_IO_extension_1a_1350x525 {
            get {
                object obj = ResourceManager.GetObject("Panel HTL IO extension 1a 1350x525", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Panel_HTL_IO_extension_1b_1350x525 {
            get {
                object obj = ResourceManager.GetObject("Panel HTL IO extension 1b 1350x525", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Panel_HTL_IO_extension_1c_1350x525 {
            get {
                object obj = ResourceManager.GetObject("Panel HTL IO extension 1c 1350x525", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Panel_HTL_IO_extension_2_1350x850 {
            get {
                object obj = ResourceManager.GetObject("Panel HTL IO extension 2 1350x850", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Panel_HTL_IO_extension_2_1350x8501 {
            get {
                object obj = ResourceManager.GetObject("Panel HTL IO extension 2 1350x8501", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Panel_HTL_IO_extension_2a_1350x850 {
            get {
                object obj = ResourceManager.GetObject("Panel HTL IO extension 2a 1350x850", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Panel_HTL_IO_extension_2b_1350x850 {
            get {
                object obj = ResourceManager.GetObject("Panel HTL IO extension 2b 1350x850", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HTL IO Extension.
        /// </summary>
        public static string panelHTL1 {
            get {
                return ResourceManager.GetString("panelHTL1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HTL IO Extension Slot 1A.
        /// </summary>
        public static string panelHTL2 {
            get {
                return ResourceManager.GetString("panelHTL2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HTL IO Extension Slot 1C.
        /// </summary>
        public static string panelHTL3 {
            get {
                return ResourceManager.GetString("panelHTL3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inconsistent behaviour:
        ///Only few old versions of drive controller firmware support component &apos;{1}&apos; with version greater or equal to &apos;{0}&apos;.
        ///Currently connected drive controller firmware version &apos;{2}&apos;  doesn&apos;t support this component..
        /// </summary>
        public static string ParameterCorrectionNote1 {
            get {
                return ResourceManager.GetString("ParameterCorrectionNote1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All corrections listed below will be made if you proceed..
        /// </summary>
        public static string ParameterCorrectionNote2 {
            get {
                return ResourceManager.GetString("ParameterCorrectionNote2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inconsistent behaviour:
        ///Only few old versions of drive controller firmware support component &apos;{1}&apos; with version greater or equal to &apos;{0}&apos;.
        ///LModel is replacing component &apos;{1}&apos; with component &apos;{3}&apos; in this case, but only when component &apos;{4}&apos; is selected..
        /// </summary>
        public static string ParameterCorrectionWithUnitNote1 {
            get {
                return ResourceManager.GetString("ParameterCorrectionWithUnitNote1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All corrections listed below will be made if you proceed..
        /// </summary>
        public static string ParameterCorrectionWithUnitNote2 {
            get {
                return ResourceManager.GetString("ParameterCorrectionWithUnitNote2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameterization Aborted.
        /// </summary>
        public static string ParameterizationAborted {
            get {
                return ResourceManager.GetString("ParameterizationAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameterization Aborted. See messages listed below..
        /// </summary>
        public static string ParameterizationAborted_SeeMessagesListedBelow {
            get {
                return ResourceManager.GetString("ParameterizationAborted_SeeMessagesListedBelow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameterization Finished.
        /// </summary>
        public static string ParameterizationFinished {
            get {
                return ResourceManager.GetString("ParameterizationFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameterization Finished Successfully.
        /// </summary>
        public static string ParameterizationFinishedSuccessfully {
            get {
                return ResourceManager.GetString("ParameterizationFinishedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameterization Finished Successfully With Corrections.
        /// </summary>
        public static string ParameterizationFinishedSuccessfullyWithCorrections {
            get {
                return ResourceManager.GetString("ParameterizationFinishedSuccessfullyWithCorrections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameterization Finished With Error(s). See messages listed below..
        /// </summary>
        public static string ParameterizationFinishedWithErrors_SeeMessagesListedBelow {
            get {
                return ResourceManager.GetString("ParameterizationFinishedWithErrors_SeeMessagesListedBelow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameterization Finished With Undefined Result. See messages listed below..
        /// </summary>
        public static string ParameterizationFinishedWithUndefinedResult_SeeMessagesListedBelow {
            get {
                return ResourceManager.GetString("ParameterizationFinishedWithUndefinedResult_SeeMessagesListedBelow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Access protection.
        /// </summary>
        public static string PdIdAccessProtection {
            get {
                return ResourceManager.GetString("PdIdAccessProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interface.
        /// </summary>
        public static string PdIdACDriveProfileInterface {
            get {
                return ResourceManager.GetString("PdIdACDriveProfileInterface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signal flow.
        /// </summary>
        public static string PdIdACDriveProfileSignalFlow {
            get {
                return ResourceManager.GetString("PdIdACDriveProfileSignalFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application feedback.
        /// </summary>
        public static string PdIdApplicationFeedback {
            get {
                return ResourceManager.GetString("PdIdApplicationFeedback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic tuning.
        /// </summary>
        public static string PdIdAutoTuning {
            get {
                return ResourceManager.GetString("PdIdAutoTuning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Basic settings.
        /// </summary>
        public static string PdIdBasic {
            get {
                return ResourceManager.GetString("PdIdBasic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion functions.
        /// </summary>
        public static string PdIdBasicMotion {
            get {
                return ResourceManager.GetString("PdIdBasicMotion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Basic setup.
        /// </summary>
        public static string PdIdBasicSetup {
            get {
                return ResourceManager.GetString("PdIdBasicSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Basic settings.
        /// </summary>
        public static string PdIdBasicVM {
            get {
                return ResourceManager.GetString("PdIdBasicVM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CANopen®.
        /// </summary>
        public static string PdIdCanOpen {
            get {
                return ResourceManager.GetString("PdIdCanOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Commissioning sequence.
        /// </summary>
        public static string PdIdCommissioningSequence {
            get {
                return ResourceManager.GetString("PdIdCommissioningSequence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Communication.
        /// </summary>
        public static string PdIdCommunication {
            get {
                return ResourceManager.GetString("PdIdCommunication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Control behaviour.
        /// </summary>
        public static string PdIdControlSettingsControl {
            get {
                return ResourceManager.GetString("PdIdControlSettingsControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current limitation.
        /// </summary>
        public static string PdIdCurrentLimitation {
            get {
                return ResourceManager.GetString("PdIdCurrentLimitation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detailed setting.
        /// </summary>
        public static string PdIdDetailDialogs {
            get {
                return ResourceManager.GetString("PdIdDetailDialogs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clutching function.
        /// </summary>
        public static string PdIdElectronicGearboxClutching {
            get {
                return ResourceManager.GetString("PdIdElectronicGearboxClutching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flexible control.
        /// </summary>
        public static string PdIdElectronicGearboxFlexibleControl {
            get {
                return ResourceManager.GetString("PdIdElectronicGearboxFlexibleControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interface.
        /// </summary>
        public static string PdIdElectronicGearboxInterface {
            get {
                return ResourceManager.GetString("PdIdElectronicGearboxInterface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signal flow.
        /// </summary>
        public static string PdIdElectronicGearboxSignalFlow {
            get {
                return ResourceManager.GetString("PdIdElectronicGearboxSignalFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trimming (Velocity Offset).
        /// </summary>
        public static string PdIdElectronicGearboxTrimming_VelOffset {
            get {
                return ResourceManager.GetString("PdIdElectronicGearboxTrimming_VelOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual master.
        /// </summary>
        public static string PdIdElectronicGearboxVirtualMaster {
            get {
                return ResourceManager.GetString("PdIdElectronicGearboxVirtualMaster", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Engineering port.
        /// </summary>
        public static string PdIdEngineeringPort {
            get {
                return ResourceManager.GetString("PdIdEngineeringPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Equipment.
        /// </summary>
        public static string PdIdEquipment {
            get {
                return ResourceManager.GetString("PdIdEquipment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reaction to error.
        /// </summary>
        public static string PdIdErrorStop {
            get {
                return ResourceManager.GetString("PdIdErrorStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EtherCAT®.
        /// </summary>
        public static string PdIdEtherCat {
            get {
                return ResourceManager.GetString("PdIdEtherCat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EtherNet/IP®.
        /// </summary>
        public static string PdIdEtherNetIP {
            get {
                return ResourceManager.GetString("PdIdEtherNetIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fieldbus.
        /// </summary>
        public static string PdIdFieldbus {
            get {
                return ResourceManager.GetString("PdIdFieldbus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field-oriented control (VCkadv).
        /// </summary>
        public static string PdIdFieldOrientedControlAsm {
            get {
                return ResourceManager.GetString("PdIdFieldOrientedControlAsm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field-oriented control (VCkadvSM).
        /// </summary>
        public static string PdIdFieldOrientedControlSm {
            get {
                return ResourceManager.GetString("PdIdFieldOrientedControlSm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firewall.
        /// </summary>
        public static string PdIdFirewall {
            get {
                return ResourceManager.GetString("PdIdFirewall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Homing.
        /// </summary>
        public static string PdIdHoming {
            get {
                return ResourceManager.GetString("PdIdHoming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interpolation (cyclic synchronous position mode / CSP).
        /// </summary>
        public static string PdIdInterpolationCyclicSyncPositionMode {
            get {
                return ResourceManager.GetString("PdIdInterpolationCyclicSyncPositionMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interpolation (cyclic synchronous torque mode / CST).
        /// </summary>
        public static string PdIdInterpolationCyclicSyncTorqueMode {
            get {
                return ResourceManager.GetString("PdIdInterpolationCyclicSyncTorqueMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interpolation (cyclic synchronous velocity mode / CSV).
        /// </summary>
        public static string PdIdInterpolationCyclicSyncVelocityMode {
            get {
                return ResourceManager.GetString("PdIdInterpolationCyclicSyncVelocityMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interpolation (load-side position and velocity control / LPVC).
        /// </summary>
        public static string PdIdInterpolationLoadPositionVelocityControl {
            get {
                return ResourceManager.GetString("PdIdInterpolationLoadPositionVelocityControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interpolation (motor-side position control / MPC).
        /// </summary>
        public static string PdIdInterpolationMotorPositionControl {
            get {
                return ResourceManager.GetString("PdIdInterpolationMotorPositionControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interpolation (torque control / TC).
        /// </summary>
        public static string PdIdInterpolationTorqueControl {
            get {
                return ResourceManager.GetString("PdIdInterpolationTorqueControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interpolation (torque offset).
        /// </summary>
        public static string PdIdInterpolationTorqueOffset {
            get {
                return ResourceManager.GetString("PdIdInterpolationTorqueOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interpolation (velocity).
        /// </summary>
        public static string PdIdInterpolationVelocity {
            get {
                return ResourceManager.GetString("PdIdInterpolationVelocity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interpolation (velocity control / VC).
        /// </summary>
        public static string PdIdInterpolationVFControl {
            get {
                return ResourceManager.GetString("PdIdInterpolationVFControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I/O terminals.
        /// </summary>
        public static string PdIdIoTerminals {
            get {
                return ResourceManager.GetString("PdIdIoTerminals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kinematic.
        /// </summary>
        public static string PdIdKinematic {
            get {
                return ResourceManager.GetString("PdIdKinematic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kinematics.
        /// </summary>
        public static string PdIdKinematics {
            get {
                return ResourceManager.GetString("PdIdKinematics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kinematics (CiA402).
        /// </summary>
        public static string PdIdKinematicsCiA402 {
            get {
                return ResourceManager.GetString("PdIdKinematicsCiA402", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setpoint conditioning.
        /// </summary>
        public static string PdIdLimits {
            get {
                return ResourceManager.GetString("PdIdLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setpoint conditioning.
        /// </summary>
        public static string PdIdLimitsVM {
            get {
                return ResourceManager.GetString("PdIdLimitsVM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manual jog.
        /// </summary>
        public static string PdIdManualJog {
            get {
                return ResourceManager.GetString("PdIdManualJog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manual jog.
        /// </summary>
        public static string PdIdManualJogVM {
            get {
                return ResourceManager.GetString("PdIdManualJogVM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open-loop operation.
        /// </summary>
        public static string PdIdManualOpenLoop {
            get {
                return ResourceManager.GetString("PdIdManualOpenLoop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monitoring functions.
        /// </summary>
        public static string PdIdMonitoringFunctions {
            get {
                return ResourceManager.GetString("PdIdMonitoringFunctions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion control.
        /// </summary>
        public static string PdIdMotion {
            get {
                return ResourceManager.GetString("PdIdMotion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load-side control loop.
        /// </summary>
        public static string PdIdMotionPositionController {
            get {
                return ResourceManager.GetString("PdIdMotionPositionController", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor data.
        /// </summary>
        public static string PdIdMotor {
            get {
                return ResourceManager.GetString("PdIdMotor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor holding brake.
        /// </summary>
        public static string PdIdMotorBrake {
            get {
                return ResourceManager.GetString("PdIdMotorBrake", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Feedback.
        /// </summary>
        public static string PdIdMotorFeedback {
            get {
                return ResourceManager.GetString("PdIdMotorFeedback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asynchronous motor.
        /// </summary>
        public static string PdIdMotorModelAsm {
            get {
                return ResourceManager.GetString("PdIdMotorModelAsm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synchronous motor.
        /// </summary>
        public static string PdIdMotorModelSm {
            get {
                return ResourceManager.GetString("PdIdMotorModelSm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor-side control loop.
        /// </summary>
        public static string PdIdMotorPositionController {
            get {
                return ResourceManager.GetString("PdIdMotorPositionController", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Onboard EtherCAT.
        /// </summary>
        public static string PdIdOnboardEtherCAT {
            get {
                return ResourceManager.GetString("PdIdOnboardEtherCAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OPC UA server.
        /// </summary>
        public static string PdIdOpcUaServer {
            get {
                return ResourceManager.GetString("PdIdOpcUaServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Optimization.
        /// </summary>
        public static string PdIdOptimization {
            get {
                return ResourceManager.GetString("PdIdOptimization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Optimization.
        /// </summary>
        public static string PdIdOptimizing {
            get {
                return ResourceManager.GetString("PdIdOptimizing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oscillation damping.
        /// </summary>
        public static string PdIdOscillationDamping {
            get {
                return ResourceManager.GetString("PdIdOscillationDamping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overview.
        /// </summary>
        public static string PdIdOverview {
            get {
                return ResourceManager.GetString("PdIdOverview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Power supply.
        /// </summary>
        public static string PdIdPowerSupply {
            get {
                return ResourceManager.GetString("PdIdPowerSupply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PROFIBUS.
        /// </summary>
        public static string PdIdProfibus {
            get {
                return ResourceManager.GetString("PdIdProfibus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PROFINET.
        /// </summary>
        public static string PdIdProfinet {
            get {
                return ResourceManager.GetString("PdIdProfinet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PWM mode: DC braking/flying restart.
        /// </summary>
        public static string PdIdPwmDcBrakingFlyingRestart {
            get {
                return ResourceManager.GetString("PdIdPwmDcBrakingFlyingRestart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick stop.
        /// </summary>
        public static string PdIdQuickStop {
            get {
                return ResourceManager.GetString("PdIdQuickStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ramp function generator 1.
        /// </summary>
        public static string PdIdRampFunctionVelocity1 {
            get {
                return ResourceManager.GetString("PdIdRampFunctionVelocity1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ramp function generator 2.
        /// </summary>
        public static string PdIdRampFunctionVelocity2 {
            get {
                return ResourceManager.GetString("PdIdRampFunctionVelocity2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Velocity mode (vl).
        /// </summary>
        public static string PdIdServoControlCiAVelocityMode {
            get {
                return ResourceManager.GetString("PdIdServoControlCiAVelocityMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cyclic synchronous position mode (csp).
        /// </summary>
        public static string PdIdServoControlCyclicSyncPositionMode {
            get {
                return ResourceManager.GetString("PdIdServoControlCyclicSyncPositionMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cyclic synchronous torque mode (cst).
        /// </summary>
        public static string PdIdServoControlCyclicSyncTorqueMode {
            get {
                return ResourceManager.GetString("PdIdServoControlCyclicSyncTorqueMode", resourceCulture);
            }
        }
    }
}
