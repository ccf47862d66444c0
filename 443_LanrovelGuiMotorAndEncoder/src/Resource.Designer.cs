// Strongly typed access to the wizard's texts (Resource.resx beside it); no part held this class.
// The texts are derived from their names.
namespace Lanrovel.Gui.MotorAndEncoder
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("Lanrovel.Gui.MotorAndEncoder.Resource", typeof(Resource).Assembly));

        internal static CultureInfo Culture { get; set; }

        /// <summary>Warning sign beside the thermal sensor and monitoring choices.</summary>
        internal static Bitmap message_warning_20x20 => new Bitmap(SystemIcons.Warning.ToBitmap(), 20, 20);

        internal static string DeltaConnection => ResourceManager.GetString("DeltaConnection", Culture);

        internal static string Encoder => ResourceManager.GetString("Encoder", Culture);

        internal static string EncoderDescriptionIndexIsEmptyLabel => ResourceManager.GetString("EncoderDescriptionIndexIsEmptyLabel", Culture);

        internal static string EncoderDescriptionIndexIsEmptyText => ResourceManager.GetString("EncoderDescriptionIndexIsEmptyText", Culture);

        internal static string EncoderInterfaceSelectionAny => ResourceManager.GetString("EncoderInterfaceSelectionAny", Culture);

        internal static string EncoderVia => ResourceManager.GetString("EncoderVia", Culture);

        internal static string ErrorWhileWritingParameter => ResourceManager.GetString("ErrorWhileWritingParameter", Culture);

        internal static string ForSelectedInverterNoSuitableEncoderDescription => ResourceManager.GetString("ForSelectedInverterNoSuitableEncoderDescription", Culture);

        internal static string ForSelectedTerminalNoSuitableEncoderDescription => ResourceManager.GetString("ForSelectedTerminalNoSuitableEncoderDescription", Culture);

        internal static string InterpolationPoint1 => ResourceManager.GetString("InterpolationPoint1", Culture);

        internal static string InterpolationPoint2 => ResourceManager.GetString("InterpolationPoint2", Culture);

        internal static string InverterWithoutPredefinedSensorCharacteristic => ResourceManager.GetString("InverterWithoutPredefinedSensorCharacteristic", Culture);

        internal static string IsolationClass => ResourceManager.GetString("IsolationClass", Culture);

        internal static string MotorCircuitConfiguration => ResourceManager.GetString("MotorCircuitConfiguration", Culture);

        internal static string MotorDescriptionIndexIsEmptyLabel => ResourceManager.GetString("MotorDescriptionIndexIsEmptyLabel", Culture);

        internal static string MotorDescriptionIndexIsEmptyText => ResourceManager.GetString("MotorDescriptionIndexIsEmptyText", Culture);

        internal static string MotorType => ResourceManager.GetString("MotorType", Culture);

        internal static string NewerToolVersionIsRecommended => ResourceManager.GetString("NewerToolVersionIsRecommended", Culture);

        internal static string No => ResourceManager.GetString("No", Culture);

        internal static string NoMotorParameters => ResourceManager.GetString("NoMotorParameters", Culture);

        internal static string NoThermalSensorExists => ResourceManager.GetString("NoThermalSensorExists", Culture);

        internal static string OfMotor => ResourceManager.GetString("OfMotor", Culture);

        internal static string OperationCompletedSuccessfully => ResourceManager.GetString("OperationCompletedSuccessfully", Culture);

        internal static string OperationFinishedWithErrors => ResourceManager.GetString("OperationFinishedWithErrors", Culture);

        internal static string PleaseSelect => ResourceManager.GetString("PleaseSelect", Culture);

        internal static string PleaseWaitWhileLoadingMotorData => ResourceManager.GetString("PleaseWaitWhileLoadingMotorData", Culture);

        internal static string PresentToolVersionIsNotPrepared => ResourceManager.GetString("PresentToolVersionIsNotPrepared", Culture);

        internal static string RadioButtonResolverTextConnectedVia => ResourceManager.GetString("RadioButtonResolverTextConnectedVia", Culture);

        internal static string RadioButtonResolverTextStandard => ResourceManager.GetString("RadioButtonResolverTextStandard", Culture);

        internal static string RatedCosinePhi => ResourceManager.GetString("RatedCosinePhi", Culture);

        internal static string RatedCurrent => ResourceManager.GetString("RatedCurrent", Culture);

        internal static string RatedFrequency => ResourceManager.GetString("RatedFrequency", Culture);

        internal static string RatedPower => ResourceManager.GetString("RatedPower", Culture);

        internal static string RatedSpeed => ResourceManager.GetString("RatedSpeed", Culture);

        internal static string RatedVoltage => ResourceManager.GetString("RatedVoltage", Culture);

        internal static string ResolverVia => ResourceManager.GetString("ResolverVia", Culture);

        internal static string SeeMessagesListedAbove => ResourceManager.GetString("SeeMessagesListedAbove", Culture);

        internal static string StarConnection => ResourceManager.GetString("StarConnection", Culture);

        internal static string StepTextFinish => ResourceManager.GetString("StepTextFinish", Culture);

        internal static string StepTextMotorFeedbackSystem => ResourceManager.GetString("StepTextMotorFeedbackSystem", Culture);

        internal static string StepTextSelectMotor => ResourceManager.GetString("StepTextSelectMotor", Culture);

        internal static string StepTextThermalSensor => ResourceManager.GetString("StepTextThermalSensor", Culture);

        internal static string StepTextUsePresetValues => ResourceManager.GetString("StepTextUsePresetValues", Culture);

        internal static string ThermalSensorHelpText => ResourceManager.GetString("ThermalSensorHelpText", Culture);

        internal static string MotorMonitoringHelpText => ResourceManager.GetString("MotorMonitoringHelpText", Culture);

        internal static string UsePresetValuesForMotorParameters => ResourceManager.GetString("UsePresetValuesForMotorParameters", Culture);

        internal static string UsePresetValuesForPlantParameters => ResourceManager.GetString("UsePresetValuesForPlantParameters", Culture);

        internal static string WritingParameterValues => ResourceManager.GetString("WritingParameterValues", Culture);

        internal static string Yes => ResourceManager.GetString("Yes", Culture);
    }
}
