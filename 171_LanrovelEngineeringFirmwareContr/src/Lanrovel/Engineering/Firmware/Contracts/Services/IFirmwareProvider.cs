using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Lpk.Manifest;

using Lanrovel.Engineering.Firmware.Contracts.Strategies;

namespace Lanrovel.Engineering.Firmware.Contracts.Services
{
    /// <summary>
    /// Service that finds firmware files and builds code sequences per firmware.
    /// </summary>
    [Service]
    public interface IFirmwareProvider
    {
        /// <summary>
        /// Used as a reference for a tool version which has done the last database changes, will be used to check compatibility of the databases
        /// </summary>
        string ToolVersion { get; set; }

        /// <summary>
        /// Get known firmware files
        /// </summary>
        /// <param name="searchPaths">Firmware files search paths</param>
        /// <param name="configPath">Descriptions path</param>
        /// <param name="overrideDescriptionsFolder">This folder gets a higher priority (conditional)</param>
        ReadOnlyCollection<IFirmware> GetFirmwareFiles(IEnumerable<string> searchPaths, string configPath, string overrideDescriptionsFolder);

        /// <summary>
        /// Links firmware files to their package manifests by id.
        /// </summary>
        IDictionary<string, PackageManifest> FirmwareFilePackageManifestIdManagement { get; }

        /// <summary>
        /// Errors from the last operation; read after a call fails.
        /// </summary>
        ReadOnlyCollection<string> LastErrors { get; }
        /// <summary>
        /// Selects for version differences the download strategy
        /// </summary>
        bool CheckDownloadStrategy(IFirmware firmware, string guidKey);

        /// <summary>
        /// Get localized texts for this type
        /// </summary>
        /// <param name="texts">a dictionary with key and texts in local language</param>
        /// <param name="extend">If true, add texts from xml config file</param>
        /// <param name="onlyBasics">If not extend, only the basic information of the .lfw file will be shown, i.e. model, variant,
        /// version, comment
        /// extend => additional information from the xml descriptions file about encoded product type
        /// </param>
        ReadOnlyCollection<string> GetDisplayText(IFirmware firmware, IDictionary<string, string> texts, bool extend, bool onlyBasics);

        /// <summary>
        /// Version text formatted for display.
        /// </summary>
        string DisplayVersion(IFirmware fw);


        /// <summary>
        /// Only sessional operation code definitions done without "code"
        /// </summary>
        ReadOnlyCollection<IRawCodeDescription> GetInfoCodeSequence(IFirmware firmware, string downloadCommunication);

        /// <summary>
        /// Each sequence is built from the code descriptions filtered by product family.
        /// </summary>
        ReadOnlyCollection<IRawCodeDescription> GetHardwarePlatformSequence(IFirmware firmware);

        ReadOnlyCollection<IRawCodeDescription> GetVersionCodeSequence(IFirmware firmware, string downloadCommunication);

        ReadOnlyCollection<IRawCodeDescription> GetControllerInhibitSourceSequence(IFirmware firmware);

        ReadOnlyCollection<IRawCodeDescription> StopPlcCodeSequence(IFirmware firmware);

        ReadOnlyCollection<IRawCodeDescription> GetForceToBootModeCodeSequence(IFirmware firmware);

        /// <summary>
        /// Looks up an arbitrary sequence by name and subname.
        /// </summary>
        ReadOnlyCollection<IRawCodeDescription> GetCodeSequenceByName(IFirmware firmware, string name, string subName);

        /// <summary>
        /// Same descriptions as a dictionary, for direct lookup by key.
        /// </summary>
        IDictionary<string, IRawCodeDescription> GetSetOfControlCodes(IFirmware firmware, string name, string subName);
        /// <summary>
        /// Returns the allowed download communications and, through the out value, the firmware
        /// definition used.
        /// </summary>
        ReadOnlyCollection<string> GetDownloadCommunication(IFirmware firmware, out string fwDefinition);

        /// <summary>
        /// Not being used anymore but may be useful
        /// </summary>
        ReadOnlyCollection<string> GetCommunicationChannelName(IFirmware firmware, string downloadConnection);

        /// <summary>
        /// The download strategy for the firmware and the download communication (null when none
        /// fits).
        /// </summary>
        IFirmwareDownload GetDownloadStrategy(IFirmware firmware, string downloadCommunication);

        /// <summary>
        /// Checks the inhibit result and to with bitmask whether access is possible or not
        /// </summary>
        /// <returns>0 if all access can be allowed. Otherwise a combination of bits where some access it denied</returns>
        uint CheckControllerInhibitResult(IFirmware firmware,
            ReadOnlyCollection<IResult<IItemDefinition, object>> readResults, IDictionary<IItemDefinition, CodeDescriptionTag> itemCodeTagRelations);

        /// <summary>
        /// Load the raw file that is located on a path for firmware files and analyze the information briefly
        /// </summary>
        FirmwareInterface GetInterfaceForFirmwareFile(IEnumerable<string> firmwarePaths, string configPath, string overrideDescriptionsFolder);

        /// <summary>
        /// Reads whether the device is locked.
        /// </summary>
        ReadOnlyCollection<IRawCodeDescription> GetCheckLockCodeSequence(IFirmware firmware);

        /// <summary>
        /// lockCmd bytes are passed into the write sequence.
        /// </summary>
        ReadOnlyCollection<IRawCodeDescription> GetSetLockCodeSequence(IFirmware firmware, byte[] lockCmd);

        /// <summary>
        /// Turns optical device identification on or off.
        /// </summary>
        ReadOnlyCollection<IRawCodeDescription> GetOpticalTrackingCodeSequence(IFirmware firmware, bool activate);
        //IO: C13163[7] = 0
        //Ethernet: C13163[2] = 0
        //Reset C13163[0] = 0
        ReadOnlyCollection<IRawCodeDescription> GetRebootSequence(IFirmware firmware, string downloadCommunication);
    }
}
