/*
 * Saves offline devices and folders to disk and exports copies of them, for commands built on this
 * base. The availability properties check the navigator selection, the offline root folder and
 * double-axis pairing, so that a linked axis is never saved without its partner. SaveAs chooses
 * between saving the whole tree, one device, or a batch of devices. For a batch, the nested
 * FileNameDictionary works out file names in fixed passes and asks the user about clashes; a
 * SaveForm then runs a callback that saves each device and writes the axis pairs to info.xml. The
 * constructor subscribes to ProjectManager.IsModifiedChanged and Dispose unsubscribes, so the
 * subscription lives as long as the command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Practices.Unity;
using WpfSaveAs = Lanrovel.Frame.EASYStarter.Gui.Wpf.SaveAs;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Strategies.i750;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using WpfInfrastructure = Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Lanrovel.EASYStarter.Gui;
using Lanrovel.EASYStarter.Commands.Properties;

namespace Lanrovel.EASYStarter.Commands
{
    /// <summary>
    /// Derived commands call Save, SaveAs or SaveCopyAs and read CanExecuteSave or
    /// CanExecuteSaveAs. The [Dependency] properties are filled by Unity property injection, so
    /// they are only usable after the container has built the instance, not inside the constructor.
    /// </summary>
    public abstract class OpenSaveCommandBase : CommandBase
    {
        /// <summary>
        /// Configuration key for the last folder the user picked. Every folder dialog here opens
        /// there, and SelectTargetFile falls back to it. Each folder picker writes it back after an
        /// existing folder is chosen.
        /// </summary>
        private const string LastDirectoryOption = "LastOfflineSelectedDirectory";

        protected OpenSaveCommandBase()
        {
            // A change to any element's modified state re-raises CanExecuteChanged, so command
            // availability is recomputed. Dispose removes this handler; without that,
            // ProjectManager would keep the command alive.
            ProjectManager.IsModifiedChanged += ProjectManagerOnIsModifiedChanged;
        }

        [Dependency]
        public IOfflineFrameFacade OfflineFrameFacade { get; set; }

        [Dependency]
        public IConfiguration Configuration { get; set; }

        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager { get; set; }

        /// <summary>
        /// Gives the double-axis link between devices, which ContainsBothAxes and
        /// GetDoubleAxisTupleList use to find each device's partner axis.
        /// </summary>
        [Dependency]
        public IDoubleAxes DoubleAxes
        {
            get; set;
        }

        /// <summary>
        /// Executes the save command for the passed project elements
        /// </summary>
        /// <param name="projectElements">The project elements that is to be saved.</param>
        /// <param name="saveModifiedOnly">if set to <c>true</c> only modified project elements are saved.</param>
        public bool Save(IEnumerable<IProjectElement> projectElements, bool saveModifiedOnly)
        {
            if (projectElements == null)
            {
                throw new ArgumentNullException("projectElements");
            }

            // Only offline elements are kept and the rest are dropped without notice, so a mixed
            // selection saves just its offline part.
            var projectElementList = new List<IProjectElement>();
            foreach (var projectElement in projectElements)
            {
                if (OfflineFrameFacade.IsOfflineElement(projectElement))
                {
                    projectElementList.Add(projectElement);
                }
            }

            // An empty input, or one with no offline elements, counts as success and no dialog is
            // shown.
            if (projectElementList.Count == 0)
            {
                return true;
            }

            // SaveForm does the actual saving in a modal dialog, and its Success flag is the
            // result. The using block disposes the form after it closes.
            using (var dlg = new SaveForm())
            {
                dlg.Initialize(projectElementList, saveModifiedOnly);
                dlg.ShowDialog(MainForm);
                return dlg.Success;
            }
        }

        /// <summary>
        /// Determines whether this instance can execute with the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can execute with the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanExecute(object parameter)
        {
            // Enabled only when the Offline application switch is not set. IsVisible uses the same
            // test, so the command is hidden whenever it is disabled.
            return !ApplicationController.IsSwitchSet(ApplicationSwitches.Offline);
        }

        public override bool IsVisible
        {
            get
            {
                return !ApplicationController.IsSwitchSet(ApplicationSwitches.Offline);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first. The event is unhooked only on the managed path
            // (disposing true), which matches the subscription made in the constructor.
            base.Dispose(disposing);

            if (disposing)
            {
                ProjectManager.IsModifiedChanged -= ProjectManagerOnIsModifiedChanged;
            }
        }

        #region [File Save]
        /// <summary>
        /// Determines whether the Save command can be executed.
        /// The command can be executed is the source-folder is set.
        /// </summary>
        protected bool CanExecuteSave
        {
            get
            {
                // Plain Save needs an offline root that already has a source directory on disk,
                // meaning the project was saved before. After that, the selection must pass the
                // double-axis rules.
                IOfflineFolder rootOfflineFolder = OfflineFrameFacade.OfflineFolderRoot;
                if (rootOfflineFolder == null)
                {
                    return false;
                }

                if (OfflineFrameFacade.GetSourceDirectory(rootOfflineFolder) == null)
                {
                    return false;
                }

                return CanSaveDoubleAxesDevices();
            }
        }

        /// <summary>
        /// Rules in order. A single selected root folder is allowed. A single offline device is
        /// allowed if it passes CanSaveDoubleAxisDevice and either has no file yet or an .lda file.
        /// Any other selection needs a root with no source directory, must contain only offline
        /// devices, and must hold both axes of every double axis.
        /// </summary>
        protected bool CanExecuteSaveAs
        {
            get
            {
                var rootOfflineFolder = OfflineFrameFacade.OfflineFolderRoot;
                if (rootOfflineFolder == null)
                {
                    return false;
                }

                // Worked out before the single-selection branch but only used after it. A root
                // that is already bound to a directory therefore blocks batch save-as but not root
                // or single-device save-as.
                var isDeviceFolderAlreadyExisting = OfflineFrameFacade.GetSourceDirectory(rootOfflineFolder) != null;

                if (Navigator.SelectedElements.Count == 1)
                {
                    var element = Navigator.SelectedElements[0];
                    if (element == rootOfflineFolder)
                    {
                        // The root node is the only selected node
                        // --> Supported if at least one offline device exists below
                        return true;
                    }

                    var device = element as IDevice;
                    if (device != null && OfflineFrameFacade.IsOfflineElement(element))
                    {
                        if (CanSaveDoubleAxisDevice(device))
                        {
                            var file = OfflineFrameFacade.GetFile(device);
                            if (file == null)
                            {
                                // Not yet saved
                                return true;
                            }

                            // Case-insensitive, so "Axis.LDA" passes and "Axis.xml" makes the
                            // command unavailable.
                            return file.Name.EndsWith(".lda", StringComparison.InvariantCultureIgnoreCase);
                        }
                        return false;
                    }
                }

                if (isDeviceFolderAlreadyExisting)
                {
                    return false;
                }

                // With an empty selection this loop does nothing and ContainsBothAxes of an empty
                // list returns true, so the property is true.
                foreach (var projectElement in Navigator.SelectedElements)
                {
                    var device = projectElement as IDevice;
                    if (device == null)
                    {
                        // Only allow saving devices
                        return false;
                    }

                    if (!OfflineFrameFacade.IsOfflineElement(device))
                    {
                        // Only allow saving of offline devices
                        return false;
                    }
                }

                // Every element was checked as an offline device above, so the cast yields no null
                // here.
                return ContainsBothAxes(Navigator.SelectedElements.Select(s => s as IDevice));
            }
        }

        /// <summary>
        /// Selection check behind CanExecuteSave. Unlike CanExecuteSaveAs, a single selected
        /// element must pass IsOfflineElement before the root test. A single element that is
        /// neither the root nor a device falls through to the pairing check at the end. Several
        /// elements must all be offline devices.
        /// </summary>
        protected bool CanSaveDoubleAxesDevices()
        {
            var rootOfflineFolder = OfflineFrameFacade.OfflineFolderRoot;
            if (Navigator.SelectedElements.Count == 1)
            {
                var element = Navigator.SelectedElements[0];
                if (!OfflineFrameFacade.IsOfflineElement(element))
                {
                    return false;
                }
                if (element == rootOfflineFolder)
                {
                    // The root node is the only selected node
                    // --> Supported if at least one offline device exists below
                    return true;
                }

                var device = element as IDevice;
                if (device != null)
                {
                    return CanSaveDoubleAxisDevice(device);
                }
            }
            else
            {
                foreach (var projectElement in Navigator.SelectedElements)
                {
                    if (!(projectElement is IDevice))
                    {
                        // Only allow saving devices or double axes
                        return false;
                    }

                    if (!OfflineFrameFacade.IsOfflineElement(projectElement))
                    {
                        // Only allow saving of offline devices or double axes
                        return false;
                    }
                }
            }

            // Reached for multi-selections and for a single element that is neither the root nor a
            // device. For a single non-device element, the cast passes a null entry to the pairing
            // check.
            return ContainsBothAxes(Navigator.SelectedElements.Select(s => s as IDevice));
        }

        /// <summary>
        /// Dispatch follows the same order as CanExecuteSaveAs: a root selected alone goes to
        /// SaveAsAll, a single offline device goes to the WPF dialog, and anything else is saved as
        /// a batch. The double-axis checks are not repeated here.
        /// </summary>
        protected void SaveAs()
        {
            var rootElement = OfflineFrameFacade.OfflineFolderRoot;
            if (rootElement == null)
            {
                return;
            }

            if (Navigator.SelectedElements.Count == 1)
            {
                var element = Navigator.SelectedElements[0];
                var rootOfflineFolder = rootElement;
                if (element == rootOfflineFolder)
                {
                    SaveAsAll();
                    return;
                }

                var device = element as IDevice;
                if (device != null && OfflineFrameFacade.IsOfflineElement(element))
                {
                    SaveAsSingleDevice(device);
                    return;
                }
            }

            // A root already bound to a directory ends a batch save-as here without a message.
            var isDeviceFolderAlreadyExisting = OfflineFrameFacade.GetSourceDirectory(rootElement) != null;
            if (isDeviceFolderAlreadyExisting)
            {
                return;
            }

            // Uses the navigator's list of selected offline devices rather than SelectedElements.
            // An empty list does nothing.
            var offlineDevices = Navigator.SelectedOfflineDevices;
            if (offlineDevices.Count > 0)
            {
                SaveAsDeviceCollection(offlineDevices);
            }
        }

        /// <summary>
        /// Returns true when there is no root, false when the folder picker is cancelled, and
        /// otherwise SaveForm's Success. The outer loop repeats until the chosen folder can be
        /// listed and is empty. The inner loop repeats until an existing folder is chosen.
        /// </summary>
        protected bool SaveAsAll()
        {
            if (OfflineFrameFacade.OfflineFolderRoot == null)
            {
                return true;
            }

            bool valid;

            DirectoryInfo targetDirectory = null;

            do
            {
                // Read again on each outer pass. The folder that was just rejected has already
                // been stored, so the picker reopens at it. If nothing is stored, the user's
                // Personal folder is used.
                var lastSelectedDirectory = Configuration.GetValue(LastDirectoryOption, Environment.GetFolderPath(Environment.SpecialFolder.Personal));

                using (var dlg = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog())
                {
                    dlg.IsFolderPicker = true;
                    dlg.Title = Resources.SelectEmptyFolder;
                    var invalid = false;
                    // The flag named invalid becomes true once an existing folder is picked, and
                    // that ends this loop.
                    while (!invalid)
                    {
                        if (!string.IsNullOrEmpty(lastSelectedDirectory))
                        {
                            dlg.InitialDirectory = lastSelectedDirectory;
                        }

                        // Any result other than Ok counts as a cancel, and nothing is saved.
                        if (dlg.ShowDialog(MainForm.Handle) != Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
                        {
                            // User canceled
                            return false;
                        }

                        if (Directory.Exists(dlg.FileName))
                        {
                            targetDirectory = new DirectoryInfo(dlg.FileName);
                            // The folder is stored both as the last directory in local storage and
                            // in the OfflineFolders folder-browser list, which is saved again with
                            // its configured folders.
                            Configuration.SetValue(StorageOption.LocalStorage, LastDirectoryOption, dlg.FileName);

                            invalid = true;
                            var folderBrowserConfig = Configuration.GetFolderBrowserConfiguration("OfflineFolders", "LastSelectedOfflineFolder", dlg.FileName);
                            folderBrowserConfig.StoreFolders(folderBrowserConfig.ConfiguredFolders, dlg.FileName);
                        }
                        else
                        {
                            // The picked path does not exist, so the user is warned and the picker
                            // opens again.
                            MessageBox.Show(MainForm, Resources.RenameError, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }

                // Check if the directory is writeable and if the directory is empty
                if (!IsWritable(targetDirectory))
                {
                    valid = false;
                    MessageBox.Show(MainForm, Resources.TargetFolderNotAccessable, Resources.LorlaTixEasyStarter, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // Any entry, file or subfolder, makes the folder count as non-empty. For
                    // example, one subfolder gives Length 1, an error is shown and the whole
                    // picking starts over.
                    valid = (targetDirectory.GetFileSystemInfos().Length == 0);
                    if (!valid)
                    {
                        MessageBox.Show(MainForm, Resources.TargetFolderNotEmpty, Resources.LorlaTixEasyStarter, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            } while (!valid);

            using (var dlg = new SaveForm())
            {
                // The chosen empty folder is handed to SaveForm, which saves the tree there. Its
                // Success flag becomes the method's result.
                dlg.Initialize(targetDirectory, false);
                dlg.ShowDialog(MainForm);
                return dlg.Success;
            }
        }

        /// <summary>
        /// Reports whether FileInfo accepts the dialog's path. FileInfo throws
        /// NotSupportedException for path formats it rejects, such as a colon inside the path.
        /// </summary>
        private bool IsFileSupported(FileInfo fileInfo, SaveFileDialog dlg)
        {
            try
            {
                fileInfo = new FileInfo(dlg.FileName);
                return true;
            }
            catch (System.NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// A directory counts as writable when listing its entries does not throw
        /// UnauthorizedAccessException. No write is tried, and any other exception from the listing
        /// reaches the caller.
        /// </summary>
        private bool IsWritable(DirectoryInfo directory)
        {
            try
            {
                directory.GetFileSystemInfos();
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }

        private void SaveAsSingleDevice(IDevice device)
        {
            // The view model gets the device and the dialog's Close method, so it can close its
            // own window.
            var savaAsDlg = new WpfSaveAs.SaveAsDialog();
            savaAsDlg.DataContext = new WpfSaveAs.SaveAsDialogViewModel(device, savaAsDlg.Close);
            // Makes the WinForms main window the owner of the WPF dialog, so the dialog stays
            // modal over it. The dialog's result is not read.
            WpfInfrastructure.WindowInteropProvider.SetOwner(savaAsDlg, MainForm);
            savaAsDlg.ShowDialog();
        }

        /// <summary>
        /// Batch save-as. The user picks an existing folder, with no emptiness or writability
        /// check. The file names are settled next, which may ask the user about clashes. A SaveForm
        /// callback then saves each device under its chosen name and records the double-axis pairs.
        /// Cancelling the picker saves nothing.
        /// </summary>
        private void SaveAsDeviceCollection(IEnumerable<IDevice> offlineDevices)
        {
            if (OfflineFrameFacade.OfflineFolderRoot == null)
            {
                //No Offline Element available
                return;
            }
            // Turned into a list once because the devices are gone through three times: for the
            // pairs, for the file names and in the save callback.
            var offlineDevicesList = offlineDevices.ToList();
            // Pairs are taken from every selected device, so info.xml also lists pairs whose files
            // are later skipped.
            var doubleAxesTuplesList = GetDoubleAxisTupleList(offlineDevicesList);

            // Get the target directory
            DirectoryInfo targetDirectory = null;
            var lastSelectedDirectory = Configuration.GetValue(LastDirectoryOption, Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            using (var dlg = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog())
            {
                dlg.Title = Resources.SelectFolder;
                dlg.IsFolderPicker = true;
                var invalid = false;
                while (!invalid)
                {
                    if (!string.IsNullOrEmpty(lastSelectedDirectory))
                    {
                        dlg.InitialDirectory = lastSelectedDirectory;
                    }

                    if (dlg.ShowDialog(MainForm.Handle) != Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
                    {
                        // User canceled
                        return;
                    }

                    if (Directory.Exists(dlg.FileName))
                    {
                        targetDirectory = new DirectoryInfo(dlg.FileName);
                        Configuration.SetValue(StorageOption.LocalStorage, LastDirectoryOption, dlg.FileName);

                        invalid = true;
                        var folderBrowserConfig = Configuration.GetFolderBrowserConfiguration("OfflineFolders", "LastSelectedOfflineFolder", dlg.FileName);
                        folderBrowserConfig.StoreFolders(folderBrowserConfig.ConfiguredFolders, dlg.FileName);
                    }
                    else
                    {
                        MessageBox.Show(MainForm, Resources.RenameError, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }

            // Configure the save process
            var fileNameDictionary = CreateFileNames(offlineDevicesList, targetDirectory);

            // Save the complete folder structure
            using (var dlg = new SaveForm())
            {
                // SaveForm runs this callback with its notification handler. The target directory
                // is set on the facade first, because each SaveOfflineData call below saves into
                // it.
                dlg.Initialize(notificationHandler =>
                {
                    OfflineFrameFacade.SetTargetDirectory(targetDirectory);

                    foreach (var device in offlineDevicesList)
                    {
                        var targetFileName = fileNameDictionary.GetTargetFileName(device);
                        // A skipped device has a null name and is left out of the save.
                        if (!string.IsNullOrEmpty(targetFileName))
                        {
                            OfflineFrameFacade.SetTargetFileName(device, targetFileName);
                            OfflineFrameFacade.SaveOfflineData(device, false, notificationHandler);
                        }
                    }

                    // Save doubleaxes infos in info.xml
                    if (doubleAxesTuplesList.Any())
                    {
                        // Only reached after the picker loop ended with an existing folder, so
                        // targetDirectory is set here.
                        if (targetDirectory?.FullName != null)
                        {
                            var file = new FileInfo(Path.Combine(targetDirectory.FullName, "info.xml"));

                            if (!file.Exists)
                            {
                                var xDoc = new XmlDocument();
                                var rootElement = xDoc.CreateElement("FolderInfo");
                                rootElement.SetAttribute("FormatVersion", new Version(1, 0, 0, 0).ToString());
                                xDoc.AppendChild(rootElement);
                                var descriptionElement = xDoc.CreateElement("Description");
                                rootElement.AppendChild(descriptionElement);
                                descriptionElement.AppendChild(xDoc.CreateCDataSection(""));
                                xDoc.Save(file.FullName);
                            }

                            OfflineFrameFacade.WriteDoubleAxisInformation(file, doubleAxesTuplesList);
                        }
                    }
                });
                dlg.ShowDialog(MainForm);
            }
        }

        private void ProjectManagerOnIsModifiedChanged(object sender, ProjectElementEventArgs projectElementEventArgs)
        {
            // Fires for any element's change, with no filtering by sender.
            OnCanExecuteChanged();
        }

        #region [Create file names]

        /// <summary>
        /// Four passes, each of which needs the one before. First the default names, then names
        /// made unique within the batch, then names checked against the folder, then the user's
        /// clash choices. Example: two devices both default to "Drive.lda" and the folder already
        /// has "Drive.lda". The unique names become Drive.lda and Drive~1.lda. The first clashes on
        /// disk and gets the rename candidate Drive~2.lda. The dialog offers "~2".
        /// </summary>
        private FileNameDictionary CreateFileNames(IEnumerable<IDevice> offlineDevices, DirectoryInfo targetDirectory)
        {
            var fileNameDictionary = new FileNameDictionary();

            // Calculate default file names
            var devices = offlineDevices.ToList();
            foreach (var device in devices)
            {
                // The full path is built only to read back its Name, so only the last path segment
                // of the default name is kept.
                var fileInfo = new FileInfo(Path.Combine(targetDirectory.FullName, OfflineFrameFacade.GetDefaultFilename(device, ".lda", DeviceNameLayout.Default)));
                fileNameDictionary.Add(device, fileInfo.Name);
            }

            // Generate unique file names
            foreach (var device in devices)
            {
                fileNameDictionary.CreateUniqueFileName(device);
            }

            // Generate target file names
            foreach (var device in devices)
            {
                fileNameDictionary.CreateUniqueTargetFileName(device, targetDirectory);
            }

            // Find file name conflicts
            var deviceConflictResult = DeviceFileConflictForm.ResultType.Unknown;
            // The previous answer goes into the next dialog's Initialize, starting with Overwrite.
            var dialogResult = DeviceFileConflictForm.ResultType.Overwrite;
            foreach (var device in devices)
            {
                if (!fileNameDictionary.HasConflict(device))
                {
                    // No file of that name exists in the folder, so the unique name is used as it
                    // is.
                    fileNameDictionary.SetTargetFileName(device, fileNameDictionary.GetUniqueFileName(device));
                    continue;
                }

                var fileInfo = new FileInfo(Path.Combine(targetDirectory.FullName, fileNameDictionary.GetUniqueFileName(device)));

                var fileConflictResult = deviceConflictResult;
                if (fileConflictResult == DeviceFileConflictForm.ResultType.Unknown)
                {
                    using (var dlg = new DeviceFileConflictForm())
                    {
                        // The rename suffix is shown without dots. For example, "~2." is shown as
                        // "~2".
                        dlg.Initialize(fileInfo.FullName, fileNameDictionary.GetUniqueTargetExtension(device).Replace(".", ""), dialogResult);
                        dlg.ShowDialog(MainForm);

                        // The answer applies to this device. If UseAlways is ticked, it is stored
                        // so later clashes are settled without asking.
                        fileConflictResult = dialogResult = dlg.Result;
                        if (dlg.UseAlways)
                        {
                            deviceConflictResult = fileConflictResult;
                        }
                    }
                }

                // Overwrite keeps the clashing unique name, so the existing file is replaced when
                // saving. Rename uses the ~n name from the third pass. Skip stores null, which the
                // save callback leaves out.
                if (fileConflictResult == DeviceFileConflictForm.ResultType.Overwrite)
                {
                    fileNameDictionary.SetTargetFileName(device, fileNameDictionary.GetUniqueFileName(device));
                }
                else
                if (fileConflictResult == DeviceFileConflictForm.ResultType.Rename)
                {
                    fileNameDictionary.SetTargetFileName(device, fileNameDictionary.GetUniqueTargetFileName(device));
                }
                else
                if (fileConflictResult == DeviceFileConflictForm.ResultType.Skip)
                {
                    fileNameDictionary.SetTargetFileName(device, null); // Skip the file
                }
            }

            return fileNameDictionary;
        }

        /// <summary>
        /// Per-device tables keyed by device, filled in call order: Add, CreateUniqueFileName,
        /// CreateUniqueTargetFileName, then SetTargetFileName. Each getter indexes its dictionary
        /// directly, so reading a device before its pass has filled the entry throws
        /// KeyNotFoundException.
        /// </summary>
        private class FileNameDictionary
        {
            private readonly Dictionary<IDevice, string> defaultFileNames = new Dictionary<IDevice, string>();
            private readonly Dictionary<IDevice, string> uniqueFileNames = new Dictionary<IDevice, string>();

            private readonly Dictionary<IDevice, string> uniqueTargetFileNames = new Dictionary<IDevice, string>();
            /// <summary>
            /// Filled only for devices whose name already exists in the folder. It holds the suffix
            /// of the rename candidate, such as "~2.".
            /// </summary>
            private readonly Dictionary<IDevice, string> uniqueTargetExtension = new Dictionary<IDevice, string>();

            private readonly Dictionary<IDevice, string> targetFileNames = new Dictionary<IDevice, string>(); // null = skip
            private readonly Dictionary<IDevice, bool> hasConflict = new Dictionary<IDevice, bool>();

            public void Add(IDevice device, string defaultFileName)
            {
                defaultFileNames[device] = defaultFileName;
            }

            /// <summary>
            /// Starts at the default name and tries ~1, ~2 and so on until no earlier device in the
            /// batch holds the name. Example: a third "Drive.lda" finds Drive.lda and Drive~1.lda
            /// taken and ends with Drive~2.lda.
            /// </summary>
            public void CreateUniqueFileName(IDevice device)
            {
                var uniqueFileName = defaultFileNames[device];
                var i = 0;
                while (uniqueFileNames.ContainsValue(uniqueFileName))
                {
                    i++;

                    // Starts again from the default name on each try, so suffixes do not pile up
                    // into names like Drive~1~2.lda.
                    uniqueFileName = defaultFileNames[device];

                    // Replace affects every dot, so "Drive.v2.lda" becomes "Drive~1.v2~1.lda".
                    uniqueFileName = uniqueFileName.Replace(".", $"~{i}.");
                }
                uniqueFileNames[device] = uniqueFileName;
            }

            /// <summary>
            /// A name with no file in the folder is kept and marked as no clash. Devices without a
            /// clash also enter uniqueTargetFileNames, so later rename candidates avoid them.
            /// </summary>
            public void CreateUniqueTargetFileName(IDevice device, DirectoryInfo targetDirectory)
            {
                var uniqueFileName = uniqueFileNames[device];

                var fileInfo = new FileInfo(Path.Combine(targetDirectory.FullName, uniqueFileName));
                if (!fileInfo.Exists)
                {
                    uniqueTargetFileNames[device] = uniqueFileName;
                    hasConflict[device] = false;
                    return;
                }
                hasConflict[device] = true;

                // Rename candidates are built from the default name, not the unique name. A
                // candidate is rejected if another device's unique name, an earlier rename target
                // or an existing file already uses it.
                var i = 0;
                string str;
                do
                {
                    i++;

                    uniqueFileName = defaultFileNames[device];
                    str = $"~{i}.";
                    uniqueFileName = uniqueFileName.Replace(".", str);
                } while (uniqueFileNames.ContainsValue(uniqueFileName) ||
                         uniqueTargetFileNames.ContainsValue(uniqueFileName) ||
                         new FileInfo(Path.Combine(targetDirectory.FullName, uniqueFileName)).Exists);
                uniqueTargetFileNames[device] = uniqueFileName;
                // The suffix of the last candidate tried, which is the accepted one, is kept for
                // the clash dialog.
                uniqueTargetExtension[device] = str;
            }

            public string GetUniqueFileName(IDevice device)
            {
                return uniqueFileNames[device];
            }

            public string GetUniqueTargetFileName(IDevice device)
            {
                return uniqueTargetFileNames[device];
            }

            public string GetUniqueTargetExtension(IDevice device)
            {
                return uniqueTargetExtension[device];
            }

            public string GetTargetFileName(IDevice device)
            {
                // Throws if CreateFileNames never set this device. A stored null means the device
                // is skipped.
                return targetFileNames[device];
            }

            public void SetTargetFileName(IDevice device, string targetFileName)
            {
                targetFileNames[device] = targetFileName;
            }

            public bool HasConflict(IDevice device)
            {
                return hasConflict[device];
            }
        }
        #endregion
        #endregion

        #region [File SaveCopyAs]
        /// <summary>
        /// Writes a copy through ExportOfflineData rather than SaveOfflineData. A single selected
        /// device asks for a file. Any other selection asks for a folder, which opens at the common
        /// parent's source directory, and the folder structure below that parent is rebuilt there.
        /// A cancel, or no common offline folder, ends without saving.
        /// </summary>
        protected void SaveCopyAs()
        {
            // Get the parent folder of all selected elements
            var parent = GetCommonParent(Navigator.SelectedElements);
            if (parent == null)
            {
                return;
            }
            // May be null for a folder never saved. The folder picker then falls back to the last
            // stored directory.
            var defaultDirectory = OfflineFrameFacade.GetSourceDirectory(parent);

            // Selection
            var device = Navigator.SelectedElements.FirstOrDefault() as IDevice;
            var isSingleDeviceSelected = Navigator.SelectedElements.Count == 1 && device != null;

            FileInfo targetFile = null;
            DirectoryInfo targetDirectory = null;
            if (isSingleDeviceSelected)
            {
                // Get the save as file
                targetFile = SelectTargetFile(device);
                if (targetFile == null)
                {
                    // Canceled
                    return;
                }
            }
            else
            {
                // Get the target directory
                targetDirectory = SelectTargetDirectory(defaultDirectory, false);
                if (targetDirectory == null)
                {
                    // Canceled
                    return;
                }
            }

            // *********** Save As starten ***********
            using (var dlg = new SaveForm())
            {
                dlg.Initialize(notificationHandler =>
                {
                    if (isSingleDeviceSelected)
                    {
                        // Save single device
                        SaveCopy(device, targetFile, notificationHandler);
                    }
                    else
                    {
                        // Save group
                        SaveCopy(Navigator.SelectedElements, parent, targetDirectory, notificationHandler);
                    }
                });
                dlg.ShowDialog(MainForm);
            }
        }

        /// <summary>
        /// Combines the selected elements pair by pair. A folder counts as itself and a device
        /// counts as its parent folder. Other element kinds, and parents that are not offline
        /// folders, add nothing. Example: folders R/A/B and R/A/C give R/A, and a device directly
        /// in R/A also gives R/A.
        /// </summary>
        private IOfflineFolder GetCommonParent(IEnumerable<IProjectElement> projectElements)
        {
            IOfflineFolder parent = null;
            foreach (var element in projectElements)
            {
                var folder = element as IOfflineFolder;
                if (folder != null)
                {
                    parent = GetCommonParent(parent, folder);
                    continue;
                }

                var d = element as IDevice;
                if (d != null)
                {
                    parent = GetCommonParent(parent, ProjectManager.GetParent(d) as IOfflineFolder);
                }
            }
            return parent;
        }

        /// <summary>
        /// A null on either side returns the other side. Otherwise it walks up from folder1 until
        /// it reaches a folder that is folder2 or one of its ancestors. Example: B and C, both
        /// children of A, give A. The walk relies on both folders being in one tree.
        /// </summary>
        private IOfflineFolder GetCommonParent(IOfflineFolder folder1, IOfflineFolder folder2)
        {
            if (folder1 == null)
            {
                return folder2;
            }
            if (folder2 == null)
            {
                return folder1;
            }

            var folder = folder1;
            while (!IsAncestor(folder, folder2))
            {
                folder = ProjectManager.GetParent(folder) as IOfflineFolder;
            }
            return folder;
        }

        /// <summary>
        /// Includes the folder itself, because f starts as folder. The comparison is by reference,
        /// since == on interface types compares references.
        /// </summary>
        private bool IsAncestor(IOfflineFolder parent, IOfflineFolder folder)
        {
            var f = folder;
            while (f != null)
            {
                if (f == parent)
                {
                    return true;
                }

                f = ProjectManager.GetParent(f) as IOfflineFolder;
            }
            return false;
        }

        /// <summary>
        /// The dialog starts at the device's existing file. If there is none, it uses the source
        /// directory, or else the last stored folder, with the default name. The loop repeats until
        /// the path is accepted by FileInfo and its folder can be listed. Cancel returns null.
        /// </summary>
        private FileInfo SelectTargetFile(IDevice device)
        {
            bool valid;
            var file = OfflineFrameFacade.GetFile(device);
            if (file == null)
            {
                var directory = OfflineFrameFacade.GetSourceDirectory(device);
                file = new FileInfo(Path.Combine(directory?.FullName ?? Configuration.GetValue(LastDirectoryOption, Environment.GetFolderPath(Environment.SpecialFolder.Personal)), OfflineFrameFacade.GetDefaultFilename(device, "lda", DeviceNameLayout.Default)));
            }

            do
            {
                using (var dlg = new SaveFileDialog())
                {
                    dlg.Title = Resources.SaveCopyAsTitle;
                    // Prompts and existence checks are turned off, so any typed path comes back
                    // and is checked by this method instead.
                    dlg.OverwritePrompt = false;
                    dlg.CheckFileExists = false;
                    dlg.CheckPathExists = false;
                    dlg.AddExtension = true;
                    dlg.DefaultExt = "lda";
                    dlg.InitialDirectory = file.Directory?.FullName;
                    dlg.FileName = file.Name;
                    // Example: extension ".lda" gives "*.lda|*.lda|*.*|*.*", that is, a matching
                    // filter and an all-files filter, each shown as its own pattern.
                    dlg.Filter = "*" + file.Extension + "|*" + file.Extension + "|*.*|*.*";

                    if (dlg.ShowDialog(MainForm) != DialogResult.OK)
                    {
                        return null; // Canceled
                    }

                    try
                    {
                        // If this throws, file keeps its earlier value. IsFileSupported then tests
                        // the same path, fails, and the loop repeats, so the old value is not
                        // returned.
                        file = new FileInfo(dlg.FileName);
                    }
                    catch (NotSupportedException)
                    {
                        MessageBox.Show(MainForm, Resources.FilePathTooLong, Resources.LorlaTixEasyStarter, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    if (!IsFileSupported(file, dlg))
                    {
                        valid = false;
                        // In a do-while loop, continue jumps to the condition. With valid false,
                        // the dialog is shown again.
                        continue;
                    }

                    // Check if the directories are writeable
                    if (!IsWritable(file.Directory))
                    {
                        valid = false;
                        MessageBox.Show(MainForm, Resources.TargetFolderNotAccessable, Resources.LorlaTixEasyStarter, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }
                    valid = true;
                }
            } while (!valid);
            return file;
        }

        /// <summary>
        /// The flag only picks the title, and SaveCopyAs passes false. The dialog opens at the
        /// given directory, which after one rejected pass is the folder just picked, or else at the
        /// last stored folder. Unlike SaveAsAll, a non-empty folder is accepted.
        /// </summary>
        private DirectoryInfo SelectTargetDirectory(DirectoryInfo targetDirectory, bool isSingleDeviceConnected)
        {
            bool valid;
            do
            {
                var lastSelectedDirectory = Configuration.GetValue(LastDirectoryOption, Environment.GetFolderPath(Environment.SpecialFolder.Personal));

                using (var dlg = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog())
                {
                    dlg.IsFolderPicker = true;
                    dlg.Title = isSingleDeviceConnected ? Resources.SaveCopyAsTitle : Resources.SelectFolderTitle;
                    var invalid = false;
                    while (!invalid)
                    {
                        if (targetDirectory != null)
                        {
                            dlg.InitialDirectory = targetDirectory.FullName;
                        }
                        else if (!string.IsNullOrEmpty(lastSelectedDirectory))
                        {
                            dlg.InitialDirectory = lastSelectedDirectory;
                        }

                        if (dlg.ShowDialog(MainForm.Handle) != Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
                        {
                            // User canceled
                            return null;
                        }

                        if (Directory.Exists(dlg.FileName))
                        {
                            targetDirectory = new DirectoryInfo(dlg.FileName);
                            Configuration.SetValue(StorageOption.LocalStorage, LastDirectoryOption, dlg.FileName);

                            invalid = true;
                            var folderBrowserConfig = Configuration.GetFolderBrowserConfiguration("OfflineFolders", "LastSelectedOfflineFolder", dlg.FileName);
                            folderBrowserConfig.StoreFolders(folderBrowserConfig.ConfiguredFolders, dlg.FileName);
                        }
                        else
                        {
                            MessageBox.Show(MainForm, Resources.RenameError, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }

                // Check if the directory is writeable
                if (!IsWritable(targetDirectory))
                {
                    valid = false;
                    MessageBox.Show(MainForm, Resources.TargetFolderNotAccessable, Resources.LorlaTixEasyStarter, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Jumps to the loop condition with valid false, which reopens the picker at
                    // the rejected folder.
                    continue;
                }
                valid = true;
            } while (!valid);

            return targetDirectory;
        }

        private void SaveCopy(IDevice device, FileInfo targetFile, IProjectNotificationHandler notificationHandler)
        {
            OfflineFrameFacade.ExportOfflineData(device, targetFile, notificationHandler);
        }

        /// <summary>
        /// Each selected element is exported into the folder that matches its place under the
        /// common parent. Afterwards, the double-axis pairs of the devices that
        /// ProjectManager.GetElements returns for the common parent are written to info.xml in the
        /// target. This includes devices that were not selected.
        /// </summary>
        private void SaveCopy(ReadOnlyCollection<IProjectElement> projectElements, IOfflineFolder commonParent, DirectoryInfo targetDirectory, IProjectNotificationHandler notificationHandler)
        {
            foreach (var projectElement in projectElements)
            {
                var directory = CreateDirectory(projectElement, commonParent, targetDirectory);
                OfflineFrameFacade.ExportOfflineData(projectElement, directory, notificationHandler);
            }

            // Save doubleaxes infos in info.xml
            var devices = ProjectManager.GetElements(commonParent).Select(c => c as IDevice).Where(d => d != null);
            var doubleAxesTuplesList = GetDoubleAxisTupleList(devices);

            var file = new FileInfo(Path.Combine(targetDirectory.FullName, "info.xml"));
            if (!file.Exists)
            {
                // When there is no info.xml and no pairs, nothing is written. An existing info.xml
                // is updated even when the list of pairs is empty.
                if (!doubleAxesTuplesList.Any())
                {
                    return;
                }

                // info.xml doesn't exists. Create new file
                var xDoc = new XmlDocument();
                var rootElement = xDoc.CreateElement("FolderInfo");
                rootElement.SetAttribute("FormatVersion", new Version(1, 0, 0, 0).ToString());
                xDoc.AppendChild(rootElement);
                var descriptionElement = xDoc.CreateElement("Description");
                rootElement.AppendChild(descriptionElement);
                descriptionElement.AppendChild(xDoc.CreateCDataSection(""));
                xDoc.Save(file.FullName);

                OfflineFrameFacade.WriteDoubleAxisInformation(file, doubleAxesTuplesList);
            }
            else
            {
                OfflineFrameFacade.WriteDoubleAxisInformation(file, doubleAxesTuplesList);
            }
        }

        /// <summary>
        /// Maps an element to a folder under targetDirectory. The common parent maps to
        /// targetDirectory itself, which is created if missing. A device maps to its parent's
        /// folder. A folder adds a subfolder named after its DisplayName. Example: the selected
        /// folder P/A/B with common parent P gives target\A\B. Any other element kind throws
        /// NotImplementedException.
        /// </summary>
        private DirectoryInfo CreateDirectory(IProjectElement projectElement, IOfflineFolder commonParent, DirectoryInfo targetDirectory)
        {
            if (projectElement == commonParent)
            {
                if (!targetDirectory.Exists)
                {
                    targetDirectory.Create();
                }
                return targetDirectory;
            }

            var d1 = projectElement as IDevice;
            if (d1 != null)
            {
                return CreateDirectory(ProjectManager.GetParent(d1), commonParent, targetDirectory);
            }

            var f1 = projectElement as IOfflineFolder;
            if (f1 != null)
            {
                // CreateSubdirectory creates missing folders and returns existing ones, so a
                // folder shared by several selected elements is reused.
                return CreateDirectory(ProjectManager.GetParent(f1), commonParent, targetDirectory).CreateSubdirectory(f1.DisplayName);
            }

            throw new NotImplementedException();
        }
        #endregion

        #region utilities
        /// <summary>
        /// A null device is refused, and a device with no double-axis strategy is allowed. The
        /// strategy holds state, so Device must be set before AxisType is read. Only AxisType 0 is
        /// allowed.
        /// </summary>
        private bool CanSaveDoubleAxisDevice(IDevice device)
        {
            if (device == null)
            {
                return false;
            }

            var doubleAxesStrategy = DeviceStrategyManager.GetStrategy<IDoubleAxis>(device);
            if (doubleAxesStrategy == null)
            {
                // If there is no doubleAxis strategy then all devices are "single"
                return true;
            }

            doubleAxesStrategy.Device = device;

            return doubleAxesStrategy.AxisType == 0;
        }

        /// <summary>
        /// True when every device that belongs to a double axis has its linked axis in the same
        /// list. Example: X linked to Y; [X] gives false and [X, Y] gives true. Devices outside any
        /// double axis do not affect the result.
        /// </summary>
        private bool ContainsBothAxes(IEnumerable<IDevice> offlineDevices)
        {
            var devicesList = offlineDevices.ToList();

            foreach (var device in devicesList)
            {
                if (DoubleAxes.IsPartOfDoubleAxis(device))
                {
                    var secondaryDevice = DoubleAxes.GetLinkedAxis(device);

                    if (!devicesList.Contains(secondaryDevice))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// One tuple per pair, ordered by whichever axis comes first. Its partner is marked as
        /// checked, so the pair is not added again. Example: [X, Y, Z] with X linked to Y gives
        /// [(X, Y)]. A partner outside the input is still paired, and a null partner gives (device,
        /// null).
        /// </summary>
        private List<Tuple<IDevice, IDevice>> GetDoubleAxisTupleList(IEnumerable<IDevice> offlineDevices)
        {
            var tuplesList = new List<Tuple<IDevice, IDevice>>();
            var checkedDevices = new List<IDevice>();
            foreach (var device in offlineDevices)
            {
                if (!checkedDevices.Contains(device) && DoubleAxes.IsPartOfDoubleAxis(device))
                {
                    checkedDevices.Add(device);
                    var linkedAxis = DoubleAxes.GetLinkedAxis(device);
                    if (linkedAxis != null && !checkedDevices.Contains(linkedAxis))
                    {
                        checkedDevices.Add(linkedAxis);
                    }

                    tuplesList.Add(new Tuple<IDevice, IDevice>(device, linkedAxis));
                }
            }
            return tuplesList;
        }
        #endregion
    }
}
