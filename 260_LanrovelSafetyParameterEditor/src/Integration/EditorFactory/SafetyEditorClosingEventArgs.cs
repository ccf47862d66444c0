using System;

namespace Lanrovel.Safety.Integration.EditorFactory
{
    /// <summary>
    /// Raised when an editor closes: the saved parameter set, its checksum, the device and the
    /// editor state for the next session.
    /// </summary>
    public class SafetyEditorClosingEventArgs : EventArgs
    {
        public SafetyEditorClosingEventArgs(byte[] parameterSetData, ulong checksum, object engineeringDevice, SafetyEditorState safetyEditorState)
        {
            ParameterSetData = parameterSetData;
            Checksum = checksum;
            EngineeringDevice = engineeringDevice;
            SafetyEditorState = safetyEditorState;
        }

        public byte[] ParameterSetData { get; }

        public ulong Checksum { get; }

        public object EngineeringDevice { get; }

        public SafetyEditorState SafetyEditorState { get; }

        /// <summary>The controller's names for the saved parameter set and its checksum.</summary>
        public byte[] GetParametersetData() => ParameterSetData;

        public ulong ParameterSetChecksum => Checksum;
    }
}
