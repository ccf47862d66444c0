/*
 * Builds the soft PLC parameter description for a PLC device from function block attributes and
 * turns it into files. The singleton collects parameter instances, variables, templates and
 * default values from compiled signatures into shared tables. GenerateAll then computes data
 * locations for the collected entries. CreateFiles renders the index parameter list and menu tree
 * into in-memory byte arrays, WriteProjectFiles packs them into an ldp archive, and the checksum
 * methods hash those same arrays. CreateLdpFileForTabPages chains these steps and merges the
 * result with the device's base ldp, while ClearAll empties the tables between runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;

using DescriptionDataFunctions.i900;
using DescriptionDataFunctions.i900.Contracts;
using DescriptionDataFunctions.i900.LdpMerge;

using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.Zip;

using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Plugin.FileHandler;
using Lanrovel.PlcDesigner.Utilities.Contracts;

using CallContexts = Lanrovel.PlcDesigner.Utilities.Contracts.CallContextDef.CallContexts;

using P = Lanrovel.PlcDesigner.Parameter.Plugin.Properties;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
    /// <summary>
    /// Generate the lxd file for the soft plc parameters defined by some
    /// attributs in the function blocks
    /// </summary>
    internal partial class LxdGenerator
    {
        /// <summary>
        /// File names used inside the ldp archive. WriteProjectFiles puts the neutral lxd at the
        /// archive root and the German lxd under Cultures/de-DE.
        /// </summary>
        public static readonly string LxdFileName = "SoftPlcParameter.lxd";
        public static readonly string LxdFileNameExtension = "lxd";
        private static readonly string LxdFileNameDe = "SoftPlcParameter.de-DE.lxd";

        /// <summary>
        /// LdpFileNameWithoutExtention also names the folder inside the archive that holds the two
        /// easy starter configuration files.
        /// </summary>
        public static readonly string LdpFileNameWithoutExtention = @"SoftPlcParameter";
        public static readonly string LdpFileNameDisplayWithoutExtention = @"DisplLdp";
        public static readonly string LdpFileName = @"SoftPlcParameter.ldp";
        public static readonly string LdpFileNameExtension = "ldp";
        public static readonly string LdpFileNameExtension2 = "ldp2";
        private static readonly string LxdEasyStarterConfigFileName = @"SoftPlcEasyStarterConfig.xml";
        private static readonly string LxdEasyStarterConfigFileNameDe = @"SoftPlcEasyStarterConfig.de-DE.xml";

        /// <summary>
        /// Name of the compiler attribut for the feature LANROVEL-2497
        /// </summary>
        public const string AttributeNameLanrovelParamExist = @"LanrovelParamExist";

        /// <summary>
        /// Name of the compiler attribut for the feature LANROVEL-6045
        /// </summary>
        public const string AttributeNameParamDefault = @"LanrovelParamDefault_";

        /// <summary>
        /// Attribute names and prefixes searched for in function block and variable attributes.
        /// ParamInst is looked up by its whole name on a variable. The template name may appear
        /// anywhere in a signature attribute. The OwFix32 name must start the attribute.
        /// </summary>
        private const string AttributeLanrovelParamTemplate = @"LanrovelParamTemplateExt_";
        private const string AttributeLanrovelParamInst = @"LanrovelParamInst";
        private const string AttributeLanrovelParamVar = @"LanrovelParamVar_";
        private const string AttributeLanrovelParamTemplateOwFix32 = @"LanrovelParamTemplateOwFix32_";
        private const string AttributeLanrovelCiaApplication = @"LanrovelCiaApplication";
        private const string IoConfigGlobals = @"IOCONFIG_GLOBALS";

        /// <summary>
        /// Backing field for the singleton, created lazily by Instance.
        /// </summary>
        private static LxdGenerator instance = null;



        /// <summary>
        /// Writer that serialises the collected tables into the lxd, easy starter, parameter value
        /// table and properties streams used by CreateFiles.
        /// </summary>
        private CreateLxdFiles createLxdFiles = new CreateLxdFiles();

        /// <summary>
        /// All motion-nodes and index base parameters of all found FBs
        /// </summary>
        private readonly List<LanrovelParamInst> paramInstBaseIndexTable = new List<LanrovelParamInst>();

        /// <summary>
        /// All none motion-node parameters of all found FBs
        /// </summary>
        private readonly List<LanrovelParamVar> paramVarTable = new List<LanrovelParamVar>();

        /// <summary>
        /// All index base parameters with index offsets of all found FBs
        /// </summary>
        private readonly Dictionary<int, List<LanrovelParamInst>> paramInstBaseIndexOffsetTable = new Dictionary<int, List<LanrovelParamInst>>();

        /// <summary>
        /// List of all template parameters get from *_ro*/*_rw* by feature LANROVEL-2497
        /// </summary>
        private readonly Dictionary<int, LanrovelParamExist> lanrovelParamExistTable = new Dictionary<int, LanrovelParamExist>();


        /// <summary>
        /// Flattened index parameters and the menu tree that CreateFiles hands to the lxd and easy
        /// starter writers. CollectAllIndexParameter yields values of these two types, and ClearAll
        /// sets the parameter list back to null.
        /// </summary>
        private List<IndexParameter> paramIndexParameterTable;
        private List<MenuItem> menuItems;
        /// <summary>
        /// Set by the attribute searches when an attribute fails to parse or clashes with another
        /// one. GenerateAll, CreateFiles and CreateLdpFileForTabPages return false early while it
        /// is true.
        /// </summary>
        private bool creationError = false;

        /// <summary>
        /// List of all default values defined in the plcprg by the feature LANROVEL-6045
        /// </summary>
        private readonly SortedList<uint, TaDefaultValue> taDefaults = new SortedList<uint, TaDefaultValue>();


        /// <summary>
        /// Output of the last fully successful CreateFiles run. These arrays stay null until such a
        /// run and again after ClearAll. WriteProjectFiles and both checksum methods read them
        /// without further checks.
        /// </summary>
        private byte[] byteArrayLxdFile = null;
        private byte[] byteArrayLxdFileDe = null;
        private byte[] byteArrayEasyStarterConfigFile = null;
        private byte[] byteArrayEasyStarterConfigFileDe = null;
        private byte[] byteArrayParValueTable = null;
        private byte[] byteArrayProperties = null;


        /// <summary>
        /// Device id of the last run in pass 1
        /// </summary>
        Guid guidPlcDeviceOfLastRunningPass1 = Guid.Empty;

        public static LxdGenerator Instance
        {
            // Created on first access and returned on every later access, so all callers share one
            // set of tables.
            get { return instance ?? (instance = new LxdGenerator()); }
        }

        /// <summary>
        /// Only this class can set the flag, and ClearAll resets it to false.
        /// </summary>
        public bool IsCia402Application { get; private set; }


        /// <summary>
        /// To fill the information about parameters of the compiled function blocks.
        /// This is split into two steps. The first step says which data are required in
        /// some objects. For these objects a memory area is allocated when the second
        /// step was called.
        /// The second step ensure, that all needed data of the first step are available.
        /// This all happens before the export of the lxd file.
        /// </summary>
        /// <param name="guidPlcDevice">Guid of the device, the data are needed for</param>
        public bool GenerateAll(Guid guidPlcDevice)
        {
            // Devices without soft PLC parameter support report success without collecting
            // anything, so callers don't treat them as failed.
            if (!APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(guidPlcDevice).SupportsSoftPlcParameters)
                return true;

            // Fills the tables first. Any attribute error recorded there aborts the method before
            // data locations are computed, returning false.
            GenerateWithoutDataLocation(guidPlcDevice);
            if (creationError)
                return false;

            // Data locations are computed for every template owner in the table. The control
            // inhibit variable goes first when present, then each template in sorted order within
            // each index offset group.
            foreach (LanrovelParamExist lanrovelParamExist in lanrovelParamExistTable.Values)
            {
                if (lanrovelParamExist.LxdVariableCinhibit != null)
                {
                    lanrovelParamExist.LxdVariableCinhibit.CalculateDataLocation();
                }

                foreach (IndexOffsetParamTemplatePair indexOffsetParamTemplatePair in lanrovelParamExist.GetSortedParameterTemplateList())
                {
                    foreach (LanrovelParamTemplate lanrovelParamTemplate in indexOffsetParamTemplatePair.SortedParameterTemplateList)
                    {
                        lanrovelParamTemplate.CalculateDataLocation();
                    }
                }
            }
            // Plain parameter variables get their data locations after all templates have theirs.
            foreach (LanrovelParamVar lanrovelParamVar in paramVarTable)
            {
                lanrovelParamVar.CalculateDataLocation();
            }

            return true;
        }

        /// <summary>
        /// Create the content of the lxd files, the easy starter configuration files,
        /// the parameter value table and the properties of the ldp file in memory
        /// </summary>
        /// <param name="guidPlcDevice">Guid of the plc device</param>
        /// <param name="withIoModulesParameter">true: the parameters of the io modules are added</param>
        /// <param name="callContext">context of the call</param>
        /// <returns>true: all files are created</returns>
        public bool CreateFiles(Guid guidPlcDevice, bool withIoModulesParameter, CallContexts callContext)
        {
            if (creationError)
                return false;

            // -1 is used as the project handle when no primary project is open, and the object
            // lookup below is made with that handle.
            int primaryProjectHandle = -1;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }

            IDeviceObject devPlc = APEnvironment.ObjectMgr.GetObjectToRead(primaryProjectHandle, guidPlcDevice).Object as IDeviceObject;
            if (devPlc == null)
                return false;

            // The interface is cast to version 7, the type that the lxd writer methods below
            // expect.
            ICompilerVersionManager7 compilerVersionManager = (ICompilerVersionManager7)ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ICompilerVersionManager>();
            // Device description flag that tells the lxd writer whether to emit parameter
            // templates.
            bool createTemplates = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(devPlc).SoftPlcParaMgrCreateTemplates;
            IMessageCategory msgCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();

            // Collects the outcome of every step. A failed step doesn't stop the later ones, so
            // every generator still runs and all problems surface in one pass.
            bool error = false;
            // default(DateTime) is DateTime.MinValue, and this same timestamp is given to every
            // generated file.
            DateTime timeStamp = default(DateTime);
            MemoryStream lxdStream = new MemoryStream();
            MemoryStream lxdStreamDe = new MemoryStream();
            try
            {
                // Writes the neutral and the German lxd into the two streams from the collected
                // index parameters, menu tree and default values. The project name passed here is
                // a fixed string.
                if (!createLxdFiles.CreateLxdFile(lxdStream, lxdStreamDe, "Mein Test projekt", devPlc, timeStamp, paramIndexParameterTable, menuItems, taDefaults, withIoModulesParameter, createTemplates, compilerVersionManager, callContext))
                {
                    error = true;
                }

                List<string> errorMessages = new List<string>();
                MemoryStream completedLxdStream;
                MemoryStream completedLxdStreamDe;
                // May return new streams that replace the first ones, with IO module data and
                // overwritten parameters added. Its error texts become compiler messages only
                // during a compile and only when the compiler message category exists.
                if (!createLxdFiles.CompleteTheLxdForIoModulesAndOverwrittenParameters(lxdStream, out completedLxdStream, lxdStreamDe, out completedLxdStreamDe, withIoModulesParameter, compilerVersionManager, errorMessages))
                {
                    error = true;
                    if (callContext == CallContexts.Compile)
                    {
                        foreach (string errorMessage in errorMessages)
                        {
                            if (msgCategory != null)
                            {
                                APEnvironment.MessageStorage.AddMessage(msgCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(errorMessage, Severity.Error, Guid.Empty));
                            }
                        }
                    }
                }

                // A null out stream means no replacement was produced, so the first lxd stream is
                // kept.
                if (completedLxdStream != null)
                    lxdStream = completedLxdStream;
                if (completedLxdStreamDe != null)
                    lxdStreamDe = completedLxdStreamDe;

                MemoryStream easyStarterConfigStream = new MemoryStream();
                MemoryStream easyStarterConfigStreamDe = new MemoryStream();
                // The easy starter configuration uses the same index parameter list but neither
                // the menu tree nor the default values.
                if (!createLxdFiles.CreateEasyStarterConfigurationFile(easyStarterConfigStream, easyStarterConfigStreamDe, "Mein Test projekt", devPlc, timeStamp, paramIndexParameterTable))
                {
                    error = true;
                }

                MemoryStream parValueTableStream = new MemoryStream();
                // The parameter value table is built from the initial values held in the index
                // parameter list.
                if (!createLxdFiles.CreateParameterValueTableFromInitialValues(parValueTableStream, paramIndexParameterTable))
                {
                    error = true;
                }

                MemoryStream propertiesStream = new MemoryStream();
                // The properties file is built from the device info and identification of the PLC
                // device.
                if (!createLxdFiles.CreatePropertyFileForLdpFile(propertiesStream, "Mein Test projekt", devPlc.DeviceInfo, devPlc.DeviceIdentification, timeStamp))
                {
                    error = true;
                }

                // Arrays are replaced only when every step succeeded. A failed run therefore
                // leaves the output of the previous successful run in place for writing and
                // checksums.
                if (!error)
                {
                    byteArrayLxdFile = lxdStream.ToArray();
                    byteArrayLxdFileDe = lxdStreamDe.ToArray();
                    byteArrayEasyStarterConfigFile = easyStarterConfigStream.ToArray();
                    byteArrayEasyStarterConfigFileDe = easyStarterConfigStreamDe.ToArray();
                    byteArrayParValueTable = parValueTableStream.ToArray();
                    byteArrayProperties = propertiesStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported through the engine message service and turns into a
                // false result.
                APEnvironment.Engine.MessageService.Error(string.Format("An error occurs in methode LxdGenerator.CreateFiles\n\nError Message:\n{0}", ex.Message));
                error = true;
            }

            return !error;
        }

        /// <summary>
        /// Write the created files into the ldp archive and optional the lxd file
        /// </summary>
        /// <param name="fullLxdLdpFileName">Full name of the ldp archive</param>
        /// <param name="fullLxdfileName">Full name of the lxd file, null: no lxd file is written</param>
        /// <returns>true: files are written</returns>
        public bool WriteProjectFiles(string fullLxdLdpFileName, string fullLxdfileName)
        {
            bool error = false;
            // Up to five attempts are made. A successful attempt breaks out before the wait, while
            // a failed one waits five seconds and then tries again.
            for (int retry = 0; retry < 5; retry++)
            {
                error = false;
                try
                {
                    // The archive is recreated from scratch on each attempt, so a partly written
                    // archive from a failed try is removed first.
                    if (System.IO.File.Exists(fullLxdLdpFileName))
                    {
                        System.IO.File.Delete(fullLxdLdpFileName);
                    }

                    // CreateFiles must have filled the byte arrays before this call. A null array
                    // throws inside the try and counts as a failed attempt.
                    DiskFile diskFile = new DiskFile(fullLxdLdpFileName);
                    ((FileSystemItem)diskFile).Create();
                    ZipArchive zipArchive = new ZipArchive(diskFile);
                    // All archive writes run inside an AutoBatchUpdate scope that ends with this
                    // using block. The layout is: neutral lxd at the root, German lxd under
                    // Cultures/de-DE, both easy starter files under the SoftPlcParameter folder,
                    // and Properties.xml under Archive.
                    using (new AutoBatchUpdate(zipArchive))
                    {
                        AbstractFolder rootFolder = zipArchive;

                        Stream lxdStream = rootFolder.CreateFile(LxdFileName, true).OpenWrite(true);
                        lxdStream.Write(byteArrayLxdFile, 0, byteArrayLxdFile.Length);
                        lxdStream.Close();

                        Stream lxdStreamDe = rootFolder.CreateFolder("Cultures").CreateFolder("de-DE").CreateFile(LxdFileNameDe, true).OpenWrite(true);
                        lxdStreamDe.Write(byteArrayLxdFileDe, 0, byteArrayLxdFileDe.Length);
                        lxdStreamDe.Close();

                        // Both easy starter configuration files go into this folder, named by
                        // LdpFileNameWithoutExtention.
                        AbstractFolder ldpFolder = rootFolder.CreateFolder(LdpFileNameWithoutExtention);

                        Stream easyStarterConfigStream = ldpFolder.CreateFile(LxdEasyStarterConfigFileName, true).OpenWrite(true);
                        easyStarterConfigStream.Write(byteArrayEasyStarterConfigFile, 0, byteArrayEasyStarterConfigFile.Length);
                        easyStarterConfigStream.Close();

                        Stream easyStarterConfigStreamDe = ldpFolder.CreateFile(LxdEasyStarterConfigFileNameDe, true).OpenWrite(true);
                        easyStarterConfigStreamDe.Write(byteArrayEasyStarterConfigFileDe, 0, byteArrayEasyStarterConfigFileDe.Length);
                        easyStarterConfigStreamDe.Close();

                        Stream propertiesStream = rootFolder.CreateFolder("Archive").CreateFile("Properties.xml", true).OpenWrite(true);
                        propertiesStream.Write(byteArrayProperties, 0, byteArrayProperties.Length);
                        propertiesStream.Close();
                    }
                    break;
                }
                catch (Exception)
                {
                    // The exception itself is dropped, and only the final outcome is reported
                    // after the loop.
                    error = true;
                }

                // wait, maybe the file is still in use
                Thread.Sleep(5000);
            }

            // The flag is still set here only when all five attempts failed, and a single message
            // is shown for them.
            if (error)
            {
                APEnvironment.Engine.MessageService.Error(P.Resources.UnableCreateLDPFiles);
                return false;
            }

            // The standalone lxd is written only after the archive succeeded and only when a name
            // is given. CreateLdpFileForTabPages passes null, so it gets the archive alone.
            if (fullLxdfileName != null)
            {
                try
                {
                    System.IO.File.WriteAllBytes(fullLxdfileName, byteArrayLxdFile);
                }
                catch
                {
                    APEnvironment.Engine.MessageService.Error(P.Resources.UnableCreateLDPFiles);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checksum over all files of the ldp archive
        /// </summary>
        public uint GetChecksumForLdpFile()
        {
            // The same five arrays, in the same order, as written into the archive. The parameter
            // value table is not part of this checksum.
            List<byte[]> byteArrays = new List<byte[]>(new byte[][]
            {
                byteArrayLxdFile,
                byteArrayLxdFileDe,
                byteArrayEasyStarterConfigFile,
                byteArrayEasyStarterConfigFileDe,
                byteArrayProperties
            });
            return APEnvironment.LanrovelUtilities.Checksum32Bit(byteArrays);
        }

        /// <summary>
        /// Checksum of the lxd file
        /// </summary>
        public uint GetChecksumForLxdFile()
        {
            // Covers only the neutral lxd, the same bytes that WriteProjectFiles writes as the
            // standalone file.
            return APEnvironment.LanrovelUtilities.Checksum32Bit(byteArrayLxdFile);
        }

        /// <summary>
        /// Create the ldp file for the display of the tab pages and merge it with the
        /// base ldp file of the device
        /// </summary>
        /// <param name="guidPlcDevice">Guid of the plc device</param>
        /// <param name="fullDispalyLdpFileName">Full name of the ldp file for the display</param>
        /// <param name="callContext">context of the call</param>
        /// <returns>true: ldp file is created</returns>
        public bool CreateLdpFileForTabPages(Guid guidPlcDevice, string fullDispalyLdpFileName, CallContexts callContext)
        {
            // Declared outside the try so the finally block can delete whatever temp folder was
            // created, also when an exception occurs.
            DirectoryInfo tempFolder = null;
            try
            {
                // Any attribute error from the collection step stops the method before files are
                // built.
                if (creationError)
                    return false;

                // IO module parameters are left out of this display archive.
                if (!CreateFiles(guidPlcDevice, false, callContext))
                    return false;

                // Passing null writes only the display archive, without a standalone lxd.
                if (!WriteProjectFiles(fullDispalyLdpFileName, null))
                    return false;

                IMessageCategory msgCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();

                // The merge needs the lxd schema. Without it the method fails, and it reports an
                // error only during a compile.
                FileInfo lxdSchema = LxdGeneratorHelpFunctions.GetLxdSchemaPath();
                if (lxdSchema == null || string.IsNullOrEmpty(lxdSchema.FullName))
                {
                    if (msgCategory != null && callContext == CallContexts.Compile)
                    {
                        APEnvironment.MessageStorage.AddMessage(msgCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(ResourceLxd.LpkErrorNoLxdSchemaFound, Severity.Error, Guid.Empty));
                    }
                    return false;
                }

                // Base ldp of the device that the display ldp is merged into. A missing one is
                // reported the same way as a missing schema.
                FileInfo baseLdpFile = LxdGeneratorHelpFunctions.GetBaseLdpFile(guidPlcDevice);
                if (baseLdpFile == null)
                {
                    if (msgCategory != null && callContext == CallContexts.Compile)
                    {
                        APEnvironment.MessageStorage.AddMessage(msgCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(ResourceLxd.LpkErrorLdpNeutralFileNotFound, Severity.Error, Guid.Empty));
                    }
                    return false;
                }

                // Only an LES controller device carries the timestamp and the custom items used
                // below. Any other device makes the method fail silently.
                ILesControllerDevice lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(guidPlcDevice) as ILesControllerDevice;
                if (lesControllerDevice == null)
                    return false;

                // The ldp name for the display tab pages depends on the timestamp of the soft PLC
                // parameter description. That file must exist before any merge is attempted.
                string ldpFileName = SoftPlcParameterFileHandler.GetLdpFileNameForDisplayTabPages(guidPlcDevice, lesControllerDevice.TimeStampSoftPlcParamDescription);
                if (!System.IO.File.Exists(ldpFileName))
                {
                    if (msgCategory != null && callContext == CallContexts.Compile)
                    {
                        APEnvironment.MessageStorage.AddMessage(msgCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(string.Format(ResourceLxd.LpkErrorFileNotFound, ldpFileName), Severity.Error, Guid.Empty));
                    }
                    return false;
                }

                FileInfo ldpFile = new FileInfo(ldpFileName);
                // Without the LpkFile.Create flag nothing is merged, and the method succeeds right
                // after writing the display archive.
                if (((ILesDevice)lesControllerDevice).DevDescCustomItems.LpkFile.Create)
                {
                    // TA version and number stay 0 unless the device description says the product
                    // code carries a TA number.
                    byte taVersion = 0;
                    int taNumber = 0;

                    int primaryProjectHandle = -1;
                    if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    {
                        primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    }

                    IDeviceObject devPlc = APEnvironment.ObjectMgr.GetObjectToRead(primaryProjectHandle, guidPlcDevice).Object as IDeviceObject;
                    string[] arguments = APEnvironment.LanrovelLesAdapter.LpkGenerator.GetStringArgumentsForCrateConfigFile(lesControllerDevice, devPlc, taNumber);

                    // The TA number comes from the product code read from the device, and the TA
                    // version from the device as well.
                    if (((ILesDevice)lesControllerDevice).DevDescCustomItems.ProductCodeTAEditor.HasTaNumber)
                    {
                        uint productCode = APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCode(devPlc);
                        taVersion = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaVersion(devPlc);
                        taNumber = Convert.ToInt32(APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaNumber(productCode));
                    }

                    // All merge inputs and outputs live in this temp folder, which the finally
                    // block deletes.
                    tempFolder = LxdGeneratorHelpFunctions.PrepareTempFolder();
                    FileInfo packageConfigFile = APEnvironment.LanrovelLesAdapter.LpkGenerator.CreatePackageConfigFile(lesControllerDevice, arguments, null, null, null, taNumber, taVersion, tempFolder.FullName);

                    // The merge writes its log through this object, which is closed on both the
                    // success and the failure path.
                    DefaultDescriptionDataFunctionsLog log = LxdGeneratorHelpFunctions.CreateLogDescription("myLog.txt");
                    try
                    {
                        IList<SlaveLdpData> slaveLdps;
                        // Slave ldps are gathered only when the device description asks for them.
                        // Otherwise an empty list is merged.
                        if (!APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(devPlc).CreateSlaveLdps)
                        {
                            slaveLdps = new List<SlaveLdpData>();
                        }
                        else
                        {
                            slaveLdps = LxdGeneratorHelpFunctions.GetSlaveLdpList(devPlc);
                        }

                        // The display ldp is copied into a PLCD subfolder of the temp folder as
                        // tempLdp, keeping its extension.
                        string tempLdpFileName = Path.Combine(System.IO.Directory.CreateDirectory(Path.Combine(tempFolder.FullName, "PLCD")).FullName, "tempLdp" + ldpFile.Extension);
                        System.IO.File.Copy(ldpFile.FullName, tempLdpFileName);
                        // Merges the base ldp, the copied display ldp, the package configuration
                        // and the slave ldps, checked against the lxd schema. The temp folder is
                        // passed for both of the last two arguments.
                        LdpMergeFunctions.Merge(log, baseLdpFile, new FileInfo(tempLdpFileName), packageConfigFile, slaveLdps, lxdSchema, tempFolder, tempFolder);
                    }
                    catch (Exception ex)
                    {
                        // The log is closed before the error is rethrown as a new exception
                        // carrying only the message. The outer catch reports it and returns false.
                        log.CloseFile();
                        throw new Exception(ex.Message);
                    }
                    log.CloseFile();

                    // remove the log file beside the project
                    try
                    {
                        // The log file is named after the project file plus myLog.txt in the
                        // project directory; for a project file Plant.project it is
                        // PlantmyLog.txt. Any failure while deleting it is ignored.
                        if (APEnvironment.Engine.Projects.PrimaryProject != null)
                        {
                            string projectPath = APEnvironment.Engine.Projects.PrimaryProject.Path;
                            string logFileName = null;
                            string projectDirectory = Path.GetDirectoryName(projectPath);
                            if (projectDirectory != null)
                            {
                                logFileName = Path.Combine(projectDirectory, Path.GetFileNameWithoutExtension(projectPath) + "myLog.txt");
                            }
                            if (logFileName != null && System.IO.File.Exists(logFileName))
                            {
                                System.IO.File.Delete(logFileName);
                            }
                        }
                    }
                    catch
                    {
                        // ignore
                    }

                    // GetFiles with a pattern searches only the top level, so the copy in PLCD
                    // isn't counted. Exactly one merged ldp must result, otherwise the method
                    // fails.
                    FileInfo[] mergedLdpFiles = tempFolder.GetFiles("*.ldp");
                    if (mergedLdpFiles.Length != 1)
                        return false;

                    string mergedLdpFileName = SoftPlcParameterFileHandler.GetMergedLdpFileNameForDisplayTabPages(guidPlcDevice, lesControllerDevice.TimeStampSoftPlcParamDescription);
                    // The merged file overwrites any earlier one for this device and timestamp.
                    System.IO.File.Copy(mergedLdpFiles[0].FullName, mergedLdpFileName, true);
                }

                return true;
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
                return false;
            }
            finally
            {
                LxdGeneratorHelpFunctions.DeleteTempFolder(tempFolder);
            }
        }

        /// <summary>
        /// Clear all collected data
        /// </summary>
        public void ClearAll()
        {
            // Resets the collected tables, the generated byte arrays and the CiA 402 flag so the
            // next generation run starts empty. Listeners registered on the interface
            // implementation are then notified.
            guidPlcDeviceOfLastRunningPass1 = Guid.Empty;
            paramInstBaseIndexTable.Clear();
            paramVarTable.Clear();
            paramIndexParameterTable = null;
            paramInstBaseIndexOffsetTable.Clear();
            lanrovelParamExistTable.Clear();
            taDefaults.Clear();
            byteArrayLxdFile = null;
            byteArrayLxdFileDe = null;
            byteArrayEasyStarterConfigFile = null;
            byteArrayEasyStarterConfigFileDe = null;
            byteArrayParValueTable = null;
            byteArrayProperties = null;
            IsCia402Application = false;
            ((InterfaceImplLxdGenerator)APEnvironment.LanrovelParameter.LxdGenerator).FireOnClearAll();
        }

        #region [Methods]

        /// <summary>
        /// Checks the given attribut list for the wanted attribut.
        /// </summary>
        /// <param name="attributes">Attribut list to search for attribut</param>
        /// <param name="searchAttribute">attribut to search for</param>
        /// <param name="completeAttributeName">Complete attribut name</param>
        /// <returns>true: attribut found</returns>
        private bool HasAttribute(string[] attributes, string searchAttribute, out string completeAttributeName)
        {
            // Prefix match with ordinal comparison, and the first match wins. For example,
            // "LanrovelParamVar_" finds "LanrovelParamVar_3" and returns that full text. An empty
            // list returns false with a null name.
            completeAttributeName = null;
            foreach (string strAttribute in attributes)
            {
                if (strAttribute.IndexOf(searchAttribute, StringComparison.Ordinal) == 0)
                {
                    completeAttributeName = strAttribute;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Search for attribut "LanrovelParamInst" recursiv over the inherits.
        /// </summary>
        /// <param name="signature">Signature object with all attributes</param>
        /// <param name="variable">Variable object with all attributes</param>
        /// <param name="lanrovelParamInst">instance data for attribut LanrovelParamInst</param>
        /// <param name="msgCategory">Message category</param>
        /// <param name="creationError">true: error occurs</param>
        /// <returns>instance data for attribut LanrovelParamInst</returns>
        private LanrovelParamInst SearchForBaseIndexOffset(ISignature signature, IVariable variable, LanrovelParamInst lanrovelParamInst, IMessageCategory msgCategory, ref bool creationError)
        {
            // Returns null when the variable has no LanrovelParamInst attribute.
            if (variable.HasAttribute(AttributeLanrovelParamInst))
            {
                // Parses the attribute value of the variable into a new instance that belongs to
                // this variable.
                LanrovelParamInst newLanrovelParamInst = new LanrovelParamInst(variable);
                string errorMessage;
                if (newLanrovelParamInst.Parse(variable.GetAttributeValue(AttributeLanrovelParamInst), out errorMessage))
                {
                    // A variable marked as a base index starts its own hierarchy. It is not
                    // attached under the caller's instance, and null is returned for it.
                    if (newLanrovelParamInst.IsBaseIndex)
                    {
                        return null;
                    }
                    // Any other parsed instance becomes an index offset child of the caller's
                    // instance.
                    lanrovelParamInst.ParamInstIndexOffsets.Add(newLanrovelParamInst);
                }
                else
                {
                    // On a parse error the new instance is still returned but is not attached
                    // anywhere. creationError tells the caller about the failure.
                    creationError = true;
                    if (msgCategory != null)
                    {
                        APEnvironment.MessageStorage.AddMessage(msgCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(string.Format(ResourceLxd.LxdErrorStart, AttributeLanrovelParamInst, signature.Name, '_', errorMessage), Severity.Error, Guid.Empty));
                    }
                }
                return newLanrovelParamInst;
            }
            return null;
        }

        /// <summary>
        /// Search for all attributes for one template in a function block
        /// </summary>
        /// <param name="signature">Signature object with all attributes</param>
        /// <param name="lanrovelParamExist">List of template parameters</param>
        /// <param name="devPlc">Device object</param>
        /// <param name="devDescCustomItemsPlc">list of custom items from DevDesc.xml</param>
        /// <param name="compilerVersionManager">compiler version for some features</param>
        /// <param name="compileContext">refernce to all compile context to find the base signature</param>
        /// <param name="allVariablesOfFb">List of all variables of the function block</param>
        /// <param name="msgCategory">message category</param>
        /// <param name="creationError">true: error occurs</param>
        private void SerachForParamTemplate(ISignature signature,
                                            LanrovelParamExist lanrovelParamExist,
                                            IDeviceObject devPlc,
                                            IDevDescCustomItemsPlc devDescCustomItemsPlc,
                                            ICompilerVersionManager7 compilerVersionManager,
                                            ICompileContext compileContext,
                                            Dictionary<string, IVariable> allVariablesOfFb,
                                            IMessageCategory msgCategory,
                                            ref bool creationError)
        {
            // Fix32 overwrite attributes are parked here and applied only after all templates of
            // this signature are parsed, so their position among the attributes doesn't matter.
            List<Fix32OverloadAttribute> fix32OverloadList = new List<Fix32OverloadAttribute>();
            // Parsed templates keyed by their full attribute text, which is what a Fix32 overwrite
            // names as its reference.
            Dictionary<string, LanrovelParamTemplate> templateList = new Dictionary<string, LanrovelParamTemplate>();
            foreach (string strAttribute in signature.Attributes)
            {
                // Template attributes are matched anywhere in the attribute text, not only as a
                // prefix.
                if (strAttribute.IndexOf(AttributeLanrovelParamTemplate, StringComparison.Ordinal) != -1)
                {
                    LanrovelParamTemplate lanrovelParamTemplate = new LanrovelParamTemplate(compileContext, signature, allVariablesOfFb);

                    string errorMessage;
                    if (lanrovelParamTemplate.Parse(compileContext, signature.GetAttributeValue(strAttribute), devDescCustomItemsPlc, compilerVersionManager, out errorMessage))
                    {
                        // AddLanrovelParamTemplate rejects a template whose index offset and
                        // subindex are already taken. The error reports both numbers.
                        if (lanrovelParamExist.AddLanrovelParamTemplate(lanrovelParamTemplate))
                        {
                            try
                            {
                                // A second attribute with the same text is not entered twice in
                                // this lookup; the template itself has already been added.
                                templateList.Add(strAttribute, lanrovelParamTemplate);
                            }
                            catch
                            {
                                // ignore
                            }
                        }
                        else
                        {
                            creationError = true;
                            if (msgCategory != null)
                            {
                                errorMessage = string.Format(ResourceLxd.LxdErrorSameSubcode, lanrovelParamTemplate.IndexOffset, lanrovelParamTemplate.Subindex);
                                APEnvironment.MessageStorage.AddMessage(msgCategory,
                                    APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(
                                        string.Format(ResourceLxd.LxdErrorStart, strAttribute, signature.Name, lanrovelParamTemplate.VariableName, errorMessage),
                                        Severity.Error, Guid.Empty));
                            }
                        }
                    }
                    else
                    {
                        creationError = true;
                        if (msgCategory != null)
                        {
                            APEnvironment.MessageStorage.AddMessage(msgCategory,
                                APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(
                                    string.Format(ResourceLxd.LxdErrorStart, strAttribute, signature.Name, lanrovelParamTemplate.VariableName, errorMessage),
                                    Severity.Error, Guid.Empty));
                        }
                    }
                }
                // feature LANROVEL-37252
                else if (IsFix32Overwritable(devPlc, devDescCustomItemsPlc) && strAttribute.IndexOf(AttributeLanrovelParamTemplateOwFix32, StringComparison.Ordinal) == 0)
                {
                    // Taken only on devices that allow fixed point overwriting, and only for
                    // attributes that start with the OwFix32 prefix.
                    Fix32OverloadAttribute fix32Overload = new Fix32OverloadAttribute(signature, strAttribute);

                    string errorMessage;
                    if (fix32Overload.Parse(strAttribute, out errorMessage))
                    {
                        fix32OverloadList.Add(fix32Overload);
                    }
                    else
                    {
                        creationError = true;
                        if (msgCategory != null)
                        {
                            APEnvironment.MessageStorage.AddMessage(msgCategory,
                                APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(
                                    string.Format(ResourceLxd.LxdErrorStart2, AttributeLanrovelParamTemplateOwFix32, signature.Name, errorMessage),
                                    Severity.Error, Guid.Empty));
                        }
                    }
                }
            }

            // Each overwrite must name a template parsed above. An error is recorded when no such
            // template exists or when the template refuses the overwrite.
            foreach (Fix32OverloadAttribute fix32OverloadAttribute in fix32OverloadList)
            {
                LanrovelParamTemplate lanrovelParamTemplate = null;
                if (templateList.TryGetValue(fix32OverloadAttribute.NameOfReferenceAttribute, out lanrovelParamTemplate))
                {
                    string errorMessage;
                    if (!lanrovelParamTemplate.SetFix32OverloadAttribute(fix32OverloadAttribute, out errorMessage))
                    {
                        creationError = true;
                        if (msgCategory != null)
                        {
                            APEnvironment.MessageStorage.AddMessage(msgCategory,
                                APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(
                                    string.Format(ResourceLxd.LxdErrorParamTemplateForOverwriteFix32,
                                        fix32OverloadAttribute.NameOfReferenceAttribute,
                                        fix32OverloadAttribute.AttributeName,
                                        signature.Name,
                                        errorMessage),
                                    Severity.Error, Guid.Empty));
                        }
                    }
                }
                else
                {
                    creationError = true;
                    if (msgCategory != null)
                    {
                        APEnvironment.MessageStorage.AddMessage(msgCategory,
                            APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(
                                string.Format(ResourceLxd.LxdErrorNoParamTemplatreForOverwriteFix32,
                                    fix32OverloadAttribute.NameOfReferenceAttribute, fix32OverloadAttribute.AttributeName, signature.Name),
                                Severity.Error, Guid.Empty));
                    }
                }
            }

            // search for base signature
            if (signature.BaseSignatureId != -1)
            {
                // Base signatures are parsed once. A base already stored in
                // lanrovelParamExistTable is reused as it is, without parsing again.
                LanrovelParamExist lanrovelParamExistBase;

                // search base object in lanrovelParamExistTable
                if (!lanrovelParamExistTable.TryGetValue(signature.BaseSignatureId, out lanrovelParamExistBase))
                {
                    // if this signature isn't already stored generate new lanrovelParamExistBase 
                    ISignature signatureBase = compileContext.GetSignatureById(signature.BaseSignatureId);
                    // When the base signature can't be found the method returns here, leaving
                    // BaseFb unset and the template list unsorted.
                    if (signatureBase == null)
                        return;

                    lanrovelParamExistBase = new LanrovelParamExist(signatureBase);
                    // The base goes into the shared table only when it carries the
                    // LanrovelParamExist attribute itself. Otherwise it is used only as BaseFb of
                    // this signature.
                    if (signatureBase.HasAttribute(AttributeNameLanrovelParamExist))
                    {
                        lanrovelParamExistTable.Add(signature.BaseSignatureId, lanrovelParamExistBase);
                    }

                    // The recursion walks up the inheritance chain, using the derived function
                    // block's variable table for name lookups at every level.
                    SerachForParamTemplate(signatureBase,
                                           lanrovelParamExistBase,
                                           devPlc,
                                           devDescCustomItemsPlc,
                                           compilerVersionManager,
                                           compileContext,
                                           allVariablesOfFb, msgCategory, ref creationError);
                }

                // Set for both a newly parsed base and one reused from the table.
                lanrovelParamExist.BaseFb = lanrovelParamExistBase;
            }

            string errorMessageSortedList;
            // Sort the list of template paramters (output parameters after input parameters)
            if (!lanrovelParamExist.CreateSortedParamTemplateList(out errorMessageSortedList))
            {
                // A failed sort is reported against the template attribute name, with an empty
                // variable part in the message.
                creationError = true;
                if (msgCategory != null)
                {
                    APEnvironment.MessageStorage.AddMessage(msgCategory,
                        APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(
                            string.Format(ResourceLxd.LxdErrorStart, AttributeLanrovelParamTemplate, signature.Name, "", errorMessageSortedList),
                            Severity.Error, Guid.Empty));
                }
            }
        }

        private bool IsFix32Overwritable(IDeviceObject devPlc, IDevDescCustomItemsPlc devDescCustomItemsPlc)
        {
            // True when the device description allows overwriting fixed point values, or when
            // Is3200BasedDevice matches the device identification.
            if (devDescCustomItemsPlc.SoftPlcParaMgrFixPoint.IsOverwritable || Is3200BasedDevice(devPlc.DeviceIdentification))
                return true;
            return false;
        }

        internal static bool Is3200BasedDevice(IDeviceIdentification deviceIdentification)
        {
            // The identification Id must equal one of ten exact strings. Any other Id, including
            // one with different spacing, gives false.
            if ((deviceIdentification.Id == @"1028 0180") ||
                (deviceIdentification.Id == @"1028 0110") ||
                (deviceIdentification.Id == @"1028 0100") ||
                (deviceIdentification.Id == @"1028 0200") ||
                (deviceIdentification.Id == @"1028 0280") ||
                (deviceIdentification.Id == @"1028 0181") ||
                (deviceIdentification.Id == @"1028 0111") ||
                (deviceIdentification.Id == @"1028 0101") ||
                (deviceIdentification.Id == @"1028 0201") ||
                (deviceIdentification.Id == @"1028 0281"))
                return true;
            return false;
        }

        /// <summary>
        /// Solve the problem, that some variables are in base fb and not in the function block
        /// </summary>
        /// <param name="compileContext">all compiled data</param>
        /// <param name="signatureFb">Signature of fb and maybe a base fb</param>
        /// <param name="variablesFb">List of all variables</param>
        private static void GetAllVariablesOfFunctionBlockAndBaseFb(ICompileContext compileContext, ISignature signatureFb, Dictionary<string, IVariable> variablesFb)
        {
            // Get all variables in actual function block

            foreach (IVariable variable in signatureFb.All)
            {
                // The derived function block is collected before its base. When names clash, the
                // derived variable wins and the base one is skipped.
                try
                {
                    if (!variablesFb.ContainsKey(variable.Name))
                    {
                        variablesFb.Add(variable.Name, variable);
                    }
                }
                catch
                {
                    // not to do
                }
            }

            // if there is no base FB the work is done

            if (signatureFb.BaseSignatureId == -1)
                return;

            // The recursion ends at a signature without a base, or when the base id can't be
            // resolved.
            ISignature baseSignature = compileContext.GetSignatureById(signatureFb.BaseSignatureId);

            // do it recursive for the base function block

            if (baseSignature != null)
            {
                GetAllVariablesOfFunctionBlockAndBaseFb(compileContext, baseSignature, variablesFb);
            }
        }

        /// <summary>
        /// Search for variable of control inhibit attribute
        /// </summary>
        /// <param name="compileContext">all compiled data</param>
        /// <param name="signature">signature of function block</param>
        /// <param name="lanrovelParamExist">List of template parameters</param>
        /// <param name="variables">list of variables of function block</param>
        /// <param name="msgCategory">message category for output error</param>
        /// <param name="creationError">true: error occurs</param>
        private void GetVariableInfoForControlInhibit(ICompileContext compileContext, ISignature signature, LanrovelParamExist lanrovelParamExist, Dictionary<string, IVariable> variables, IMessageCategory msgCategory, ref bool creationError)
        {
            // Only signatures that named a control inhibit variable need one resolved.
            if (string.IsNullOrEmpty(lanrovelParamExist.AttributeCInhibit))
            {
                return;
            }

            // The variable is resolved through a template object, so GenerateAll can later compute
            // its data location like any other template.
            LanrovelParamTemplate lxdVariableCInhibit = new LanrovelParamTemplate(compileContext, signature, variables);
            string errorMessage;
            if (lxdVariableCInhibit.GetVariable(compileContext, lanrovelParamExist.AttributeCInhibit, out errorMessage))
            {
                lanrovelParamExist.LxdVariableCinhibit = lxdVariableCInhibit;
                return;
            }

            // Failing to resolve the named variable counts as a creation error.
            creationError = true;
            if (msgCategory != null)
            {
                errorMessage = string.Format(ResourceLxd.LxdErrorSameSubcode, lxdVariableCInhibit.IndexOffset, lxdVariableCInhibit.Subindex);
                APEnvironment.MessageStorage.AddMessage(msgCategory,
                                        APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(
                                            string.Format(ResourceLxd.LxdErrorStart, AttributeLanrovelParamTemplate, signature.Name, lxdVariableCInhibit.VariableName, errorMessage),
                                            Severity.Error, Guid.Empty));
            }
        }

        /// <summary>
        /// Sort the list of descriptions by index and count the indexes
        /// </summary>
        /// <param name="errorMessage">error occurs during sorting</param>
        /// <param name="menuItems">menu sorted IndexParameters</param>
        /// <returns>Sorted list of IndexParameters</returns>
        private List<IndexParameter> CollectAllIndexParameter(out string errorMessage, out List<MenuItem> menuItems)
        {
            // Only the last clash found is kept in errorMessage. Clashing entries are left out of
            // the result instead of stopping the collection.
            errorMessage = null;
            // hold the index parameter for search for double used index parameter
            SortedList<string, IndexParameter> parameterHelper = new SortedList<string, IndexParameter>();

            // prepare the root menues
            MenuItem rootAxisRef = new MenuItem(MenuItem.MenuType.RootAxisRef);
            MenuItem rootAxisGroup = new MenuItem(MenuItem.MenuType.RootAxisGroup);
            MenuItem rootAppliacation = new MenuItem(MenuItem.MenuType.RootApplicationParameters);

            // traverse alreay sorted paramInst list
            foreach (LanrovelParamInst paramInst in paramInstBaseIndexTable)
            {
                MenuItem rootMenuItem = null;
                // Motion node instances that have a device go under the axis group or axis
                // reference root. Everything else goes under application parameters.
                LanrovelParamInstMotionNode paramMpAxis = paramInst as LanrovelParamInstMotionNode;
                if (paramMpAxis != null && paramMpAxis.SoftPlcParameterDevice != null)
                {
                    if (paramMpAxis.SoftPlcParameterDevice.DeviceType == SoftPlcParameterDevice.DeviceTypeDef.AxisGroup)
                    {
                        // axis group parameters go to the AxisGroup route
                        rootMenuItem = rootAxisGroup;
                    }
                    else
                    {
                        // otherwise, it is axis reference parameters
                        rootMenuItem = rootAxisRef;
                    }
                }
                else
                {
                    // parameters without soft plc parameter device, "Application Parameters"
                    rootMenuItem = rootAppliacation;
                }

                List<IndexParameterInst> indexParameter = new List<IndexParameterInst>();

                // Each instance gets its own submenu, which the recursive search fills and may
                // retype.
                MenuItem subMenue = new MenuItem(paramInst, MenuItem.MenuType.SubMenu);
                rootMenuItem.Children.Add(subMenue);

                // The recursion returns one entry per distinct index reached under this instance,
                // starting from its base index.
                SearchRecursiveBaseIndexOffset(indexParameter, paramInst, paramInst.BaseIndex, null, subMenue);

                // Groups this instance's entries by index so that entries sharing an index can be
                // checked for subindex clashes.
                Dictionary<int, List<IndexParameter>> sub1HashTable = new Dictionary<int, List<IndexParameter>>();

                foreach (IndexParameterInst indexParameter1 in indexParameter)
                {
                    List<IndexParameter> indexParameterList;
                    if (!sub1HashTable.TryGetValue(indexParameter1.Index, out indexParameterList))
                    {
                        indexParameterList = new List<IndexParameter>();
                        sub1HashTable.Add(indexParameter1.Index, indexParameterList);
                    }

                    // double index with a different subindex is not allowed, because all subindexes are same always,
                    // more about: despite the fact, that the user can see every single subindex in the VisuElements,
                    // it is downloaded in one block and not in parts only (the values of parameter templates with the same
                    // index are identical always).

                    var twiceUsedIndex = (from indexParameterInList in indexParameterList
                                          where (indexParameterInList.SortedParameterTemplateList != null) && (indexParameter1.SortedParameterTemplateList != null)
                                          from lanrovelParamTemplateFromList in indexParameterInList.SortedParameterTemplateList
                                          from lanrovelParamTemplate in indexParameter1.SortedParameterTemplateList
                                          where lanrovelParamTemplate.Subindex == lanrovelParamTemplateFromList.Subindex
                                          select new
                                          {
                                              p = lanrovelParamTemplateFromList,
                                              e = indexParameterInList
                                          }).FirstOrDefault();
                    // Every template of the new entry is compared with every template of the
                    // entries already under that index, and any equal subindex is a clash.
                    // Example: two entries at index 1003 that both hold subindex 2 give the
                    // message with 1003:2 and both variable names.
                    if (twiceUsedIndex != null)
                    {
                        errorMessage = string.Format(ResourceLxd.LxdErrorIndexSubIndexTwice,
                                                     string.Format("{0}:{1}", indexParameter1.Index, twiceUsedIndex.p.Subindex),
                                                     twiceUsedIndex.e.Variable.OrgName,
                                                     indexParameter1.Variable.OrgName);
                    }
                    else
                    {
                        // The key is the index alone for the first entry of an index. Later
                        // entries use the index text plus the variable name, so index 1003 with
                        // variable Axis2 gets the key 1003Axis2.
                        indexParameterList.Add(indexParameter1);

                        // attention: double index with same subindex is allowed (that means, this is a helper index to find
                        // the subindex relation between sub1 and sub2)
                        parameterHelper.Add(indexParameterList.Count == 1 ? 
                                            indexParameter1.Index.ToString() : 
                                            indexParameter1.Index + indexParameter1.Variable.Name, indexParameter1);
                    }
                }
            }

            // traverse the non motion node list paramVar list
            foreach (LanrovelParamVar paramVar in paramVarTable)
            {
                MenuItem subMenue = new MenuItem(paramVar, MenuItem.MenuType.MenuWithParameters);

                // A plain variable with a data location gets offset 0 within that variable's data
                // area.
                IndexParameterVar indexParameter = new IndexParameterVar(paramVar);
                if ((paramVar != null) && (paramVar.Variable != null) && (paramVar.Variable.DataLocation != null))
                {
                    indexParameter.DataLocationHolder = new DataLocationHolder(paramVar.Variable.DataLocation.Area, 0);
                }

                IndexParameter compareIndexParameter;
                // Plain variables are keyed by index only. One that reuses an index already taken,
                // by an instance entry or another variable, is rejected with a clash message.
                if (!parameterHelper.TryGetValue(paramVar.Index.ToString(), out compareIndexParameter))
                {
                    parameterHelper.Add(paramVar.Index.ToString(), indexParameter);
                }
                else
                {
                    errorMessage = string.Format(ResourceLxd.LxdErrorIndexSubIndexTwice, indexParameter.Index, compareIndexParameter.Variable.OrgName, indexParameter.Variable.OrgName);
                }
            }

            // A root appears only when it has children, and roots are always added in the order
            // axis reference, axis group, application.
            menuItems = new List<MenuItem>();
            if (rootAxisRef.Children.Count > 0)
            {
                menuItems.Add(rootAxisRef);
            }
            if (rootAxisGroup.Children.Count > 0)
            {
                menuItems.Add(rootAxisGroup);
            }
            if (rootAppliacation.Children.Count > 0)
            {
                menuItems.Add(rootAppliacation);
            }

            // Values come out in the string order of the SortedList keys, not in numeric order.
            // Key 1003 sorts before 999, and 1003Axis2 sorts right after 1003.
            return (new List<IndexParameter>(parameterHelper.Values));
        }

        /// <summary>
        /// Collect all data of motion node and the index base parameter relative to each other
        /// </summary>
        /// <param name="listIndexParameters">List of index parameters finding in this call of method</param>
        /// <param name="paramInst">Parameter instance data</param>
        /// <param name="index">Index base parameter</param>
        /// <param name="dataLocationHolder">Data location</param>
        /// <param name="menuItem">menu of this branch</param>
        private static void SearchRecursiveBaseIndexOffset(List<IndexParameterInst> listIndexParameters, LanrovelParamInst paramInst, int index, DataLocationHolder dataLocationHolder, MenuItem menuItem)
        {
            // Without its own data location the instance keeps the parent's holder unchanged.
            if (paramInst.Variable.DataLocation != null)
            {
                // A relative location adds its offset to a clone of the parent's holder, so
                // siblings that get the same holder aren't changed; a parent offset of 100 plus a
                // relative 20 gives 120. An absolute location, or one with no parent holder,
                // starts a new holder from its own area and offset.
                if (paramInst.Variable.DataLocation.IsRelativ && dataLocationHolder != null)
                {
                    dataLocationHolder = dataLocationHolder.Clone();
                    dataLocationHolder.DataLocationOffset += paramInst.Variable.DataLocation.Offset;
                }
                else
                {
                    dataLocationHolder = new DataLocationHolder(paramInst.Variable.DataLocation.Area, paramInst.Variable.DataLocation.Offset);
                }
            }

            // Last level search for (byte) mapping parameter
            if (paramInst.ParamInstIndexOffsets.Count == 0)
            {
                // contains the description of one function block (tasklist root)
                Dictionary<int, IndexParameterInst> indexParameter = new Dictionary<int, IndexParameterInst>();

                // contains the menu (tasklist sub)
                Dictionary<int, MenuItemPragmaDefined> menuParameter = new Dictionary<int, MenuItemPragmaDefined>();

                // Index offset
                List<LanrovelParamTemplate> tmpIndexOffsetList = new List<LanrovelParamTemplate>();

                // Templates are taken in the order of the sorted template list, one index offset
                // group after another.
                foreach (IndexOffsetParamTemplatePair indexOffsetParamTemplatePair in paramInst.LanrovelParamExist.GetSortedParameterTemplateList())
                {
                    tmpIndexOffsetList.AddRange(indexOffsetParamTemplatePair.SortedParameterTemplateList);
                }

                // Added all Templates with their indexes to a list of tasklist
                // All templates with the same index are collected in one entry of the list
                foreach (LanrovelParamTemplate templateHelper in tmpIndexOffsetList)
                {
                    // The absolute index is the accumulated base index plus the template's index
                    // offset, for example 1000 + 3 = 1003. Templates with the same result share
                    // one entry.
                    int value = index + templateHelper.IndexOffset;

                    IndexParameterInst templateParam;
                    if (!indexParameter.TryGetValue(value, out templateParam))
                    {
                        templateParam = new IndexParameterInst(value);
                        templateParam.TakeOverInstData(paramInst, templateHelper.IndexOffset);

                        // Each entry gets its own clone of the holder, so entries never share one
                        // holder object.
                        if (dataLocationHolder != null)
                            templateParam.DataLocationHolder = dataLocationHolder.Clone();

                        indexParameter.Add(value, templateParam);
                    }

                    // Find out Menu entry in the current Templete and collect all templates with the same
                    // entry in a sorted list with the same index

                    // If in the Lanrovel SoftPlc Editor the Feature is not insert and this option is used in the FB, than a the Variable does not present at all ...

                    if (templateHelper.MenuItem != -1 && paramInst.LanrovelParamExist.MenuList.ContainsKey(templateHelper.MenuItem))
                    {
                        MenuItemPragmaDefined valueMenuItem1;
                        if (!menuParameter.TryGetValue(templateHelper.MenuItem, out valueMenuItem1))
                        {
                            MenuItemPragmaDefined templateMenuItemHelper = new MenuItemPragmaDefined(templateParam,
                                                                                                     templateHelper,
                                                                                                     paramInst,
                                                                                                     templateHelper.MenuItem,
                                                                                                     MenuItem.MenuType.InPragmaDefinedMenu);

                            menuParameter.Add(templateHelper.MenuItem, templateMenuItemHelper);
                            menuItem.Children.Add(templateMenuItemHelper);
                        }
                        else
                        {
                            valueMenuItem1.IndexParamTemplatePairList.Add(new MenuItemPragmaDefined.IndexParamTemplatePair(templateParam, templateHelper));
                        }
                    }
                }

                if (menuParameter.Count == 0)
                {
                    menuItem.IndexParameters.AddRange(indexParameter.Values);
                    menuItem.Type = MenuItem.MenuType.MenuWithParameters;
                }

                // add all index parameter in the current level to the result list
                listIndexParameters.AddRange(indexParameter.Values);
                return;
            }

            // unroll the items

            foreach (LanrovelParamInst pip in paramInst.ParamInstIndexOffsets)
            {
                // Each inner level adds a submenu per child. It passes the index shifted by the
                // child's base index offset, for example 1000 + 200 = 1200 for the next level.
                MenuItem subMenuItem = new MenuItem(pip, MenuItem.MenuType.SubMenu);
                menuItem.Children.Add(subMenuItem);

                SearchRecursiveBaseIndexOffset(listIndexParameters, pip, index + pip.BaseIndexOffset, dataLocationHolder, subMenuItem);
            }
        }

        /// <summary>
        /// Add the default values of other plug-ins, which don't exist yet
        /// </summary>
        /// <param name="deviceObjectPlc">Device of the selected device</param>
        /// <param name="lesControllerDevice">Device of the target</param>
        private void AddDefaultValuesFromOtherPlugIns(IDeviceObject deviceObjectPlc, ILesControllerDevice lesControllerDevice)
        {
            // Other plug-ins fill this list through the event fired next.
            List<LxdGeneratorAddTaDefaultsEventArgs.DefaultValueEntry> defaultValueEntries = new List<LxdGeneratorAddTaDefaultsEventArgs.DefaultValueEntry>();
            ((InterfaceImplLxdGenerator)APEnvironment.LanrovelParameter.LxdGenerator).FireOnAddDefaultValues(deviceObjectPlc, defaultValueEntries);
            foreach (LxdGeneratorAddTaDefaultsEventArgs.DefaultValueEntry defaultValueEntry in defaultValueEntries)
            {
                // The key combines index and subindex. Entries whose key already exists in
                // taDefaults are skipped silently, so values collected earlier keep precedence.
                uint key = TaDefaultValue.GetIndexSubIndexKey((int)defaultValueEntry.Index, (int)defaultValueEntry.SubIndex);
                if (!taDefaults.ContainsKey(key))
                {
                    taDefaults.Add(key, new TaDefaultValue(lesControllerDevice, defaultValueEntry.Index, defaultValueEntry.SubIndex, defaultValueEntry.Value));
                }
            }
        }

        /// <summary>
        /// Search for default values in the attributes of a signature
        /// </summary>
        private void SearchForDefaultValuesInSignature(ISignature signature, ILesControllerDevice lesControllerDevice, IMessageCategory msgCategory)
        {
            foreach (string strAttribute in signature.Attributes)
            {
                // The default value attribute name may appear anywhere in the attribute text.
                if (strAttribute.IndexOf(AttributeNameParamDefault, StringComparison.Ordinal) != -1)
                {
                    TaDefaultValue taDefaultValue = new TaDefaultValue();
                    string errorMessage;
                    if (taDefaultValue.Parse(lesControllerDevice, strAttribute, signature, out errorMessage))
                    {
                        // The first default for an index/subindex key is kept. A second one is an
                        // error that names both POUs.
                        if (!taDefaults.ContainsKey(taDefaultValue.GetIndexSubIndexKey()))
                            taDefaults.Add(taDefaultValue.GetIndexSubIndexKey(), taDefaultValue);
                        else
                        {
                            TaDefaultValue oldTaDefaultValue;
                            taDefaults.TryGetValue(taDefaultValue.GetIndexSubIndexKey(), out oldTaDefaultValue);
                            // Here the field is set directly, not a ref parameter as in the other
                            // searches.
                            creationError = true;
                            if (msgCategory != null)
                            {
                                APEnvironment.MessageStorage.AddMessage(msgCategory,
                                    APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(
                                        string.Format(ResourceLxd.LxdErrorTaDefaultDublicate, taDefaultValue.Index, taDefaultValue.SubIndex, taDefaultValue.NameOfPou, oldTaDefaultValue.NameOfPou),
                                        Severity.Error, Guid.Empty));
                            }
                        }
                    }
                    else
                    {
                        // An attribute that fails to parse is reported with the parser's message
                        // and marks the run as failed.
                        creationError = true;
                        if (msgCategory != null)
                        {
                            APEnvironment.MessageStorage.AddMessage(msgCategory,
                                APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(
                                    string.Format(ResourceLxd.LxdErrorStart2, AttributeNameParamDefault, signature.Name, errorMessage),
                                    Severity.Error, Guid.Empty));
                        }
                    }
                }
            }
        }
        #endregion [Methods]
    }
}
