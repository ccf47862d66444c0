namespace Lanrovel.Gui.DeviceToolbox.DeviceDetails
{
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
    using Lanrovel.Engineering.Communication.Contracts.Services;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.Engineering.WpfInfrastructure;
    using Lanrovel.Gui.Common;
    using Lanrovel.Gui.DeviceToolbox.DeviceViewModel;
    using Lanrovel.Gui.DeviceToolbox.Properties;
    using Lanrovel.Model.Device;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// Represents a view model that handles the details shown for elements of the <see cref="DeviceView"/>.
    /// </summary>
    public class DetailsViewModel : BindableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DetailsViewModel"/> class.
        /// </summary>
        public DetailsViewModel()
        {
            this.Items = new ObservableCollection<DetailsItem>();
            // Services are injected only when the system manager is running; otherwise the
            // dependency properties stay null, and Update will fail on the first service it calls.
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }

            this.CopyCommand = new DelegateCommand(this.DoCopy);
        }

        /// <summary>
        /// Gets or sets the device module manager.
        /// </summary>
        /// <value>
        /// The device module manager.
        /// </value>
        [Dependency]
        public IDeviceModuleManager DeviceModuleManager { get; set; }

        /// <summary>
        /// Gets or sets the connection manager.
        /// </summary>
        /// <value>
        /// The connection manager.
        /// </value>
        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        /// <summary>
        /// Gets or sets the description manager.
        /// </summary>
        /// <value>
        /// The manager.
        /// </value>
        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        /// <summary>
        /// Gets or sets the LXD description manager.
        /// </summary>
        /// <value>
        /// The LXD description manager.
        /// </value>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        /// <summary>
        /// Gets or sets the module repository access.
        /// </summary>
        /// <value>
        /// The module repository access.
        /// </value>
        [Dependency]
        public IModuleRepositoryAccess ModuleRepositoryAccess { get; set; }

        /// <summary>
        /// Gets or sets the application manager.
        /// </summary>
        /// <value>
        /// The application manager.
        /// </value>
        [Dependency]
        public IApplicationManager ApplicationManager { get; set; }

        /// <summary>
        /// Gets or sets the device application manager.
        /// </summary>
        /// <value>
        /// The device application manager.
        /// </value>
        [Dependency]
        public IDeviceApplicationManager DeviceApplicationManager { get; set; }

        /// <summary>
        /// Gets or sets the frame facade.
        /// </summary>
        /// <value>
        /// The frame facade.
        /// </value>
        [Dependency]
        public IOfflineFrameFacade OfflineFrameFacade { get; set; }

        /// <summary>
        /// Gets or sets the communication service.
        /// </summary>
        [Dependency]
        public ICommunication Communication { get; set; }

        /// <summary>
        /// Gets a view models representing the details shown for the current selection in the <see cref="DeviceView"/>.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        public ObservableCollection<DetailsItem> Items { get; }

        /// <summary>
        /// Gets the copy command.
        /// </summary>
        /// <value>
        /// The copy command.
        /// </value>
        public ICommand CopyCommand { get; }

        /// <summary>
        /// Clears the <see cref="Items" /> collection.
        /// </summary>
        public void Clear()
        {
            // Removing the entries raises a reset notification, so bound views empty at once.
            this.Items.Clear();
        }

        /// <summary>
        /// Updates the <see cref="Items"/> collection based on the given <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The element to update the details for.</param>
        public void Update(Element element)
        {
            // Clearing before the null check means a null element leaves the list empty rather
            // than showing the previous selection.
            this.Items.Clear();
            if (element == null)
            {
                return;
            }

            if (element is OfflineFolder offlineFolder)
            {
                // A dash is shown instead of an empty value when no source directory can be
                // resolved for the folder.
                var directoryPath = "-";
                var sourceDirectory = this.OfflineFrameFacade.GetSourceDirectory(offlineFolder.ProjectElement);
                if (sourceDirectory != null)
                {
                    directoryPath = sourceDirectory.FullName;
                }

                this.Items.Add(new DetailsItem(Resources.FilePathCaption, directoryPath));
                return;
            }

            if (element is Device device)
            {
                // The project element may not be an IDevice; then the device, module and
                // application entries are skipped, but an offline device still reaches
                // AddFileInfos with a null device.
                var deviceElement = device.ProjectElement as IDevice;
                if (deviceElement != null)
                {
                    foreach (var entry in DetailsInfoProvider.GetDeviceInfos(deviceElement))
                    {
                        this.Items.Add(new DetailsItem(entry.Key, entry.Value));
                    }

                    foreach (var entry in DetailsInfoProvider.GetDeviceModulesInfos(deviceElement))
                    {
                        this.Items.Add(new DetailsItem(entry.Key, entry.Value));
                    }

                    foreach (var entry in DetailsInfoProvider.GetApplicationInfos(deviceElement))
                    {
                        this.Items.Add(new DetailsItem(entry.Key, entry.Value));
                    }
                }

                // No return follows this block, so the type check below still runs for every
                // device; an element that is both a Device and an UnidentifiedDevice would get
                // both sets of entries.
                if (device is OfflineDevice)
                {
                    this.AddFileInfos(deviceElement);
                }
            }

            // The channel is read with a null-conditional, so a missing connection passes null to
            // the connection manager for both the address path and the bus server text.
            if (element is UnidentifiedDevice unidentifiedDevice)
            {
                this.Items.Add(
                    new DetailsItem(Resources.AddressPathCaption, this.ConnectionManager.GetDisplayAddressPath(unidentifiedDevice.Connection)));
                this.Items.Add(
                    new DetailsItem(Resources.BusServerCaption, this.ConnectionManager.GetChannelDisplayText(unidentifiedDevice.Connection?.Channel)));
            }
        }

        /// <summary>
        /// Adds detailed information about the device application file to the <see cref="Items"/> collection.
        /// </summary>
        /// <param name="device">The device representing the device application.</param>
        private void AddFileInfos(IDevice device)
        {
            FileInfo file;

            // The file of a loaded device application takes precedence; the offline frame file is
            // only used when no application is found for the device.
            var application = this.DeviceApplicationManager.GetDeviceApplication(device);
            if (application != null)
            {
                file = application.File;
            }
            else
            {
                file = this.OfflineFrameFacade.GetFile(device);
            }

            // When neither source yields a file, no file entries are added at all rather than
            // placeholder rows.
            if (file != null)
            {
                this.Items.Add(new DetailsItem(Resources.FileCaption, file.Name));
                // This reuses the same caption as the folder path entry, so folders and offline
                // devices show their directory under one label.
                this.Items.Add(new DetailsItem(Resources.FilePathCaption, file.DirectoryName));
            }
        }

        /// <summary>
        /// Copies the contents of the <see cref="Items"/> collection to the clipboard using the default culture settings.
        /// In case of an error the user is informed by a message box.
        /// </summary>
        private void DoCopy()
        {
            try
            {
                var builder = new System.Text.StringBuilder();
                foreach (var item in this.Items)
                {
                    // Each row is written as label, tab, value, so pasting into a spreadsheet puts
                    // labels and values in two columns. Formatting uses the regional settings
                    // rather than the current thread culture.
                    builder.AppendFormat(CultureSettings.RegionalSettings, "{0}\t{1}", item.Label, item.Value);
                    builder.AppendLine();
                }

                // Clipboard access can fail while another process holds the clipboard open, which
                // is why the whole copy is wrapped in a catch-all.
                Clipboard.SetText(builder.ToString());
            }
            catch
            {
                // Any exception, including one from building the text, ends in this message box;
                // nothing is rethrown or logged, and the clipboard keeps its previous content.
                MessageBox.Show(
                    Resources.ErrorCopyToClipboard,
                    Resources.Error,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
        }
    }
}
