// The safety validation's strings (the .resx beside it): the protocol's parameter table headers and the texts of its views.
namespace Lanrovel.Oscilloscope2.SafetyValidation
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Every property calls GetString on each read and nothing is cached, so a change of Culture
    /// shows in the very next read; the motor activation and oscilloscope configuration views take
    /// their titles and button texts from here.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The base name is the namespace-qualified name of the embedded .resx; if no resource set
        /// of that name is found in the assembly, every lookup throws
        /// MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager { get; } = new ResourceManager("Lanrovel.Oscilloscope2.SafetyValidation.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Null unless set, and then GetString falls back to the current UI culture of the calling
        /// thread.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// A key missing from the resources returns null rather than throwing, so a misspelt key
        /// shows as an empty label, not as an error; each property's name is its key.
        /// </summary>
        internal static string Index => ResourceManager.GetString("Index", Culture);

        internal static string AddressPath => ResourceManager.GetString("AddressPath", Culture);

        internal static string Sub => ResourceManager.GetString("Sub", Culture);

        internal static string Name => ResourceManager.GetString("Name", Culture);

        internal static string Value => ResourceManager.GetString("Value", Culture);

        internal static string Unit => ResourceManager.GetString("Unit", Culture);

        internal static string SafetyNotesTitle => ResourceManager.GetString("SafetyNotesTitle", Culture);

        internal static string SafetyNotesWarning => ResourceManager.GetString("SafetyNotesWarning", Culture);

        internal static string SafetyNotesDanger => ResourceManager.GetString("SafetyNotesDanger", Culture);

        internal static string SafetyPreparationTitle => ResourceManager.GetString("SafetyPreparationTitle", Culture);

        internal static string SafetyPreparation => ResourceManager.GetString("SafetyPreparation", Culture);

        internal static string ParameterUploadTitle => ResourceManager.GetString("ParameterUploadTitle", Culture);

        internal static string DeviceFolderName => ResourceManager.GetString("DeviceFolderName", Culture);

        internal static string ParameterFile => ResourceManager.GetString("ParameterFile", Culture);

        internal static string LastValidationParameterFile => ResourceManager.GetString("LastValidationParameterFile", Culture);

        internal static string DeviceDataTitle => ResourceManager.GetString("DeviceDataTitle", Culture);

        internal static string SelectTestTitle => ResourceManager.GetString("SelectTestTitle", Culture);

        internal static string HideUnselectableTests => ResourceManager.GetString("HideUnselectableTests", Culture);

        internal static string StartTest => ResourceManager.GetString("StartTest", Culture);

        internal static string CreateProtocol => ResourceManager.GetString("CreateProtocol", Culture);

        internal static string OscilloscopeConfigurationTitle => ResourceManager.GetString("OscilloscopeConfigurationTitle", Culture);

        internal static string TestWithoutOscilloscopeTitle => ResourceManager.GetString("TestWithoutOscilloscopeTitle", Culture);

        internal static string TestPassed => ResourceManager.GetString("TestPassed", Culture);

        internal static string TestFailed => ResourceManager.GetString("TestFailed", Culture);

        internal static string MotorActivationTitle => ResourceManager.GetString("MotorActivationTitle", Culture);

        /// <summary>
        /// Continue and Cancel label the motor activation view's commit and dismiss buttons; Apply
        /// labels the oscilloscope configuration's commit button, which writes to the device.
        /// </summary>
        internal static string Confirm => ResourceManager.GetString("Confirm", Culture);

        internal static string Continue => ResourceManager.GetString("Continue", Culture);

        internal static string Apply => ResourceManager.GetString("Apply", Culture);

        internal static string Cancel => ResourceManager.GetString("Cancel", Culture);

        /// <summary>
        /// These three label the motor buttons, shown only where the test allows manual movement:
        /// take control selects the controller, start runs the movement with the device's
        /// revolutions and speed, stop halts it.
        /// </summary>
        internal static string TakeControl => ResourceManager.GetString("TakeControl", Culture);

        internal static string StartMotor => ResourceManager.GetString("StartMotor", Culture);

        internal static string StopMotor => ResourceManager.GetString("StopMotor", Culture);
    }
}
