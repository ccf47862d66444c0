namespace Lanrovel.Safety.DeviceFunctions
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using Lanrovel.Safety.Model;

    /// <summary>
    /// How one device family takes and gives parameter sets, passwords and states; the transfer
    /// manager picks it by <see cref="Name"/> from the safety option description.
    /// </summary>
    public interface IDeviceTransfer
    {
        string Name { get; }

        bool IsParametersetPersistent { get; }

        bool HasSafetyAddressValidation { get; }

        /// <summary>
        /// Gets a value indicating whether the device keeps a downloaded set only after a save command.
        /// </summary>
        bool IsSavingParameterSetEnabled { get; }

        OperationResult<Checksum> DownloadParameterset(Stream stream);

        OperationResult UploadParameterset(Stream stream);

        OperationResult EnableParameterset();

        OperationResult VerifyDownloadPassword(string password, bool verifyDefaultPassword);

        OperationResult VerifyDownloadPassword(byte[] passwordHash);

        OperationResult SetDownloadPassword(string password);

        OperationResult<ushort> ValidateSafetyOptionModuleId(ushort parametersetModuleId);

        OperationResult<SafetyAddressPair> ValidateSafetyAddress();

        OperationResult<IEnumerable<SafetyError>> ReadErrorFile(Stream stream);

        OperationResult<bool> VerifyParameterSetVersion(ReadOnlyCollection<IParameterValue> parameterSet);

        OperationResult FinalizeDownload(bool confirmDownload, bool retryRequestRejected);

        bool VerifyDeviceServiceState(bool isDoubleAxis);

        OperationResult SetDeviceIntoServiceState();

        OperationResult SetDeviceState(bool isStoState);

        OperationResult ResetParameterset();

        Checksum DecodeChecksum(Checksum checksum);
    }
}
