/*
 * The contract a host works with after SafetyEditorFactory creates an editor. The factory
 * registers every host adapter through RegisterAdapter and reports a non-null InitializationError
 * as the factory result's error message.
 */
using System;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Integration.EditorFactory
{
    /// <summary>
    /// The safety parameter editor as a host uses it.
    /// </summary>
    public interface ISafetyEditor
    {
        event EventHandler<SafetyEditorClosingEventArgs> Closing;

        event EventHandler SafetyParameterSetChanged;

        event EventHandler SafetyParameterSetDownloaded;

        string InitializationError { get; }

        System.Windows.Controls.Control Control { get; }

        bool IsMutingActive { get; }

        Result<SafetyParameterSetData> ParameterSetData { get; }

        ISafetyDeviceInformation CurrentDeviceInformation { get; }

        /// <summary>
        /// There are two ways in: the saved parameter set bytes with their checksum, or a value
        /// list whose checksum check can be skipped. Both take the state kept from the previous
        /// session.
        /// </summary>
        Result Initialize(byte[] parametersetData, ulong parametersetChecksum, SafetyEditorState safetyEditorState);

        Result Initialize(SafetyParameterValueList valueList, bool skipChecksum, SafetyEditorState safetyEditorState);

        SafetyParameterValueList GetParameterValues();

        void UploadParameterSet();

        void SetSafetyControlEnabled(bool isEnabled);

        void SetOwnerWindowHandle(IntPtr window);

        Result CanClose();

        void Close();

        OperationResult<MutingState> ReadMutingState();

        void RegisterAdapter<TAdapter>(TAdapter adapter)
            where TAdapter : class, ISafetyAdapter;
    }
}
