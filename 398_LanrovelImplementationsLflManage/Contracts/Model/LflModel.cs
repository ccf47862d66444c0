/*
 * Declares the loader-file contracts: which descriptions a file names, a preview read without
 * creating a device, a device's loader passwords, and the loader file being assembled or read.
 */
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.LflManagement.Contracts.Model
{
    /// <summary>The descriptions a loader file names: the device's and those of its modules.</summary>
    public enum DescriptionType
    {
        Device,
        CommunicationModule,
        SafetyModule,
    }

    /// <summary>What a loader file holds, read without creating a device.</summary>
    public interface ILflPreview
    {
        FileInfo File { get; }

        string PdbId { get; }

        string Name { get; }

        int ParameterCount { get; }

        string EncodedType { get; }

        string DeviceProductName { get; }
    }

    public interface ILoaderPasswords
    {
        string DevicePassword { get; set; }

        /// <summary>
        /// The safety loader password is held as bytes, unlike the two string passwords.
        /// </summary>
        byte[] SafetyLoaderPassword { get; set; }

        string SafetyEditPassword { get; set; }
    }

    /// <summary>A loader file (.lfl) being put together or read.</summary>
    public interface ILoaderFile
    {
        string SafetyEditPassword { get; set; }

        string DevicePassword { get; set; }

        /// <summary>
        /// Reports only whether a safety loader password is present, without exposing it.
        /// </summary>
        bool HasSafetyLoaderPassword { get; }

        bool HasSafetyDownloadPassword { get; }

        /// <summary>
        /// The three Add methods for device and modules match the three DescriptionType values,
        /// each taking an encoded type and a version.
        /// </summary>
        void AddDevice(string encodedType, System.Version version);

        void AddCommunicationModule(string encodedType, System.Version version);

        void AddSafetyModule(string encodedType, System.Version version);

        void AddApplication(IEnumerable<IParameterValue> values, string applicationName);

        void AddSafetyFile(byte[] data, string fileName);

        void AddSafetyFile(byte[] data, string fileName, string transferFileName, string comment);

        void Save(IDevice device, FileInfo lflFile);

        void Open(FileInfo lflFile);

        byte[] GetSafetyFile(string fileName);
    }
}
