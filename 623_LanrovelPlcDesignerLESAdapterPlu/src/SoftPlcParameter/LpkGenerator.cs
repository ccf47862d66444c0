/*
 * Builds a device package for a PLC device from its project data. CreateFiles first deletes
 * matching package and ESI files left next to the project. It then patches up to four device
 * description templates into a temporary folder: on-board and fieldbus EtherCAT slave, and
 * on-board and fieldbus safety slave. It zips the patched descriptions into a Type/Id/Version
 * folder tree, collects .lsp modules from the base LDP, and writes a TaPackage.config XML.
 * PtaPackageFunctions.CreatePtaPackage then combines these with a copy of the project LDP. Errors
 * go to the compiler message category and make CreateFiles return false, and the temporary folder
 * is removed on every path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using DescriptionDataFunctions.i900.LxdMerge;
using DescriptionDataFunctions.i900.PtaPackage;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.Lpk.Manifest;
using Attached = PELTELOR.ElreVia.Core.SystemInstances;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.SoftPlcParameter
{
    /// <summary>
    /// Generates LPK file for plcp project
    /// </summary>
    internal class LpkGenerator
    {
        /// <summary>
        /// Extension used by GetFileNameExtern for the package name.
        /// </summary>
        public const string LpkFileNameExtension = "lpk";
        /// <summary>
        /// Extension used by GetFileNameIntern and by the cleanup pattern in CreateFiles, which
        /// deletes "&lt;project&gt;.&lt;device guid&gt;.*.intlpk" files before a new package is
        /// built.
        /// </summary>
        public const string LpkFileNameExtensionIntern = "intlpk";
        //ReSharper disable once InconsistentNaming
        private const string ESI_FILE_NAME_EXTENSION_INTERN = "intesi";
        /// <summary>
        /// ORing with zero leaves the product code unchanged, so the on-board variants carry the
        /// plain product code.
        /// </summary>
        private const uint ETC_SLAVE_INTERFACE_TO_ON_BOARD_MASK = 0;
        /// <summary>
        /// Sets bit 12 of the product code to tell fieldbus variants apart from on-board ones.
        /// Example: 0x0041 becomes 0x1041. In the file name made by GetFileNameWithoutExtension,
        /// this bit is the fourth of the six binary digits.
        /// </summary>
        private const uint ETC_SLAVE_INTERFACE_TO_FIELD_BUS_MASK = 0x1000;

        /// <summary>
        /// Returns false when the device, its adapter device, the LXD schema, the base LDP or the
        /// project LDP is missing, or when any step throws. It returns true without writing
        /// anything when the device's LpkFile.Create item is off. The temporary folder is prepared
        /// only after all these checks pass. On earlier returns tempFolderInfo is still null, and
        /// the outer finally passes that null to DeleteTempFolder.
        /// </summary>
        public static bool CreateFiles(Guid guidPlcDevice, CallContextDef.CallContexts callContext, string fullLpkFileName, string fullLdpFileName, bool IsCia402Application)
        {
            // The category may be null, so every message below is added only when it exists.
            IMessageCategory categoryCompiler = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();
            DirectoryInfo tempFolderInfo = null;
            bool error = false;
            try
            {
                // -1 stays the handle when no primary project is open.
                int iEngineHandle = -1;
                if (Attached.Engine.Projects.PrimaryProject != null) {
                    iEngineHandle = Attached.Engine.Projects.PrimaryProject.Handle;
                }              
                IDeviceObject foundPlcProject = Attached.ObjectMgr.GetObjectToRead(iEngineHandle, guidPlcDevice).Object as IDeviceObject;
                if (foundPlcProject == null)
                {
                    return false;
                }

                LesControllerDevice lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(guidPlcDevice) as LesControllerDevice;
                if (lesControllerDevice == null)
                {
                    return false;
                }
                // A disabled Create flag counts as success, so callers see true even though no
                // package was produced.
                if (!lesControllerDevice.DevDescCustomItems.LpkFile.Create)
                {
                    return true;
                }

                // The schema is checked before any files are deleted, and it is later handed to
                // CreatePtaPackage.
                FileInfo lxdSchemaPath = APEnvironment.LanrovelParameter.LxdGenerator.GetLxdSchemaPath();
                if (lxdSchemaPath == null || string.IsNullOrEmpty(lxdSchemaPath.FullName))
                {
                    if (categoryCompiler != null)
                    {
                        Attached.MessageStorage.AddMessage(categoryCompiler, new LesMessage(ResourceLxd.LpkErrorNoLxdSchemaFound, Severity.Error, Guid.Empty));
                    }
                    return false;
                }
                
                FileInfo bFi = new FileInfo(Attached.Engine.Projects.PrimaryProject.Path);
                // A dot must exist at index 1 or later. Example: "Machine.proj" gives "Machine".
                // Names with no dot, or with only a leading dot, skip the cleanup entirely.
                int nSuffixIndex = bFi.Name.LastIndexOf('.');
                if (nSuffixIndex >= 1)
                {
                    string sProject = bFi.Name.Substring(0, nSuffixIndex);
                    // Example pattern: "Machine.<guid>.*.intlpk". The second pattern,
                    // "Machine.<guid>.*.intesi", matches the ESI copies that
                    // GetPlcProjectEsiFileName names at the end of each successful run.
                    string sPackagePatternExtern = string.Format("{0}.{1}.*.{2}", sProject, guidPlcDevice, LpkFileNameExtensionIntern);
                    string sPackagePatternIntern= string.Format("{0}.{1}.*.{2}", sProject, guidPlcDevice, ESI_FILE_NAME_EXTENSION_INTERN);
                    // ReSharper disable once PossibleNullReferenceException
                    string[] astrFilesExtern = Directory.GetFiles(bFi.DirectoryName, sPackagePatternExtern);
                    string[] astrFilesIntern = Directory.GetFiles(bFi.DirectoryName, sPackagePatternIntern);
                    foreach (string file in astrFilesExtern)
                    {
                        // The existence check skips files that vanished between listing and
                        // deletion.
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                    }
                    foreach (string file in astrFilesIntern)
                    {
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                    }
                }

                // The logger is closed in the finally below. Afterwards a file named
                // "<project>_CreatePtaPackage.log" next to the project is deleted if it exists.
                DescriptionDataFunctions.i900.Contracts.IDescriptionDataFunctionsLog ptapkgLogger = APEnvironment.LanrovelParameter.LxdGenerator.CreateLogDescription("_CreatePtaPackage.log");

                // The neutral base LDP is passed to CreatePtaPackage. It is also the manifest
                // source for the .lsp safety modules read by GetSafetyDescriptionFile.
                FileInfo fiLdpBase = APEnvironment.LanrovelParameter.LxdGenerator.GetBaseLdpFile(guidPlcDevice);
                if (fiLdpBase == null)
                {
                    if (categoryCompiler != null)
                    {
                        Attached.MessageStorage.AddMessage(categoryCompiler, new LesMessage(ResourceLxd.LpkErrorLdpNeutralFileNotFound, Severity.Error, Guid.Empty));
                    }
                    return false;
                }

                // This project LDP is never handed on directly; a copy of it in the temp folder
                // is.
                if (!File.Exists(fullLdpFileName))
                {
                    if (categoryCompiler != null)
                    {
                        Attached.MessageStorage.AddMessage(categoryCompiler, new LesMessage(string.Format(ResourceLxd.LpkErrorFileNotFound, fullLdpFileName), Severity.Error, Guid.Empty));
                    }
                    return false;
                }

                // From here on, the temp folder holds the patched descriptions, the merged ESI
                // files, the zip archive, the .lsp copies and the package config. All of it goes
                // away in the outer finally.
                tempFolderInfo = APEnvironment.LanrovelParameter.LxdGenerator.PrepareTempFolder();
                // Takes the file name without folder and extension as the base name.
                // Example: "C:\p\TA_013.lpk" gives "TA_013".
                string sBaseName = Path.GetFileNameWithoutExtension(fullLpkFileName);
                // The before-generation handler gets the temp folder and base name before any
                // description is built. CreateDevDescWithAllContent only attaches an ESI file
                // named "Esi_<base name><ext>" that already exists in that folder. Exceptions from
                // the handler are swallowed, so a failing handler never stops packaging.
                try
                {
                    ((InterfaceImplLpkGenerator)APEnvironment.LanrovelLesAdapter.LpkGenerator).OnBeforeLpkGeneration(
                                           new BeforeLpkGenerationEventArgs(
                                                tempFolderInfo,
                                                sBaseName,
                                                foundPlcProject,
                                                IsCia402Application));
                }
                catch
                {
                }

                // Used later only for its path and extension when the project LDP is copied.
                FileInfo bLdpFileInfo = new FileInfo(fullLdpFileName);

                // The TA identification values are read once and shared by every description
                // variant below.
                uint productCode = APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCode(foundPlcProject);
                byte taMinorVersion = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaVersion(foundPlcProject);
                // Version's string constructor throws on a null or malformed firmware string. The
                // outer catch reports that as a compiler error.
                Version sVersion = new Version(lesControllerDevice.DevDescCustomItems.FirmwareVersion);
                // Convert.ToInt32 throws an OverflowException if the TA number exceeds
                // int.MaxValue.
                int taNumber = Convert.ToInt32(APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaNumber(productCode));
                string taName = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaName(foundPlcProject);
                string taDescription = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaDescription(foundPlcProject);
                string taManufacturer = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaManufacturer(foundPlcProject);
                List<DecDescContent> devDescContent = new List<DecDescContent>();
                bool devDescError;

                IRepositoryFileReference2 templateDevDesc;
                IRepositoryFileReference2 templateEsiFile;
                // Only the on-board slave switches between the standard and motion templates. The
                // fieldbus and safety templates use the same keys in both modes.
                if (!IsCia402Application)
                {
                    templateDevDesc = GetDevDescTemplate(foundPlcProject);
                    templateEsiFile = GetEsiTemplate(foundPlcProject);
                } else
                {
                    templateDevDesc = GetDevDescTemplateCia402(foundPlcProject);
                    templateEsiFile = GetEsiTemplateCia402(foundPlcProject);
                }

                // On-board EtherCAT slave: named with sBaseName and given the unchanged product
                // code.
                if (templateDevDesc != null)
                {
                    DecDescContent devDescContentEtcSlave = CreateDevDescWithAllContent(
                            lesControllerDevice,
                            foundPlcProject,
                            DevDescType.EtherCatSlave,
                            templateDevDesc,
                            templateEsiFile,
                            taName,
                            taDescription,
                            taManufacturer,
                            productCode | ETC_SLAVE_INTERFACE_TO_ON_BOARD_MASK,
                            sVersion,
                            taNumber,
                            taMinorVersion,
                            tempFolderInfo.FullName,
                            sBaseName,
                            categoryCompiler,
                            out devDescError);

                    // A null result means a template file was missing (already reported) or
                    // patching failed. Either way that variant is left out of the archive.
                    if (devDescContentEtcSlave != null)
                    {
                        devDescContent.Add(devDescContentEtcSlave);
                    }
                }

                // Fieldbus EtherCAT slave. Its ESI template and base name come from
                // fieldbus-specific sources, and its product code has bit 12 set.
                templateDevDesc = foundPlcProject.DeviceInfo.AdditionalFiles["TemplateDevDescFileEtcFieldbus"] as IRepositoryFileReference2;
                if (templateDevDesc != null)
                {
                    templateEsiFile = foundPlcProject.DeviceInfo.AdditionalFiles["TemplateEsiFileEtcFieldbus"] as IRepositoryFileReference2;
                    string baseNameSlave = GetFileNameWithoutExtensionForEtherCATFieldbusModule(foundPlcProject);


                    DecDescContent devDescContentEtcFieldbusSlave = CreateDevDescWithAllContent(
                            lesControllerDevice,
                            foundPlcProject,
                            DevDescType.EtherCatSlave,
                            templateDevDesc,
                            templateEsiFile,
                            taName,
                            taDescription,
                            taManufacturer,
                            productCode | ETC_SLAVE_INTERFACE_TO_FIELD_BUS_MASK,
                            sVersion,
                            taNumber,
                            taMinorVersion,
                            tempFolderInfo.FullName,
                            baseNameSlave,
                            categoryCompiler,
                            out devDescError);

                    if (devDescContentEtcFieldbusSlave != null)
                    {
                        devDescContent.Add(devDescContentEtcFieldbusSlave);
                    }
                }

                // On-board safety slave. It reuses the TA base name with a suffix, so its patched
                // file and archive entry stay apart from the EtherCAT slave.
                templateDevDesc = foundPlcProject.DeviceInfo.AdditionalFiles["TemplateDevDescFile_151"] as IRepositoryFileReference2;
                if (templateDevDesc != null)
                {

                    // No ESI for safety variants, so the ESI lookup is skipped and PatchDevDesc
                    // receives a null ESI name. The safety branch of PatchDevDesc writes no ESI
                    // nodes.
                    templateEsiFile = null;

                    string baseNameSafety = sBaseName + "_SafetyProzessData";

                    DecDescContent devDescContentSafety = CreateDevDescWithAllContent(
                            lesControllerDevice,
                            foundPlcProject,
                            DevDescType.SafetyCtrlSlave,
                            templateDevDesc,
                            templateEsiFile,
                            taName,
                            taDescription,
                            taManufacturer,
                            productCode | ETC_SLAVE_INTERFACE_TO_ON_BOARD_MASK,
                            sVersion,
                            taNumber,
                            taMinorVersion,
                            tempFolderInfo.FullName,
                            baseNameSafety,
                            categoryCompiler,
                            out devDescError);

                    if (devDescContentSafety != null)
                    {
                        devDescContent.Add(devDescContentSafety);
                    }
                }
                // Fieldbus safety slave: fieldbus base name plus the safety suffix, with bit 12
                // set in the product code.
                templateDevDesc = foundPlcProject.DeviceInfo.AdditionalFiles["TemplateDevDescFile_151_Fieldbus"] as IRepositoryFileReference2;
                if (templateDevDesc != null)
                {

                    templateEsiFile = null;

                    string baseNameSafety = GetFileNameWithoutExtensionForEtherCATFieldbusModule(foundPlcProject) + "_SafetyProzessData";

                    DecDescContent devDescContentSafetyFieldbus = CreateDevDescWithAllContent(
                            lesControllerDevice,
                            foundPlcProject,
                            DevDescType.SafetyCtrlSlave,
                            templateDevDesc,
                            templateEsiFile,
                            taName,
                            taDescription,
                            taManufacturer,
                            productCode | ETC_SLAVE_INTERFACE_TO_FIELD_BUS_MASK,
                            sVersion,
                            taNumber,
                            taMinorVersion,
                            tempFolderInfo.FullName,
                            baseNameSafety,
                            categoryCompiler,
                            out devDescError);

                    if (devDescContentSafetyFieldbus != null)
                    {
                        devDescContent.Add(devDescContentSafetyFieldbus);
                    }
                }


                // These three strings become StringArgument entries with Index 0, 1 and 2. Those
                // indices match the "{0}", "{1}" and "{2}" placeholder texts written into the Lxd
                // and Lpk sections of the config.
                string[] astrArguments = GetStringArgumentsForCrateConfigFile(lesControllerDevice, foundPlcProject, taNumber);
                List<string> lpkFiles = new List<string>();
                
                // Example: base name "TA_013" gives "TA_013.PlcD.zip".
                string devDescLpkFileName = string.Format("{0}.PlcD.zip", sBaseName);
                // The list is never null here. When no variant produced a description, no archive
                // is made and lpkFiles stays empty.
                if (devDescContent != null && devDescContent.Count > 0)
                {
                    string pathDevDescLpkFile = CreateDevDescArchive(devDescContent, tempFolderInfo.FullName, devDescLpkFileName);
                    lpkFiles.Add(pathDevDescLpkFile);
                }

                // Copies the matching .lsp modules into the temp folder so the config can point at
                // them.
                LpkGeneratorLspFile[] lspFiles = GetSafetyDescriptionFile(fiLdpBase, tempFolderInfo.FullName);

                // ldpFiles is passed as null, so the config's Ldp element stays empty.
                FileInfo packageConfigFile = CreatePackageConfigFile(lesControllerDevice, astrArguments, null, lspFiles, lpkFiles, taNumber, taMinorVersion, tempFolderInfo.FullName);

                try
                {
                    FileInfo bLpk = new FileInfo(fullLpkFileName);

                    IList<DescriptionDataFunctions.i900.Contracts.SlaveLdpData> ldpData;

                    // When slave LDP creation is switched off, an empty list is passed instead of
                    // the slave LDP data.
                    if (APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(foundPlcProject).CreateSlaveLdps == false)
                    {
                        ldpData = new List<DescriptionDataFunctions.i900.Contracts.SlaveLdpData>();
                    }
                    else
                    {
                        ldpData = APEnvironment.LanrovelParameter.LxdGenerator.GetSlaveLdpList(foundPlcProject);
                    }

                    // The project LDP is copied to "<temp>\PLCD\tempLdp<ext>" and packaged from
                    // there, so the file in the project folder is never the one passed to
                    // CreatePtaPackage.
                    string patchedLdpFileName = Path.Combine(Directory.CreateDirectory(Path.Combine(tempFolderInfo.FullName, "PLCD")).FullName, "tempLdp" + bLdpFileInfo.Extension);
                    File.Copy(bLdpFileInfo.FullName, patchedLdpFileName);
                    PtaPackageFunctions.CreatePtaPackage(      
                            ptapkgLogger,
                            fiLdpBase,
                            new FileInfo(patchedLdpFileName),
                            packageConfigFile,
                            ldpData,
                            lxdSchemaPath,
                            tempFolderInfo,
                            bLpk
                            );

                    // Once the package is written, each merged ESI is copied next to the project
                    // as "<project>.<guid>.<esi name>.intesi". These are the files the cleanup at
                    // the start of the next call removes.
                    foreach (DecDescContent rec in devDescContent)
                    {
                        if (rec.EsiFileFullName != null)
                        {
                            string pathOfEsiFileOfPlcProject = GetPlcProjectEsiFileName(foundPlcProject.MetaObject.ObjectGuid, Path.GetFileName(rec.EsiFileFullName));
                            File.Copy(rec.EsiFileFullName, pathOfEsiFileOfPlcProject);
                        }
                    }
                }
                catch (Exception)
                {
                    // Marks the failure and rethrows, so the logger is still closed by the
                    // finally. The outer catch then reports the exception.
                    error = true;
                    throw;
                }
                finally
                {
                    // The log is closed whether or not packaging succeeded, before the deletion
                    // attempt below.
                    ptapkgLogger.CloseFile();
                }

                // Runs only when packaging did not throw. Any failure while deleting the log is
                // ignored.
                try
                {
                    // Check, if log file exists, because log file should be closed previously
                    // ReSharper disable once PossibleNullReferenceException
                    if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    {
                        string projectPath = APEnvironment.Engine.Projects.PrimaryProject.Path;
                        string logfilePath = null;
                        // ReSharper disable once AssignNullToNotNullAttribute
                        string projectFolder = Path.GetDirectoryName(projectPath);
                        if (projectFolder != null)
                        {
                            // Example: "C:\p\Machine.proj" gives
                            // "C:\p\Machine_CreatePtaPackage.log".
                            logfilePath = Path.Combine(projectFolder, Path.GetFileNameWithoutExtension(projectPath) + "_CreatePtaPackage.log");
                        }
                        // ReSharper disable once AssignNullToNotNullAttribute
                        if (logfilePath != null && File.Exists(logfilePath))
                        {
                            File.Delete(logfilePath);
                        }
                    }                    
                }
                catch
                {
                }
            }
            catch (Exception e1)
            {
                // Any exception from the steps above ends here and is reported with its message
                // text. The method then returns false.
                error = true;
                if (categoryCompiler != null)
                {
                    Attached.MessageStorage.AddMessage(categoryCompiler, new LesMessage(string.Format(ResourceLxd.LpkErrorException, e1.Message), Severity.Error, Guid.Empty));
                }
            }
            finally
            {
                // Runs on every path, including the early returns, so nothing from the temp folder
                // outlives the call.
                APEnvironment.LanrovelParameter.LxdGenerator.DeleteTempFolder(tempFolderInfo);
            }

            return !error;
        }

        /// <summary>
        /// True when either the standard or the motion ESI template is configured.
        /// </summary>
        public static bool CanGenerateEsi(IDeviceObject devicePlc)
        {
            return GetEsiTemplate(devicePlc) != null || GetEsiTemplateCia402(devicePlc) != null;
        }

        /// <summary>
        /// True when either the standard or the motion device description template is configured.
        /// </summary>
        public static bool CanGenerateDevDesc(IDeviceObject devicePlc)
        {
            return GetDevDescTemplate(devicePlc) != null || GetDevDescTemplateCia402(devicePlc) != null;
        }

        private static IRepositoryFileReference2 GetEsiTemplate(IDeviceObject devicePlc)
        {
            // The "as" cast yields null when the entry is not a repository file reference.
            IRepositoryFileReference2 template = devicePlc.DeviceInfo.AdditionalFiles["TemplateEsiFile"] as IRepositoryFileReference2;
            return template;
        }

        private static IRepositoryFileReference2 GetEsiTemplateCia402(IDeviceObject devicePlc)
        {
            IRepositoryFileReference2 template = devicePlc.DeviceInfo.AdditionalFiles["TemplateEsiFileMotion"] as IRepositoryFileReference2;
            return template;
        }

        private static IRepositoryFileReference2 GetDevDescTemplate(IDeviceObject devicePlc)
        {
            IRepositoryFileReference2 template = devicePlc.DeviceInfo.AdditionalFiles["TemplateDevDescFile"] as IRepositoryFileReference2;
            return template;
        }

        private static IRepositoryFileReference2 GetDevDescTemplateCia402(IDeviceObject devicePlc)
        {
            IRepositoryFileReference2 template = devicePlc.DeviceInfo.AdditionalFiles["TemplateDevDescFileMotion"] as IRepositoryFileReference2;
            return template;
        }

        /// <summary>
        /// The numeric values match the connector moduleType filters "65" and "151" used in
        /// PatchDevDesc (0x97 is 151). The enum name itself, not its number, goes into the patched
        /// file name.
        /// </summary>
        private enum DevDescType
        {
            EtherCatSlave = 65,
            SafetyCtrlSlave = 0x97,
        }

        /// <summary>
        /// Checks that the given template files exist, then finds the merged ESI in the temp
        /// folder. It patches the description template and collects the extra files that belong
        /// beside device.xml. It returns null, with error set, when a template file is missing. It
        /// also returns null, with error left false, when no description template was given or
        /// patching returned null.
        /// </summary>
        private static DecDescContent CreateDevDescWithAllContent(LesControllerDevice lesControllerDevice, IDeviceObject devicePlc, DevDescType devDescType, IRepositoryFileReference2 fileRefDevDesTemplate, IRepositoryFileReference2 fileRefEsiTemplate, string taName, string taDescription, string taManufacturer, uint productCode, Version firmwareVersion, int taNumber, byte taVersion, string tempFolderPath, string baseProjectFileName, IMessageCategory categoryCompiler, 
        out bool error)
        {
            error = false;
            // A null template reference passes this check and only leads to a null result further
            // down.
            if (fileRefDevDesTemplate != null && !File.Exists(fileRefDevDesTemplate.GetFilePath))
            {
                if (categoryCompiler != null)
                {
                    Attached.MessageStorage.AddMessage(categoryCompiler, new LesMessage(string.Format(ResourceLxd.LpkErrorFileNotFound, fileRefDevDesTemplate.GetFilePath), Severity.Error, Guid.Empty));
                }
                error = true;
                return null;
            }

            if (fileRefEsiTemplate != null && !File.Exists(fileRefEsiTemplate.GetFilePath))
            {
                if (categoryCompiler != null)
                {
                    Attached.MessageStorage.AddMessage(categoryCompiler, new LesMessage(string.Format(ResourceLxd.LpkErrorFileNotFound, fileRefEsiTemplate.GetFilePath), Severity.Error, Guid.Empty));
                }
                error = true;
                return null;
            }

            DecDescContent result = new DecDescContent();

            // The ESI template only supplies its extension; the actual file must already be in the
            // temp folder. Example: base "TA_013" with template "x.xml" looks for
            // "<temp>\Esi_TA_013.xml". If it is absent, EsiFileFullName stays null and no ESI is
            // attached.
            if (fileRefEsiTemplate != null)
            {
                FileInfo esiFile = new FileInfo(fileRefEsiTemplate.GetFilePath);
                string pathMergedEsiFile = tempFolderPath + "\\Esi_" + baseProjectFileName + Path.GetExtension(esiFile.FullName);
                if (File.Exists(pathMergedEsiFile))
                {
                    result.EsiFileFullName = pathMergedEsiFile;
                    // The ESI is also an additional file, so CreateDevDescArchive copies it next
                    // to device.xml.
                    result.AdditionalFiles.Add(result.EsiFileFullName);
                }
            }
            // Combines the configured LXD encoded type with the TA number. PatchDevDesc writes the
            // result into the LxdFile EncodedType attribute, for EtherCAT slaves only.
            string encodedType = LxdMergeFunctions.GetEncodedTypeOfMergedLxd(lesControllerDevice.DevDescCustomItems.LxdFile.LxdFileEncodedType, taNumber);

            if (fileRefDevDesTemplate != null)
            {
                // Only the bare file name is passed on, because the description refers to the ESI
                // as a local file beside it.
                string esiFileName = result.EsiFileFullName != null ? Path.GetFileName(result.EsiFileFullName) : null;

                result.DevDescPath = PatchDevDesc(devDescType, fileRefDevDesTemplate.GetFilePath, taName, taDescription, taManufacturer,
                                                  productCode, firmwareVersion,
                                                  taNumber, taVersion,
                                                  esiFileName, encodedType, tempFolderPath);

                // Keys are matched by substring. "TemplateDevDescFile_151_Add..." does not contain
                // "TemplateDevDescFile_Add", so EtherCAT and safety variants pick up separate
                // extra file sets. Referenced files that do not exist are skipped without a
                // message.
                foreach (string name in devicePlc.DeviceInfo.AdditionalFiles.FileRefKeys)
                {
                    if (devDescType == DevDescType.EtherCatSlave)
                    {
                        if (name.IndexOf("TemplateDevDescFile_Add", StringComparison.Ordinal) >= 0)
                        {
                            // Additional binary files
                            IRepositoryFileReference2 fileReferenceAdd = devicePlc.DeviceInfo.AdditionalFiles[name] as IRepositoryFileReference2;
                            if (fileReferenceAdd != null && File.Exists(fileReferenceAdd.GetFilePath))
                            {
                                result.AdditionalFiles.Add(fileReferenceAdd.GetFilePath);
                            }
                        }
                    }
                    else if (devDescType == DevDescType.SafetyCtrlSlave)
                    {
                        if (name.IndexOf("TemplateDevDescFile_151_Add", StringComparison.Ordinal) >= 0)
                        {
                            // Additional binary files
                            IRepositoryFileReference2 fileReferenceAdd = devicePlc.DeviceInfo.AdditionalFiles[name] as IRepositoryFileReference2;
                            if (fileReferenceAdd != null && File.Exists(fileReferenceAdd.GetFilePath))
                            {
                                result.AdditionalFiles.Add(fileReferenceAdd.GetFilePath);
                            }
                        }
                    }
                }
            }

            // A description without a patched file is useless to the archive, so null signals the
            // caller to leave this variant out.
            return result.DevDescPath != null ? result : null;
        }

        /// <summary>
        /// Builds "&lt;output&gt;\&lt;Type&gt;\&lt;Id&gt;\&lt;Version&gt;\device.xml" for each
        /// description, with its additional files beside it. It then copies each newly created Type
        /// folder tree into the zip and returns the zip path. If a document has no root or lacks
        /// Type, Id or Version, it returns null, after a message box for the missing nodes.
        /// </summary>
        private static string CreateDevDescArchive(List<DecDescContent> devDescContent, string outputFolder, string archiveFileName)
        {

            // Example: "C:\t" and "TA_013.PlcD.zip" give "C:\t\TA_013.PlcD.zip". A stale archive
            // is deleted first.
            string outputFileName = string.Format("{0}{1}{2}", outputFolder, Path.DirectorySeparatorChar, archiveFileName);
            if (File.Exists(outputFileName))
            {
                File.Delete(outputFileName);
            }

            // The archive is created up front, but content is only added at the end by copying
            // whole folders into it.
            ZipArchive archive = new ZipArchive(new DiskFile(outputFileName));

            List<string> allDevDescriptionFolders = new List<string>();
            foreach (DecDescContent element in devDescContent)
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(element.DevDescPath);
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                if (doc.DocumentElement == null)
                {
                    return null;
                }
                nsmgr.AddNamespace("ns", doc.DocumentElement.NamespaceURI);

                XmlNode node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:DeviceIdentification/ns:Type", nsmgr);
                if (node == null)
                {
                    MessageBox.Show(string.Format("Can't get type of DevDesc {0}", element.DevDescPath));
                    return null;
                }
                // Only Type folders created here are recorded. Descriptions that share a Type
                // value share one folder, which is added to the archive once with all its Id
                // subtrees.
                string pathTypeFolder = string.Format("{0}{1}{2}", outputFolder, Path.DirectorySeparatorChar, node.InnerText);
                if (!Directory.Exists(pathTypeFolder))
                {
                    Directory.CreateDirectory(pathTypeFolder);
                    allDevDescriptionFolders.Add(pathTypeFolder);
                }

                node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:DeviceIdentification/ns:Id", nsmgr);
                if (node == null)
                {
                    MessageBox.Show(string.Format("Can't get Id of DevDesc {0}", element.DevDescPath));
                    return null;
                }
                // Second level: the description's Id.
                string pathVendorFolder = string.Format("{0}{1}{2}", pathTypeFolder, Path.DirectorySeparatorChar, node.InnerText);
                if (!Directory.Exists(pathVendorFolder))
                {
                    Directory.CreateDirectory(pathVendorFolder);
                }

                node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:DeviceIdentification/ns:Version", nsmgr);
                if (node == null)
                {
                    MessageBox.Show(string.Format("Can't get version of DevDesc {0}", element.DevDescPath));
                    return null;
                }
                // Third level: the description's Version text.
                string pathLanguageFolder = string.Format("{0}{1}{2}", pathVendorFolder, Path.DirectorySeparatorChar, node.InnerText);
                if (!Directory.Exists(pathLanguageFolder))
                {
                    Directory.CreateDirectory(pathLanguageFolder);
                }

                string dest = string.Format("{0}{1}{2}", pathLanguageFolder, Path.DirectorySeparatorChar, "device.xml");
                // File.Copy does not overwrite here, so two descriptions with the same Type, Id
                // and Version make this step throw.
                File.Copy(element.DevDescPath, dest);

                foreach (string path in element.AdditionalFiles)
                {
                    string fileName = Path.GetFileName(path);

                    // Remove addition "Template_" prefix from LXD file names.
                    if (fileName.ToLower().IndexOf("template_", StringComparison.Ordinal) == 0)
                    {
                        fileName = fileName.Substring("template_".Length);
                    }
                    else if (fileName.ToLower().IndexOf("template", StringComparison.Ordinal) == 0)
                    {
                        // "template_" is tested first so that its underscore is removed as well;
                        // matching ignores case. Example: "Template_Foo.bin" gives "Foo.bin", and
                        // "TemplateFoo.bin" also gives "Foo.bin".
                        fileName = fileName.Substring("template".Length);
                    }

                    dest = string.Format("{0}{1}{2}", pathLanguageFolder, Path.DirectorySeparatorChar, fileName);

                    File.Copy(path, dest);
                }
            }

            // Each recorded Type folder is copied with its Id and Version subfolders, which fixes
            // the folder layout inside the zip.
            foreach (string path in allDevDescriptionFolders)
            {
                new DiskFolder(path).CopyTo(archive, true);
            }

            return outputFileName;
        }

        public static string[] GetStringArgumentsForCrateConfigFile(LesControllerDevice lesControllerDevice, IDeviceObject devicePlc, int taNumber)
        {
            string mainDeviceName = "i900";
            if (lesControllerDevice.DevDescCustomItems.LpkFile.MainDeviceNodeName != null)
            {
                mainDeviceName = lesControllerDevice.DevDescCustomItems.LpkFile.MainDeviceNodeName;
            }

            string prefix = string.Empty;
            if (taNumber < 100)
            {
                prefix = "@";
            }
            return new[]
            {
                "TA " + APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaName(devicePlc),
                APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaManufacturer(devicePlc),
                prefix + mainDeviceName
            };
        }

        /// <summary>
        /// Example: base "TA000000_13_0x00010A03" gives "TA000000_13_0x00010A03.intlpk".
        /// </summary>
        public static string GetFileNameIntern(IDeviceObject devObjPlc)
        {
            return GetFileNameWithoutExtension(devObjPlc, false) + "." + LpkFileNameExtensionIntern;
        }

        /// <summary>
        /// Same base name as GetFileNameIntern, with the "lpk" extension.
        /// </summary>
        public static string GetFileNameExtern(IDeviceObject devObjPlc)
        {
            return GetFileNameWithoutExtension(devObjPlc, false) + "." + LpkFileNameExtension;
        }

        /// <summary>
        /// Builds the name as prefix, then bits 15 down to 10 of the product code as six binary
        /// digits, then the TA number, then 0x with firmware major (4 hex), minor (2 hex) and TA
        /// version (2 hex). Example: prefix "TA", code 0x1041, TA number 13, firmware 1.10, TA
        /// version 3 gives "TA000100_13_0x00010A03". On any error it shows a message and returns
        /// null.
        /// </summary>
        private static string GetFileNameWithoutExtension(IDeviceObject devObjPlc, bool forEtcFieldBusModule)
        {
            try
            {
                LesControllerDevice lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) as LesControllerDevice;
                if (lesControllerDevice == null)
                {
                    throw new Exception("No LesControllerDevice");
                }

                uint productCode = APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCode(devObjPlc);
                if (forEtcFieldBusModule)
                {
                    productCode |= ETC_SLAVE_INTERFACE_TO_FIELD_BUS_MASK;
                }
                else
                {
                    productCode |= ETC_SLAVE_INTERFACE_TO_ON_BOARD_MASK;
                }
                Version sVersion = new Version(lesControllerDevice.DevDescCustomItems.FirmwareVersion);
                byte taMinorVersion = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaVersion(devObjPlc);
                var projectId = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor;

                string lpkFile = lesControllerDevice.DevDescCustomItems.LpkFile.PrefixLpkFileName;

                // Starts at bit 15 and shifts right once per digit, so bits 15 to 10 are written
                // from left to right.
                uint mask = 1 << 15;
                for (int index = 0; index < 6; index++)
                {
                    if ((productCode & mask) != 0)
                    {
                        lpkFile += "1";
                    }
                    else
                    {
                        lpkFile += "0";
                    }
                    mask >>= 1;
                }

                uint taNumber = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaNumber(productCode);
                lpkFile = string.Format("{0}_{1}_0x{2:X04}{3:X02}{4:X02}", lpkFile, taNumber.ToString(), sVersion.Major, sVersion.Minor, taMinorVersion);
                return lpkFile;
            }
            catch (Exception e)
            {
                // Errors are shown to the user rather than thrown, so callers must handle a null
                // result.
                Attached.Engine.MessageService.Error(string.Format("An error occured in method LpkGenerator.GetPlcProjectLpkFileName\n\nError Message:\n{0}", e.Message));
            }
            return null;
        }

        public static string GetFileNameWithoutExtensionForEtherCATFieldbusModule(IDeviceObject devObjPlc)
        {
            return GetFileNameWithoutExtension(devObjPlc, true);
        }

        /// <summary>
        /// Example: project "C:\p\Machine.proj" and "Esi_TA_013.xml" give
        /// "C:\p\Machine.&lt;guid&gt;.Esi_TA_013.xml.intesi". A path whose last dot is at index 0,
        /// or which has no dot, gives null.
        /// </summary>
        private static string GetPlcProjectEsiFileName(Guid guidPlcDevice, string esiFileName)
        {
            try
            {
                int iSuffixIndex = APEnvironment.Engine.Projects.PrimaryProject.Path.LastIndexOf('.');
                if (iSuffixIndex < 1)
                {
                    return null;
                }
                return string.Format("{0}.{1}.{2}.{3}", APEnvironment.Engine.Projects.PrimaryProject.Path.Substring(0, iSuffixIndex), guidPlcDevice, esiFileName, ESI_FILE_NAME_EXTENSION_INTERN);
            }
            catch (Exception e)
            {
                APEnvironment.Engine.MessageService.Error(e.Message);
            }
            return null;
        }

        /// <summary>
        /// Patch as "device.xml".
        /// </summary>
        /// <param name="devDescType">Device type.</param>
        /// <param name="path">Path as "device.xml".</param>
        /// <param name="name">Name.</param>
        /// <param name="description">Description.</param>
        /// <param name="taManufacturer">Manufacturer.</param>
        /// <param name="productCode">Product code.</param>
        /// <param name="firmwareVersion">Version.</param>
        /// <param name="taNummer">TA number.</param>
        /// <param name="taVersion">TA version.</param>
        /// <param name="esiFileName">ESI file name.</param>
        /// <param name="encodedType">Encoded type of Lxd-file.</param>
        /// <param name="tempFolderPath">Path for writing new patches files "device.xml".</param>
        private static string PatchDevDesc(DevDescType devDescType, string path, string name, string description, string taManufacturer, uint productCode, Version firmwareVersion, int taNummer, byte taVersion, string esiFileName, string encodedType, string tempFolderPath)
        {
            // Without a temp folder nothing can be written, and the caller treats null as "no
            // description".
            if (tempFolderPath == null)
            {
                return null;
            }

            // Example: "device.xml", EtherCatSlave, product code 65 gives
            // "<temp>\device_EtherCatSlave_65_.xml". If this name already exists, the same
            // template, type and product code were patched twice in one run, and an exception is
            // thrown.
            string targetFilePath = string.Format("{0}\\{1}_{2}_{3}_{4}", tempFolderPath, Path.GetFileNameWithoutExtension(path), devDescType, productCode, Path.GetExtension(path));
            if (File.Exists(targetFilePath))
            {
                throw new Exception("PatchDevDesc: Device type and product code exists twice");
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            if (doc.DocumentElement == null)
            {
                return null;
            }
            nsmgr.AddNamespace("ns", doc.DocumentElement.NamespaceURI);

            // ID
            XmlNode node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:DeviceIdentification/ns:Id", nsmgr);
            if (node == null)
            {
                return null;
            }

            string id = null;
            // When the Id contains "xxxx" (any case) after index 0, everything before it is kept.
            // Otherwise the first three characters are kept. Then the product code follows as 8
            // hex digits. Example: "V01XXXX" with code 0x41 and firmware 1.10, TA version 3 gives
            // "V010000004100010A03".
            int last4HexDigits = node.InnerXml.ToLower().LastIndexOf("xxxx");
            if (last4HexDigits > 0)
            {
                id = node.InnerXml.Substring(0, last4HexDigits) + string.Format("{0:X8}", productCode);
            }
            else
            {
                id = node.InnerXml.Substring(0, 3) + string.Format("{0:X8}", productCode);
            }

            if (firmwareVersion != null)
            {
                id += string.Format("{0:X4}{1:X2}{2:X2}", firmwareVersion.Major, firmwareVersion.Minor, taVersion);
            }
            else
            {
                // Copy hex digit for version from template
                id += node.InnerXml.Substring(node.InnerXml.Length - 8, 8);
            }

            // Written back through InnerXml, so the new Id replaces the node content as markup.
            node.InnerXml = id;

            // Drops the first three characters. For the example above this gives
            // "0000004100010A03", which PatchDevDescFsoeParts puts into the safety device Id.
            string idWithoutVendor = id.Substring(3);
            string sVersionMultiFormat = string.Format("{0}.{1}.{2}.0", firmwareVersion.Major, firmwareVersion.Minor, firmwareVersion.Build);

            // VERSION
            node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:DeviceIdentification/ns:Version", nsmgr);
            if (node != null)
            {
                node.InnerXml = sVersionMultiFormat;
            }

            // NAME
            node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:DeviceInfo/ns:Name", nsmgr);
            if (node != null)
            {
                Dictionary<string, string> replaceXmlSpecialChars = new Dictionary<string, string>()
                {
                    {"&", "&amp;"},
                    {"<", "&lt;"},
                    {">", "&gt;"}
                };

                // Builds the pattern "&|<|>" from the escaped keys. Each match is replaced by its
                // entity, so the name cannot break the markup it is appended to. Example: "A&B"
                // gives "A&amp;B".
                Regex rgx = new Regex(string.Join("|", replaceXmlSpecialChars.Keys.Select(k => Regex.Escape(k))));
                // Only the TA name is escaped before it is appended to InnerXml. The description
                // and vendor are assigned as plain text.
                var result = rgx.Replace(name, m => replaceXmlSpecialChars[m.Value]);

                // Example: template name "Drive", firmware 1.10, name "Servo", TA 13, version 3
                // gives "Drive FW V01.10 - TA Servo (13) V03". Safety variants get a further
                // suffix.
                node.InnerXml += string.Format(" FW V{0:d2}.{1:d2} - TA {2} ({3}) V{4:d2}", firmwareVersion.Major, firmwareVersion.Minor, result, taNummer, taVersion);
                if (devDescType == DevDescType.SafetyCtrlSlave)
                {
                    node.InnerXml += " Safety Prozess Data";
                }
            }

            // DEVDESC DESCRIPTION
            node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:DeviceInfo/ns:Description", nsmgr);
            if (node != null)
            {
                // InnerText escapes the text itself, so no manual escaping is needed here.
                node.InnerText = description;
            }

            // MANUFACTURER (Vendor)
            node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:DeviceInfo/ns:Vendor", nsmgr);
            if (node != null)
            {
                node.InnerText = taManufacturer;
            }

            // For EtherCAT slaves the template must contain both ESI reference nodes. If either is
            // missing, the patch returns null and the variant is dropped.
            if (devDescType == DevDescType.EtherCatSlave)
            {
                // ESI/DEVDESC FILE NAME/PATH
                node = doc.SelectSingleNode("ns:DeviceDescription/ns:Files/ns:Language/ns:File[@identifier='XMLFile'][@fileref='local']/ns:LocalFile", nsmgr);
                if (node == null)
                {
                    return null;
                }
                node.InnerXml = esiFileName;

                node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:DeviceInfo/ns:AdditionalFiles/ns:File[@name='local:XMLFile'][@key='Common.File.XML.NativeDescription']", nsmgr);
                if (node == null)
                {
                    return null;
                }
                node.InnerXml = esiFileName;

                // Write custom LES_Adapter attributes into DevDesc
                node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:Connector/ns:Custom/ns:LES_Adapter/ns:LxdFile", nsmgr);
                // The LxdFile node is optional. When it is present, both the EncodedType and
                // Version attributes are required, or the patch returns null.
                if (node != null && node.Attributes != null)
                {
                    XmlAttribute attrib = node.Attributes["EncodedType"];
                    if (attrib == null)
                    {
                        return null;
                    }
                    attrib.Value = encodedType;

                    attrib = node.Attributes["Version"];
                    if (attrib == null)
                    {
                        return null;
                    }
                    // Packs minor and TA version into one component. Example: firmware 1.10 with
                    // TA version 3 gives (10 << 8) + 3 = 2563, so "1.2563.0.0".
                    attrib.Value = String.Format("{0}.{1}.0.0", firmwareVersion.Major, (firmwareVersion.Minor << 8) + taVersion);
                }

                node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:Connector/ns:Custom/ns:LES_Adapter/ns:FirmwareFile", nsmgr);
                if (node != null && node.Attributes != null)
                {
                    XmlAttribute attrib = node.Attributes["Version"];
                    if (attrib != null)
                    {
                        // Version.ToString prints only as many components as the firmware string
                        // had.
                        attrib.Value = firmwareVersion.ToString();
                    }
                }
                // Write into DevDesc of slave
                //<Parameter access="readWrite" dataType="NR" description="LANROVEL041_10_FirmwareVersion.HighByte" elementMax="1" elementMin="1" name="LANROVEL041_10_FirmwareVersion.HighByte" paramType="const Uint32" ParameterId="1074796546" ParameterKind="PK_0"/>
                node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:Connector[@moduleType='65']/ns:HostParameterSet/ns:ParameterSection/ns:Parameter[@ParameterId='1074796546']/ns:Default", nsmgr);
                // The parameter with this Id on the moduleType 65 connector gets the product code,
                // in decimal, as its default.
                if (node != null)
                {
                    node.InnerXml = productCode.ToString();
                }


                //<Parameter access="readWrite" dataType="NR" description="LANROVEL041_11_FirmwareVersion.LowByte" elementMax="1" elementMin="1" name="LANROVEL041_11_FirmwareVersion.LowByte" paramType="const Uint32" ParameterId="1074796547" ParameterKind="PK_0"/>
                node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:Connector[@moduleType='65']/ns:HostParameterSet/ns:ParameterSection/ns:Parameter[@ParameterId='1074796547']/ns:Default", nsmgr);
                // The next parameter gets the revision derived from the firmware version and TA
                // version.
                if (node != null)
                {
                    node.InnerXml = APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCodeRevisionFromFirmwareVersion(firmwareVersion, taVersion).ToString();
                }

                // Updates the safety sub-device references inside the EtherCAT description, using
                // the same Id tail and version string as the main Id.
                PatchDevDescFsoeParts(doc, nsmgr, idWithoutVendor, sVersionMultiFormat);
            }
            else if (devDescType == DevDescType.SafetyCtrlSlave)
            {
                //<Parameter access="readWrite" dataType="NR" description="LANROVEL041_10_FirmwareVersion.HighByte" elementMax="1" elementMin="1" name="LANROVEL041_10_FirmwareVersion.HighByte" paramType="const Uint32" ParameterId="1074796546" ParameterKind="PK_0"/>
                node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:Connector[@moduleType='151']/ns:HostParameterSet/ns:ParameterSection/ns:Parameter[@ParameterId='1074796546']/ns:Default", nsmgr);
                // The safety variant sets the same two defaults, but on the moduleType 151
                // connector. It has no ESI, LXD or FSoE steps.
                if (node != null)
                {
                    node.InnerXml = productCode.ToString();
                }


                //<Parameter access="readWrite" dataType="NR" description="LANROVEL041_11_FirmwareVersion.LowByte" elementMax="1" elementMin="1" name="LANROVEL041_11_FirmwareVersion.LowByte" paramType="const Uint32" ParameterId="1074796547" ParameterKind="PK_0"/>
                node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:Connector[@moduleType='151']/ns:HostParameterSet/ns:ParameterSection/ns:Parameter[@ParameterId='1074796547']/ns:Default", nsmgr);
                if (node != null)
                {
                    node.InnerXml = APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCodeRevisionFromFirmwareVersion(firmwareVersion, taVersion).ToString();
                }
            }

            // The saved path becomes DevDescPath and is later copied into the archive as
            // device.xml.
            doc.Save(targetFilePath);
            return targetFilePath;
        }

        /// <summary>
        /// When the matching logical device has deviceType "151", the part of its deviceId from
        /// "xxxx" on is replaced by the Id tail, and its version is set. The dependent device with
        /// Type "151" gets the same Id and version. Its Id changes only if the deviceId above was
        /// rewritten, since id stays null otherwise. Example: "S01XXXX" with tail
        /// "0000004100010A03" gives "S010000004100010A03".
        /// </summary>
        private static void PatchDevDescFsoeParts(XmlDocument doc, XmlNamespaceManager nsmgr, string targetIdWithoutVendor, string tagetVersion)
        {
            string id = null;
            XmlNode node;
            XmlAttribute attrib;

            node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:LogicalDevice/ns:MatchingLogicalDevice/ns:DeviceIdentification", nsmgr);
            // deviceType device id versionen -> deviceType="151" deviceId="LANROVEL041_6000D05FXXXX" version="1.10.8.0
            if (node != null && node.Attributes["deviceType"]?.Value == "151")
            {
                attrib = node.Attributes["deviceId"];
                if (attrib != null)
                {
                    int last4HexDigits = attrib.Value.ToLower().LastIndexOf("xxxx");
                    if (last4HexDigits > 0)
                    {
                        id = attrib.Value.Substring(0, last4HexDigits) + targetIdWithoutVendor;
                        attrib.Value = id;
                    }
                }

                attrib = node.Attributes["version"];
                if (attrib != null)
                {
                    attrib.Value = tagetVersion;
                }
            }

            node = doc.SelectSingleNode("ns:DeviceDescription/ns:Device/ns:DependentDevice/ns:DeviceIdentification", nsmgr);
            //Type id version -> <Type revisionNumber="0" usesLICC="false" modelName="Safe_EtherCAT_SlaveSW 01 25.10">151</Type> <Id>LANROVEL041_6000D05FXXXX</Id>  <Version>1.10.8.0</Version>
            if (node != null)
            {
                if (node.SelectSingleNode("ns:Type", nsmgr)?.InnerXml == "151")
                {
                    XmlNode nodeId = node.SelectSingleNode("ns:Id", nsmgr);
                    if (nodeId != null && id != null)
                    {
                        nodeId.InnerXml = id;
                    }

                    XmlNode nodeVersion = node.SelectSingleNode("ns:Version", nsmgr);
                    if (nodeVersion != null && tagetVersion != null)
                    {
                        nodeVersion.InnerXml = tagetVersion;
                    }
                }
            }
        }

        /// <summary>
        /// Writes "&lt;temp&gt;\TaPackage.config" with a root holding StringArgument entries, an
        /// Lxd section with per-culture text templates, an Ldp section, and an Lpk section. The Lpk
        /// section lists the description archives (DevDesc=1) and .lsp files (DriveMode). Any
        /// exception shows a message box and returns null instead of throwing.
        /// </summary>
        public static FileInfo CreatePackageConfigFile(LesControllerDevice lesController, string[] arguments, IEnumerable<string> ldpFiles, LpkGeneratorLspFile[] lspFiles, IEnumerable<string> lpkFiles, int taId, byte taVersion, string tempFolderPath)
        {
            string packageConfigPath = Path.Combine(tempFolderPath, "TaPackage.config");
            try
            {
                XmlDocument doc = new XmlDocument();

                //<?xml version="1.0" encoding="utf-8"?>
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                // The new document has no root yet, so the declaration is inserted with a null
                // reference node and ends up first.
                XmlElement elemntRoot = doc.DocumentElement;
                doc.InsertBefore(xmldecl, elemntRoot);

                //<PackageConfigData>
                XmlElement element1 = doc.CreateElement(string.Empty, "PackageConfigData", string.Empty);
                doc.AppendChild(element1);

                //<StringArgument Index="0"><![CDATA[TA ServoI]]></StringArgument> ...
                for (int index = 0; index < arguments.Length; index++)
                {
                    // Invariant culture keeps the Index attribute a plain integer whatever the
                    // user's locale.
                    AppendElement(doc, element1, "StringArgument", arguments[index], "Index", index.ToString(CultureInfo.InvariantCulture));
                }

                // <Lxd TA="100" TAVersion="0">
                string prod14 = string.Format("{0:d03}", taId);
                XmlElement element2 = AppendElement(doc, element1, "Lxd", null, "TA", prod14);
                XmlAttribute attr2 = doc.CreateAttribute("TAVersion");
                attr2.Value = taVersion.ToString();
                element2.Attributes.Append(attr2);
                //<SelectTextFor1018Sub2Suffix xml:lang="en-US"><![CDATA[{0}]]></SelectTextFor1018Sub2Suffix>
                AppendElement(doc, element2, "SelectTextFor1018Sub2Suffix", "{0}", "Culture", "en-US");
                AppendElement(doc, element2, "SelectTextFor1018Sub2Suffix", "{0}", "Culture", "de-DE");
                //<ProductNameSuffix xml:lang="en-US"><![CDATA[{0}]]></ProductNameSuffix>
                AppendElement(doc, element2, "ProductNameSuffix", "{0}", "Culture", "en-US");
                AppendElement(doc, element2, "ProductNameSuffix", "{0}", "Culture", "de-DE");
                //<ProductInfoTextSuffix xml:lang="en-US"><![CDATA[{0}]]></ProductInfoTextSuffix>
                AppendElement(doc, element2, "ProductInfoTextSuffix", "{0}", "Culture", "en-US");
                AppendElement(doc, element2, "ProductInfoTextSuffix", "{0}", "Culture", "de-DE");
                //<VendorName><![CDATA[{1}]]></VendorName>
                AppendElement(doc, element2, "VendorName", "{1}", null, null);
                //<SelectTextFor2013Sub1 xml:lang="en-US"><![CDATA[{0}]]></SelectTextFor2013Sub1>
                AppendElement(doc, element2, "SelectTextFor2013Sub1", "{0}", "Culture", "en-US");
                AppendElement(doc, element2, "SelectTextFor2013Sub1", "{0}", "Culture", "de-DE");

                // <Ldp>
                //   <AdditionalFile Path="ldp file of oscilloscope 26_28_40 for tump"/>...
                XmlElement element3 = AppendElement(doc, element1, "Ldp", null, null, null);
                // CreateFiles passes null, which leaves this section empty.
                if (ldpFiles != null)
                {
                    foreach (string fileName in ldpFiles)
                    {
                        AppendElement(doc, element3, "AdditionalFile", null, "Path", fileName);
                    }
                }

                // <Lpk>
                XmlElement element4 = AppendElement(doc, element1, "Lpk", null, null, null);
                //<PackageNameSuffix xml:lang="en-US"><![CDATA[{0}]]></PackageNameSuffix>
                AppendElement(doc, element4, "PackageNameSuffix", "{0}", "Culture", "en-US");
                AppendElement(doc, element4, "PackageNameSuffix", "{0}", "Culture", "de-DE");
                //<DisplayNodes xml:lang="en-US"><![CDATA[{2}]]></DisplayNodes>
                //<DisplayNodes xml:lang="de-DE"><![CDATA[{2}]]></DisplayNodes>
                if (lesController.DevDescCustomItems.LpkFile.DisplayNodes.Count == 0)
                {
                    if (taId < 100)
                    {
                        AppendElement(doc, element4, "DisplayNodes", "Inverter{2}", "Culture", "en-US");
                        AppendElement(doc, element4, "DisplayNodes", "Umrichter{2}", "Culture", "de-DE");
                    }
                    else
                    {
                        AppendElement(doc, element4, "DisplayNodes", "{2}", "Culture", "en-US");
                        AppendElement(doc, element4, "DisplayNodes", "{2}", "Culture", "de-DE");
                    }
                }
                else
                {
                    foreach (IDevDescCustomItemsLpkFileDisplayNodesAttr nodes in lesController.DevDescCustomItems.LpkFile.DisplayNodes)
                    {
                        string displayNode = string.Empty;
                        if (taId < 100)
                        {
                            displayNode = nodes.Name;
                        }
                        if (!string.IsNullOrEmpty(nodes.Language))
                        {
                            AppendElement(doc, element4, "DisplayNodes", displayNode + "{2}", "Culture", nodes.Language);
                        }
                    }
                }

                // A. DevDescs
                if (lpkFiles != null)
                {
                    //   <AdditionalFile Path="...\TA_013.PLCD.ZIP">
                    //     <Property Name="DevDesc" Value="1" />
                    //  </AdditionalFile>

                    foreach (string fileName in lpkFiles)
                    {
                        // Each description archive is marked with a DevDesc property of "1".
                        XmlElement elementLpk = AppendElement(doc, element4, "AdditionalFile", null, "Path", fileName);
                        XmlElement elementProp = AppendElement(doc, elementLpk, "Property", null, "Name", "DevDesc");
                        XmlAttribute attribute = doc.CreateAttribute("Value");
                        attribute.Value = "1";
                        elementProp.Attributes.Append(attribute);
                    }
                }

                // B. LSP files in LPK (for VC environment in Drive-Plc environment)
                if (lspFiles != null)
                {
                    foreach (LpkGeneratorLspFile vcHmiFile in lspFiles)
                    {
                        // Each .lsp file is marked with its drive mode as the enum name.
                        XmlElement elementLpk = AppendElement(doc, element4, "AdditionalFile", null, "Path", vcHmiFile.LspFileInfo.FullName);
                        XmlElement elementProp = AppendElement(doc, elementLpk, "Property", null, "Name", "DriveMode");
                        XmlAttribute attribute = doc.CreateAttribute("Value");
                        attribute.Value = vcHmiFile.DriveMode.ToString();
                        elementProp.Attributes.Append(attribute);
                    }
                }

                doc.Save(packageConfigPath);
                FileInfo result = new FileInfo(packageConfigPath);
                return result;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error creating package config file");
                return null;
            }
        }

        /// <summary>
        /// Creates an element without a namespace under the parent and returns it for nesting. An
        /// attribute is added only when its name is non-empty. Data goes in as CDATA only when it
        /// is non-empty, so null or "" data gives an empty element.
        /// </summary>
        private static XmlElement AppendElement(XmlDocument doc, XmlElement parent, string elementName, string data, string attribName, string attribValue)
        {
            XmlElement element = doc.CreateElement(string.Empty, elementName, string.Empty);
            parent.AppendChild(element);

            if (!string.IsNullOrEmpty(attribName))
            {
                XmlAttribute attrib = doc.CreateAttribute(attribName);
                // ReSharper disable once AssignNullToNotNullAttribute
                attrib.Value = attribValue;
                element.Attributes.Append(attrib);
            }

            if (!string.IsNullOrEmpty(data))
            {
                XmlCDataSection data1 = doc.CreateCDataSection(data);
                element.AppendChild(data1);
            }

            return element;
        }

        /// <summary>
        /// Reads the package manifest of the base LDP. For each module whose name ends in ".lsp"
        /// and whose DriveMode property parses (ignoring case) to the enum, it copies the module's
        /// files into the target folder. Modules without a manifest or with an unknown mode are
        /// skipped, and the result may be an empty array.
        /// </summary>
        private static LpkGeneratorLspFile[] GetSafetyDescriptionFile(FileInfo fiLdp, string targetPath)
        {
            List<LpkGeneratorLspFile> lspFiles = new List<LpkGeneratorLspFile>();

            PackageManifest packageManifest = APEnvironment.EngineeringSystemProvider.ModuleRepositoryAccess.GetPackageManifest(fiLdp);
            if (packageManifest != null)
            {
                foreach (PackageModule packageModule in packageManifest.Modules)
                {
                    if (packageModule.Name.EndsWith(".lsp") && packageModule.Properties.Contains("DriveMode"))
                    {
                        string driveMode = packageModule.Properties["DriveMode"];
                        if (driveMode != null && Enum.TryParse(driveMode, true, out LpkGeneratorLspFile.LspDriveMode driveModeEnum))
                        {
                            Engineering.ReadOnlyCollection<FileInfo> moduleFiles = APEnvironment.EngineeringSystemProvider.ModuleRepositoryAccess.GetModules(packageManifest, (module) =>
                            {
                                // Selects only the modules whose name equals the current .lsp
                                // module's name.
                                return module.Name.Equals(packageModule.Name);
                            }
                            );

                            if (moduleFiles != null)
                            {
                                foreach (var moduleFile in moduleFiles)
                                {
                                    string lspFile = Path.Combine(targetPath, moduleFile.Name);
                                    // File.Copy does not overwrite here, so two modules delivering
                                    // the same file name make this throw.
                                    File.Copy(moduleFile.FullName, lspFile);
                                    lspFiles.Add(new LpkGeneratorLspFile(new FileInfo(lspFile), driveModeEnum));
                                }
                            }
                        }
                    }
                }
            }
            return lspFiles.ToArray();
        }


        /// <summary>
        /// Collects one variant's output: the patched description path, the merged ESI path (or
        /// null), and the files copied beside device.xml. AdditionalFiles is created with the
        /// object, so it is never null.
        /// </summary>
        private class DecDescContent
        {
            public string DevDescPath { get; set; }
            public string EsiFileFullName { get; set; }
            public List<string> AdditionalFiles { get; } = new List<string>();
        }
    }
}
