/*
 * Gives typed access to the tool's strings. Each property looks its key up in the
 * Lanrovel.Oscilloscope2.Tool.i500.Resources resource set of this assembly, in Culture, through
 * one ResourceManager created on first use.
 */
namespace Lanrovel.Oscilloscope2.Tool.i500
{
    /// <summary>
    /// The tool's texts (Resources.resx beside it), written from the names its code reads; the
    /// signal source collection names are read through the ResourceManager only. No designer
    /// file was shipped with the part.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Null until ResourceManager is first read; after that it holds the manager that every
        /// property uses.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Oscilloscope2.Tool.i500.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// While this is null, GetString uses the current UI culture; set it to read the texts in
        /// another language.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property returns null when its key is found neither in the requested culture nor in
        /// the neutral resources.
        /// </summary>
        internal static string AwaitingTrigger => ResourceManager.GetString("AwaitingTrigger", Culture);

        internal static string ErrorCheckIfOscillogramIsAvailable => ResourceManager.GetString("ErrorCheckIfOscillogramIsAvailable", Culture);

        internal static string ErrorReadingOscilloscopeState => ResourceManager.GetString("ErrorReadingOscilloscopeState", Culture);

        internal static string ErrorStartRecording => ResourceManager.GetString("ErrorStartRecording", Culture);

        internal static string ErrorStopRecording => ResourceManager.GetString("ErrorStopRecording", Culture);

        internal static string ErrorUploadingOscillogram => ResourceManager.GetString("ErrorUploadingOscillogram", Culture);

        internal static string ErrorWhileLoadingSignalSourceDefinitions => ResourceManager.GetString("ErrorWhileLoadingSignalSourceDefinitions", Culture);

        internal static string Loading => ResourceManager.GetString("Loading", Culture);

        internal static string LoadingFailed => ResourceManager.GetString("LoadingFailed", Culture);

        internal static string Oscillogram => ResourceManager.GetString("Oscillogram", Culture);

        internal static string Ready => ResourceManager.GetString("Ready", Culture);

        internal static string SampleRateHintText => ResourceManager.GetString("SampleRateHintText", Culture);

        internal static string StartingOscilloscope => ResourceManager.GetString("StartingOscilloscope", Culture);

        internal static string TriggerConditionLabel => ResourceManager.GetString("TriggerConditionLabel", Culture);

        /// <summary>
        /// Every read performs a new lookup, and nothing is cached here.
        /// </summary>
        internal static string Triggered => ResourceManager.GetString("Triggered", Culture);
    }
}
