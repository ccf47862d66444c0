using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using DorsaVo;
using DorsaVo.Common;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LdaGeneration;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.Ldp;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.SoftPlcParameter
{
    /// <summary>
    ///     Diese Klasse übernimmt die vollständige Erstellung der lda-Datei und ist demnach
    ///     eine der zentralen LES-Adapter-Klassen. Neben der Erstellung der Bootprojects
    ///     sowie des enthaltenen Parametersets ist dies eine noch ausführlichere Version,
    ///     die zusätzlich sämtliche Informationen umfasst, die im VirtualDevice der JOB-Datei
    ///     zusammengefasst sind und im Fall der Controllers per LPK-Datei in die PXF-Datei
    ///     geschrieben werden. Dazu gehören beispielweise die IP-Adresse, Kommunikationsparameter,
    ///     Framework-Informationen wie TriggerDescription, Scratchspeaar, Watchdog, Preload-
    ///     String, ProjectExportList, etc.
    ///     
    ///     Da die Daten praktisch "online" gelesen werden, kann man sich Parameteränderungen
    ///     sparen, die bei der Erstellung der LPK-Datei eventuell aus Gründen der
    ///     Abwärtskompatibilität eingefügt werden müssen.
    ///     
    ///     Derzeit gibt der LES-Adapter zum Download die LPK-Datei und nicht die LDA-Datei frei, da
    ///     dadurch flexibel auf lpk-spezifische Parameterdateien reagiert werden kann, die
    ///     in älteren Templates und Gerätebeschreibungen existieren (Lanrovel lassenVBox,
    ///     SMD- und SD-Controller, c3x, c4x).
    /// </summary>
    internal class LdaGenerator
    {
        public const string LdaFileNameExtension = "lda";
         
        /// <summary>
        ///     Diese Methode erstellt die LDA-Datei und prüft im Vorfeld, ob die Projektinformationen
        ///     überhaupt vorhanden sind, welche als Vorbedingung gelten.
        /// </summary>
        /// <param name="guidPlcDevice">Guid des DeviceObjects des Controllers.</param>
        /// <param name="fullFileName">Dateiname inkl. Pfad zu Speicherung.</param>
        /// <returns>True, wenn die Erstellung erfolgreich war.</returns>
        public static bool CreateFiles(Guid guidPlcDevice, string fullFileName)
        {
            DirectoryInfo tempDirectory = null;
            try
            {
                int primaryHandle = -1;
                // Without a primary project the handle stays -1 and the object lookup below is
                // made with it.
                if (PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject != null)
                    primaryHandle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
                var devObjPlc =
                    PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(primaryHandle, guidPlcDevice).Object as
                        PELTELOR.ElreVia.DeviceObject.IDeviceObject;
                if (devObjPlc == null)
                    return false;

                // Read before the LES device is opened; its SupportOfSeperatedParameterFile flag
                // controls both the zip contents and the extra files added later.
                IDevDescCustomItemsPlc devDescCustomItemsPlc = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(devObjPlc);
                var lesControllerDevice = LES_Adapter.Instance.OpenDeviceWithDeviceModules(devObjPlc) as LESAdapter.LesControllerDevice;
                if (lesControllerDevice?.Device == null)
                    return false;

                //Factory erstellen, Parameterset erzeugen
                IDeviceApplicationBuilder devApplicationBuilder = APEnvironment.EngineeringSystemProvider.DeviceApplicationBuilder;
                IDeviceApplication devApplication = devApplicationBuilder.CreateDeviceApplication();

                // cr20140813001: create and add safety files
                var safetyDependencyStatus = APEnvironment.LanrovelLesAdapter.LdaGenerator.CreateAndAddSafetyFiles(primaryHandle, devObjPlc, devApplicationBuilder, devApplication);
                // Only a failed safety file creation aborts; the other statuses go on, and only
                // SafetyFilesAdded enables safety parameters and application version 2.0.0.0.
                if (safetyDependencyStatus == LdaSafetyFileCreationStatus.FailureOnSafetyFileCreation)
                    return false;
                bool supportOfSafteyParameters = safetyDependencyStatus == LdaSafetyFileCreationStatus.SafetyFilesAdded;

                // Erstellung der virtuellen Dateisysteme für die Zip-Pakete
                tempDirectory = PrepareTempFolder();

                // step 1: create bootproject
                string nameOfBootprojectZipFile = CreateOfflineBootprojectZip(tempDirectory, devObjPlc, devDescCustomItemsPlc);
                if (nameOfBootprojectZipFile == null)
                {
                    DeleteTempFolder(tempDirectory);
                    return false;
                }
                devApplicationBuilder.AddFile(devApplication, new FileInfo(nameOfBootprojectZipFile), FileType.Firmware);

                // step 2a: find the LPK file in the temporary directory
                List<string> lpkFiles = new List<string>(Directory.EnumerateFiles(tempDirectory.FullName, "*.lpk", SearchOption.AllDirectories));
                // Exactly one LPK file must have been produced by the offline boot project; none
                // or several make the package ambiguous, so generation stops.
                if (lpkFiles.Count != 1)
                {
                    DeleteTempFolder(tempDirectory);
                    return false;
                }
                string fullNameOfLpkFile = lpkFiles[0];


                // step 2b: add LPK file to the devApplication with a proper file name
                string nameOfLpkProject = Path.Combine(Path.GetDirectoryName(fullNameOfLpkFile), LpkGenerator.GetFileNameExtern(devObjPlc));
                // File.Copy without overwrite throws if the target already exists, for example
                // when the external name equals the generated one; the outer catch then reports
                // failure.
                File.Copy(fullNameOfLpkFile, nameOfLpkProject);
                devApplicationBuilder.AddFile(devApplication, new FileInfo(nameOfLpkProject), FileType.Lpk);

                // step 3: create Parameterset
                var resultParameterSet = CreateParameterSet(devApplicationBuilder, devObjPlc, tempDirectory.FullName, fullNameOfLpkFile);
                if (resultParameterSet == null)
                {
                    DeleteTempFolder(tempDirectory);
                    return false;
                }

                // step 4: put all together and create final xml-file
                devApplicationBuilder.AddParametersetFile(devApplication, resultParameterSet.ParameterSet);

                // get credit-value (application credits) from project tp init application credits 
                int applicationCredits = 0;
                {
                    // Only the first application of this device with a positive licence point
                    // count is used; later applications are not summed. With no such application
                    // the credits stay 0.
                    foreach (PELTELOR.ElreVia.ApplicationObject.IApplicationObject app in GetApplications(guidPlcDevice))
                    {
                        int applicationPoints = APEnvironment.LanrovelEssential.LicensePointsManager.GetCountsOfLicensePoints(((IObject)app).MetaObject.ObjectGuid);
                        if (applicationPoints > 0)
                        {
                            applicationCredits = applicationPoints;
                            break;
                        }
                    }
                }

                // cr20111424005: the FirmwareVersion-property has to be selected by the user by means of the hardware selection dialog
                var firmwareVersion = lesControllerDevice.DevDescCustomItems.FirmwareVersion.ToString();

                // ZA300987  20.10.2015 try calculate the firware version from the ta version
                try
                {
                    var taVersion = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaVersion(devObjPlc);
                    var lxdVersion = new Version(lesControllerDevice.DevDescCustomItems.FirmwareVersion);
                    firmwareVersion = $"{lxdVersion.Major}.{(lxdVersion.Minor << 8) + taVersion}.0.0";
                }
                catch { }

                FileInfo projectExportList = CreateProjectExportList(
                    configBuilder: devApplicationBuilder.LoaderConfigurationBuilder,
                    tempFolderPath: tempDirectory.FullName,
                    lxdEncodedType: resultParameterSet.LxdEncodedType,
                    lxdVersion: firmwareVersion,
                    inclusiveCommunication: true,
                    inclusiveMotorParameters: true,
                    applicationCredits: applicationCredits,
                    supportOfSafteyParameters: supportOfSafteyParameters
                );

                if (projectExportList == null)
                {
                    DeleteTempFolder(tempDirectory);
                    return false;
                }
                devApplicationBuilder.AddFile(devApplication, projectExportList, FileType.Firmware);

                // These files were moved out of the PTA folder by CreateOfflineBootprojectZip, so
                // they are not in the boot project zip and are added here as separate firmware
                // files.
                if (devDescCustomItemsPlc.SupportOfSeperatedParameterFile.IsSupported)
                {
                    string ptaSeparatedFilesDirectory = Path.Combine(tempDirectory.FullName, APEnvironment.LanrovelParameter.GetControllerSeparatedFromFieldDevicesParameterSetFileSubDirectoryOnTarget());
                    if (Directory.Exists(ptaSeparatedFilesDirectory))
                    {
                        string[] separatedFiles = Directory.GetFiles(ptaSeparatedFilesDirectory);
                        foreach (string separatedFile in separatedFiles)
                            devApplicationBuilder.AddFile(devApplication, new FileInfo(separatedFile), FileType.Firmware);
                    }
                }

                // Applicationversion aus den APEnvironment abholen.
                Version applicationVersion;
                // Fallback version used when the application controller is missing or its version
                // cannot be read.
                if (supportOfSafteyParameters)
                    applicationVersion = new Version("2.0.0.0");
                else
                    applicationVersion = new Version("1.0.0.0");

                var applicationController = APEnvironment.EngineeringSystemProvider.ApplicationController;
                if (applicationController != null)
                {
                    try
                    {
                        applicationVersion = applicationController.ApplicationVersion;
                    }
                    catch
                    {
                        // not very important -> don't interrupt application
                    }
                }

                // The tool name and version are written with the package as modification data.
                var modToolData = new ModificationToolData("PLC Designer", applicationVersion);
                // save the ldaApplikation
                devApplicationBuilder.Save(devApplication, new FileInfo(fullFileName), modToolData);
            }
            catch 
            {
                DeleteTempFolder(tempDirectory);
                return false;
            }

            // delete temporary directories 
            DeleteTempFolder(tempDirectory);

            return true;
        }

        /// <summary>
        ///     Liefert den Namen der erzeugten LDA-Datei.
        /// </summary>
        /// <param name="devObjPlc">PLC-DeviceObject.</param>
        /// <returns>Name der LDA-Datei als String.</returns>
        public static string GetFileNameExtern(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc)
        {
            // Every occurrence of "lpk" in the name is replaced, not only the extension.
            return LpkGenerator.GetFileNameExtern(devObjPlc).Replace("lpk", LdaGenerator.LdaFileNameExtension);
        }

        /// <summary>
        ///     Diese Methode generiert die offline erstellten Bootprojektdaten, speichert sie unter dem
        ///     angegebenen
        ///     Verzeichnis lokal ab und packt sie daraufhin in eine zip-komprimierte Datei, die zurückgegeben wird.
        /// </summary>
        /// <param name="tempDirectory">Verzeichnis zur Speicherung temporärer Dateien.</param>
        /// <param name="devicePlc">Plc-Device.</param>
        /// <param name="devDescCustomItemsPlc">Spezifische Einträge der Gerätebeschreibung.</param>
        /// <returns>String mit dem vollen Dateinamen der zip-komprimierten Datei bzw. null im Fehlerfall.</returns>
        private static string CreateOfflineBootprojectZip(DirectoryInfo tempDirectory, PELTELOR.ElreVia.DeviceObject.IDeviceObject devicePlc, IDevDescCustomItemsPlc devDescCustomItemsPlc)
        {
            string tempPtaFolderPath;

            try
            {
                tempPtaFolderPath = PreparePtaFolder(tempDirectory);

                APEnvironment.LanrovelUtilities.Commands.CreateOfflineBootProject(tempPtaFolderPath, ((IObject)devicePlc).MetaObject.ObjectGuid);
            }
            catch
            {
                return null;
            }

            // An empty PTA folder means the boot project was not generated, even if no exception
            // occurred.
            if (Directory.GetFiles(tempPtaFolderPath).Length == 0)
                return null;

            // The separated parameter files are moved next to the PTA folder before zipping, so
            // they are excluded from the boot project zip; CreateFiles picks them up from the temp
            // folder.
            if (devDescCustomItemsPlc.SupportOfSeperatedParameterFile.IsSupported)
            {
                string ptaSeparatedFilesDirectory = Path.Combine(tempPtaFolderPath, APEnvironment.LanrovelParameter.GetControllerSeparatedFromFieldDevicesParameterSetFileSubDirectoryOnTarget());
                if (Directory.Exists(ptaSeparatedFilesDirectory))
                    Directory.Move(ptaSeparatedFilesDirectory, Path.Combine(tempDirectory.FullName, APEnvironment.LanrovelParameter.GetControllerSeparatedFromFieldDevicesParameterSetFileSubDirectoryOnTarget()));
            }

            // The zip lies beside the PTA folder, not inside it, so it is not zipped into itself.
            string nameOfBootprojectZipFile = tempPtaFolderPath + ".zip";

            try
            {
                ZipTheFiles(new ZipArchive(new DiskFile(nameOfBootprojectZipFile)), new DirectoryInfo(tempPtaFolderPath));
            }
            catch (Exception ex)
            {
                PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error(ex.Message);
                return null;
            }

            return nameOfBootprojectZipFile;
        }

        /// <summary>
        ///     Rekursiver Aufruf, um Verzeichnisstruktur in virtuellem Dateisystem zu erstellen und alle Dateien darein
        ///     zu kopieren.
        /// </summary>
        /// <param name="zipFolder">Stammverzeichnis.</param>
        /// <param name="di">Quellverzeichnis.</param>
        private static void ZipTheFiles(Lanrovel.Engineering.Compression.FileSystem.Folder.AbstractFolder zipFolder, DirectoryInfo di)
        {
            // Copy buffer of 10000 bytes reused for every file in this directory.
            byte[] bytes = new byte[10000];

            foreach (FileInfo fi in di.GetFiles())
            {
                FileStream fs = fi.OpenRead();

                var zfFile = zipFolder.CreateFile(fi.Name, true);
                
                var writeStream = zfFile.OpenWrite(true);

                int read;
                do
                {
                    read = fs.Read(bytes, 0, bytes.Length);
                    writeStream.Write(bytes, 0, read);
                }
                while (read == bytes.Length);

                writeStream.Close();
                fs.Close();
            }

            foreach (DirectoryInfo newdi in di.GetDirectories())
            {
                // Recursion mirrors each subdirectory as a folder inside the archive.
                ZipTheFiles(zipFolder.CreateFolder(newdi.Name), newdi);
            }
        }

        /// <summary>
        ///     Erstellt temporäres Verzeichnis für die Bootprojektdaten und
        ///     gibt Name des Verzeichnis zurück.
        /// </summary>
        /// <param name="tempDirectory">Verzeichnis zur Speicherung temporärer Dateien.</param>
        /// <returns>String mit dem Namen des temporären Ordners im Falle des Erfolgs.</returns>
        public static string PreparePtaFolder(DirectoryInfo tempDirectory)
        {
            string tempPtaFolderPath = Path.Combine(tempDirectory.FullName, "PTA");

            // An existing PTA folder from an earlier run is removed completely so no stale boot
            // project files get into the zip.
            if (Directory.Exists(tempPtaFolderPath))
            {
                string[] files = Directory.GetFiles(tempPtaFolderPath);
                foreach (string file in files)
                    File.Delete(file);

                Directory.Delete(tempPtaFolderPath, true);
            }

            Directory.CreateDirectory(tempPtaFolderPath);

            return tempPtaFolderPath;
        }

        /// <summary>
        ///     Create Parameterset und extrahiert LXD-Datei aus gezippter LDP-Datei.
        /// </summary>
        /// <param name="devApplicationBuilder">Tool-Builder.</param>
        /// <param name="devicePlc">Plc-Device.</param>
        /// <param name="tempDirectory">temporäres Verzeichnis.</param>
        /// <param name="fullNameOfLpkFile">Dateiname der LPK-Datei.</param>
        /// <returns>Ergebnisstruktur.</returns>
        private static ParameterSetCreationResult CreateParameterSet(IDeviceApplicationBuilder devApplicationBuilder, PELTELOR.ElreVia.DeviceObject.IDeviceObject devicePlc, string tempDirectory, string fullNameOfLpkFile)
        {
            try
            {
                // The cast result is used without a null check; a non-controller device throws and
                // the method returns null.
                var lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(((IObject)devicePlc).MetaObject.ObjectGuid) as LesControllerDevice;
                LES_Adapter.Instance.OpenDeviceWithDeviceModules(devicePlc);

                IParametersetBuilder parametersetBuilder = devApplicationBuilder.ParametersetBuilder;

                uint productCode = APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCode(devicePlc);
                var taNumber = Convert.ToInt32(APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaNumber(productCode));
                // The encoded LXD type is merged with the TA number read from the product code.
                string lxdEncodedType = DescriptionDataFunctions.i900.LxdMerge.LxdMergeFunctions.GetEncodedTypeOfMergedLxd(lesControllerDevice.DevDescCustomItems.LxdFile.LxdFileEncodedType, taNumber);

                // get LXD device from LDP 
                // ZA300987>
                string lxdVersion = lesControllerDevice.DevDescCustomItems.LxdFile.LxdFileVersion.ToString();
                LXDDevice lxdDevice = null;
                IDevice inMemoryDevice = null;
                ZipArchive zipArchive = new ZipArchive(new DiskFile(fullNameOfLpkFile));
                var ldpFile = zipArchive.GetFiles(false, "*.ldp");
                // When the LPK contains exactly one LDP file, the device identification comes from
                // a device created in memory from that LDP; otherwise it comes from the LES device
                // itself.
                if (ldpFile != null && ldpFile.Length == 1)
                {
                    string tempFileName = Path.Combine(tempDirectory, "temp.ldp");
                    // The archive entry is copied to disk because the LDP is opened from a file
                    // path; an existing temp.ldp is overwritten.
                    ldpFile[0].CopyTo(new DiskFile(tempFileName), true);

                    LDP ldp = new LDP();
                    ldp.Open(tempFileName, FileAccess.Read);

                    IDeviceDescription description = APEnvironment.EngineeringSystemProvider.LxdDescriptionManager.CreateDeviceDescription(ldp);

                    inMemoryDevice = APEnvironment.EngineeringSystemProvider.DeviceManager.CreateDevice(description);
                    lxdDevice = APEnvironment.EngineeringSystemProvider.LxdDescriptionManager.GetLxd(inMemoryDevice);
                }
                else
                {
                    lxdDevice = APEnvironment.EngineeringSystemProvider.LxdDescriptionManager.GetLxd(lesControllerDevice.Device);
                }
                // <ZA300987

                IParameterset plcParameterset = parametersetBuilder.CreateParameterset(AddressType.FieldBus);
                parametersetBuilder.AddDeviceIdentification(plcParameterset, lxdDevice);

                IReadOnlyList<ParameterValue> parameterValues = APEnvironment.LanrovelLesAdapter.LdaGenerator.CollectParameterValues(lesControllerDevice, lesControllerDevice.Device);
                parametersetBuilder.SetParameterValues(plcParameterset, parameterValues);

                var result = new ParameterSetCreationResult(plcParameterset, lxdEncodedType, lxdVersion);

                // The in-memory device is deleted only on success; when an exception occurs first,
                // it is not deleted.
                if (inMemoryDevice != null)
                    APEnvironment.EngineeringSystemProvider.DeviceManager.DeleteDevice(inMemoryDevice);
                inMemoryDevice = null;

                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        ///     diese Methoden erstellt die ProjectExportList. Wenn ein Fehler auftritt wird der generierende Prozess
        ///     mit einer Fehlermeldung abgebrochen
        /// </summary>
        /// <param name="configBuilder"></param>
        /// <param name="tempFolderPath"></param>
        /// <param name="lxdEncodedType"></param>
        /// <param name="lxdVersion"></param>
        /// <param name="inclusiveMotorParameters"></param>
        /// <param name="inclusiveCommunication"></param>
        /// <param name="applicationCredits"></param>
        /// <param name="supportOfSafteyParameters"></param>
        /// <returns></returns>
        private static FileInfo CreateProjectExportList(ILoaderConfigurationBuilder configBuilder, string tempFolderPath, string lxdEncodedType, string lxdVersion, bool inclusiveMotorParameters, bool inclusiveCommunication, int applicationCredits, bool supportOfSafteyParameters)
        {
            try
            {
                LdaProjectExportListOptions projectExportListOptions = new LdaProjectExportListOptions()
                {
                    FileName = "ProjectExportList.xml",
                    LxdEncodedType = lxdEncodedType,
                    LxdVersion = lxdVersion,
                    IncludeMotorParameters = inclusiveMotorParameters,
                    IncludeCommunicationParameters = inclusiveCommunication,
                    SupportsSafetyParameters = supportOfSafteyParameters,
                    ApplicationCredits = applicationCredits.ToString()
                };

                // Errors are shown in a message box and returned as null, which makes CreateFiles
                // abort.
                return APEnvironment.LanrovelLesAdapter.LdaGenerator.CreateProjectExportList(configBuilder, tempFolderPath, projectExportListOptions);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Error creating ProjectExportList file");
                return null;
            }
        }


        /// <summary>
        /// ZaNr300624 Applicationobjekte holen
        /// Legt eine Liste mit **alle** IApplicationObject-Kind-Objekten des Gerätes an
        /// </summary>
        /// <param name="guidDevice"></param>
        /// <returns></returns>
        private static List<PELTELOR.ElreVia.ApplicationObject.IApplicationObject> GetApplications(Guid guidDevice)
        {
            List<PELTELOR.ElreVia.ApplicationObject.IApplicationObject> apps = new List<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>();
            // Requires a primary project; without one this throws, and the exception reaches the
            // outer catch in CreateFiles.
            int primaryHandle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
            Guid[] guids = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetAllObjects(primaryHandle);

            foreach (Guid g in guids)
            {
                PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObj = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(primaryHandle, g);
                if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(metaObj.ObjectType))
                { // found an application
                    var app = (PELTELOR.ElreVia.ApplicationObject.IApplicationObject)PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(primaryHandle, g).Object;
                    // Only applications belonging to the given device are kept, in object manager
                    // order, which decides which application's credits CreateFiles uses.
                    if (app.DeviceGuid == guidDevice)
                        apps.Add(app);
                }
            }

            return apps;
        }

        /// <summary>
        ///     Legt temporäres Verzeichnis an.
        /// </summary>
        /// <returns>Verzeichnis des temporären Ordners.</returns>
        private static DirectoryInfo PrepareTempFolder()
        {
            return APEnvironment.LanrovelParameter.LxdGenerator.PrepareTempFolder();
        }

        /// <summary>
        ///     Löscht temporäres Verzeichnis.
        /// </summary>
        /// <param name="tempDirectory">Verzeichnis des temporären Ordners.</param>
        private static void DeleteTempFolder(DirectoryInfo tempDirectory)
        {
            APEnvironment.LanrovelParameter.LxdGenerator.DeleteTempFolder(tempDirectory);
        }
    }
}
