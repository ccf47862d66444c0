/*
 * Classifies application files by their extension and checks whether a set of them fits a given
 * device before transfer. DetermineApplicationDataType picks the data class from the known
 * extensions. CheckDataDeviceCombination walks a data set and sends each file, by type, to one of
 * three checks: the PDB-ID check, the BIN target-type check, or the detailed description
 * comparison, which weighs three version sources, module encoded types and application credit
 * against each other. Results are lists of IResult<int>, where a lone code-0 entry means success.
 * Device, description and module data are fetched from SystemManager services on every call, so
 * those services must be registered first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.ApplicationData.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.Model.ProjectManager;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies;

using ApplicationIndexes = Lanrovel.Engineering.ApplicationData.Contracts.Model.ApplicationIndexes;

namespace Lanrovel.Implementations.ApplicationData
{
    /// <summary>
    /// Provider component for datatypes used in Lanrovel DF/PF engineering 
    /// </summary>
    [Component]
    public class ApplicationDataProvider : IApplicationDataProvider
    {
        /// <summary>
        /// Separator between the parts of controller encoded types; wrapped into the Splitter array
        /// below so string.Split can use it.
        /// </summary>
        private const char SplitterCharacter = '#';

        /// <summary>
        /// Name of the software identification property holding the complete product code
        /// </summary>
        private const string ProductCodeComplete = "ProductCodeComplete";

        /// <summary>
        /// Maps an encoded type, taken from the identification's selected description, to
        /// alternative encoded types that CheckPdbIds tries when no description matches directly.
        /// Alternatives are tried in array order, so for a key ending in 70 the 40 variant is tried
        /// before the 10 variant.
        /// </summary>
        private static readonly Dictionary<string, IEnumerable<string>>  encodedTypeReplacements =
            new Dictionary<string, IEnumerable<string>>()
                {
                    { "IOFW51AT40", new []{"IOFW51AT10"}},
                    { "IOFW51AR40", new []{"IOFW51AR10"}},
                    { "IOFW51AV40", new []{"IOFW51AV10"}},
                    { "IOFW51AG40", new []{"IOFW51AG10"}},
                    { "IOFW51AT70", new []{"IOFW51AT40", "IOFW51AT10"}},
                    { "IOFW51AR70", new []{"IOFW51AR40", "IOFW51AR10"}},
                    { "IOFW51AV70", new []{"IOFW51AV40", "IOFW51AV10"}},
                    { "IOFW51AG70", new []{"IOFW51AG40", "IOFW51AG10"}}
                };

        /// <summary>
        /// Maps a compatible implementation key read from the data file to the single device key
        /// accepted in its place. CheckIncompatibilities looks it up only in this direction, so a
        /// device key on the left is not accepted for a file key on the right.
        /// </summary>
        private readonly Dictionary<string, string> typeKeyReplacements;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationDataProvider"/> class.
        /// </summary>
        public ApplicationDataProvider()
        {
            // Filled once per instance and not changed afterwards; the default comparer makes key
            // lookup case-sensitive.
            typeKeyReplacements = new Dictionary<string, string>()
                                  {
                                      {"E84AFCPM", "E84AFYPM"},
                                      {"E84AFCET", "E84AFYET"}
                                  };
        }

        /// <summary>
        /// Determines the application type from a file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns></returns>
        public IApplicationDataFile DetermineApplicationDataType(string file)
        {
            // Any exception while building the FileInfo or inspecting the path, such as an invalid
            // path string, is swallowed and reported as null, the same answer as for an unknown
            // type.
            try
            {
                FileInfo fileInfo = new FileInfo(file);
                // Missing files and files without an extension return null; FileInfo.Extension
                // includes the leading dot, which is stripped before comparing.
                if (fileInfo.Exists && fileInfo.Extension.StartsWith(".", StringComparison.OrdinalIgnoreCase))
                {
                    // The first known type whose extension matches, ignoring case, decides the
                    // result. An extension registered with an index not handled in the switch ends
                    // the search with null instead of trying later entries.
                    foreach (ApplicationExtension es in ApplicationDataType.GetKnownDataTypes)
                    {
                        if (String.Compare(fileInfo.Extension.Substring(1), es.Extension
                                           , StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Each supported index maps to its own data class built from the full
                            // path; for example, a file whose extension is registered as
                            // BinProgram becomes BinProgramData.
                            switch (es.Index)
                            {
                                case ApplicationIndexes.LflApplication:
                                    return new LorlatixLoaderApplicationData(fileInfo.FullName);
                                case ApplicationIndexes.GdcParameter:
                                    return new GdcParameterData(fileInfo.FullName);
                                case ApplicationIndexes.BinProgram:
                                    return new BinProgramData(fileInfo.FullName);
                                case ApplicationIndexes.LC9Curve:
                                    return new CurveLc9Data(fileInfo.FullName);
                                case ApplicationIndexes.LC7Curve:
                                    return new CurveLc7Data(fileInfo.FullName);
                                case ApplicationIndexes.LdaArchive:
                                    return new LDeviceApplicationData(fileInfo.FullName);
                                default:
                                    return null;
                            }
                        }
                    }

                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates a new instance of <see cref="IApplicationDataSet"/>
        /// </summary>
        /// <returns></returns>
        public IApplicationDataSet CreateDataSet()
        {
            return new ApplicationDataSet();
        }

        /// <summary>
        /// Explicit interface implementation that runs the public overload and copies its read-only
        /// result into a new list, so callers through the interface get a separate mutable copy.
        /// </summary>
        IList<IResult<int>> IApplicationDataProvider.CheckDataDeviceCombination(IDevice device, IApplicationDataSet dataSet)
        {
            return this.CheckDataDeviceCombination(device, dataSet).ToList();
        }

        /// <summary>
        /// Checks whether the data set can be combined with the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="dataSet">The data set.</param>
        /// <returns></returns>
        public Lanrovel.Engineering.IReadOnlyCollection<IResult<int>> CheckDataDeviceCombination(IDevice device
                                                                            , IApplicationDataSet dataSet)
        {
            // Used only on the early-exit paths; if the loop finishes, every file passed and a
            // single code-0 result is returned.
            List<IResult<int>> errors = new List<IResult<int>>();
            // Looked up once for the device and may be null; each case decides for itself whether
            // a missing description is an error.
            LXDDevice lxd = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(device);

            // Files are handled in the order of dataSet.Content. The first file whose case returns
            // ends the whole check, so later files are not examined, while a break only moves on
            // to the next file. For example, with an LFL application followed by a BIN program,
            // only the LFL result is returned.
            foreach (IApplicationDataFile dataFile in dataSet.Content)
            {
                // Switches on DataType.Index; file types without a case here pass without any
                // check.
                switch (dataFile.DataType.Index)
                {
                    case ApplicationIndexes.GdcParameter:
                        // A parameter file cannot be checked against PDB IDs or the device
                        // firmware version without the device description.
                        if (lxd == null)
                        {
                            errors.Add(new Result<int>((int)GdcErrorCodes.NoDescription,
                                                       new[] {device.DisplayName, string.Empty}));
                            return new ReadOnlyCollection<IResult<int>>(errors);
                        }

                        // A BIN program in the same set takes precedence over the PDB-ID check for
                        // the parameter file.
                        IApplicationDataFile programDataFile = dataSet.GetApplicationDataFile(ApplicationIndexes.BinProgram);

                        if (programDataFile != null)
                        {
                            // it is not allowed to mix applications from different device families. If there is an application download included
                            // use the device description of this download as device description to read all parameters of the device
                            // needed for multiple commandset transfer implementation
                            IApplicationDataFileBin lorlaTixDataBin = programDataFile as IApplicationDataFileBin;
                            // Skips the parameter check when the program already carries a device
                            // description or one can be set from the device. Because ||
                            // short-circuits, SetBaseDeviceDescription is called only when no
                            // description is present yet.
                            if ((lorlaTixDataBin != null && lorlaTixDataBin.DeviceDescription != null) ||
                                (lorlaTixDataBin != null && lorlaTixDataBin.SetBaseDeviceDescription(device)))
                            {
                                break; // check nothing else today
                            }
                        }

                        // Compares the parameter file's PDB ID with the device's own and its
                        // modules' PDB IDs, passing the device firmware major and minor version
                        // for the compatibility search.
                        IResult<int> lorlatixCheck = CheckPdbIds(device
                                                               , GetPdbIdEntries(device)
                                                               , dataFile.GetDataText(ApplicationDataIndex.ParameterFileInfoPdbId),
                                                                 (int)lxd.Identity.LanrovelSoftwareIdentification.TypedVersion.Major,
                                                                 (int)lxd.Identity.LanrovelSoftwareIdentification.TypedVersion.Minor);

                        // A passing check moves on to the next file; a failing one is returned as
                        // the only entry.
                        if (!lorlatixCheck.HasError) break; // everything fine, so check nothing else today

                        errors.Add(lorlatixCheck);
                        return new ReadOnlyCollection<IResult<int>>(errors);
                    case ApplicationIndexes.LdaArchive:
                        // A null list means the device LXD, module manager, content description or
                        // encoded type was unavailable; it is reported as NoDescription.
                        IList<IResult<int>> ldaResults = CheckDeviceDescriptionAgainstApplication(device, dataFile);
                        if (ldaResults == null)
                        {
                            errors.Add(new Result<int>((int)GdcErrorCodes.NoDescription,
                                                       new[] {device.DisplayName, string.Empty}));
                            return new ReadOnlyCollection<IResult<int>>(errors);
                        }
                        // The safety check runs after the description comparison, and its failure
                        // is appended to that list, which may already hold the code-0 entry.
                        IResult<int> safetyCheck = VerifySafetyVersion(device, dataFile);
                        if (safetyCheck.HasError) ldaResults.Add(safetyCheck);
                        return new ReadOnlyCollection<IResult<int>>(ldaResults);
                    case ApplicationIndexes.BinProgram:
                        // Only BIN files exposing IApplicationDataFileBin carry the target
                        // information used by the type check below.
                        IApplicationDataFileBin curveDataBin = dataFile as IApplicationDataFileBin;

                        if (curveDataBin == null)
                        {
                            // A plain BIN file passes without checks as long as the device has a
                            // description; without one it is reported as NoDescriptionForDataFile.
                            if (lxd != null) break;

                            errors.Add(new Result<int>((int)GdcErrorCodes.NoDescriptionForDataFile,
                                                       new[] {dataFile.FullFileName, string.Empty}));
                            return new ReadOnlyCollection<IResult<int>>(errors);
                        }
                        
                        if (lxd == null)
                        {
                            errors.Add(new Result<int>((int)GdcErrorCodes.NoDescription,
                                                       new[] {device.DisplayName, string.Empty}));
                            return new ReadOnlyCollection<IResult<int>>(errors);
                        }

                        ITargetInfo ti = curveDataBin.TargetInfo;
                        // The BIN file's target type must be a case-insensitive prefix of the
                        // device's encoded type; any other value is BINFileRestricted.
                        if (!lxd.Identity.LanrovelSoftwareIdentification.EncodedType.StartsWith(ti.TargetType, StringComparison.OrdinalIgnoreCase))
                        {
                            errors.Add(new Result<int>((int)GdcErrorCodes.BINFileRestricted, new[] { lxd.Identity.ProductName, ti.DisplayInfo }));
                            return new ReadOnlyCollection<IResult<int>>(errors);
                        }
                        break;
                    case ApplicationIndexes.LflApplication:
                        // LFL applications are judged only by the detailed description comparison,
                        // and its list is returned unchanged.
                        IList<IResult<int>> gdcResults = CheckDeviceDescriptionAgainstApplication(device, dataFile);
                        if (gdcResults == null)
                        {
                            errors.Add(new Result<int>((int)GdcErrorCodes.NoDescription,
                                                       new[] {device.DisplayName, string.Empty}));
                            return new ReadOnlyCollection<IResult<int>>(errors);
                        }
                        return new ReadOnlyCollection<IResult<int>>(gdcResults);
                }
            }

            // success, so supply neutral/OK result only
            errors.Add(new Result<int>(0));
            return new ReadOnlyCollection<IResult<int>>(errors);
        }

        /// <summary>
        /// Gets the transfers possible transfer.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="DownloadType"></param>
        /// <returns></returns>
        public List<string> GetPossibleConnections(DeviceType deviceType, ApplicationIndexes DownloadType)
        {
            // Only the i900 device type with an LDA archive has a defined list. Every other
            // combination returns null, not an empty list, so callers must test for null.
            if ((deviceType == DeviceType.i900) && (DownloadType == ApplicationIndexes.LdaArchive))
            {
                // The configuration flag defaults to false, so without an explicit setting the
                // extra i950 connection type is left out.
                if (!SystemManager.GetService<IConfiguration>().GetValue("Supporti950OPCUA", false))
                {
                    return new List<string>
                           {
                               "CT_Ethernet",
                               "CT_Profinet",
                               "CT_EthernetIp", 
                           };
                }

                return new List<string>
                       {
                           "CT_Ethernet",
                           "CT_Profinet",
                           "CT_EthernetIp",
                           "CT_Ethernet_IPC_c5xx_i950",
                       };
            }

            return null;
        }

        /// <summary>
        /// Verifies that the safety version matches
        /// </summary>
        /// <param name="device">Device for which datatype verification should be performed.</param>
        /// <param name="dataFile">File.</param>
        /// <returns></returns>
        private IResult<int> VerifySafetyVersion(IDevice device, IApplicationDataFile dataFile)
        {
            // Opens the LDA file as a preview and creates a device from it, so the parameter
            // values can be read in their download-preview form.
            IDeviceApplicationManager deviceApplicationManager = SystemManager.GetService<IDeviceApplicationManager>();
            IDeviceApplicationPreview previewApplication = deviceApplicationManager.OpenPreview(new FileInfo(dataFile.FullFileName));
            IDevice previewDevice = deviceApplicationManager.CreateDevice(previewApplication, false);
            // A preview that yields no device is reported with code 1 and a fixed message, the
            // same code used for a failed safety verification.
            if (previewDevice == null)
            {
                return new Result<int>(1, "LDA could not be opened");
            }
            IDeviceApplication deviceApplication = deviceApplicationManager.GetDeviceApplication(previewDevice);
            IEnumerable<IParameterValue> parameters = SystemManager
                .GetService<IDeviceApplicationData>()
                .GetParameterValuesAsDownloadPreview(deviceApplication, previewDevice);

            // The safety comparison is done by the transfer strategy registered for the target
            // device; when none is registered, the file passes this check.
            IDeviceApplicationTransfer functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationTransfer>(device);

            if(functionStrategy != null)
            {
                IResult<bool> verifySafetyVersionResult = functionStrategy.VerifySafetyData(device, parameters);
                // Both an error result and a successful result of false count as failure; the
                // error object's text becomes the message.
                if (verifySafetyVersionResult.HasError || (verifySafetyVersionResult.ResultObject == false))
                {
                    return new Result<int>(1, verifySafetyVersionResult.ErrorObject.ToString());
                }
            }

            return new Result<int>(0);
        }

        /// <summary>
        /// Wraps the device in a new DataContentDescription on every call;
        /// CheckDeviceDescriptionAgainstApplication reads its Version and DeviceType.
        /// </summary>
        public IDataContentDescription GetDataContentDescription(IDevice device)
        {
            return new DataContentDescription(device);
        }

        /// <summary>
        /// Decides whether a parameter file's PDB ID fits the device, trying in order: a direct
        /// match with the device's own ID, a compatible description from the identification result,
        /// the replacement encoded types, and the project's base description. It returns 0 on
        /// success, BaseDescriptionUsed when only the base description fits, and
        /// DescriptionMismatch otherwise.
        /// </summary>
        private static IResult<int> CheckPdbIds(IDevice device
                                                , ReadOnlyCollection<string> descriptionIds
                                                , string parameterFileIds
                                                , int majorVersion
                                                , int minorVersion)
        {
            // A missing PDB ID is not an error here: the result has code 0 and only carries an
            // explanatory message.
            if (string.IsNullOrEmpty(parameterFileIds))
            {
                return new Result<int>(0, Strings.InvalidOrMissingPDBId);
            }

            // Splitting on "PDB" strips the prefix, and it is added back for each comparison. For
            // example, "PDB14300PDB14301" gives "14300" and "14301", and only the first is
            // compared.
            string[] parIds = parameterFileIds.Split(new[] {"PDB"}, StringSplitOptions.RemoveEmptyEntries);
            // direct match PDB14300 ok
            if (descriptionIds != null && string.CompareOrdinal("PDB" + parIds[0], descriptionIds[0]) == 0)
            {
                return new Result<int>(0);
            }

            // check compatible device description via description databse
            string encodedType;
            // Searches the identification result for a description with the same PDB ID and
            // firmware not newer than the device's. It also hands back the selected description's
            // encoded type, which the replacement lookup below uses.
            if (CheckCompatibleDeviceDescription(device, "PDB" + parIds[0], majorVersion, minorVersion, out encodedType) != null)
            {
                return new Result<int>(0);
            }
            
            // handle special payload Parameter type names from generic product select in GE3
            if (!string.IsNullOrEmpty(encodedType) && encodedTypeReplacements.ContainsKey(encodedType))
            {
                // Each alternative encoded type is checked against all known descriptions in table
                // order, and the first hit succeeds.
                foreach (string type in encodedTypeReplacements[encodedType])
                {
                    if (CheckCompatibleDeviceDescriptionEx(type, "PDB" + parIds[0], majorVersion, minorVersion) != null)
                        return new Result<int>(0);
                }
            }

            // check if the project DB provides a valid base device description
            IDeviceDescription deviceDescription = CheckIfBaseDeviceDescriptionCanBeUsed(device);
            // Reached only when no matching description exists; the version text uses two digits
            // for each part, so version 3.5 becomes "V03.05".
            if (deviceDescription != null)
            {
                // base device description from project database can be used
                return new Result<int>((int)GdcErrorCodes.BaseDescriptionUsed, new []{ deviceDescription.ProductName, String.Format(CultureSettings.RegionalSettings, "V{0:D2}.{1:D2}", deviceDescription.Identity.Version.Major, deviceDescription.Identity.Version.Minor)});
            }

            // When the device has no PDB ID list, the expected ID is reported as empty.
            return new Result<int>((int)GdcErrorCodes.DescriptionMismatch
                                   , new[] {descriptionIds != null ? descriptionIds[0] : string.Empty, "PDB" + parIds[0]});
        }

        /// <summary>
        /// Collects the device's own PDB ID first, then one per module that has description
        /// information; CheckPdbIds relies on the device's own ID being at index 0. Returns null
        /// when the device LXD, its description information or the module manager is unavailable,
        /// and throws ArgumentNullException for a null device.
        /// </summary>
        private static ReadOnlyCollection<string> GetPdbIdEntries(IDevice device)
        {
            List<string> pdbIds = new List<string>();

            if (device == null) throw new ArgumentNullException("device");
            ILxdDescriptionManager lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            LXDDevice enclosingDevice = lxdDescriptionManager.GetLxd(device);
            if (enclosingDevice == null) return null;
            LXDDescriptionInfo lxdDescriptionInfo = enclosingDevice.EnclosingLXD.DescriptionInformation;
            if (lxdDescriptionInfo == null) return null;
            pdbIds.Add(lxdDescriptionInfo.PDBID);

            IDeviceModuleManager deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
            if (deviceModuleManager == null) return null;
            IEnumerable<IDeviceModule> deviceModules = deviceModuleManager.GetDeviceModules(device);
            foreach (IDeviceModule deviceModule in deviceModules)
            {
                // Modules whose description carries no information add no ID, so the list can be
                // shorter than the module count plus one.
                LXDDescriptionInfo descriptionInfo = lxdDescriptionManager.GetLxd(deviceModule).EnclosingLXD.DescriptionInformation;
                if (descriptionInfo != null) pdbIds.Add(descriptionInfo.PDBID);
            }

            return new ReadOnlyCollection<string>(pdbIds);
        }

        /// <summary>
        /// Checks if it is a 1900, because Loader has to do it
        /// </summary>
        /// <param name="filename">File to be checked</param>
        /// <returns>Result</returns>
        public bool CheckIsi900(string filename)
        {
            // Reads the identification stored in the archive; the result depends only on whether
            // the firmware ident begins with "1900#".
            ApplicationArchiveHandler app = new ApplicationArchiveHandler(filename);

            // checking only include file data
            return app.Ident.IdentFirmware.StartsWith("1900#");
        }

        /// <summary>
        /// Checks the device description against the application data file.
        /// </summary>
        /// <param name="device">Device to be described.</param>
        /// <param name="dataFile">File.</param>
        /// <returns>Check results.</returns>
        private IList<IResult<int>> CheckDeviceDescriptionAgainstApplication(IDevice device, IApplicationDataFile dataFile)
        {
            // Compares an application file with the device's description and installed modules and
            // returns every mismatch found, or a single code-0 result when there are none. Null
            // means a prerequisite is missing (device LXD, module manager, data file, content
            // description or encoded type) or the file's internal type is not handled.
            List<IResult<int>> errors = new List<IResult<int>>();
            ILxdDescriptionManager lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            LXDDevice lxdDevice = lxdDescriptionManager.GetLxd(device);
            if (lxdDevice == null) return null;
            IDeviceModuleManager deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
            if (deviceModuleManager == null) return null;
            if (dataFile == null) return null;
            // Stays true for every file type except GDC parameter files. It decides whether
            // firmware older than the file yields DeviceVersionMismatchALLOWED or
            // DeviceVersionMismatchToDevice.
            bool neutralizationOK = true;
            // Switches on InternalIndex, unlike CheckDataDeviceCombination, which uses Index.
            switch (dataFile.DataType.InternalIndex)
            {
                case ApplicationIndexes.GdcParameter:
                    // a GDC can only be combined with a Non-Neutralized device
                    neutralizationOK = false;
                    // Continues into the shared comparison with neutralizationOK already cleared.
                    goto case ApplicationIndexes.LflApplication;
                case ApplicationIndexes.LflApplication:
                case ApplicationIndexes.LdaArchive:
                case ApplicationIndexes.CompactProject:
                    // project file information
                    IDataContentDescription dataContentDescription = GetDataContentDescription(device);
                    if (dataContentDescription == null) return null;
                    // Three version sources are compared below: the device data content
                    // (ldaVersions), the description's firmware (deviceVersions) and the file's
                    // loader firmware (fileVersions).
                    string ldaVersion = dataContentDescription.Version;
                    // May be null or hold fewer than two entries; both cases are caught before any
                    // indexing.
                    IList<int> ldaVersions = GetVersionList(ldaVersion);
                    // device description information
                    LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification = lxdDevice.Identity.LanrovelSoftwareIdentification;
                    // A description without an encoded type cannot be compared and returns null
                    // rather than an error entry.
                    if ((lxdLanrovelSoftwareIdentification == null) || string.IsNullOrEmpty(lxdLanrovelSoftwareIdentification.EncodedType)) return null;
                    // Always holds four entries, so indexing [0] and [1] below stays in range.
                    List<int> deviceVersions = new List<int>
                                               {
                                                   (int)lxdDevice.Identity.LanrovelSoftwareIdentification.TypedVersion.Major,
                                                   (int)lxdDevice.Identity.LanrovelSoftwareIdentification.TypedVersion.Minor,
                                                   (int)lxdDevice.Identity.LanrovelSoftwareIdentification.TypedVersion.Build,
                                                   (int)lxdDevice.Identity.LanrovelSoftwareIdentification.TypedVersion.Revision,
                                               };
                    // parameter file information
                    string fileVersion = dataFile.GetDataText(ApplicationDataIndex.LorlatixLoaderFirmwareVersion);
                    // Read from the loader firmware version recorded in the file; may be null or
                    // short like the content version.
                    IList<int> fileVersions = GetVersionList(fileVersion);

                    // Plain f/w download goes directly to flash and can be masked from other versions
                    // so just fix the minor version 
                    bool checkFlashMinorversion = true;
                    // For device types beginning with 19, 24, 25 or 27, the flash comparisons are
                    // skipped and each minor version is reduced to its plain-firmware part. For
                    // example, a minor of 772 (0x0304) with major 2 becomes 3.
                    if (!string.IsNullOrEmpty(dataContentDescription.DeviceType))
                    {
                        if (dataContentDescription.DeviceType.StartsWith("19")
                            || dataContentDescription.DeviceType.StartsWith("25")
                            || dataContentDescription.DeviceType.StartsWith("27")
                            || dataContentDescription.DeviceType.StartsWith("24"))
                        {
                            checkFlashMinorversion = false;
                            // in this case the device can contain a plain fw containing too
                            // as well as flash toggled with an application project containing those
                            // values. So just check the plain fw bit
                            if (deviceVersions.Count > 1) deviceVersions[1] = GetPlainFwMinorVersion(deviceVersions);
                            if (ldaVersions != null && ldaVersions.Count > 1) ldaVersions[1] = GetPlainFwMinorVersion(ldaVersions);
                            if (fileVersions != null && fileVersions.Count > 1) fileVersions[1] = GetPlainFwMinorVersion(fileVersions);
                        }
                    }

                    // Compact projects only need matching device codes and return here, bypassing
                    // all version, module and credit checks.
                    if (ApplicationDataType.GetLflSubTypeFromApplicationDataIndexString(dataFile.GetDataText(ApplicationDataIndex.LorlatixLoaderSubType)) == ApplicationArchiveSubType.CompactProject)
                    {
                        string deviceCode = dataFile.GetDataText(ApplicationDataIndex.CompatibleDC);

                        // Without a compatible device code in the file, this check is skipped.
                        if (!string.IsNullOrEmpty(deviceCode))
                        {
                            bool check = true;

                            // Fast check
                            if (String.Compare(lxdLanrovelSoftwareIdentification.EncodedType, deviceCode, StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                // Slow but thorough check...
                                check = false;
                                // Falls back to the file's full list of compatible codes.
                                // GetCompatibleValues returns null for files that are not
                                // LorlatixLoaderApplicationData, which then counts as
                                // incompatible.
                                ReadOnlyCollection<string> alternativeCompatibleValues = GetCompatibleValues(CompatibleValue.IdentKey, device, dataFile);

                                if (alternativeCompatibleValues != null && alternativeCompatibleValues.Count > 0 && alternativeCompatibleValues.Contains(lxdLanrovelSoftwareIdentification.EncodedType))
                                {
                                    // Yes, it's compatible
                                    check = true;
                                }
                            }


                            if (!check)
                            {
                                errors.Add(
                                  new Result<int>((int)GdcErrorCodes.DeviceTypeMismatch,
                                      new[] { lxdLanrovelSoftwareIdentification.EncodedType, deviceCode }));
                            }
                        }

                        // A compact device type, when present, must match exactly, ignoring case;
                        // unlike the device code, it has no alternative list.
                        string deviceType = dataFile.GetDataText(ApplicationDataIndex.CompatibleDeviceTypeCompact);
                        if (!string.IsNullOrEmpty(deviceType))
                        {
                            if (String.Compare(lxdLanrovelSoftwareIdentification.EncodedType, deviceType, StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                errors.Add(
                                  new Result<int>((int)GdcErrorCodes.DeviceTypeMismatch,
                                      new[] { lxdLanrovelSoftwareIdentification.EncodedType, deviceType }));
                            }
                        }

                        // When both code checks pass, a single code-0 entry is returned.
                        if (errors.Count == 0)
                        {
                            errors.Add(new Result<int>(0)); // filter everything else as 'ok'
                        }

                        return new List<IResult<int>>(errors);
                    }

                    // Loader firmware must yield at least major and minor; for example, "V2.1"
                    // parses to an empty list and is reported as a version mismatch.
                    if (fileVersions == null || fileVersions.Count < 2)
                    {
                        errors.Add(new Result<int>((int)GdcErrorCodes.DeviceVersionMismatch, new[] { ldaVersion, fileVersion }));
                        return new List<IResult<int>>(errors);
                    }

                    // The content version likewise needs at least two numeric parts before the
                    // comparisons below index it.
                    if (ldaVersions == null || ldaVersions.Count < 2)
                    {
                        errors.Add(new Result<int>((int)GdcErrorCodes.DeviceVersionMismatch, new[] { ldaVersion, fileVersion }));
                        errors.Add(new Result<int>((int)GdcErrorCodes.DeviceVersionMismatch, new[] { ldaVersion, fileVersion }));
                        return new List<IResult<int>>(errors);
                    }

                    // Filled from the device's modules in the loop below; each stays null when no
                    // module of that slot type exists, which the presence checks later compare
                    // against the file's expectations.
                    string implMajorContactString = null;
                    string encodedTypeContact = null;
                    string versionContactString = null;
                    string encodedTypeDrive = null;
                    string encodedTypeTechunit = null;

                    IEnumerable<IDeviceModule> deviceModules = deviceModuleManager.GetDeviceModules(device);
                    // Set from a safety module's code list; with several such modules, the last
                    // one that has a code list decides.
                    bool safetyCodesFound = false;
                    foreach (IDeviceModule deviceModule in deviceModules)
                    {
                        ISlot slot = deviceModuleManager.GetSlot(deviceModule);
                        LXDDeviceModuleBase lxdDeviceModule = lxdDescriptionManager.GetLxd(deviceModule);

                        // Modules are recognised by slot type name; when several modules share a
                        // type, the last in enumeration order overwrites the earlier values. Other
                        // slot types are ignored.
                        switch (slot.Type)
                        {
                            case "MXI9400":
                                {
                                    // For MXI9400 slots, the offset picks the field: 13000
                                    // supplies the implementation key and 14000 the contact
                                    // encoded type; other offsets are ignored.
                                    switch (slot.Offset)
                                    {
                                        case 13000:
                                            implMajorContactString = lxdDeviceModule.Identity.LanrovelSoftwareIdentification.EncodedType;
                                            break;
                                        case 14000:
                                            encodedTypeContact = lxdDeviceModule.Identity.LanrovelSoftwareIdentification.EncodedType;
                                            break;
                                    }
                                    break;
                                }
                            case "MMI9400":
                                encodedTypeDrive = lxdDeviceModule.Identity.LanrovelSoftwareIdentification.EncodedType;
                                break;
                            case "MSI9400":
                                encodedTypeTechunit = lxdDeviceModule.Identity.LanrovelSoftwareIdentification.EncodedType;

                                if ((lxdDeviceModule.CodeList != null) && (lxdDeviceModule.CodeList.Codes != null))
                                {
                                    safetyCodesFound = lxdDeviceModule.CodeList.Codes.Count > 0;
                                }

                                break;
                            case "MCI8400":
                                // MCI8400 is the only slot type that also provides a version
                                // string, so the contact firmware version check below runs only
                                // for it.
                                implMajorContactString = lxdDeviceModule.Identity.LanrovelSoftwareIdentification.EncodedType;
                                versionContactString = lxdDeviceModule.Identity.LanrovelSoftwareIdentification.Version;
                                break;
                            case "MSI8400":
                                encodedTypeTechunit = lxdDeviceModule.Identity.LanrovelSoftwareIdentification.EncodedType;

                                if ((lxdDeviceModule.CodeList != null) && (lxdDeviceModule.CodeList.Codes != null))
                                {
                                    safetyCodesFound = lxdDeviceModule.CodeList.Codes.Count > 0;
                                }
                                break;
                        }
                    }

                    // A content version older than the file version is an error, comparing major
                    // first and minor only when the majors are equal. For example, content 2.5
                    // against file 2.7 fails, while content 3.0 against file 2.9 passes.
                    if ((ldaVersions[0] != fileVersions[0]) || (ldaVersions[1] != fileVersions[1]))
                    {
                        if (ldaVersions[0] < fileVersions[0])
                        {
                            errors.Add(new Result<int>((int)GdcErrorCodes.DeviceVersionMismatch, new[] { ldaVersion, fileVersion }));
                        }

                        if ((ldaVersions[0] == fileVersions[0]) && (ldaVersions[1] < fileVersions[1]))
                        {
                            errors.Add(new Result<int>((int)GdcErrorCodes.DeviceVersionMismatch, new[] { ldaVersion, fileVersion }));
                        }
                    }

                    // Skipped for the 19/24/25/27 device types. Otherwise an error is added when
                    // the content version is older than the description's flash version, for
                    // example content 1.4 against flash 1.6.
                    if (checkFlashMinorversion)
                    {
                        if ((ldaVersions[0] != deviceVersions[0]) || (ldaVersions[1] != deviceVersions[1]))
                        {
                            if (ldaVersions[0] < deviceVersions[0])
                            {
                                errors.Add(new Result<int>((int)GdcErrorCodes.DeviceVersionMismatchToFlash, new[] { lxdDevice.Identity.LanrovelSoftwareIdentification.Version, ldaVersion }));
                            }

                            if ((ldaVersions[0] == deviceVersions[0]) && (ldaVersions[1] < deviceVersions[1]))
                            {
                                errors.Add(new Result<int>((int)GdcErrorCodes.DeviceVersionMismatchToFlash, new[] { lxdDevice.Identity.LanrovelSoftwareIdentification.Version, ldaVersion }));
                            }
                        }
                    }

                    // Adds an error when the device firmware is older than the file's version. A
                    // GDC parameter file gets DeviceVersionMismatchToDevice; other files get
                    // DeviceVersionMismatchALLOWED.
                    if (checkFlashMinorversion)
                    {
                        if ((deviceVersions[0] != fileVersions[0]) || (deviceVersions[1] != fileVersions[1]))
                        {
                            if (deviceVersions[0] < fileVersions[0])
                            {
                                errors.Add(
                                    new Result<int>(
                                        neutralizationOK
                                            ? (int)GdcErrorCodes.DeviceVersionMismatchALLOWED
                                            : (int)GdcErrorCodes.DeviceVersionMismatchToDevice,
                                        new[] { lxdDevice.Identity.LanrovelSoftwareIdentification.Version, fileVersion }));
                            }

                            if ((deviceVersions[0] == fileVersions[0]) && (deviceVersions[1] < fileVersions[1]))
                            {
                                errors.Add(
                                    new Result<int>(
                                        neutralizationOK
                                            ? (int)GdcErrorCodes.DeviceVersionMismatchALLOWED
                                            : (int)GdcErrorCodes.DeviceVersionMismatchToDevice,
                                        new[] { lxdDevice.Identity.LanrovelSoftwareIdentification.Version, fileVersion }));
                            }
                        }
                    }

                    // The file's identification firmware must equal the device encoded type,
                    // ignoring case, or pass one of the mappings in TypeCheckSpecials.
                    string deviceTypeInProject = dataFile.GetDataText(ApplicationDataIndex.LorlatixLoaderIdentFirmware);

                    if (string.Compare(lxdLanrovelSoftwareIdentification.EncodedType, deviceTypeInProject, StringComparison.OrdinalIgnoreCase) != 0 &&
                        !TypeCheckSpecials(lxdLanrovelSoftwareIdentification, deviceTypeInProject))
                    {
                        errors.Add(new Result<int>((int)GdcErrorCodes.DeviceTypeMismatch,
                                                   new[]
                                                   {
                                                       lxdDevice.Identity.ProductName + " (" + lxdLanrovelSoftwareIdentification.EncodedType + ")", dataFile.GetDataText(ApplicationDataIndex.LorlatixLoaderIdentFirmware)
                                                   }));
                    }

                    // The implementation key is checked for presence on both sides; a key on only
                    // one side is a mismatch, with the missing side reported as empty.
                    string compatibleCA = dataFile.GetDataText(ApplicationDataIndex.CompatibleImplementationMajorCA);
                    if (!string.IsNullOrEmpty(compatibleCA) && string.IsNullOrEmpty(implMajorContactString)) // ist data exists but not IST Data --> ERROR
                    {
                        errors.Add(new Result<int>((int)GdcErrorCodes.FunctionModuleCAMismatch, new[] { string.Empty, compatibleCA }));
                    }
                    if (!string.IsNullOrEmpty(implMajorContactString) && string.IsNullOrEmpty(compatibleCA)) // Ist dat exists but only Project data --> ERROR
                    {
                        errors.Add(new Result<int>((int)GdcErrorCodes.FunctionModuleCAMismatch, new[] { implMajorContactString, string.Empty }));
                    }
                    if (!string.IsNullOrEmpty(implMajorContactString) && !string.IsNullOrEmpty(compatibleCA))
                    {
                        // Different keys are still accepted when the file key maps to the device
                        // key through typeKeyReplacements.
                        if ((string.Compare(implMajorContactString, compatibleCA, StringComparison.OrdinalIgnoreCase) != 0) &&
                            !CheckIncompatibilities(implMajorContactString, compatibleCA))
                        {
                            errors.Add(new Result<int>((int)GdcErrorCodes.FunctionModuleCAMismatch, new[] { implMajorContactString, compatibleCA }));
                        }
                        else
                        {
                            // version check
                            string ldaFw = dataFile.GetDataText(ApplicationDataIndex.FWDeviceCA);

                            // Runs only when both versions exist. Every dot-separated part must be
                            // an integer, because Convert.ToInt32 throws on anything else and
                            // nothing here catches it.
                            if(!string.IsNullOrEmpty(versionContactString) && !string.IsNullOrEmpty(ldaFw))
                            {
                                string[] ldaFwParts = versionContactString.Split('.');
                                string[] appFwParts = ldaFw.Split('.');

                                List<int> ldaFwInts = new List<int>();
                                List<int> appFwInts = new List<int>();

                                foreach (string s in ldaFwParts)
                                {
                                    ldaFwInts.Add(Convert.ToInt32(s, CultureInfo.InvariantCulture));
                                }

                                foreach (string s in appFwParts)
                                {
                                    appFwInts.Add(Convert.ToInt32(s, CultureInfo.InvariantCulture));
                                }

                                // The module's version must be at least the file's: 2.3 satisfies
                                // 2.1 and 3.0 satisfies 2.9, but 1.9 does not satisfy 2.0. Fewer
                                // than two parts on either side counts as unsatisfied.
                                bool satisfied = false;
                                // only major.minor

                                if (ldaFwInts.Count >= 2 && appFwInts.Count >= 2)
                                {
                                    if (ldaFwInts[0] > appFwInts[0])
                                    {
                                        satisfied = true;
                                    }
                                    else if (ldaFwInts[0] == appFwInts[0] && ldaFwInts[1] >= appFwInts[1])
                                    {
                                        satisfied = true;
                                    }
                                }

                                if (!satisfied)
                                {
                                    errors.Add(new Result<int>((int)GdcErrorCodes.FunctionModuleCAMismatch, new[] { versionContactString, ldaFw }));
                                }
                            }
                        }
                    }

                    // The contact module encoded type, from the MXI9400 slot at offset 14000, must
                    // be present exactly when the file names one, and must then equal it, ignoring
                    // case.
                    string compatibleContact = dataFile.GetDataText(ApplicationDataIndex.CompatibleEncodedTypeContact);
                    if (!string.IsNullOrEmpty(compatibleContact) && string.IsNullOrEmpty(encodedTypeContact))
                    {
                        errors.Add(new Result<int>((int)GdcErrorCodes.ContactModuleMismatch, new[] { string.Empty, compatibleContact }));
                    }
                    if (!string.IsNullOrEmpty(encodedTypeContact) && string.IsNullOrEmpty(compatibleContact))
                    {
                        errors.Add(new Result<int>((int)GdcErrorCodes.ContactModuleMismatch, new[] { encodedTypeContact, string.Empty }));
                    }
                    if (!string.IsNullOrEmpty(encodedTypeContact) && !string.IsNullOrEmpty(compatibleContact))
                    {
                        if (string.Compare(encodedTypeContact, compatibleContact, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            errors.Add(new Result<int>((int)GdcErrorCodes.ContactModuleMismatch, new[] { encodedTypeContact, compatibleContact }));
                        }
                    }

                    // The drive module follows the same presence rules, but a differing type can
                    // still pass if it is a larger slot size of the same family.
                    string compatibleDrive = dataFile.GetDataText(ApplicationDataIndex.CompatibleEncodedTypeDrive);
                    if (!string.IsNullOrEmpty(compatibleDrive) && string.IsNullOrEmpty(encodedTypeDrive))
                    {
                        errors.Add(new Result<int>((int)GdcErrorCodes.DriveModuleMismatch, new[] { string.Empty, compatibleDrive }));
                    }
                    if (!string.IsNullOrEmpty(encodedTypeDrive) && string.IsNullOrEmpty(compatibleDrive))
                    {
                        errors.Add(new Result<int>((int)GdcErrorCodes.DriveModuleMismatch, new[] { encodedTypeDrive, string.Empty }));
                    }
                    if (!string.IsNullOrEmpty(encodedTypeDrive) && !string.IsNullOrEmpty(compatibleDrive))
                    {
                        if (string.Compare(encodedTypeDrive, compatibleDrive, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            bool sizeIsEqualOrBigger = false;

                            // checking slot sizes (3.2 -> 3.8 and 4.2 -> 4.8 has to be allowed)
                            string encTypePart = encodedTypeDrive.Substring(0, 6);
                            int slotSizeNumber;
                            // The first six characters are the family and the rest must parse as
                            // an integer. For example, device "ABCDEF38" and file "ABCDEF32" share
                            // the prefix and 38 > 32, so the drive is accepted; the reverse
                            // pairing is a mismatch.
                            if (int.TryParse(encodedTypeDrive.Substring(6, encodedTypeDrive.Length - 6), out slotSizeNumber))
                            {
                                string fileTypePart = compatibleDrive.Substring(0, 6);
                                int fileSlotSizeNumber;
                                if (int.TryParse(compatibleDrive.Substring(6, compatibleDrive.Length - 6), out fileSlotSizeNumber))
                                {
                                    if ((string.Compare(encTypePart, fileTypePart, StringComparison.OrdinalIgnoreCase) == 0) && (slotSizeNumber > fileSlotSizeNumber))
                                    {
                                        sizeIsEqualOrBigger = true;
                                    }
                                }
                            }

                            if (!sizeIsEqualOrBigger)
                            {
                                errors.Add(new Result<int>((int)GdcErrorCodes.DriveModuleMismatch, new[] { encodedTypeDrive, compatibleDrive }));
                            }
                        }
                    }

                    // Same presence and equality rules apply to the technology unit. When the
                    // types match but the module carries safety codes, an error is still added,
                    // chosen by whether the file brings safety abstract files.
                    string compatibleTu = dataFile.GetDataText(ApplicationDataIndex.CompatibleEncodedTypeTechnologyUnit);
                    if (!string.IsNullOrEmpty(compatibleTu) && string.IsNullOrEmpty(encodedTypeTechunit))
                    {
                        errors.Add(new Result<int>((int)GdcErrorCodes.TechnologyUnitMismatch, new[] { string.Empty, compatibleTu }));
                    }
                    if (!string.IsNullOrEmpty(encodedTypeTechunit) && string.IsNullOrEmpty(compatibleTu))
                    {
                        errors.Add(new Result<int>((int)GdcErrorCodes.TechnologyUnitMismatch, new[] { encodedTypeTechunit, string.Empty }));
                    }
                    if (!string.IsNullOrEmpty(encodedTypeTechunit) && !string.IsNullOrEmpty(compatibleTu))
                    {
                        if (string.Compare(encodedTypeTechunit, compatibleTu, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            errors.Add(new Result<int>((int)GdcErrorCodes.TechnologyUnitMismatch, new[] { encodedTypeTechunit, compatibleTu }));
                        }
                        else if (safetyCodesFound)
                        {
                            if (dataFile.SafetyDataAbstractFiles != null && dataFile.SafetyDataAbstractFiles.Count > 0)
                            {
                                errors.Add(new Result<int>((int)GdcErrorCodes.TechnologyUnitWithSVProjectFile, new[] { encodedTypeTechunit, compatibleTu }));
                            }
                            else
                            {
                                errors.Add(new Result<int>((int)GdcErrorCodes.TechnologyUnitWithSafetyCodes, new[] { encodedTypeTechunit, compatibleTu }));
                            }
                        }
                    }

                    // Credit is checked only when the file states one that parses as an unsigned
                    // integer; missing or non-numeric values skip the check.
                    string applicationCredit = dataFile.GetDataText(ApplicationDataIndex.LorlatixLoaderApplicationCredit);
                    uint appCredit;
                    if (!string.IsNullOrEmpty(applicationCredit)
                        && uint.TryParse(applicationCredit, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out appCredit))
                    {
                        // Only failures are kept; a passing credit check adds nothing to the list.
                        IResult<int> creditCheck = CheckApplicationCredit(device, appCredit);
                        if (creditCheck.HasError)
                        {
                            errors.Add(creditCheck);
                        }
                    }

                    if (errors.Count == 0)
                    {
                        errors.Add(new Result<int>(0)); // filter everything else as 'ok'
                    }

                    return new List<IResult<int>>(errors);
            }
            // Internal indexes other than the four handled above yield null, which callers report
            // as a missing description.
            return null;
        }

        /// <summary>
        /// Reduces a minor version to its plain-firmware part. With major 0 or 1 and minor up to
        /// 255, the minor is returned unchanged; otherwise the high byte of the minor is used, so
        /// major 2 with minor 0x0305 (773) gives 3. Null or single-entry lists give 0.
        /// </summary>
        private int GetPlainFwMinorVersion(IList<int> version)
        {
            if (version == null) return 0;
            if (version.Count < 2) return 0;
            if ((version[0] > 1) || (version[1] > 255))
            {
                return (version[1] & 0xFF00)/0x0100;
            }

            return version[1];
        }
        
        /// <summary>
        /// Builds a int list containing version information from project file
        /// </summary>
        /// <param name="versionString">Version part from project file.</param>
        /// <returns>List containing version information.</returns>
        private IList<int> GetVersionList(string versionString)
        {
            if (string.IsNullOrEmpty(versionString)) return null;
            string[] versionParts = versionString.Split('.');
            if (!versionParts.Any()) return null;
            
            List<int> versionList = new List<int>();

            foreach (string versionPart in versionParts)
            {
                int outInt;
                if (!int.TryParse(versionPart, out outInt)) 
                    break;
                
                versionList.Add(outInt);
            }

            return versionList;
        }

        /// <summary>
        /// Shared split array for the controller encoded-type formats, built from
        /// SplitterCharacter.
        /// </summary>
        private static readonly char[] Splitter = new[] { SplitterCharacter };

        /// <summary>
        /// Checks if encoded type can be mapped manually
        /// </summary>
        /// <remarks>
        /// Usecase:
        /// ========
        /// E84 AF(Y/C) PM --> Base device description can be used
        /// E84 AF(Y/C) ET --> Base device description can be used
        /// </remarks>
        /// <param name="typeKeyFromIdent">encoded type code from device.</param>
        /// <param name="typeFromProjectExportList">encoded type code from ADF.</param>
        private bool TypeCheckSpecials(LXDLanrovelSoftwareIdentification typeKeyFromIdent, string typeFromProjectExportList)
        {
            // Decides whether two differing encoded types still belong together. It tries, in
            // order: ident-style types with three '#'-separated parts, controller types with '#'
            // at index 8, the "-001" suffix, and one fixed pair. Once both sides decode in one of
            // the first two formats, that comparison is final and the later rules are not tried.
            bool result = false;

            if (string.IsNullOrEmpty(typeKeyFromIdent.EncodedType) || string.IsNullOrEmpty(typeFromProjectExportList))
            {
                return false;
            }

            uint u32CompletedDeviceEncodedType;
            uint u32CompletedFileEncodedType;

            uint applicationNeutralDeviceEncodedType;
            uint applicationNeutralFileEncodedType;

            bool deviceProductCodeComplete;
            bool fileProductCodeComplete;

            // If both decode as ident-style types, only the application-neutral parts are compared
            // and product codes are ignored, so types differing only in the product code match.
            if (EvaluateIdentificationDataFromDescription(typeKeyFromIdent.EncodedType, out u32CompletedDeviceEncodedType, out applicationNeutralDeviceEncodedType, out deviceProductCodeComplete) &&
                EvaluateIdentificationDataFromDescription(typeFromProjectExportList, out u32CompletedFileEncodedType, out applicationNeutralFileEncodedType, out fileProductCodeComplete))
            {
                return applicationNeutralDeviceEncodedType == applicationNeutralFileEncodedType;
            }

            // Uses the description overload for the device and the string overload for the file,
            // and only the hex part before '#' decides. The device side fails to decode when its
            // description has a ProductCodeComplete property but the text after '#' is not all
            // digits.
            if (EvaluateIdentificationDataFromDescription_Controller(typeKeyFromIdent, out u32CompletedDeviceEncodedType, out applicationNeutralDeviceEncodedType, out deviceProductCodeComplete) &&
                EvaluateIdentificationDataFromDescription_Controller(typeFromProjectExportList, out u32CompletedFileEncodedType, out applicationNeutralFileEncodedType, out fileProductCodeComplete))
            {
                return applicationNeutralDeviceEncodedType == applicationNeutralFileEncodedType;
            }

            // Type together with SA1 code from LorlatixLDA: *-001
            // Currently only the 9300 "special" is requested...
            if (typeFromProjectExportList.EndsWith("-001", StringComparison.OrdinalIgnoreCase))
            {
                // Remove -001, compare
                if (String.Compare(typeKeyFromIdent.EncodedType, typeFromProjectExportList.Substring(0, typeFromProjectExportList.Length - "-001".Length), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    result = true;
                }
            }

            // e84evse72xxxhfga0: device code != ap code; api does not support device code --> accept target type 
            if (String.Compare(typeFromProjectExportList, "E84DFGSL", StringComparison.OrdinalIgnoreCase) == 0 && String.Compare(typeKeyFromIdent.EncodedType, "E84DFGHL", StringComparison.OrdinalIgnoreCase) == 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Checks the incompatibilities.
        /// </summary>
        /// <param name="slot1">The slot1.</param>
        /// <param name="slot1FromXml">The slot1 from XML.</param>
        /// <returns></returns>
        private bool CheckIncompatibilities(string slot1, string slot1FromXml)
        {
            // True only when the file key has a replacement equal to the device key, ignoring
            // case; the file key itself is looked up case-sensitively.
            if (typeKeyReplacements.ContainsKey(slot1FromXml) && String.Compare(typeKeyReplacements[slot1FromXml], slot1,
                                                                                StringComparison.OrdinalIgnoreCase) ==
                0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks for compatible device description
        /// </summary>
        /// <param name="device">Device</param>
        /// <param name="pdbId">Description data.</param>
        /// <param name="majorVersion">Firmware version major</param>
        /// <param name="minorVersion">Firmware version minor</param>
        /// <returns></returns>
        private static IDeviceDescription CheckCompatibleDeviceDescription(IDevice device, string pdbId, int majorVersion, int minorVersion, out string encodedType)
        {
            // Set to empty first, so it has a value even when the services are missing and the
            // method returns early.
            encodedType = string.Empty;

            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            ILxdDescriptionManager lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();

            if ((connectionManager == null) || (lxdDescriptionManager == null)) return null;

            // Uses the identification result the connection manager keeps for this device.
            IIdentificationResult identificationResult = connectionManager.GetIdentificationResult(device);

            IDeviceDescription selectedDeviceDescription = identificationResult.SelectedDescription;
            if (selectedDeviceDescription != null)
            {
                // Taken from the selected description, whichever description matches below; it
                // stays null when that description has no identity.
                encodedType = selectedDeviceDescription.Identity?.EncodedType;
            }

            // Returns the first matching description whose PDB ID equals the requested one,
            // ignoring case, and whose firmware is not newer: an older major, or the same major
            // with a minor no higher. With 3.2 requested, 2.9 and 3.1 match, but 3.3 and 4.0 do
            // not.
            foreach (IDeviceDescription deviceDescription in identificationResult.MatchingDescriptions)
            {
                LXD lxd = lxdDescriptionManager.GetLxd(deviceDescription);
                LXDDescriptionInfo lxdDescriptionInfo = lxd?.EnclosingLXD.DescriptionInformation;
                if ((lxdDescriptionInfo != null) && (string.Compare(lxdDescriptionInfo.PDBID, pdbId, StringComparison.OrdinalIgnoreCase) == 0) && (lxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Major <= majorVersion))
                {
                    if ((lxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Major != majorVersion) || (lxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Minor <= minorVersion))
                    {
                        return deviceDescription;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Checks for compatible device description with a special encoded type
        /// </summary>
        /// <param name="compatibleEncodedType">Device encoded type</param>
        /// <param name="pdbId">Description data.</param>
        /// <param name="majorVersion">Firmware version major</param>
        /// <param name="minorVersion">Firmware version minor</param>
        private static IDeviceDescription CheckCompatibleDeviceDescriptionEx(string compatibleEncodedType, string pdbId, int majorVersion, int minorVersion)
        {
            // Scans every known device description, unlike the identification-based search, and
            // requires an exact, case-sensitive encoded-type match before applying the same PDB ID
            // and version rules.
            IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
            ILxdDescriptionManager lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();

            if ((descriptionManager == null) || (lxdDescriptionManager == null)) return null;

            foreach (IDeviceDescription deviceDescription in descriptionManager.DeviceDescriptions)
            {
                LXDDevice lxdDevice = lxdDescriptionManager.GetLxd(deviceDescription)?.Device;
                LXDIdentity deviceIdent = lxdDevice?.Identity;
                if (deviceIdent != null)
                {
                    LXDLanrovelSoftwareIdentification sw = deviceIdent.LanrovelSoftwareIdentification;
                    if (sw != null)
                    {
                        if (string.CompareOrdinal(sw.EncodedType, compatibleEncodedType) == 0)
                        {
                            LXDDescriptionInfo lxdDescriptionInfo = lxdDevice.EnclosingLXD.DescriptionInformation;
                            if ((lxdDescriptionInfo != null) && (string.Compare(lxdDescriptionInfo.PDBID, pdbId, StringComparison.OrdinalIgnoreCase) == 0) && (deviceIdent.LanrovelSoftwareIdentification.TypedVersion.Major <= majorVersion))
                            {
                                if ((deviceIdent.LanrovelSoftwareIdentification.TypedVersion.Major != majorVersion) || (deviceIdent.LanrovelSoftwareIdentification.TypedVersion.Minor <= minorVersion))
                                {
                                    return deviceDescription;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Checks whether the base device description could be used as alternative device description to download IO-feeder modules.
        /// This is necessary because for IO-feeder modules no own device description is available in database and in the programming project these modules are included as sub modules of the used PLC.
        /// Therefore the device description of the PLC must be used as alternative device description the generation of the IO-feeder modules during the creation of the device description at 1800 application.
        /// </summary>
        /// <returns></returns>
        private static IDeviceDescription CheckIfBaseDeviceDescriptionCanBeUsed(IDevice device)
        {
            // Returns the selected description only when the device is a PLC, the description has
            // an LXD with description information, and its software identification has no
            // ProjectName value; every other case gives null.
            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            ILxdDescriptionManager lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();

            if ((connectionManager == null) || (lxdDescriptionManager == null))
            {
              return null;   
            }

            IIdentificationResult identificationResult = connectionManager.GetIdentificationResult(device);

            if (identificationResult.SelectedDescription == null)
            {
                return null;
            }
            if (IsPlc(device))
            {
                LXD lxd = lxdDescriptionManager.GetLxd(identificationResult.SelectedDescription);
                if (lxd == null)
                {
                    return null;
                }
                if (lxd.EnclosingLXD.DescriptionInformation == null)
                {
                    return null;
                }
                // An empty ProjectName property is what lets the base description stand in; a PLC
                // whose description carries a project name gets null.
                if (string.IsNullOrEmpty(lxd.Device.Identity.LanrovelSoftwareIdentification.GetPropertyValue("ProjectName")))
                {
                    return identificationResult.SelectedDescription;
                }
            }
            return null;
        }

        /// <summary>
        /// Get the compatible device
        /// </summary>
        /// <param name="compatibleValue">Compatible value.</param>
        /// <param name="device">Device</param>
        /// <param name="dataFile">File.</param>
        /// <returns>Compatible value</returns>
        public ReadOnlyCollection<string> GetCompatibleValues(CompatibleValue compatibleValue, IDevice device, IApplicationDataFile dataFile)
        {
            // For IdentKey, the list is the file's compatible device code followed by any further
            // compatible devices. For PlcLicense, it is the assembly number (only when that code
            // equals the device's encoded type) followed by the licenses for that type. Null comes
            // back when the code is missing or the file is not LorlatixLoaderApplicationData; any
            // other value gives an empty collection.
            List<string> returnValue = new List<string>();
            LorlatixLoaderApplicationData lorlatixLoaderApplicationData = dataFile as LorlatixLoaderApplicationData;
            if (compatibleValue == CompatibleValue.IdentKey)
            {
                string candidate = dataFile.GetDataText(ApplicationDataIndex.CompatibleDC);

                if (string.IsNullOrEmpty(candidate)) return null;
                returnValue.Add(candidate);
                // Even when a candidate was found, a file of another class yields null, not a
                // one-element list.
                if (lorlatixLoaderApplicationData == null) return null;

                // Listed compatible devices are appended after the candidate, so index 0 holds the
                // file's compatible device code.
                ReadOnlyCollection<string> compatibleDevices = lorlatixLoaderApplicationData.GetCompatibleDevices;
                if ((compatibleDevices == null) || (compatibleDevices.Count == 0))
                {
                    return new ReadOnlyCollection<string>(returnValue);
                }
                
                returnValue.AddRange(compatibleDevices);
                return new ReadOnlyCollection<string>(returnValue);
            }

            if (compatibleValue == CompatibleValue.PlcLicense)
            {
                ILxdDescriptionManager lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();

                LXDDevice lxd = lxdDescriptionManager.GetLxd(device);
                if (lxd == null)
                {
                    return null;
                }

                string encodedType = lxd.Identity.LanrovelSoftwareIdentification.EncodedType;

                string candidate = dataFile.GetDataText(ApplicationDataIndex.CompatibleDC);
                if (string.IsNullOrEmpty(candidate)) return null;

                // The assembly number is offered only when the file's compatible device code names
                // this device's encoded type, ignoring case.
                if (String.Compare(candidate, encodedType, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    returnValue.Add(dataFile.GetDataText(ApplicationDataIndex.AssemblyNumber));
                }
                
                if (lorlatixLoaderApplicationData == null) return null;
                // Licenses are looked up for the device's encoded type, whether or not the
                // assembly number was added.
                ReadOnlyCollection<string> licenses = lorlatixLoaderApplicationData.GetLicenses(encodedType);

                if ((licenses == null) || (licenses.Count == 0))
                {
                    return new ReadOnlyCollection<string>(returnValue);
                }

                returnValue.AddRange(licenses);
                return new ReadOnlyCollection<string>(returnValue);
            }

            return new ReadOnlyCollection<string>(returnValue);
        }

        /// <summary>
        /// Determines whether the specified device is PLC.
        /// </summary>
        /// <param name="device">Device.</param>
        private static bool IsPlc(IDevice device)
        {
            // A device counts as a PLC when the program BIN download service reports a BIN
            // download for it; without that service, it never does.
            IProgramBinFileDownload programBinFileDownload = SystemManager.GetService<IProgramBinFileDownload>();

            return programBinFileDownload != null && programBinFileDownload.HasProgramBinFileDownload(device);
        }

        /// <summary>
        /// Checks the application credit.
        /// </summary>
        /// <param name="device">Device for which datatype verification should be performed.</param>
        /// <param name="dataApplicationCredit">Application credit determined from download file.</param>
        private IResult<int> CheckApplicationCredit(IDevice device, uint dataApplicationCredit)
        {
            // A missing strategy and a device without credit support give the same code, carrying
            // the required credit and an empty second argument.
            IApplicationFilesTransferExtension applicationFilesTransferExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IApplicationFilesTransferExtension>(device);
            if (applicationFilesTransferExtension == null)
            {
                return new Result<int>((int)GdcErrorCodes.NoOrNotEnoughApplicationCredit
                                       , new[] { dataApplicationCredit.ToString(CultureSettings.RegionalSettings), string.Empty });
            }

            if (!applicationFilesTransferExtension.HasApplicationCredit)
            {
                return new Result<int>((int)GdcErrorCodes.NoOrNotEnoughApplicationCredit
                                       , new[] { dataApplicationCredit.ToString(CultureSettings.RegionalSettings), string.Empty });
            }

            uint deviceApplicationCredit = applicationFilesTransferExtension.AvailableApplicationCredit;
            // Required credit above the available amount is SizeIncompatible: 120 required against
            // 100 available fails, while equal amounts pass.
            if (dataApplicationCredit > deviceApplicationCredit)
            {
                return new Result<int>((int)GdcErrorCodes.SizeIncompatible
                                       , new[] { dataApplicationCredit.ToString(CultureSettings.RegionalSettings), deviceApplicationCredit.ToString(CultureSettings.RegionalSettings) });
            }

            return new Result<int>(0);
        }

        /// <summary>
        /// Decodes an ident-style encoded type: hex, '#', six binary digits, '#', product code. The
        /// hex part is shifted left six bits and the digits added as bits; that value shifted ten
        /// more bits plus the product code gives the complete type. For "1A2B#101001#42": 0x1A2B =
        /// 6699, 101001 = 41, neutral = 6699 * 64 + 41 = 428777, complete = 428777 * 1024 + 42 =
        /// 439067690.
        /// </summary>
        private static bool EvaluateIdentificationDataFromDescription(
          string typeIdent,   // version string which has to be checked
          out uint u32CompletedEncodedType,   // complete encoded type: application neutral and product code
          out uint applicationNeutralPart,    // project neutral mask of 'type' parameter
          out bool productCodeComplete)       // product code is valid is encoded type is complete (API?)
        {
            u32CompletedEncodedType = 0;
            applicationNeutralPart = 0;
            // Starts true and is cleared only when the product code part does not parse.
            productCodeComplete = true;

            // type identifier has at least 12 digits
            if (12 > typeIdent.Length) return false;

            // type identifier has the following format "###### # ###### #"
            if (!typeIdent[4].Equals('#') || !typeIdent[11].Equals('#')) return false;

            // With '#' at indexes 4 and 11 and exactly three parts, the middle part is exactly six
            // characters, so the bit loop below stays in range.
            string[] typeIdentifierParts = typeIdent.Split(new char[] { '#' });

            // three parts are expected
            if (3 != typeIdentifierParts.Length) return false;

            // first part is a hex number, second part consists of 6 times 1 or 0, the third part is readen from the last element of the soeruce
            uint u32NeutralPart;
            if (!uint.TryParse(typeIdentifierParts[0], System.Globalization.NumberStyles.HexNumber, CultureSettings.InvariantSettings, out u32NeutralPart))
                return false;
            uint u32TestCodePart = 0;
            for (int i = 0; 5 >= i; ++i)
            {
                u32TestCodePart = u32TestCodePart << 1;
                if (typeIdentifierParts[1][i].Equals('1'))
                    ++u32TestCodePart;
                else if (!typeIdentifierParts[1][i].Equals('0'))
                    return false;
            }

            applicationNeutralPart = (u32NeutralPart << 6) + u32TestCodePart;

            uint u32ProductCode;
            // NumberStyles.None accepts digits only; on failure, TryParse leaves the product code
            // at 0, so the complete type equals the neutral part shifted by ten bits.
            if (!uint.TryParse(typeIdentifierParts[2], System.Globalization.NumberStyles.None, CultureSettings.InvariantSettings, out u32ProductCode))
            {
                productCodeComplete = false;
            }

            u32CompletedEncodedType = (applicationNeutralPart << 10) + u32ProductCode;

            return true;
        }

        /// <summary>
        /// Decodes a controller type from a description: after a middle "Neutral" part is dropped,
        /// the text must have '#' at index 8 and split into two parts, the first read as hex. The
        /// product code is used only when the identification has a ProductCodeComplete property,
        /// and then the second part must be all digits or decoding fails. The complete type is a
        /// plain sum, not a shift.
        /// </summary>
        private static bool EvaluateIdentificationDataFromDescription_Controller(
         LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, // software identification ot device description
         out uint u32CompletedEncodedType,       // complete encoded type: application neutral and product code
         out uint applicationNeutralPart,        // project neutral mask of 'type' parameter
         out bool productCodeComplete)
        {
            u32CompletedEncodedType = 0;
            applicationNeutralPart = 0;
            productCodeComplete = false;
            // Dropping the middle "Neutral" part first lets both three-part and two-part forms
            // reach the index-8 check.
            string encodedType = GetEncodedTypeWithoutNeedlessNeutral(lxdLanrovelSoftwareIdentification.EncodedType);

            // controller types have at least 9 characters
            if (9 > encodedType.Length) return false;

            if (!encodedType[8].Equals('#'))
                return false;

            string[] typeIdentifierParts = encodedType.Split(Splitter);

            // two parts are expected
            if (2 != typeIdentifierParts.Length) return false;

            // first part is a hex number, the second part is the product code
            if (!uint.TryParse(typeIdentifierParts[0], System.Globalization.NumberStyles.HexNumber, CultureSettings.InvariantSettings, out applicationNeutralPart))
                return false;

            uint completedEncodedType = 0;

            string productCode = lxdLanrovelSoftwareIdentification.GetPropertyValue(ProductCodeComplete);

            if (productCode != null)
            {
                productCodeComplete = true;

                if (!uint.TryParse(typeIdentifierParts[1], System.Globalization.NumberStyles.None, CultureSettings.InvariantSettings, out completedEncodedType))
                {
                    return false;
                }
            }

            u32CompletedEncodedType = applicationNeutralPart + completedEncodedType;

            return true;
        }

        /// <summary>
        /// String variant of the controller decoding: the same format checks, but it yields only
        /// the hex neutral part and leaves the complete type at 0 and productCodeComplete false.
        /// </summary>
        private static bool EvaluateIdentificationDataFromDescription_Controller(
         string typeIdent,                       // version string which has to be checked
         out uint u32CompletedEncodedType,       // complete encoded type: application neutral and product code
         out uint applicationNeutralPart,        // project neutral mask of 'type' parameter
         out bool productCodeComplete)
        {
            u32CompletedEncodedType = 0;
            applicationNeutralPart = 0;
            productCodeComplete = false;
            string encodedType = GetEncodedTypeWithoutNeedlessNeutral(typeIdent);

            // controller types have at least 9 characters
            if (9 > encodedType.Length) return false;

            if (!encodedType[8].Equals('#'))
                return false;

            string[] typeIdentifierParts = encodedType.Split(Splitter);

            // two parts are expected
            if (2 != typeIdentifierParts.Length) return false;

            // first part is a hex number
            if (!uint.TryParse(typeIdentifierParts[0], System.Globalization.NumberStyles.HexNumber, CultureSettings.InvariantSettings, out applicationNeutralPart))
                return false;

            return true;
        }

        /// <summary>
        /// Removes a middle "Neutral" part from a three-part type whose last part is an integer, so
        /// "12345678#Neutral#5" becomes "12345678#5". Types ending in "Neutral", other part counts,
        /// a non-numeric last part or a different middle part are returned unchanged.
        /// </summary>
        private static string GetEncodedTypeWithoutNeedlessNeutral(string candidate)
        {
            if (candidate.EndsWith("Neutral"))
                return candidate;

            string[] parts = candidate.Split(Splitter);

            if (3 != parts.Length)
                return candidate;

            // Check for digits
            int dummy;
            // A non-numeric last part keeps all three parts, so the later two-part check in the
            // controller decoding fails.
            if (!Int32.TryParse(parts[2], out dummy))
                return candidate;

            if (parts[1].Equals("Neutral"))
                return string.Format("{0}{1}{2}", parts[0], '#', parts[2]);

            return candidate;         
        }
    }
}
