/*
 * Manages offline device data in the current project: it scans directories for .lda and .gdc
 * device files, reads them, builds a tree of offline folders that mirrors the directory layout,
 * and inserts one device per file. Opening can also connect to the devices named in the files and
 * link each offline device to an online one. Saving and exporting write the device files and each
 * folder's info.xml, including the pairs of linked axes. The root offline folder is never cached;
 * each access asks the project manager again. Double-axis pairs are stored in info.xml as GUID
 * pairs taken from each device application archive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using System.Xml;
using Lanrovel.Implementations.ApplicationLogic.DataElements;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Strategies.i750;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.Security.Contracts.Services;
using Lanrovel.Implementations.ApplicationLogic.DeviceFiles;
using Lanrovel.Implementations.ApplicationLogic.Properties;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.Model.ProjectManager;
using Lanrovel.OpcUaClient.Errors;
using ElviLia;
using ElviLia.Model;
using MessageBox = System.Windows.Forms.MessageBox;
using Microsoft.Practices.Unity;
using DependencyAttribute = Microsoft.Practices.Unity.DependencyAttribute;

namespace Lanrovel.Implementations.ApplicationLogic
{
    /// <summary>
    /// Collaborators come in through the properties marked with the Dependency attribute, which
    /// StartUp has filled in; only the tracing instance is created in the constructor.
    /// </summary>
    [Component]
    public class OfflineFrameFacade : IComponent, IOfflineFrameFacade
    {
        /// <summary>
        /// Each folder directory's info.xml holds the folder information that the data element
        /// reads and writes, plus the DoubleAxis entries added here. Whether it exists decides if
        /// info is read on open and if double-axis entries are written or cleaned up on save.
        /// </summary>
        private const string InfoFileName = "info.xml";
        /// <summary>
        /// Used as the extension when default names are built for new device files, and when
        /// directories are filtered for device files.
        /// </summary>
        private const string LdaFileExtension = ".lda";
        private const string GdcFileExtension = ".gdc";
        /// <summary>
        /// Tag name that GetNodeByGuid and the device save path search for. Reading pairs back
        /// works only while it matches the element name that Resources.DoubleAxis produces when
        /// WriteDoubleAxisInformation writes them.
        /// </summary>
        private const string DoubleAxis = "DoubleAxis";
        /// <summary>
        /// GetDefaultFilename compares the "SuggestNewFilenames" configuration value with this
        /// string and the next one. This string is also passed as the second argument of that
        /// lookup.
        /// </summary>
        private const string SetDeviceNameFileNameWithDeviceType = "Devicetype_Devicename";
        private const string SetDeviceNameFileNameOnly = "Devicename";

        /// <summary>
        /// Created in the constructor, so tracing works even before StartUp has injected the other
        /// services.
        /// </summary>
        private readonly ITracing tracing;

        public System.ComponentModel.ICollectionView OfflineDevicesCollectionView { get; set; }
        public IOfflineFolder OfflineFolderRoot
        {
            get
            {
                // Evaluated on every access. With no current project the result is null, otherwise
                // the first IOfflineFolder the project manager returns for the project.
                var project = ProjectManager.CurrentProject;
                return project == null ? null : ProjectManager.GetElementsByType<IOfflineFolder>(project, false).FirstOrDefault();
            }
        }

        public OfflineFrameFacade()
        {
            // Fetched per instance with this object as the trace source.
            tracing = SystemManager.GetTracing(this);
        }


        #region IComponent
        #region Component Dependencies

        [Dependency]
        public IObjectFactory ObjectFactory { get; set; }

        [Dependency]
        public IProjectManager ProjectManager { get; set; }

        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        [Dependency]
        public IDeviceManager DeviceManager { get; set; }

        #endregion

        [Dependency]
        public Lanrovel.Engineering.Navigator.Contracts.Services.INavigator Navigator { get; set; }

        [Dependency]
        public Lanrovel.Engineering.Communication.Contracts.Services.ICommunication Communication { get; set; }

        [Dependency]
        public Lanrovel.Engineering.ConnectionManager.Contracts.Services.IConnectionManager ConnectionManager { get; set; }

        [Dependency]
        public Lanrovel.Engineering.ApplicationLogic.Contracts.Services.IApplicationLogic ApplicationLogic { get; set; }

        [Dependency]
        public IDeviceLinks DeviceLinks { get; set; }

        [Dependency]
        public Lanrovel.Engineering.DeviceApplication.Contracts.Services.IDeviceApplicationManager DeviceApplicationManager { get; set; }

        [Dependency]
        public Lanrovel.Engineering.Configuration.Contracts.Services.IConfiguration Configuration { get; set; }

        /// <summary>
        /// Double axes manager for saving double axes from offline frame.
        /// </summary>
        [Dependency]
        public Lanrovel.Engineering.ApplicationLogic.Contracts.Services.IDoubleAxes DoubleAxes { get; set; }

        [Dependency]
        public Lanrovel.Engineering.Device.Contracts.Services.IDeviceStrategyManager DeviceStrategyManager { get; set; }

        /// <summary>
        /// Start up component
        /// </summary>
        public void StartUp()
        {
            // Fills the Dependency properties on this instance. Almost every member below calls
            // those services, so StartUp has to run before they are used.
            SystemManager.InjectServices(this);
        }

        #endregion

        /// <summary>
        /// Return true if the specified <paramref name="directory"/> contains device files (LDA).
        /// </summary>
        /// <param name="directory"> The directory. </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool ContainsDeviceFiles(DirectoryInfo directory)
        {
            // Scans only the top directory, not subdirectories, and counts both .lda and .gdc
            // files.
            return GetDeviceFileList(directory, false).Any();
        }

        /// <summary>
        /// Gets the device files from the specified <paramref name="directory"/>.
        /// </summary>
        /// <param name="directory"> The directory.</param>
        /// <param name="includeSubDirectories"> The include Subdirectories flag.</param>
        /// <returns> The <see cref="IEnumerable{IDeviceFile}"/>.</returns>
        public IEnumerable<IDeviceFile> GetDeviceFiles(DirectoryInfo directory, bool includeSubDirectories)
        {
            // A file that fails to read is traced and skipped, so the result can hold fewer
            // entries than the directory has device files.
            var deviceFiles = new List<IDeviceFile>();
            foreach (var file in GetDeviceFileList(directory, includeSubDirectories))
            {
                try
                {
                    DeviceFiles.DeviceFile deviceFileObject = null;

                    // FileInfo.Extension includes the dot and the comparison ignores case, so
                    // ".LDA" and ".lda" both match. Extensions other than the two known ones leave
                    // the object null and the file is skipped.
                    if (file.Extension.EndsWith(".lda", StringComparison.InvariantCultureIgnoreCase))
                        deviceFileObject = new DeviceFileLda(file);

                    if (file.Extension.EndsWith(".gdc", StringComparison.InvariantCultureIgnoreCase))
                        deviceFileObject = new DeviceFileGdc(file);

                    if (deviceFileObject == null) continue;

                    // Read runs before the file is added, so a file whose content cannot be parsed
                    // never reaches the result.
                    deviceFileObject.Read();
                    deviceFiles.Add(deviceFileObject);
                }
                catch (Exception ex)
                {
                    tracing.Exception(ex);
                }
            }
            return deviceFiles;
        }

        /// <summary>
        /// Restores links for devices with device files.
        /// </summary>
        /// <param name="offlineDevice">The offline device.</param>
        /// <param name="deviceFile">The device file.</param>
        /// <param name="useCommonDeviceDescription"> Uses the device description from the file if <c>True</c>.</param>
        public void RestoreLink(IDevice offlineDevice, IDeviceFile deviceFile, bool useCommonDeviceDescription)
        {
            // Only the concrete DeviceFile type carries connection information. Other IDeviceFile
            // implementations, and null, return without any change.
            if (deviceFile == null) return;

            var deviceFileObject = deviceFile as DeviceFile;

            if (deviceFileObject == null) return;

            IConnection connection = ConnectionManager.CreateConnection(deviceFileObject.ConnectionInformation);

            // A link is restored only when the connection is already in use by the application. No
            // connection is opened here.
            if (connection != null && this.ApplicationLogic.IsConnectionInUse(connection))
            {
                ReadOnlyCollection<IConnectableElement> connectableElements = ConnectionManager.GetConnectableElements(connection);

                // A connection shared by several elements is ambiguous, so only the single-element
                // case links.
                if (connectableElements.Count == 1)
                {
                    var device = connectableElements[0] as IDevice;

                    // HasLink keeps an online device from being linked twice, and
                    // AreDevicesCompatible keeps a mismatched online device from being paired with
                    // this offline device.
                    if (device != null && DeviceLinks.HasLink(device) == false && ApplicationLogic.AreDevicesCompatible(offlineDevice, device))
                        DeviceLinks.AddDeviceLink(offlineDevice, device, useCommonDeviceDescription);
                }
            }
        }

        /// <summary>
        /// Selects the device description for the device file.
        /// </summary>
        /// <param name="deviceFile">The device file.</param>
        /// <param name="deviceDescription">The device description.</param>
        public void SelectDeviceDescription(IDeviceFile deviceFile, IDeviceDescription deviceDescription)
        {
            ((DeviceFile)deviceFile).SelectDeviceDescription(deviceDescription);
        }

        /// <summary>
        /// Gets the devices from the offline folders.
        /// </summary>
        public IEnumerable<IDevice> OfflineDevices
        {
            get
            {
                // This is an iterator, so none of these checks run until the sequence is
                // enumerated, and each new enumeration queries the project again.
                if (ProjectManager.CurrentProject == null) yield break;

                IOfflineFolder offlineFolderRoot = OfflineFolderRoot;

                if (offlineFolderRoot == null) yield break;

                // Unlike the root lookup, this call passes true as the second argument.
                foreach (IDevice device in ProjectManager.GetElementsByType<IDevice>(offlineFolderRoot, true))
                {
                    yield return device;
                }
            }
        }

        /// <summary>
        /// Determines if the <paramref name="projectElement"/> is in the offline folder.
        /// </summary>
        /// <param name="projectElement">The project element.</param>
        /// <returns><c>True</c> if the project element is in the offline folder; otherwise <c>False</c>.</returns>
        public bool IsOfflineElement(IProjectElement projectElement)
        {
            // Reaching the top of the parent chain yields null, which ends the walk with false.
            if (projectElement == null) return false;

            // Compares by reference with the current root; each recursive step recomputes
            // OfflineFolderRoot.
            if (projectElement == OfflineFolderRoot) return true;

            // Walks up one parent per call, so the depth of the recursion equals the element's
            // depth in the project tree.
            return IsOfflineElement(ProjectManager.GetParent(projectElement));
        }

        /// <summary>
        /// Gets the <see cref="IFolder"/> of the specified <paramref name="projectElement"/>.
        /// </summary>
        /// <param name="projectElement">The project element.</param>
        /// <returns>The parent <see cref="IFolder"/> of specified <paramref name="projectElement"/>.</returns>
        public IFolder GetFolder(IProjectElement projectElement)
        {
            if (projectElement == null) return null;

            // An element that is itself a folder is returned as is, so a folder's folder is the
            // folder itself.
            if (projectElement is IFolder folder) return folder;

            return GetFolder(ProjectManager.GetParent(projectElement));
        }

        /// <summary>
        /// Gets the current source directory of the offline folder.
        /// </summary>
        /// <returns>
        /// The <see cref="DirectoryInfo"/>.
        /// </returns>
        public DirectoryInfo GetSourceDirectory(IProjectElement projectElement)
        {
            tracing.EnterService(projectElement);

            // Accepts the offline folder itself or one of its direct children. An element nested
            // deeper under a non-folder parent, or outside offline folders, gives null.
            var offlineFolder = projectElement as IOfflineFolder ?? ProjectManager.GetParent(projectElement) as IOfflineFolder;

            DirectoryInfo directory = null;
            if (offlineFolder != null)
                directory = ProjectManager.GetDataElement<OfflineFolderDataElement>(offlineFolder).SourceDirectory;

            tracing.LeaveService(directory);

            return directory;
        }

        /// <summary>
        /// Gets the description of the offline folder.
        /// </summary>
        /// <returns>
        /// The description.
        /// </returns>
        public string GetDescription(IOfflineFolder offlineFolder)
        {
            tracing.EnterService(offlineFolder);

            // Unlike UpdateDescription, this method does not check offlineFolder for null before
            // using it.
            var description = ProjectManager.GetDataElement<OfflineFolderDataElement>(offlineFolder).Description;

            tracing.LeaveService(description);

            return description;
        }

        /// <summary>
        /// Updates the description of the offline folder.
        /// </summary>
        /// <param name="offlineFolder">The offline folder.</param>
        /// <param name="description">The description.</param>
        public void UpdateDescription(IOfflineFolder offlineFolder, string description)
        {
            tracing.EnterService(offlineFolder, description);

            // The checks come after EnterService, so rejected calls still show up in the trace.
            if (offlineFolder == null) throw new ArgumentNullException("offlineFolder");
            if (description == null) throw new ArgumentNullException("description");

            // The description is only stored on the data element; nothing is written to disk here.
            ProjectManager.GetDataElement<OfflineFolderDataElement>(offlineFolder).UpdateData(description);

            tracing.LeaveService();
        }

        /// <summary>
        /// Closes the offline data by removing the offline folder root in the current project.
        /// </summary>
        public void CloseOfflineData()
        {
            // The property is evaluated twice here, and each evaluation queries the project.
            if (OfflineFolderRoot != null)
                ProjectManager.Remove(OfflineFolderRoot);

            // Clears the selection so the navigator does not keep pointing at the removed root.
            Navigator.SelectElement(null);
        }

        /// <summary>
        /// Reads the device file
        /// </summary>
        /// <param name="file">The file path.</param>
        /// <returns>
        /// The <see cref="IDeviceFile"/>.
        /// </returns>
        public IDeviceFile ReadDeviceFile(FileInfo file)
        {
            tracing.EnterService(file);

            // Passing false lets both .lda and .gdc files be read.
            var result = ReadDeviceFile(file, false);

            tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Reads the device file.
        /// </summary>
        /// <param name="file">The file path.</param>
        /// <param name="allowsOnlyLda"> Allows only reading LDA files</param>
        /// <returns> The <see cref="IDeviceFile"/>.</returns>
        public IDeviceFile ReadDeviceFile(FileInfo file, bool allowsOnlyLda)
        {
            tracing.EnterService(file, allowsOnlyLda);

            DeviceFiles.DeviceFile deviceFile = null;

            try
            {
                // When allowsOnlyLda is true, a .gdc file leaves deviceFile null and the method
                // returns null without any error.
                if (file.Extension.EndsWith(".lda", StringComparison.InvariantCultureIgnoreCase))
                    deviceFile = new DeviceFileLda(file);

                if (allowsOnlyLda == false && file.Extension.EndsWith(".gdc", StringComparison.InvariantCultureIgnoreCase))
                    deviceFile = new DeviceFileGdc(file);

                // An unknown extension leaves deviceFile null and skips Read. A Read that throws
                // is traced and also gives null, so callers see a single null result for every
                // failure.
                deviceFile?.Read();
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
                deviceFile = null;
            }

            tracing.LeaveService(deviceFile);

            return deviceFile;
        }

        /// <summary>
        /// Opens the offline data.
        /// </summary>
        /// <param name="sourceDirectory">Source directory.</param>
        /// <param name="deviceFiles">The device files.</param>
        /// <param name="addOnlineDevices"> Determines if online devices should be added</param>
        /// <param name="notificationHandler">The notification handler.</param>
        /// <param name="identificationProcessHandler">The identification process handler.</param>
        /// <param name="isCommandPrompt">determines if the frame is called from command prompt</param>
        /// <param name="selectOfflineFolderRoot">Determines if the root offline folder element should be selected</param>
        /// <returns>Returns a list of devices which are loaded from offline device files</returns>
        public IEnumerable<IDevice> OpenOfflineData(DirectoryInfo sourceDirectory, IEnumerable<IDeviceFile> deviceFiles, bool addOnlineDevices, ICancelProjectNotificationHandler notificationHandler, IIdentificationProcessHandler identificationProcessHandler, bool isCommandPrompt = false, bool selectOfflineFolderRoot = true)
        {
            tracing.EnterService(sourceDirectory, deviceFiles, addOnlineDevices, notificationHandler);
            // Both arguments are checked before anything touches the project.
            if (sourceDirectory == null) throw new ArgumentNullException(nameof(sourceDirectory));
            if (deviceFiles == null) throw new ArgumentNullException(nameof(deviceFiles));

            // UseFileDeviceDescription keeps its default value in this overload; only the two
            // flags are copied.
            var args = new OpenOfflineDataArgs(sourceDirectory, deviceFiles)
            {
                AddOnlineDevices = addOnlineDevices,
                SelectOfflineFolderRoot = selectOfflineFolderRoot
            };

            // All the work happens in the args overload; this overload only validates, packs and
            // traces.
            var result = OpenOfflineData(args, notificationHandler, identificationProcessHandler, isCommandPrompt);
            tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Opens offline data.
        /// </summary>
        /// <param name="args"> Specifies the arguments for the file data to be open</param>
        /// <param name="notificationHandler"> Notification handler.</param>
        /// <param name="identificationProcessHandler"> Offline process handler.</param>
        /// <param name="isCommandPrompt"> determines if the frame is called from command prompt</param>
        /// <returns> The list of opened devices.</returns>
        public IEnumerable<IDevice> OpenOfflineData(OpenOfflineDataArgs args, ICancelProjectNotificationHandler notificationHandler, IIdentificationProcessHandler identificationProcessHandler, bool isCommandPrompt)
        {
            tracing.EnterService(args, notificationHandler);

            if (args == null) throw new ArgumentNullException(nameof(args));
            // A cancellation that is already pending ends the call before a project or folder is
            // created, and the handler still receives NotifyFinished.
            if (notificationHandler != null && notificationHandler.CancellationPending)
            {
                notificationHandler.NotifyFinished();
                return new List<IDevice>();
            }

            // With no current project, an empty-named project is created and made current, so the
            // offline tree always has a project to live in.
            var project = ProjectManager.CurrentProject ?? (ProjectManager.CurrentProject = ObjectFactory.CreateProject(""));

            // An existing root is reused. When none exists a new one is built from the source
            // directory. A failure there is reported through the handler and gives null, and the
            // call then finishes with an empty list.
            var offlineFolderRoot = CreateOfflineFolderRoot(args.SourceDirectory, notificationHandler);

            if (offlineFolderRoot == null)
            {
                notificationHandler?.NotifyFinished();
                return new List<IDevice>();
            }

            // numberOfDevices counts the files plus one extra step for every file with connection
            // information when online devices are added. For example, 3 files, 2 of them with
            // connection information, gives 5.
            var deviceFileList = GetDeviceFileList(args.DeviceFiles, args.AddOnlineDevices, out int numberOfDevices).ToList();
            // Per-file progress is reported only when no online devices will be created, or when
            // no file has connection information to create one from.
            var notifyProgress = !args.AddOnlineDevices || deviceFileList.All(f => f.ConnectionInformation == null);

            var deviceList = new List<IDevice>();

            //deviceApps of double axes are loaded separately, so their devices must be mapped
            Dictionary<string, IDevice> devicesDictionary = new Dictionary<string, IDevice>();

            // Data change notifications stay suspended while online devices may be added. The
            // finally block below resumes them on every exit, including a cancellation return.
            if (args.AddOnlineDevices)
                Communication.SuspendDataChange();

            try
            {
                var count = 0;

                foreach (var deviceFile in deviceFileList)
                {
                    try
                    {
                        if (notifyProgress)
                        {
                            // Reports the state before this file is processed. With count 0 and 4
                            // devices this shows 0 percent and "file 1 of 4".
                            NotifyProgress(notificationHandler, count, numberOfDevices);
                        }

                        // A cancellation during the loop returns the devices inserted so far. The
                        // root and those devices remain in the project.
                        if (notificationHandler != null && notificationHandler.CancellationPending)
                        {
                            if (notificationHandler != null)
                            {
                                notificationHandler.NotifyFinished();
                            }
                            return deviceList;
                        }

                        // The root is inserted into the project lazily, just before the first file
                        // is handled. On later files the property finds it and the insert is
                        // skipped.
                        if (OfflineFolderRoot == null)
                        {
                            ProjectManager.Insert(project, offlineFolderRoot);
                        }

                        // Creates or reuses the subfolders between the root's source directory and
                        // the file's directory, so the device lands in the folder that mirrors its
                        // location on disk.
                        IOfflineFolder offlineFolder = CreatePath(offlineFolderRoot, deviceFile.File.Directory, notificationHandler);

                        // A file that yields no device is skipped without advancing count.
                        IDevice device = deviceFile.CreateDevice(notificationHandler);
                        if (device != null)
                        {
                            ProjectManager.Insert(offlineFolder, device);

                            // Attaching the file to the device's data element is what later save,
                            // export and GetFile calls rely on to find the device's file.
                            ApplicationLogic.GetOfflineDeviceDataElementFromDevice(device).DeviceFile = deviceFile;

                            deviceList.Add(device);

                            // Only files that support a device application carry the GUID used to
                            // pair double axes; other devices never enter the dictionary.
                            string deviceGuid = deviceFile.SupportsDeviceApplication ? GetGuidFromDeviceFile(deviceFile) : null;

                            // Dictionary.Add throws on a GUID already seen. The catch below then
                            // reports this file as failed, although its device has already been
                            // inserted and added to the result list.
                            if (string.IsNullOrEmpty(deviceGuid) == false)
                                devicesDictionary.Add(deviceGuid, device);

                            ++count;

                            if (notifyProgress)
                            {
                                NotifyProgress(notificationHandler, count, numberOfDevices);
                            }

                            // Online devices are created here only for command-prompt calls. In
                            // other cases this loop never opens any connection.
                            if (isCommandPrompt
                                && args.AddOnlineDevices
                                && deviceFile.ConnectionInformation != null)
                            {                                
                                // The Progress object spreads the online device's own percentage
                                // over its slot in the overall bar. NotifyProgress(bool) shows how
                                // it is scaled.
                                var progress = NotifyProgress(notificationHandler, notifyProgress, count, numberOfDevices);
                                CreateOnlineDevice(deviceFile, device, args.UseFileDeviceDescription, identificationProcessHandler, progress);
                                // The online device uses one of the extra steps counted in
                                // numberOfDevices, so count advances a second time for this file.
                                ++count;

                                // The guard keeps the reported value within the planned number of
                                // steps.
                                if (count <= numberOfDevices)
                                {                                    
                                    NotifyProgress(notificationHandler, count, numberOfDevices);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure for one file is traced and reported, and the loop moves on
                        // to the next file.
                        tracing.Exception(ex);
                        notificationHandler?.NotifyError(string.Format(CultureInfo.CurrentUICulture, Resources.OpenDeviceApplicationFileFailed, deviceFile.File.FullName));
                    }
                }
            }
            finally
            {
                // Runs on every exit from the try, so a cancellation return inside the loop does
                // not leave data changes suspended.
                if (args.AddOnlineDevices)
                    Communication.ResumeDataChange(false);
            }

            // Double axes can be restored only for devices whose GUID was collected above.
            if (devicesDictionary.Any())
            {
                FileInfo infoFile = new FileInfo(Path.Combine(args.SourceDirectory.FullName, InfoFileName));

                if (infoFile.Exists && devicesDictionary.Any()) //if no devices have been inserted, there are no doubleAxes to restore
                {
                    //load from info.xml
                    AddDoubleAxes(infoFile, devicesDictionary);
                }
            }

            // Opening counts as loading, not editing, so the new tree is marked unmodified.
            ProjectManager.ResetIsModified(offlineFolderRoot, true);

            if (args.SelectOfflineFolderRoot)
                Navigator.SelectElement(offlineFolderRoot);

            // Reached on the normal path; the early returns above call NotifyFinished themselves.
            notificationHandler?.NotifyFinished();

            tracing.LeaveService(deviceList);

            return deviceList;
        }

        /// <summary>
        /// Adds all doubleAxis which can be restored
        /// </summary>
        /// <param name="infoFile"> The info.xml file</param>
        /// <param name="devicesDictionary"> devices by GUID</param>
        private void AddDoubleAxes(FileInfo infoFile, Dictionary<string, IDevice> devicesDictionary)
        {
            // Rebuilds double-axis links from the GUID pairs in info.xml. Each pair is linked
            // once, with the AxisA device as the first argument of AddDoubleAxis.
            XmlDocument xmlDoc = new XmlDocument();

            try
            {
                // A load failure leaves the document without a root element. GetAxisAndGuidInfo
                // then returns nulls for every device and no links are made.
                xmlDoc.Load(infoFile.FullName);
            }
            catch
            {
                //already processed in "evaluate folder"
            }

            List<IDevice> processedDevices = new List<IDevice>(); //to avoid unnecessary processing

            // Where is evaluated lazily during the loop. A partner added to processedDevices in an
            // earlier iteration is therefore skipped when its own entry comes up, so each pair is
            // handled once.
            foreach (KeyValuePair<string, IDevice> insertedDevice in devicesDictionary.Where(insertedDevice => !processedDevices.Contains(insertedDevice.Value)))
            {
                processedDevices.Add(insertedDevice.Value);
                //only one direction is taken. The corresponding axis is evaluate manually.
                Tuple<string, string> axisTypeAndCorrespondingGuid = GetAxisAndGuidInfo(xmlDoc, insertedDevice.Key);
                // The axis type is the XML element name of this device's entry, and guid is the
                // partner's GUID from the sibling element.
                string axisType = axisTypeAndCorrespondingGuid.Item1; //type of tuple.Key
                string guid = axisTypeAndCorrespondingGuid.Item2; //type of tuple.Value

                // A device that appears in no DoubleAxis element is left alone.
                if (guid == null || axisType == null) continue;
                
                devicesDictionary.TryGetValue(guid, out IDevice correspondingAxis);

                // A partner that was not loaded in this run, for example because its file failed,
                // leaves this device without a double axis.
                if (correspondingAxis == null) continue;

                processedDevices.Add(correspondingAxis);
                // Keeps the first argument the AxisA device. If the loaded device's entry is
                // AxisB, the arguments are swapped. Any other element name matches neither case
                // and nothing is linked.
                switch (axisType)
                {
                    case "AxisA":
                        DoubleAxes.AddDoubleAxis(insertedDevice.Value, correspondingAxis);
                        break;
                    case "AxisB":
                        DoubleAxes.AddDoubleAxis(correspondingAxis, insertedDevice.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a Progress that maps one online device's 0–100 percentage into its slice of the
        /// whole bar. When notifyProgress is false, the returned Progress has no handler and
        /// reports nothing.
        /// </summary>
        private static Progress<Percentage> NotifyProgress(ICancelProjectNotificationHandler notificationHandler, bool notifyProgress, int count, int numberOfDevices)
        {
            var progress = new Progress<Percentage>();

            if (notifyProgress)
            {
                // Copies count into a local so the delegate reports the slice for this device.
                var internalCount = count;

                progress.ProgressChanged += delegate(object sender, Percentage percentage)
                {
                    // Example: with 4 steps and internalCount 1, each slice is 25. A reported 50
                    // percent gives 1*25 + 25*50/100 = 37.5, which Convert.ToInt32 rounds to the
                    // even value 38.
                    var percentualWidth = 100.0 / numberOfDevices;
                    int overallValue = Convert.ToInt32(internalCount * percentualWidth + percentualWidth * percentage.Value / 100);
                    notificationHandler?.NotifyProgress(overallValue, 100, string.Format(CultureSettings.InvariantSettings, Resources.OpeningFiles, internalCount + 1, numberOfDevices));
                };
            }

            return progress;
        }

        private void NotifyProgress(ICancelProjectNotificationHandler notificationHandler, int count, int numberOfDevices)
        {
            // Example: count 1 of 4 gives 25 percent, and the message shows file 2 of 4 because it
            // names the file about to be processed.
            int progress = Convert.ToInt32(count * 100.0 / numberOfDevices);
            notificationHandler?.NotifyProgress(progress, 100, string.Format(CultureSettings.InvariantSettings, Resources.OpeningFiles, count + 1, numberOfDevices));
        }

        /// <summary>
        /// Returns the newly added online device, or null when the connection could not be created
        /// or was already in use. In the in-use case an existing single device may still be linked.
        /// </summary>
        private IDevice CreateOnlineDevice(DeviceFile deviceFile, IDevice device, bool useFileDeviceDescription, IIdentificationProcessHandler identificationProcessHandler, Progress<Percentage> progress)
        {
            IDevice addedDevice = null;

            IConnection connection = ConnectionManager.CreateConnection(deviceFile.ConnectionInformation);

            if (connection != null)
            {
                // A free connection is opened and a device is added. A connection already in use
                // only gets linked to the device already on it.
                if (ApplicationLogic.IsConnectionInUse(connection) == false)
                {
                    // The channel is opened before the connection that runs over it.
                    if (connection.Channel.IsOpen == false)
                        Communication.Open(connection.Channel);

                    if (connection.IsOpen == false)
                    {
                        // When the open fails with an OPC UA access-denied error, the handler is
                        // asked to log in. After a successful login the open is retried once and
                        // its result is not checked.
                        var result = Communication.Open(connection);
                        if (result.HasError is true)
                        {
                            if (result?.ErrorObject is OpcUaError error &&
                                error.ErrorGroup == ErrorGroup.AccessDenied)
                            {
                                if (identificationProcessHandler.Login(connection) is true)
                                {
                                    Communication.Open(connection);
                                }
                            }
                        }
                    }

                    IDeviceDescription selectedDeviceDescription = null;

                    // The description chosen for the file is passed only when requested; otherwise
                    // null is passed to AddDevice.
                    if (useFileDeviceDescription)
                        selectedDeviceDescription = deviceFile.SelectedDeviceDescription;

                    // The Progress object from the caller reports this step's percentage into the
                    // overall bar.
                    addedDevice = ApplicationLogic.AddDevice(connection, selectedDeviceDescription, identificationProcessHandler, progress);

                    // The link is added only if the new online device is compatible with the
                    // offline one.
                    if (addedDevice != null && ApplicationLogic.AreDevicesCompatible(device, addedDevice))
                        DeviceLinks.AddDeviceLink(device, addedDevice, useFileDeviceDescription);
                }
                else
                {
                    ReadOnlyCollection<IConnectableElement> connectableElements = ConnectionManager.GetConnectableElements(connection);

                    // As in RestoreLink, only a connection holding exactly one unlinked,
                    // compatible device gets linked, here always with false.
                    if (connectableElements.Count == 1)
                    {
                        var connectedDevice = connectableElements[0] as IDevice;

                        if (connectedDevice != null && DeviceLinks.HasLink(connectedDevice) == false && ApplicationLogic.AreDevicesCompatible(device, connectedDevice))
                            DeviceLinks.AddDeviceLink(device, connectedDevice, false);
                    }
                }
            }

            return addedDevice;
        }

        /// <summary>
        /// Drops entries that are not the concrete DeviceFile type and returns them as a
        /// materialized list. max becomes the number of progress steps.
        /// </summary>
        private IEnumerable<DeviceFile> GetDeviceFileList(IEnumerable<IDeviceFile> deviceFiles, bool addOnlineDevices, out int max)
        {
            var deviceFileObjectList = deviceFiles.OfType<DeviceFile>().ToList();
            max = deviceFileObjectList.Count;

            if (addOnlineDevices)
                //additional devices for online devices, leads to double progress bar "Opening files..."
                foreach (var deviceFile in deviceFileObjectList)
                {
                    // Each file with connection information gets one extra step for its online
                    // device.
                    if (deviceFile.ConnectionInformation != null)
                        max++;
                }

            return deviceFileObjectList;
        }

        private IOfflineFolder CreateOfflineFolderRoot(DirectoryInfo sourceDirectory, ICancelProjectNotificationHandler notificationHandler)
        {
            IOfflineFolder offlineFolderRoot = null;

            try
            {
                // The existing root is preferred. A new root is created from the directory only
                // when the project has none yet, and the new folder is not inserted here.
                offlineFolderRoot = OfflineFolderRoot ?? CreateOfflineFolder(sourceDirectory, notificationHandler);
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
                // Errors are reported with the source directory path and swallowed; the null
                // result tells the caller to stop.
                notificationHandler?.NotifyError(string.Format(CultureInfo.CurrentUICulture, Resources.OpenFolderFailed, sourceDirectory.FullName));
            }

            return offlineFolderRoot;
        }

        /// <summary>
        /// Saves the offline data.
        /// </summary>
        /// <param name="projectElement">The project element.</param>
        /// <param name="saveModifiedOnly">True, if all offline devices have to be saved (save to different directory); otherwise False.</param>
        /// <param name="notificationHandler">The notification handler.</param>
        public void SaveOfflineData(IProjectElement projectElement, bool saveModifiedOnly, IProjectNotificationHandler notificationHandler)
        {
            tracing.EnterService(projectElement, notificationHandler);

            // Unlike UpdateDescription, the notification handler is required here.
            if (projectElement == null) throw new ArgumentNullException(nameof(projectElement));
            if (notificationHandler == null) throw new ArgumentNullException(nameof(notificationHandler));

            // Folder
            if (projectElement is IOfflineFolder offlineFolder)
                SaveOfflineData(offlineFolder, saveModifiedOnly, notificationHandler);

            // Device
            if (projectElement is IDevice device)
                SaveOfflineData(device, saveModifiedOnly, notificationHandler, false);

            // Raised once per public save call, after all nested folders and devices have been
            // handled.
            OnOfflineDataSaved();

            notificationHandler.NotifyFinished();

            tracing.LeaveService();
        }

        /// <summary>
        /// Sets the target directory.
        /// </summary>
        /// <param name="targetDirectory">The target directory.</param>
        public void SetTargetDirectory(DirectoryInfo targetDirectory)
        {
            tracing.EnterService(targetDirectory);

            if (targetDirectory == null) throw new ArgumentNullException(nameof(targetDirectory));

            // Applies to the current root and its subfolders; with no root, nothing changes.
            SetTargetDirectory(OfflineFolderRoot, targetDirectory);

            tracing.LeaveService();
        }

        /// <summary>
        /// Sets file name in IOfflineDeviceDataElementDataElement.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="fileName">The file name.</param>
        public void SetTargetFileName(IDevice device, string fileName)
        {
            tracing.EnterService(device, fileName);

            if (device == null) throw new ArgumentNullException(nameof(device));
            if (fileName == null) throw new ArgumentNullException(nameof(fileName));

            // Only a device whose direct parent is an offline folder can be given a file name.
            if (!(ProjectManager.GetParent(device) is IOfflineFolder folder))
                throw new InvalidOperationException("No parent defined.");

            // The file is placed in the parent folder's current source directory.
            var directory = GetSourceDirectory(folder);
            var dataElement = ApplicationLogic.GetOfflineDeviceDataElementFromDevice(device);

            // A device without a device file gets a new one; an existing device file is only
            // pointed at the new path.
            if (dataElement.DeviceFile == null)
            {
                dataElement.SetDeviceFile(new FileInfo(Path.Combine(directory.FullName, fileName)));
            }
            else
                dataElement.UpdateFile(new FileInfo(Path.Combine(directory.FullName, fileName)));

            tracing.LeaveService();
        }

        /// <summary>
        /// OfflineDataSaved event.
        /// </summary>
        public event EventHandler OfflineDataSaved;

        /// <summary>
        /// Gets connection information of a device from device's data element.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The <see cref="ConnectionInformation"/></returns>
        public ConnectionInformation GetConnectionInformation(IDevice device)
        {
            tracing.EnterService(device);

            var offlineDeviceAddressDataElement = ApplicationLogic.GetOfflineDeviceDataElementFromDevice(device);

            // The data element is looked up without a null check, so the device must have one.
            tracing.LeaveService(offlineDeviceAddressDataElement.ConnectionInformation);

            return offlineDeviceAddressDataElement.ConnectionInformation;
        }

        /// <summary>
        /// Stores connection information at device's data element.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="connectionInformation">The connectionInformation.</param>
        public void StoreConnectionInformation(IDevice device, ConnectionInformation connectionInformation)
        {
            tracing.EnterService(device, connectionInformation);

            var offlineDeviceAddressDataElement = ApplicationLogic.GetOfflineDeviceDataElementFromDevice(device);

            // Storing equal information returns early, with no event and no modified flag.
            if (offlineDeviceAddressDataElement.ConnectionInformation != null)
            {
                if (offlineDeviceAddressDataElement.ConnectionInformation.Equals(connectionInformation))
                    return;

                // Changing the address drops any existing link to an online device, since that
                // link was made for the old address. When there was no previous information, links
                // are not touched.
                if (DeviceLinks.HasLink(device))
                    DeviceLinks.RemoveLink(device);
            }

            offlineDeviceAddressDataElement.ConnectionInformation = connectionInformation;

            // The event fires before the device is marked modified.
            OnConnectionInformationChanged(new ConnectionInformationEventArgs(device, connectionInformation));

            DeviceApplicationManager.SetIsModified(device);

            tracing.LeaveService();
        }

        /// <summary>
        /// Removes connection information from device's data element.
        /// </summary>
        /// <param name="device">The device.</param>
        public void RemoveConnectionInformation(IDevice device)
        {
            tracing.EnterService(device);

            // Unlike StoreConnectionInformation, this always raises the event and marks the device
            // modified, even when no information was stored.
            ApplicationLogic.GetOfflineDeviceDataElementFromDevice(device).ConnectionInformation = null;

            OnConnectionInformationChanged(new ConnectionInformationEventArgs(device, null));

            if (DeviceLinks.HasLink(device))
                DeviceLinks.RemoveLink(device);

            DeviceApplicationManager.SetIsModified(device);

            tracing.LeaveService();
        }

        /// <summary>
        /// ConnectionInformationChanged event.
        /// </summary>
        public event EventHandler<ConnectionInformationEventArgs> ConnectionInformationChanged;

        /// <summary>
        /// Determines if the device supports device application.
        /// </summary>
        /// <returns> The <see cref="bool"/>.</returns>
        public bool SupportsDeviceApplication(IDevice device)
        {
            tracing.EnterService(device);

            var deviceFile = ApplicationLogic.GetDeviceFileFromDevice(device);

            // A device without a device file counts as supporting a device application.
            var result = deviceFile == null || deviceFile.SupportsDeviceApplication;

            tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Gets the file of the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The device file</returns>
        public FileInfo GetFile(IDevice device)
        {
            tracing.EnterService(device);

            // Null when the device has no device file.
            var file = ApplicationLogic.GetDeviceFileFromDevice(device)?.File;

            tracing.LeaveService(file);

            return file;
        }

        /// <summary>
        /// Builds a folder named after the directory and records the directory on its data element.
        /// Folder info is read when info.xml is present.
        /// </summary>
        private IOfflineFolder CreateOfflineFolder(DirectoryInfo directory, IProjectNotificationHandler notificationHandler)
        {
            tracing.EnterMethod(directory, notificationHandler);

            var offlineFolder = ObjectFactory.CreateOfflineFolder(directory.Name, directory);

            var offlineFolderDataElement = ProjectManager.GetDataElement<OfflineFolderDataElement>(offlineFolder);
            offlineFolderDataElement.UpdateDirectory(directory);

            // Without info.xml, the folder keeps only the name and directory set above.
            if (new FileInfo(Path.Combine(directory.FullName, InfoFileName)).Exists)
            {
                offlineFolderDataElement.ReadInfo(directory, notificationHandler);
            }

            tracing.LeaveMethod(offlineFolder);

            return offlineFolder;
        }

        private IOfflineFolder CreatePath(IOfflineFolder rootFolder, DirectoryInfo directory, IProjectNotificationHandler notificationHandler)
        {
            // Example: root source C:\Data and directory C:\Data\A\B give the remainder \A\B,
            // split into "", "A", "B". The empty part is skipped, folder A is found or created
            // under the root with directory C:\Data\A, and then B under A with C:\Data\A\B.
            var source = ProjectManager.GetDataElement<OfflineFolderDataElement>(rootFolder).SourceDirectory;

            // A directory equal to the root's source leaves an empty remainder, and the root
            // itself is returned.
            string[] array = directory.FullName.Substring(source.FullName.Length).Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            var folder = rootFolder;
            foreach (string item in array)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    var directoryInfo = new DirectoryInfo(Path.Combine(source.FullName, item));
                    // Existing subfolders are matched by name under the current level, so files in
                    // one directory share a single folder.
                    var offlineFolder = ProjectManager.GetElementByName<IOfflineFolder>(folder, item);

                    if (offlineFolder == null)
                    {
                        offlineFolder = CreateOfflineFolder(directoryInfo, notificationHandler);
                        ProjectManager.Insert(folder, offlineFolder);
                    }

                    // Each level's directory is built on the previous one, so nested folders get
                    // full paths.
                    source = directoryInfo;
                    folder = offlineFolder;
                }
            }
            return folder;
        }

        private DirectoryInfo CreateTargetDirectory(IOfflineFolder offlineFolder, IProjectNotificationHandler notificationHandler)
        {
            // Ensures the folder's source directory exists on disk and returns it. A failure is
            // reported and gives null.
            DirectoryInfo directory = null;
            try
            {
                try
                {
                    directory = ProjectManager.GetDataElement<OfflineFolderDataElement>(offlineFolder).SourceDirectory;

                    if (!directory.Exists)
                    {
                        // Creates missing parent directories as well as the final one.
                        directory.Create();
                    }
                }
                catch (Exception ex)
                {
                    tracing.Exception(ex);
                    // CreateFolderFailed is reported without a path, and callers must handle the
                    // null result.
                    notificationHandler.NotifyError(Resources.CreateFolderFailed);
                    return null;
                }
            }
            catch (Exception ex)
            {
                notificationHandler.NotifyError(string.Format(CultureInfo.CurrentUICulture, Resources.SaveFolderFailed, offlineFolder.DisplayName));
                tracing.Exception(ex);
            }

            return directory;
        }

        private void SaveOfflineData(IOfflineFolder offlineFolder, bool saveModifiedOnly, IProjectNotificationHandler notificationHandler)
        {
            // The folder's own info and directory are written when everything is saved or when the
            // folder itself is modified; otherwise only its modified children are saved below.
            bool saveAllDevices = !saveModifiedOnly || ProjectManager.IsModified(offlineFolder, false);

            var offlineDevices = ProjectManager.GetElements(offlineFolder);

            DirectoryInfo directory = null;
            FileInfo infoFile = null;

            // Pairs are collected before the children are saved, so info.xml gets exactly the
            // pairs that exist at this moment.
            var doubleAxesTupleList = GetDoubleAxisTupleList(offlineDevices);

            if (saveAllDevices)
            {
                directory = CreateTargetDirectory(offlineFolder, notificationHandler); //create folder

                // Without a directory, neither the folder's contents nor its double axes are
                // saved.
                if (directory == null)
                {
                    return;
                }

                var dataElement = ProjectManager.GetDataElement<OfflineFolderDataElement>(offlineFolder);
                dataElement.UpdateDirectory(directory);
                // WriteInfo receives whether any double-axis pair exists in this folder.
                dataElement.WriteInfo(directory, notificationHandler, doubleAxesTupleList.Any());

                // Passing false here contrasts with the true passed for devices.
                ProjectManager.ResetIsModified(offlineFolder, false);
            }

            // infoFile is set only when this call wrote the folder, so double-axis entries are
            // appended only after a fresh WriteInfo.
            if (directory != null && directory.FullName != null)
                infoFile = new FileInfo(Path.Combine(directory.FullName, InfoFileName)); //create infoFile always after folder is created

            // Devices are saved with folder set to true, which skips their own info.xml cleanup;
            // subfolders recurse with the same flag.
            foreach (IProjectElement projectElement in offlineDevices)
            {

                // Device
                if (projectElement is IDevice iDevice)
                    SaveOfflineData(iDevice, saveModifiedOnly, notificationHandler, true);

                if (projectElement is IOfflineFolder element)
                    SaveOfflineData(element, saveModifiedOnly, notificationHandler);
            }

            //write doubleAxis info in info file
            if (doubleAxesTupleList.Any() && infoFile != null && infoFile.Exists)
            {
                // Runs after the children were saved, so the device application files from which
                // the GUIDs are read are the ones just written.
                WriteDoubleAxisInformation(infoFile, doubleAxesTupleList);
            }
        }

        /// <summary>
        /// Gets a list of all pairs of doubleAxes
        /// </summary>
        /// <param name="offlineDevices"> the devices to be examined</param>
        /// <returns> doubleAxis pairs</returns>
        private List<Tuple<IDevice, IDevice>> GetDoubleAxisTupleList(ReadOnlyCollection<IProjectElement> offlineDevices)
        {
            // Returns one tuple per linked pair found among the given elements. A partner outside
            // this folder still appears as Item2.
            List<Tuple<IDevice,IDevice>> doubleAxesTupleList = new List<Tuple<IDevice, IDevice>>();
            // Marks both members of a pair, so meeting the partner later in the loop does not add
            // the pair again.
            List<IDevice> processedDevices = new List<IDevice>(); //to avoid unnecessary processing

            foreach (IProjectElement projectElement in offlineDevices)
            {
                // Device                
                if (!(projectElement is IDevice iDevice) || processedDevices.Contains(iDevice)
                                                         || !DoubleAxes.IsPartOfDoubleAxis(iDevice))
                    continue;

                processedDevices.Add(iDevice);
                                                
                // The partner may be null, and the tuple is then added with a null second item.
                IDevice linkedDevice = DoubleAxes.GetLinkedAxis(iDevice); 
                                
                if (linkedDevice != null && !processedDevices.Contains(linkedDevice))
                {
                    processedDevices.Add(linkedDevice);
                }

                doubleAxesTupleList.Add(Tuple.Create(iDevice, linkedDevice));
            }

            return doubleAxesTupleList;
        }

        /// <summary>
        /// Writes the doubleAxis information into info.xml file
        /// </summary>
        /// <param name="infoFile"> the info.xml file </param>
        /// <param name="doubleAxesTuplesList"> The saved doubleAxisTuples</param>
        public void WriteDoubleAxisInformation(FileInfo infoFile, List<Tuple<IDevice, IDevice>> doubleAxesTuplesList)
        {
            // Appends one DoubleAxis element per pair, each holding an AxisA and an AxisB child
            // with a device GUID as text. A missing or malformed info.xml makes Load throw to the
            // caller.
            XmlDocument xmlDoc = new XmlDocument();

            xmlDoc.Load(infoFile.FullName);

            var rootElement = xmlDoc.DocumentElement;

            foreach (var doubleAxisTuple in doubleAxesTuplesList)
            {
                //the double axis are represented in a specific way in the info.xml file, inspired from the apps
                var axisAElement = xmlDoc.CreateElement(Resources.AxisA);
                // Element names come from resources, while reading uses the DoubleAxis constant
                // and the literals "AxisA" and "AxisB", so those values must stay equal.
                var axisBElement = xmlDoc.CreateElement(Resources.AxisB);
                var doubleAxisElement = xmlDoc.CreateElement(Resources.DoubleAxis);

                // Each call opens the device's application archive for its GUID and throws when
                // the GUID, the strategy or a valid axis type is missing.
                var aAxisPairedDevice = GetUniqueIdentifierAndAxisType(doubleAxisTuple.Item1);
                var bAxisPairedDevice = GetUniqueIdentifierAndAxisType(doubleAxisTuple.Item2);
                // The text nodes are built before the orientation is known; the branch below
                // decides which element each goes into.
                var axisATextInfo = xmlDoc.CreateTextNode(aAxisPairedDevice.Value);
                var axisBTextInfo = xmlDoc.CreateTextNode(bAxisPairedDevice.Value);

                //in case the double axis pair axis types are not consistent
                if (aAxisPairedDevice.Key == Resources.AxisA)
                {
                    // When Item1 reports itself as AxisA, the texts go in as they are. Otherwise
                    // they are swapped, so the AxisA element always holds the GUID of the device
                    // whose type is not AxisB.
                    axisAElement.AppendChild(axisATextInfo);
                    axisBElement.AppendChild(axisBTextInfo);
                }
                else
                {
                    axisAElement.AppendChild(axisBTextInfo);
                    axisBElement.AppendChild(axisATextInfo);
                }

                doubleAxisElement.AppendChild(axisAElement);
                doubleAxisElement.AppendChild(axisBElement);
                // With no root element the pair is not attached.
                rootElement?.AppendChild(doubleAxisElement);

                // The document is saved after each pair, so pairs before a failing one remain on
                // disk.
                xmlDoc.Save(infoFile.FullName);
            }
        }


        /// <summary>
        /// Maps the double-axis strategy's AxisType to a resource name and pairs it with the device
        /// GUID: 1 gives AxisA and 2 gives AxisB. Any other value, or none, throws
        /// ArgumentException.
        /// </summary>
        public KeyValuePair<string, string> GetUniqueIdentifierAndAxisType(IDevice device)
        {
            string deviceGuid = GetUniqueIdentifier(device);

            IDoubleAxis doubleAxesApp = DeviceStrategyManager.GetStrategy<IDoubleAxis>(device);

            // A device without a device application file, or without the strategy, cannot be
            // paired and throws instead of returning.
            if (doubleAxesApp == null || deviceGuid == null)
                throw new ArgumentException(Resources.GuidOrStrategyNull);

            // The strategy is bound to this device before AxisType is read.
            doubleAxesApp.Device = device;

            if (doubleAxesApp.AxisType.HasValue)
            {
                switch (doubleAxesApp.AxisType)
                {
                    case 1:
                        return new KeyValuePair<string, string>(Resources.AxisA, deviceGuid);
                    case 2:
                        return new KeyValuePair<string, string>(Resources.AxisB, deviceGuid);
                }

                // ReSharper disable once LocalizableElement
                throw new ArgumentException(Resources.AxisTypeInvalid, doubleAxesApp.AxisType.ToString());
            }

            throw new ArgumentException(Resources.AxisTypeInvalid);
        }

        /// <summary>
        /// Gets the unique identifier of the device's application.
        /// </summary>
        private string GetUniqueIdentifier(IDevice device)
        {
            string deviceGuid = null;

            // The GUID comes from the device application's archive file; a device without such a
            // file gives null.
            FileInfo fileInfo = DeviceApplicationManager.GetDeviceApplication(device)?.File;
            if (fileInfo == null)
                return null;

            // The archive is opened from disk, so the file has to exist at this path.
            var appContent = LDA.Open(fileInfo);
            if (appContent.Success == false)
                return null;

            // A null result object or a missing GUID both give null.
            Guid? uniqueIdentifierGuid = appContent.ResultObject?.LDAArchive.UniqueIdentifierGuid;

            if (uniqueIdentifierGuid != null)
                deviceGuid = uniqueIdentifierGuid.ToString();

            return deviceGuid;
        }

        /// <summary>
        /// Writes one device file when needed. When folder is false it also removes the device's
        /// stale double-axis entry from info.xml.
        /// </summary>
        private void SaveOfflineData(IDevice device, bool saveModifiedOnly, IProjectNotificationHandler notificationHandler, bool folder)
        {
            // Kept outside the try so the error message can name the target file when it is known.
            string deviceFile = "";

            try
            {
                // In modified-only mode, unmodified devices are skipped entirely.
                if (!saveModifiedOnly || ProjectManager.IsModified(device, true))
                {
                    var parent = GetFolder(device) as IOfflineFolder;
                    // The device's nearest folder supplies the target directory. If creating it
                    // fails, directory is null, and the later path build throws into the catch
                    // below.
                    var directory = CreateTargetDirectory(parent, notificationHandler);

                    var dataElement = ApplicationLogic.GetOfflineDeviceDataElementFromDevice(device);
                    var deviceFileObject = dataElement.DeviceFile;

                    // A device without a file gets a default name made unique within the
                    // directory, so it does not overwrite a sibling's file.
                    if (deviceFileObject == null)
                    {
                        string filename = GetDefaultFilename(device, LdaFileExtension);
                        filename = GetUniqueFilename(directory, filename);

                        dataElement.SetDeviceFile(new FileInfo(Path.Combine(directory.FullName, filename)));

                        deviceFileObject = dataElement.DeviceFile;
                    }

                    // The target path is the folder's current directory plus the device file's
                    // name. After SetTargetDirectory this differs from the old path, and
                    // UpdateFile then moves the data element to the new location.
                    var file = new FileInfo(Path.Combine(directory.FullName, deviceFileObject.FileName));
                    deviceFile = file.FullName;

                    // The comparison is on FullName with ordinal, case-sensitive equality, so a
                    // change only in letter case also counts as a move.
                    if (!IsSameLocation(deviceFileObject.File, file))
                    {
                        dataElement.UpdateFile(file);
                    }

                    deviceFileObject.Write(device, true, false);
                    // The modified flag is cleared only after the write succeeded; a throwing
                    // write leaves it set.
                    ProjectManager.ResetIsModified(device, true);

                    // Folder saves rewrite info.xml and its double-axis entries themselves, so the
                    // per-device cleanup below is skipped for them.
                    if (folder)
                        return;

                    var infoFile = new FileInfo(Path.Combine(directory.FullName, InfoFileName));
                    if (!infoFile.Exists)
                    {
                        return;
                    }                        

                    // Devices without the double-axis strategy never appear in info.xml pairs, so
                    // there is nothing to clean.
                    IDoubleAxis doubleAxesApp = DeviceStrategyManager.GetStrategy<IDoubleAxis>(device);

                    if (doubleAxesApp == null)
                        return;

                    string deviceGuid = GetUniqueIdentifier(device);
                    
                    if (deviceGuid == null)
                        return;

                    XmlDocument xmlDoc = new XmlDocument();

                    try
                    {
                        // A failed load leaves no document element, and the check below returns.
                        xmlDoc.Load(infoFile.FullName);
                    }
                    catch
                    {
                        //nothing to do
                    }

                    if (xmlDoc.DocumentElement == null || xmlDoc.GetElementsByTagName(DoubleAxis).Count <= 0) 
                        return;
                    
                    //remove the node from the xmlDocument
                    var uncorrelatedNode = GetNodeByGuid(xmlDoc, deviceGuid);

                    // The device has no entry in any pair.
                    if (uncorrelatedNode == null) return;

                    // A device still in a double axis keeps its entry. Only a device whose pairing
                    // was removed has its entry deleted.
                    if (DoubleAxes.IsPartOfDoubleAxis(device)) return;

                    if (uncorrelatedNode.ParentNode == null) return;

                    // Removes the whole DoubleAxis element, which is the entry's parent, so the
                    // partner's GUID is dropped with it.
                    xmlDoc.DocumentElement?.RemoveChild(uncorrelatedNode.ParentNode);

                    xmlDoc.Save(infoFile.FullName);
                }
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
                // Failures are reported with the target path and the exception message, and saving
                // of other devices goes on.
                notificationHandler.NotifyError(string.Format(CultureInfo.CurrentUICulture, Resources.SaveDeviceFileFailed, deviceFile, ex.Message));
            }
        }

        /// <summary>
        /// Gets a name, which isn't already in use in the target directory
        /// </summary>
        /// <param name="targetDirectory">The target directory.</param>
        /// <param name="filename">The file name.</param>
        /// <returns>A unique file name</returns>
        public string GetUniqueFilename(DirectoryInfo targetDirectory, string filename)
        {
            // Example: "Dev.lda" in use gives "Dev~1.lda", then "Dev~2.lda". Each candidate is
            // built from the original name, so suffixes do not pile up.
            var result = filename;
            var index = 1;

            // A name without a dot is returned unchanged, without checking the disk.
            if (filename.Contains("."))
            {
                while (File.Exists(Path.Combine(targetDirectory.FullName, result)))
                {
                    // The index goes before the last dot, so "a.b.lda" becomes "a.b~1.lda".
                    result = filename.Insert(filename.LastIndexOf("."), string.Format("~{0}", index));
                    ++index;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the default file name for a device.
        /// </summary>
        /// <param name="device">the device file is called for</param>
        /// <param name="extension">The file extension.</param>
        /// <param name="layout"> Options for device name</param>
        /// <returns>
        /// The default file name.
        /// </returns>
        public string GetDefaultFilename(IDevice device, string extension, DeviceNameLayout layout = DeviceNameLayout.Default)
        {
            // Default is replaced by the configured layout. An unknown configuration value leaves
            // Default, which behaves like NameOnly below.
            if (layout == DeviceNameLayout.Default)
            {
                var suggestFilenameSetting = Configuration.GetValue("SuggestNewFilenames", SetDeviceNameFileNameWithDeviceType);

                switch (suggestFilenameSetting)
                {
                    case SetDeviceNameFileNameWithDeviceType:
                        layout = DeviceNameLayout.WithProductName;
                        break;
                    case SetDeviceNameFileNameOnly:
                        layout = DeviceNameLayout.NameOnly;
                        break;
                }
            }

            // With NameOnly or Default the file name is just the device name.
            var deviceName = DeviceManager.GetDeviceName(device);
            var filename = deviceName;

            if (layout == DeviceNameLayout.WithProductName)
            {
                var productName = "";
                // Without a description the product name stays empty, and the name then starts
                // with "_" when there is a device name.
                var description = DescriptionManager.GetDescription(device);

                if (description != null)
                    productName = description.ProductName;

                filename = productName;

                // An empty device name leaves just the product name, with no separator.
                if (!string.IsNullOrEmpty(deviceName))
                {
                    filename = filename + "_" + deviceName;
                }
            }            

            // Characters the platform forbids in file names are removed, not replaced.
            foreach (char invalidFileNameChar in Path.GetInvalidFileNameChars())
                filename = filename.Replace(invalidFileNameChar.ToString(CultureInfo.InvariantCulture), "");

            // Example: product "Drive 5" and device "Axis.1 (left)" give "Drive 5_Axis.1 (left)",
            // then "Drive 5_Axis_1 left" after these replacements, and "Drive 5_Axis_1 left.lda"
            // with the extension.
            filename = filename.Replace('.', '_');
            filename = filename.Replace(',', '_');
            filename = filename.Replace(';', '_');
            filename = filename.Replace(")", "");
            filename = filename.Replace("(", "");

            // Accepts the extension with or without its leading dot.
            if (!extension.StartsWith(".", StringComparison.InvariantCultureIgnoreCase))
            {
                extension = "." + extension;
            }

            return filename + extension;
        }


        public static bool IsSameLocation(FileSystemInfo info1, FileSystemInfo info2)
        {
            // Two nulls count as the same location; one null does not.
            if (info1 == null)
                return info2 == null;

            // The final comparison uses ordinal string equality on FullName, so letter case
            // matters.
            if (info2 == null)
                return false;

            // ReSharper disable once PossibleNullReferenceException
            // ReSharper disable once AssignNullToNotNullAttribute
            return info1.FullName == info2.FullName;
        }

        /// <summary>
        /// Points a folder and, recursively, all its subfolders at a new directory tree. Each
        /// subfolder becomes target\DisplayName. Device files are not touched until they are next
        /// saved.
        /// </summary>
        private void SetTargetDirectory(IOfflineFolder offlineFolder, DirectoryInfo targetDirectory)
        {
            if (offlineFolder == null) return;

            ProjectManager.GetDataElement<OfflineFolderDataElement>(offlineFolder).UpdateDirectory(targetDirectory);

            foreach (var projectElement in ProjectManager.GetElements(offlineFolder))
            {
                // Folder
                if (projectElement is IOfflineFolder folder)
                {
                    // Subfolder directories are built from display names, not from their previous
                    // directory names.
                    var directory = new DirectoryInfo(Path.Combine(targetDirectory.FullName, folder.DisplayName));
                    SetTargetDirectory(folder, directory);
                }
            }
        }

        /// <summary>
        /// Called on OnOfflineDataSaved.
        /// </summary>
        protected virtual void OnOfflineDataSaved()
        {
            // Handlers run synchronously on the saving thread.
            OfflineDataSaved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called on OnConnectionInformationChanged.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnConnectionInformationChanged(ConnectionInformationEventArgs e)
        {
            // Raised for both storing and removing connection information; on removal the
            // information in the event is null.
            ConnectionInformationChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Gets the file information list of the <paramref name="directory"/>.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="includeSubdirectories"> The include sub directories flag.</param>
        /// <returns>The <see cref="IEnumerable{FileInfo}" /> of directory.</returns>
        private IEnumerable<FileInfo> GetDeviceFileList(DirectoryInfo directory, bool includeSubdirectories)
        {
            // Returns the .lda and .gdc files of a directory. An access-denied error gives an
            // empty list, since GetFiles fails before any file is added.
            var searchResults = new List<FileInfo>();

            try
            {
                // GetFiles returns every file and the filtering happens in the loop. With
                // subdirectories included, a single unreadable subdirectory makes the whole search
                // fail.
                foreach (var file in directory.GetFiles("*.*", includeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                {
                    try
                    {
                        // Both checks run, but an extension matches at most one of the two, so no
                        // file is added twice.
                        if (file.Extension.EndsWith(LdaFileExtension, StringComparison.InvariantCultureIgnoreCase))
                            searchResults.Add(file);

                        if (file.Extension.EndsWith(GdcFileExtension, StringComparison.InvariantCultureIgnoreCase))
                            searchResults.Add(file);
                    }
                    catch (Exception ex)
                    {
                        tracing.Exception(ex);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                return searchResults;
            }

            return searchResults;
        }

        /// <summary>
        /// Exports offline data to the target directory.
        /// </summary>
        /// <param name="projectElement">The project element.</param>
        /// <param name="targetDirectory">The target directory.</param>
        /// <param name="notificationHandler">The notification handler.</param>
        public void ExportOfflineData(IProjectElement projectElement, DirectoryInfo targetDirectory, IProjectNotificationHandler notificationHandler)
        {
            // Unlike saving, exporting leaves the project's stored file paths and modified flags
            // as they were.
            tracing.EnterService(projectElement, targetDirectory, notificationHandler);

            if (projectElement == null) throw new ArgumentNullException(nameof(projectElement));
            if (targetDirectory == null) throw new ArgumentNullException(nameof(targetDirectory));
            if (notificationHandler == null) throw new ArgumentNullException(nameof(notificationHandler));

            // Folder
            if (projectElement is IOfflineFolder offlineFolder)
                ExportOfflineData(offlineFolder, targetDirectory, notificationHandler);

            // Device
            if (projectElement is IDevice device)
                ExportOfflineData(device, targetDirectory, notificationHandler);

            notificationHandler.NotifyFinished();

            tracing.LeaveService();
        }

        public void ExportOfflineData(IOfflineFolder offlineFolder, DirectoryInfo targetDirectory, IProjectNotificationHandler notificationHandler)
        {
            try
            {
                // The target directory is created on demand and written with fresh folder info,
                // with false passed for the double-axis flag.
                if (!targetDirectory.Exists)
                {
                    targetDirectory.Create();
                }

                // Double-axis entries are not written on export.
                ProjectManager.GetDataElement<OfflineFolderDataElement>(offlineFolder).WriteInfo(targetDirectory, notificationHandler, false);

                // Devices go into the target directory itself, and subfolders into subdirectories
                // named after their display names.
                foreach (var projectElement in ProjectManager.GetElements(offlineFolder))
                {
                    // Device
                    if (projectElement is IDevice device)
                        ExportOfflineData(device, targetDirectory, notificationHandler);

                    // Folder
                    if (projectElement is IOfflineFolder folder)
                        ExportOfflineData(folder, targetDirectory.CreateSubdirectory(folder.DisplayName), notificationHandler);
                }
            }
            catch (Exception ex)
            {
                // A failure reports this folder and stops exporting its remaining elements.
                // Failures inside a subfolder are caught by that subfolder's own call.
                notificationHandler.NotifyError(string.Format(CultureInfo.CurrentUICulture, Resources.SaveFolderFailed, offlineFolder.DisplayName));
                tracing.Exception(ex);
            }
        }

        /// <summary>
        /// Exports device's offline data to the target directory.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="targetDirectory">The target directory.</param>
        /// <param name="notificationHandler">The notification handler.</param>
        public void ExportOfflineData(IDevice device, DirectoryInfo targetDirectory, IProjectNotificationHandler notificationHandler)
        {
            // Kept outside the try so the error message can name the export path.
            string deviceFileName = "";
            FileInfo deviceFileCopy;
            string filename = "";

            try
            {
                var dataElement = ApplicationLogic.GetOfflineDeviceDataElementFromDevice(device);
                var deviceFileObject = dataElement.DeviceFile;

                // A device without a file gets a new file object named with a unique default name
                // in the target directory.
                if (deviceFileObject == null)
                {
                    string lda = GetDefaultFilename(device, LdaFileExtension);
                    filename = GetUniqueFilename(targetDirectory, lda);
                    deviceFileObject = dataElement.CreateDeviceFile(new FileInfo(Path.Combine(targetDirectory.FullName, filename)));
                }

                var file = new FileInfo(Path.Combine(targetDirectory.FullName, deviceFileObject.FileName));
                deviceFileName = file.FullName;

                bool replace = false;
                // An existing target asks the user. No exports under a unique variant of the
                // source file's name. Yes deletes the existing file and writes under the same
                // name.
                if (file.Exists)
                {
                    var customization = SystemManager.GetService<Lanrovel.Engineering.Customization.Contracts.Services.ICustomization>();
                    if (MessageBox.Show(Resources.FileExists + Environment.NewLine + Environment.NewLine + file.FullName + Environment.NewLine + Environment.NewLine + Resources.ReplaceFile,
                        customization.EasyStarter.Title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.No)
                    {
                        filename = Path.Combine(targetDirectory.FullName, GetUniqueFilename(targetDirectory, deviceFileObject.File.Name));
                        replace = true;
                    }
                    else
                    {
                        filename = Path.Combine(targetDirectory.FullName, file.Name);
                        File.Delete(file.ToString());
                    }
                }
                else
                {
                    // Without a conflict the source name is still passed through
                    // GetUniqueFilename, which returns it unchanged because nothing exists at that
                    // path.
                    filename = Path.Combine(targetDirectory.FullName, GetUniqueFilename(targetDirectory, deviceFileObject.File.Name));
                }                    

                // The original location is saved so the finally block can put it back.
                deviceFileCopy = deviceFileObject.File;

                try
                {
                    // The file object is pointed at the export path only for the duration of the
                    // write.
                    deviceFileObject.UpdateDeviceFile(new FileInfo(Path.Combine(filename)));
                    deviceFileObject.Write(device, false, replace);
                }
                finally
                {
                    // reset to original filename and path for consistency and to indicate if the device is modified.
                    deviceFileObject.UpdateDeviceFile(deviceFileCopy);
                }
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
                notificationHandler.NotifyError(string.Format(CultureInfo.CurrentUICulture, Resources.SaveDeviceFileFailed, deviceFileName, ex.Message));
            }
        }

        /// <summary>
        /// Exports device's offline data to the target directory.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="targetFile">The target directory.</param>
        /// <param name="notificationHandler">The notification handler.</param>
        public void ExportOfflineData(IDevice device, FileInfo targetFile, IProjectNotificationHandler notificationHandler)
        {
            // Exports one device to a chosen file path, with the same overwrite prompt and
            // temporary redirect as the directory overload.
            FileInfo file;
            string filename = "";
            bool replace = false;

            try
            {
                // Rebuilding the path from the directory and name gives the same full path as
                // targetFile.
                file = new FileInfo(Path.Combine(targetFile.Directory.FullName, targetFile.Name));

                if (file.Exists)
                {
                    var customization = SystemManager.GetService<Lanrovel.Engineering.Customization.Contracts.Services.ICustomization>();
                    if (MessageBox.Show(Resources.FileExists + Environment.NewLine + Environment.NewLine + file.FullName + Environment.NewLine + Environment.NewLine + Resources.ReplaceFile,
                        customization.EasyStarter.Title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation)
                        == System.Windows.Forms.DialogResult.No)
                    {
                        filename = Path.Combine(targetFile.Directory.FullName, GetUniqueFilename(targetFile.Directory, targetFile.Name));
                        replace = true;
                    }
                    else
                    {
                        filename = Path.Combine(targetFile.Directory.FullName, file.Name);
                        File.Delete(file.ToString());
                    }
                }
                else
                {
                    filename = Path.Combine(targetFile.Directory.FullName, GetUniqueFilename(targetFile.Directory, targetFile.Name));
                }

                var dataElement = ApplicationLogic.GetOfflineDeviceDataElementFromDevice(device);

                // A device without a file gets one created at the chosen export path. The finally
                // block then resets it to that same path.
                var deviceFileObject = dataElement.DeviceFile ?? dataElement.CreateDeviceFile(new FileInfo(filename));

                // The original path is kept so the device's stored location is restored after the
                // write, whether the write succeeds or fails.
                var deviceFileCopy = deviceFileObject.File;

                try
                {
                    //Filename is unknown if only the target file is known
                    deviceFileObject.UpdateDeviceFile(new FileInfo(filename));
                    deviceFileObject.Write(device, false, replace);
                }
                finally
                {
                    // reset to original filename and path for consistency and to indicate if the device is modified.
                    deviceFileObject.UpdateDeviceFile(deviceFileCopy);
                }

            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
                notificationHandler.NotifyError(string.Format(CultureInfo.CurrentUICulture, Resources.SaveDeviceFileFailed, filename, ex.Message));
            }
        }

        /// <summary>
        /// Returns the element name of the device's entry and the GUID of its partner in the same
        /// DoubleAxis element. Both are null when the document is empty or the GUID is not found.
        /// </summary>
        public Tuple<string, string> GetAxisAndGuidInfo(XmlDocument xmlDocument, string deviceGuid)
        {
            string axisType = null;
            string guid = null;

            if (xmlDocument.DocumentElement == null)
                return Tuple.Create(axisType, guid);

            //Get the node based on guid
            var deviceGuidNode = GetNodeByGuid(xmlDocument, deviceGuid);

            if (deviceGuidNode == null)
                return Tuple.Create(axisType, guid);
            
            // The element name serves as the axis type, which AddDoubleAxes expects to be "AxisA"
            // or "AxisB".
            axisType = deviceGuidNode.Name;

            // For an AxisA entry the partner is the next sibling. For an AxisB entry, which is
            // written last, there is no next sibling and the previous one is used.
            if (deviceGuidNode.NextSibling != null)
            {
                guid = deviceGuidNode.NextSibling.InnerText;
            }
            else if (deviceGuidNode.PreviousSibling != null)
            {
                guid = deviceGuidNode.PreviousSibling.InnerText;
            }

            return Tuple.Create(axisType, guid);
        }

        /// <summary>
        /// Extracted from the info.xml file based on the deviceGuid
        /// </summary>
        /// <param name="xmlDocument">The info.xml document.</param>
        /// <param name="deviceGuid">The device GUID.</param>
        /// <returns>The node holding the device GUID, or <c>null</c>.</returns>
        private XmlNode GetNodeByGuid(XmlDocument xmlDocument, string deviceGuid)
        {
            // Scans every child of every DoubleAxis element and compares its text with the GUID.
            XmlNode nodeByGuid = null;

            foreach (var doubleAxisGuidPairElement in xmlDocument.GetElementsByTagName(DoubleAxis))
            {
                var doubleAxisGuidPair = doubleAxisGuidPairElement as XmlNode;
                if (doubleAxisGuidPair == null)
                    continue;

                foreach (var pairedDeviceInfo in doubleAxisGuidPair.ChildNodes)
                {
                    var deviceInfo = pairedDeviceInfo as XmlNode;
                    if (deviceInfo == null)
                        continue;

                    // The scan does not stop at a match, so if the GUID appears more than once the
                    // last occurrence is returned.
                    if (deviceInfo.InnerText != deviceGuid) continue;

                    nodeByGuid = deviceInfo;
                }
            }

            return nodeByGuid;
        }

        /// <summary>
        /// Reads the GUID from a preview of the device file itself, rather than from the device
        /// application the way GetUniqueIdentifier does.
        /// </summary>
        private string GetGuidFromDeviceFile(DeviceFile deviceFile)
        {
            string guid = null;

            var appContent = LDAPreview.OpenPreview(deviceFile.File);

            // A preview without a result object gives null, and the device is not entered into the
            // double-axis dictionary.
            if (appContent.ResultObject != null)
            {
                guid = appContent.ResultObject.LDAArchive.UniqueIdentifierGuid.ToString();
            }

            return guid;
        }
    }
}
