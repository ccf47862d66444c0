/*
 * Declares the contract for creating or opening a loader configuration, then changing its device
 * modules, exclusion flags, application credit, safety files and password use, and finally writing
 * it out to a stream.
 */
using Lanrovel.Model.DeviceApplication;

namespace Lanrovel.Services.DeviceApplication
{
    /// <summary>
    /// Builds or changes a loader configuration
    /// </summary>
    public interface ILoaderConfigurationBuilder
    {
        /// <summary>
        /// Both the device encoded type and the version are passed as strings.
        /// </summary>
        ILoaderConfiguration Create(string deviceEncodedType, string deviceVersion);
        /// <summary>
        /// Takes the configuration from an existing device application rather than building a new
        /// one.
        /// </summary>
        ILoaderConfiguration Open(IDeviceApplication deviceApplicationFile);
        void AddDeviceModule(ILoaderConfiguration configurationFile, ModuleSlot slot, string encodedType, string version);       
        /// <summary>
        /// Each exclusion setter takes a bool value, and motor and communication exclusions have
        /// matching query methods.
        /// </summary>
        void ExcludeMotorParameter(ILoaderConfiguration configurationFile, bool value);
        bool AreMotorParameterExcluded(ILoaderConfiguration configurationFile);
        void ExcludeCommunicationParameter(ILoaderConfiguration configurationFile, bool value);
        bool AreCommunicationParameterExcluded(ILoaderConfiguration configurationFile);
        void ExcludeSafetyParameter(ILoaderConfiguration configurationFile, bool value);
        void SetApplicationCredit(ILoaderConfiguration configurationFile, string applicationCredit);
        void AddSafetyFile(ILoaderConfiguration configurationFile, string fileName);
        /// <summary>
        /// This overload takes a transfer name in addition to the file name.
        /// </summary>
        void AddSafetyFile(ILoaderConfiguration configurationFile, string fileName, string transferName);
        void SetUseLoaderPassword(ILoaderConfiguration configurationFile, bool useLoaderPassword);
        /// <summary>
        /// Writes the configuration into a stream that the caller supplies.
        /// </summary>
        void Write(ILoaderConfiguration configurationFile, System.IO.Stream stream);
    }
}
