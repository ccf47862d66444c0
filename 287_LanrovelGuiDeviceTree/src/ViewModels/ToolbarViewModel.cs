/*
 * Backs a device-tree toolbar with commands that add, remove and rename project elements, identify
 * unidentified online devices, link offline devices to online ones, drop those links, and combine
 * or separate double-axis devices. The constructor asks SystemManager to fill the [Dependency]
 * service properties, then builds the commands and subscribes to service events. Selection comes
 * from Navigator, or, for unidentified devices, from the online folders of the
 * DeviceListViewModel. A device counts as online when its connection state is not Disconnected. An
 * offline device's connection is rebuilt from the connection information that OfflineFrameFacade
 * stores for it. OnSelectionChanged, link changes, connection-information changes and the
 * restore-connections flag all make the commands re-query whether they can run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Lanrovel.EASYStarter.Commands;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Strategies.i750;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Gui.DeviceInsertionControls.Online;
using Lanrovel.Gui.DeviceToolbox.DeviceSelection;
using Lanrovel.Gui.DeviceToolbox.DeviceViewModel;
using Lanrovel.Gui.DeviceTree.Rename;
using Lanrovel.Gui.DeviceTree.Views;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Lanrovel.Wpf.CommonDialogs.View;
using Lanrovel.Wpf.CommonDialogs.ViewModel;
using Microsoft.Practices.Unity;
using Folder = Lanrovel.Gui.DeviceToolbox.DeviceViewModel.Folder;
using IDevice = Lanrovel.Model.Device.IDevice;
using IProjectElement = Lanrovel.Model.ProjectManager.IProjectElement;
using Resources = Lanrovel.Gui.DeviceTree.Properties.Resources;

namespace Lanrovel.Gui.DeviceTree.ViewModels
{
    internal class ToolbarViewModel : BindableObject
    {
        /// <summary>
        /// Channel ids whose connections may need a username and password.
        /// HasConnectionWhereCredentialsMightBeRelevant checks them with List.Contains, an exact,
        /// case-sensitive string match, to decide whether to prompt for credentials before
        /// identification.
        /// </summary>
        private static readonly List<string> idsOfChannelsWhereCredentialsMightBeRelevant =
            new List<string>
            {
                "EngineeringInterface",
                "{BEFE7F49-8639-4348-9156-5BD41CA3ED25}",
                "{4E5C5AE5-363F-48A2-8EBB-C0B12BE286BA}"
            };

        /// <summary>
        /// Its OnlineFolders.SelectedItems is the only source the UnidentifiedDevices property
        /// reads, so refresh works on what is selected in the online list rather than on the
        /// Navigator selection.
        /// </summary>
        private readonly DeviceListViewModel deviceListViewModel;

        /// <summary>
        /// When SystemManager is not initialized the constructor returns at once, so the services,
        /// all command properties and all event subscriptions stay unset. InjectServices must run
        /// before the subscriptions below, because ApplicationController, OfflineFrameFacade and
        /// DeviceLinks are injected properties and are null until then.
        /// </summary>
        public ToolbarViewModel( DeviceListViewModel deviceListViewModel )
        {
            this.deviceListViewModel = deviceListViewModel;
            if (!SystemManager.IsInitialized)
                return;
            SystemManager.InjectServices( this );
            AddDeviceCommand = new AddDeviceCommand();
            // The add and remove commands work out their own tooltips, so each change is passed on
            // as PropertyChanged for the matching tooltip property and bound tooltips refresh.
            AddDeviceCommand.TooltipChanged += AddDeviceCommandOnTooltipChanged;
            RemoveCommand = new RemoveProjectElementsCommand();
            RemoveCommand.TooltipChanged += RemoveDeviceCommandOnTooltipChanged;
            RenameCommand = new RenameCommand();
            RefreshCommand = new DelegateCommand( RefreshUnidentifiedDevices, CanRefreshUnidentifiedDevices );
            SelectLinksCommand = new DelegateCommand( SelectLinks, CanSelectLinks );
            RemoveLinkCommand = new DelegateCommand( RemoveLinks, CanRemoveLinks );
            CombineSeparateDevicesCommand = new DelegateCommand(
                CombineSeparateDevices, CanCombineSeparateDevices );

            // These handlers only re-raise CanExecuteChanged. Availability therefore follows the
            // restore-connections flag, stored connection information and device links without any
            // selection change.
            ApplicationController.IsRestoreConnectionsActiveChanged +=
                ApplicationControllerOnIsRestoreConnectionsActiveChanged;
            OfflineFrameFacade.ConnectionInformationChanged +=
                OfflineFrameFacadeOnConnectionInformationChanged;
            DeviceLinks.DeviceLinkAdded += OnDeviceLinksChanged;
            DeviceLinks.DeviceLinkRemoved += OnDeviceLinksChanged;
        }

        /// <summary>
        /// Unity sets every [Dependency] property during SystemManager.InjectServices in the
        /// constructor. None of them is set again afterwards.
        /// </summary>
        [Dependency]
        public IConfiguration Configuration { get; set; }

        [Dependency]
        public IProjectManager ProjectManager { get; set; }

        [Dependency]
        public IDeviceManager DeviceManager { get; set; }

        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager { get; set; }

        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        [Dependency]
        public ICommunication Communication { get; set; }

        [Dependency]
        public IApplicationController ApplicationController { get; set; }

        [Dependency]
        public IApplicationLogic ApplicationLogic { get; set; }

        [Dependency]
        public INavigator Navigator { get; set; }

        [Dependency]
        public IDeviceLinks DeviceLinks { get; set; }

        [Dependency]
        public IDoubleAxes DoubleAxes { get; set; }

        [Dependency]
        public IDeviceApplicationManager DeviceApplicationManager { get; set; }

        [Dependency]
        public IOfflineFrameFacade OfflineFrameFacade { get; set; }

        public CommandBase AddDeviceCommand { get; }

        public CommandBase RemoveCommand { get; }

        public IEnumerable<IProjectElement> SelectedElements
        {
            // Lazily filtered, so each enumeration reads Navigator.SelectedElements again and
            // drops null entries.
            get { return from e in Navigator.SelectedElements where e != null select e; }
        }

        public DelegateCommand RefreshCommand { get; }

        public DelegateCommand SelectLinksCommand { get; }

        public DelegateCommand RemoveLinkCommand { get; }

        public RenameCommand RenameCommand { get; }

        public DelegateCommand CombineSeparateDevicesCommand { get; }

        public bool IsOnlineListFixed
        {
            // Read straight from ApplicationController each time. This class raises no
            // PropertyChanged for it.
            get { return ApplicationController.IsFixOnlineDevicesActive; }
        }

        public string AddDeviceToolTip
        {
            get { return AddDeviceCommand.Tooltip; }
        }

        public string SelectLinksToolTip
        {
            get { return Resources.SelectLinksTooltip; }
        }

        public string RemoveLinkHeader
        {
            get { return Resources.Removelink; }
        }

        public string RemoveDeviceToolTip
        {
            get { return RemoveCommand.Tooltip; }
        }

        public string CombineSeparateDoubleAxisDevicesToolTip
        {
            get
            {
                // There are three tooltips. The disabled text appears unless exactly one offline
                // device with a double-axis strategy is selected. Otherwise the text is combine or
                // separate, matching the branch CombineSeparateDevices takes on
                // IsPartOfDoubleAxis.
                if (!CanCombineSeparateDevices())
                    return Resources.CombineSeparateDisabedTooltip;
                return !IsAlreadyDoubleAxis()
                    ? Resources.CombineDevicesToolTip
                    : Resources.SeparateDevicesToolTip;
            }
        }

        public void OnSelectedElementsChanged()
        {
        }

        private void AddDeviceCommandOnTooltipChanged( object sender, EventArgs eventArgs )
        {
            OnPropertyChanged( "AddDeviceToolTip" );
        }

        private void RemoveDeviceCommandOnTooltipChanged( object sender, EventArgs eventArgs )
        {
            OnPropertyChanged( "RemoveDeviceToolTip" );
        }

        /// <summary>
        /// Identifies the unidentified devices selected in the online list. Each successful result
        /// is inserted, the new element replaces the placeholder in the Navigator selection, and
        /// the placeholder is removed from the project.
        /// </summary>
        private void RefreshUnidentifiedDevices()
        {
            var selectedItems = new List<IProjectElement>( SelectedElements );
            // When the selection is a single folder, for example [OnlineFolder], selectedItems
            // becomes null. The Navigator selection is then left as it was at the end instead of
            // being rebuilt.
            if ((selectedItems.Count == 1) && (selectedItems[0] is IFolder))
                selectedItems = null;
            // May prompt for credentials and write them onto the connections. The result holds one
            // entry per distinct connection, so the form shows each connection once.
            var unidentifiedDevices = GetUnidentifiedDevicesWithRefreshedCredentials( UnidentifiedDevices );

            using (var identificationForm = new IdentificationForm(
                (from c in unidentifiedDevices.Keys select new IdentificationInfo( c )).ToList()))
            {
                if (identificationForm.ShowDialog() == DialogResult.OK)
                {
                    foreach (var identificationItem in identificationForm.IdentificationItems)
                    {
                        // Aborted or unresolved items keep their unidentified device in the
                        // project and in the selection.
                        if (identificationItem.Aborted || (identificationItem.IdentificationResult == null))
                            continue;

                        // Gets the inserted device, a new unidentified element when device
                        // creation is not permitted, or null.
                        IProjectElement element = Insert( identificationItem );

                        UnidentifiedDevice unidentifiedDevice;
                        // The lookup uses the connection objects as dictionary keys. An
                        // identification item whose connection is not one of the selected ones is
                        // handled only when its DoubleAxisCheck is set.
                        if (!unidentifiedDevices.TryGetValue( identificationItem.Connection, out unidentifiedDevice ))
                        {
                            var doubleAxes = identificationItem.DoubleAxisCheck;
                            if (!doubleAxes)
                                continue;

                            // Wraps every unidentified device in the current project (recursive
                            // search) and takes the first whose Connection equals the item's
                            // connection. If none matches, the item is skipped.
                            unidentifiedDevice = (from u
                                                      in ProjectManager.GetElementsByType<IUnidentifiedDevice>(
                                                          ProjectManager.CurrentProject, true )
                                                  select new UnidentifiedDevice( u )
                                                  into d
                                                  where d.Connection.Equals( identificationItem.Connection )
                                                  select d).FirstOrDefault();
                        }

                        if (unidentifiedDevice == null)
                            continue;

                        if (selectedItems != null)
                        {
                            // List.Remove does nothing when the placeholder was not in the
                            // selection. The new element is still added when it exists.
                            selectedItems.Remove( unidentifiedDevice.UnidentifiedDeviceObject );
                            if (element != null)
                                selectedItems.Add( element );
                        }

                        // Runs even when Insert returned null, so a successfully identified
                        // connection always loses its placeholder.
                        ApplicationLogic.RemoveUnidentifiedDevice( unidentifiedDevice.UnidentifiedDeviceObject );
                    }
                }
            }

            if (selectedItems != null)
                Navigator.SelectElements( selectedItems );

            // The set of unidentified devices has changed, so the refresh command's availability
            // is evaluated again.
            RefreshCommand.RaiseCanExecuteChanged();
        }

        private static bool HasConnectionWhereCredentialsMightBeRelevant( UnidentifiedDevice unidentifiedDevice )
        {
            // Every link in the null-conditional chain must exist. A device without a connection,
            // channel or channel id yields false.
            return (unidentifiedDevice?.Connection?.Channel?.Id != null) &&
                   idsOfChannelsWhereCredentialsMightBeRelevant.Contains( unidentifiedDevice.Connection.Channel.Id );
        }

        /// <summary>
        /// Builds a connection-to-device map for identification. It shows a login dialog without
        /// skip or cancel only when at least one device uses a listed channel. When the dialog is
        /// not confirmed with true, or both username and password are empty, the map is returned
        /// with the existing credentials.
        /// </summary>
        private static Dictionary<IConnection, UnidentifiedDevice> GetUnidentifiedDevicesWithRefreshedCredentials(
            IList<UnidentifiedDevice> unidentifiedDevices )
        {
            var dictionaryWithOldCredentials = new Dictionary<IConnection, UnidentifiedDevice>();
            // Two selected devices may share a connection, for example when a device is selected
            // both directly and through its folder. Such a connection is kept only once.
            foreach (var unidentifiedDevice in unidentifiedDevices)
                dictionaryWithOldCredentials[unidentifiedDevice.Connection] = unidentifiedDevice;

            if (!unidentifiedDevices.Any( HasConnectionWhereCredentialsMightBeRelevant ))
                return dictionaryWithOldCredentials;

            var vm = new LoginViewModel( Resources.PleaseEnterCredentialsIfRelevant )
                         {
                             HideSkip = true,
                             HideCancel = true
                         };
            var win = new LoginWindow
                          {
                              DataContext = vm
                          };
            WindowInteropProvider.SetOwnerFromMainForm( win );
            var result = win.ShowDialog();
            if (!result.HasValue || !result.Value || (string.IsNullOrEmpty( vm.Username ) && string.IsNullOrEmpty( vm.Password )))
                return dictionaryWithOldCredentials;

            // The map is rebuilt after the credentials are assigned, with the same last-wins rule
            // for devices that share a connection.
            dictionaryWithOldCredentials.Clear();
            foreach (var unidentifiedDevice in unidentifiedDevices)
            {
                // The same username and password are set on every selected device's connection,
                // including connections whose channel is not in the list.
                unidentifiedDevice.Connection.Credentials = new Credentials( vm.Username, vm.Password );
                dictionaryWithOldCredentials[unidentifiedDevice.Connection] = unidentifiedDevice;
            }

            return dictionaryWithOldCredentials;
        }

        private bool CanRefreshUnidentifiedDevices()
        {
            // Recomputes the full selection walk, including every selected folder's subtree, each
            // time the command is queried.
            return UnidentifiedDevices.Count > 0;
        }

        private IList<UnidentifiedDevice> UnidentifiedDevices
        {
            // Adds directly selected unidentified devices, then every unidentified device nested
            // anywhere inside a selected folder, in selection order. A device reached both ways
            // appears twice.
            get
            {
                var unidentifiedDevices = new List<UnidentifiedDevice>();
                foreach (var item in deviceListViewModel.OnlineFolders.SelectedItems)
                {
                    var unidentifiedDevice = item as UnidentifiedDevice;
                    if (unidentifiedDevice != null)
                        unidentifiedDevices.Add( unidentifiedDevice );
                    var folder = item as Folder;
                    if (folder != null)
                        unidentifiedDevices.AddRange( GetUnidentifiedDevices( folder ) );
                }

                return unidentifiedDevices;
            }
        }

        /// <summary>
        /// Depth-first recursion. A device comes before the contents of any later subfolder, for
        /// example Folder[U1, Sub[U2], U3] gives U1, U2, U3.
        /// </summary>
        private static IEnumerable<UnidentifiedDevice> GetUnidentifiedDevices( Folder folder )
        {
            var unidentifiedDevices = new List<UnidentifiedDevice>();
            foreach (var element in folder.Elements)
            {
                var unidentifiedDevice = element as UnidentifiedDevice;
                if (unidentifiedDevice != null)
                    unidentifiedDevices.Add( unidentifiedDevice );
                var subFolder = element as Folder;
                if (subFolder != null)
                    unidentifiedDevices.AddRange( GetUnidentifiedDevices( subFolder ) );
            }

            return unidentifiedDevices;
        }


        /// <summary>
        /// Turns one identification item into a project element. A missing connection or result
        /// gives null. An aborted item becomes an unidentified device from its connection. A device
        /// whose creation is permitted goes into the online root folder and is returned. Otherwise
        /// an unidentified device is built from the result. Both callers skip aborted and
        /// unresolved items, so from them only the last two outcomes occur.
        /// </summary>
        private IProjectElement Insert( IdentificationItem item )
        {
            if (item?.Connection == null)
                return null;

            if (item.Aborted)
            {
                return ApplicationLogic.AddUnidentifiedDevice( item.Connection, UnidentificationReason.Aborted );
            }

            if (item.IdentificationResult == null)
                return null;

            if ((item.Device != null) && item.IdentificationResult.DeviceSecurity.DeviceCreationPermitted)
            {
                IOnlineFolder onlineFolder = GetOnlineRootFolder();
                ProjectManager.Insert( onlineFolder, item.Device );
                return item.Device;
            }

            if (item.IdentificationResult == null)
                return null;
                
            return ApplicationLogic.AddUnidentifiedDevice( item.IdentificationResult, UnidentificationReason.Aborted );
        }

        private IOnlineFolder GetOnlineRootFolder()
        {
            IOnlineFolder onlineFolder;

            // The false argument limits the search to folders directly under the project.
            ReadOnlyCollection<IOnlineFolder> onlineFolders = ProjectManager.GetElementsByType<IOnlineFolder>(
                ProjectManager.CurrentProject,
                false
            );

            // The first existing online folder is reused. Otherwise a new one is created and
            // inserted at the project root, so later calls find it.
            if (onlineFolders.Count > 0)
            {
                onlineFolder = onlineFolders[0];
            }
            else
            {
                onlineFolder = SystemManager.GetService<IObjectFactory>().CreateOnlineFolder(
                                   Resources.OnlineDevicesFolder );
                ProjectManager.Insert( ProjectManager.CurrentProject, onlineFolder );
            }

            return onlineFolder;
        }

        /// <summary>
        /// Called when the selection changes. It re-queries all six selection-dependent commands.
        /// AddDeviceCommand is not among them and follows only the restore-connections event.
        /// </summary>
        public void OnSelectionChanged()
        {
            OnPropertyChanged( "SelectedElements" );
            RemoveCommand.OnCanExecuteChanged();
            SelectLinksCommand.RaiseCanExecuteChanged();
            RemoveLinkCommand.RaiseCanExecuteChanged();
            RefreshCommand.RaiseCanExecuteChanged();
            RenameCommand.RaiseCanExecuteChanged();
            CombineSeparateDevicesCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Tries four ways to link and select in order, stopping at the first that applies: select
        /// the counterparts when every selected device is linked; let the user pick an online
        /// device for a lone offline device without stored connection; link offline devices whose
        /// stored connection resolves to an online device; identify the remaining connections and
        /// link compatible results.
        /// </summary>
        private void SelectLinks()
        {
            // SelectAllLinkedDevices also returns true for an empty selection, and then selects an
            // empty list.
            if (SelectAllLinkedDevices())
            {
                SelectLinksCommand.RaiseCanExecuteChanged();
                return;
            }

            // Gives null when the one-device case does not apply or the user cancels the picker.
            // In that case the stored-connection pass below runs.
            IDevice onlineDevice = AssignConnectionFromOnlineDevice();
            if (onlineDevice != null)
            {
                Navigator.SelectElements( new List< IProjectElement > { onlineDevice } );
                SelectLinksCommand.RaiseCanExecuteChanged();
                return;
            }

            var selectedDevices = Navigator.SelectedOfflineDevices;
            var insertableConnections = new Dictionary< IConnection, IDevice >();
            var selectedDevicesAndTheirMatchingOnlineDevices = new List< IDevice >();

            // A linked device adds its counterpart. An unlinked device with stored connection
            // information either links to the single matching online device or queues its
            // connection for identification. Devices without stored connection are ignored.
            foreach (var offlineDevice in selectedDevices)
            {
                var linkedDevice = DeviceLinks.GetLinkedDevice( offlineDevice );
                if (linkedDevice != null)
                {
                    selectedDevicesAndTheirMatchingOnlineDevices.Add( linkedDevice );
                }
                else if (OfflineDeviceHasConnection( offlineDevice ))
                {
                    var device = GetMatchingOnlineDevice( offlineDevice );
                    if (device == null)
                    {
                        var connectionInformation = OfflineFrameFacade.GetConnectionInformation( offlineDevice );
                        if (connectionInformation != null && connectionInformation.IsValid)
                        {
                            var connection = ConnectionManager.CreateConnection( connectionInformation );
                            // A connection is queued only when no project element already uses it
                            // and it is not yet queued. Two offline devices storing the same
                            // connection therefore give one entry, owned by the first, and
                            // Dictionary.Add never sees a duplicate key.
                            if (connection != null && !ApplicationLogic.IsConnectionInUse( connection ) &&
                                   !insertableConnections.ContainsKey( connection ))
                            {
                                insertableConnections.Add( connection, offlineDevice );
                            }
                        }
                    }
                    else
                    {
                        // Incompatible matches are neither linked nor selected.
                        if (ApplicationLogic.AreDevicesCompatible( offlineDevice, device ))
                        {
                            DeviceLinks.AddDeviceLink( device, offlineDevice, false );
                            selectedDevicesAndTheirMatchingOnlineDevices.Add( device );
                        }
                    }
                }
            }

            if (insertableConnections.Count > 0)
            {
                var sharedDeviceDescription = false;
                // Identification runs only when the hint window returns true. A null or false
                // result skips the whole step.
                if (ShowHintWindow( insertableConnections.Count, out sharedDeviceDescription ).GetValueOrDefault())
                {
                    var identificationInfos = new List<IdentificationInfo>();
                    foreach (var insertableConnection in insertableConnections)
                    {
                        IDeviceDescription deviceDescription = null;
                        // With the shared-description option, each connection is identified
                        // against the description of the offline device that queued it, and the
                        // link is created with the same flag.
                        if (sharedDeviceDescription)
                            deviceDescription = DescriptionManager.GetDescription( insertableConnection.Value );
                        identificationInfos.Add(
                            new IdentificationInfo( insertableConnection.Key, deviceDescription ) );
                    }

                    using (var identificationForm = new IdentificationForm( identificationInfos ))
                    {
                        if (identificationForm.ShowDialog() == DialogResult.OK)
                        {
                            foreach (var identificationItem in identificationForm.IdentificationItems)
                            {
                                if (identificationItem.Aborted || (identificationItem.IdentificationResult == null))
                                    continue;

                                var element = Insert( identificationItem ) as IDevice;
                                IDevice offlineDevice = null;
                                // The identified connection is mapped back to the offline device
                                // that queued it. Results for any other connection are skipped.
                                if (insertableConnections.ContainsKey( identificationItem.Connection ))
                                    offlineDevice = insertableConnections[identificationItem.Connection];

                                if (element == null || offlineDevice == null)
                                    continue;

                                if (ApplicationLogic.AreDevicesCompatible( offlineDevice, element ))
                                {
                                    DeviceLinks.AddDeviceLink( offlineDevice, element, sharedDeviceDescription );
                                    selectedDevicesAndTheirMatchingOnlineDevices.Add( element );
                                }
                            }
                        }
                    }
                }
            }

            // The selection changes only when at least one device was found or linked.
            if (selectedDevicesAndTheirMatchingOnlineDevices.Count > 0)
                Navigator.SelectElements( selectedDevicesAndTheirMatchingOnlineDevices );

            SelectLinksCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Shows the count of queued connections in a hint message formatted with
        /// CultureSettings.Language. It returns the raw dialog result and reads the
        /// shared-description choice whatever button closed the window.
        /// </summary>
        private static bool? ShowHintWindow( int numberOfInsertableConnections , out bool useSharedDeviceDescription)
        {
            var vm = new InsertOnlineDevicesHintViewModel( string.Format( 
                CultureSettings.Language, 
                Resources.OfflineDevicesWithCommunicationPath, 
                numberOfInsertableConnections) );

            var win = new InsertOnlineDevicesHintWindow
                      {
                          DataContext = vm
                      };

            WindowInteropProvider.SetOwnerFromMainForm( win );

            bool? result = win.ShowDialog();
            useSharedDeviceDescription = vm.UseSharedDeviceDescription;
            return result;
        }

        /// <summary>
        /// For each selected device that has a link, works out which side is offline and removes
        /// that device's stored connection information. It does the same for its double-axis
        /// partner when the axis types agree. No DeviceLinks call is made here. The affected
        /// offline devices are selected afterwards.
        /// </summary>
        private void RemoveLinks()
        {
            var selectedArray = new List<IDevice>();
            var devices = Navigator.SelectedDevices;
            foreach (var device in devices)
            {
                if (!DeviceLinks.HasLink( device ))
                    continue;

                var linkedDevice = DeviceLinks.GetLinkedDevice( device );
                IDevice onlineDevice;
                IDevice offlineDevice;
                // A device counts as online when its connection state is not Disconnected.
                // OnlineDevices queries the whole project again for each selected device.
                if (OnlineDevices.Contains( device ))
                {
                    onlineDevice = device;
                    offlineDevice = linkedDevice;
                }
                else
                {
                    offlineDevice = device;
                    onlineDevice = linkedDevice;
                }

                // IsDoubleAxis also returns true when either device lacks a double-axis strategy.
                // GetLinkedAxis then decides whether there is a partner whose connection
                // information is cleared too.
                if (IsDoubleAxis( offlineDevice, onlineDevice ))
                {
                    var axis = DoubleAxes.GetLinkedAxis( offlineDevice );
                    if (axis != null)
                    {
                        selectedArray.Add( axis );
                        OfflineFrameFacade.RemoveConnectionInformation( axis );
                    }
                }

                selectedArray.Add( offlineDevice );
                OfflineFrameFacade.RemoveConnectionInformation( offlineDevice );
            }

            if (selectedArray.Count != 0)
                Navigator.SelectElements( selectedArray );
        }

        /// <summary>
        /// All or nothing. With [A linked to A2, B unlinked] it returns false at B and leaves the
        /// selection unchanged. Only when every device has a counterpart is the counterpart list
        /// selected.
        /// </summary>
        private bool SelectAllLinkedDevices()
        {
            var selectedDevices = Navigator.SelectedDevices;
            var elements = new List< IDevice >();
            var flag = true;
            foreach (var device in selectedDevices)
            {
                var linkedDevice = DeviceLinks.GetLinkedDevice( device );
                if (linkedDevice == null)
                {
                    flag = false;
                    break;
                }

                elements.Add( linkedDevice );
            }

            if (flag)
                Navigator.SelectElements( elements );
            return flag;
        }

        private IDevice AssignConnectionFromOnlineDevice()
        {
            var selectedOfflineDevices = Navigator.SelectedOfflineDevices;
            // Manual assignment applies only to exactly one selected offline device.
            if (selectedOfflineDevices.Count != 1)
                return null;

            var oldOfflineDevice = selectedOfflineDevices[0];
            // The picker opens only when some online device is still unlinked and the offline
            // device has no usable stored connection.
            if (OnlineDeviceWithoutLinkExists && !OfflineDeviceHasConnection( oldOfflineDevice ))
            {
                var onlineDevice = SelectOnlineDevice( oldOfflineDevice );
                if (onlineDevice != null)
                    LinkDevices( oldOfflineDevice, onlineDevice );
                return onlineDevice;
            }

            return null;
        }

        /// <summary>
        /// Resolves the offline device's stored connection and returns a device only when exactly
        /// one element is connectable on it, that element is an IDevice, and it has no link yet.
        /// For example, two connectable elements give null.
        /// </summary>
        private IDevice GetMatchingOnlineDevice( IDevice offlineDevice )
        {
            if (OfflineDeviceHasConnection( offlineDevice ))
            {
                var connectionInformation = OfflineFrameFacade.GetConnectionInformation( offlineDevice );
                var connection = ConnectionManager.CreateConnection( connectionInformation );
                if (connection != null)
                {
                    var connectableElements = ConnectionManager.GetConnectableElements( connection );
                    if ((connectableElements.Count == 1) && connectableElements[0] is IDevice device)
                    {
                        if (!DeviceLinks.HasLink( device ))
                            return device;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a map of the online devices that are incompatible with the offline device or
        /// already linked, all with null values. Compatible unlinked devices are left out. The map
        /// and the first online folder directly under the project go to the selection window.
        /// Without an online folder no window opens and null is returned.
        /// </summary>
        private IDevice SelectOnlineDevice( IDevice offlineDevice )
        {
            var dictionary = new Dictionary<IProjectElement, string>();
            foreach (var onlineDevice in OnlineDevices)
            {
                if (IsCompatible( offlineDevice, onlineDevice ))
                {
                    if (DeviceLinks.HasLink( onlineDevice ))
                        dictionary.Add( onlineDevice, null );
                }
                else
                    dictionary.Add( onlineDevice, null );
            }

            var onlineFolders = ProjectManager.GetElementsByType<IOnlineFolder>(
                ProjectManager.CurrentProject, false );
            if (onlineFolders.Count > 0)
            {
                var win = new DeviceSelectionWindow(
                    onlineFolders[0], null, dictionary, false, false, true );
                WindowInteropProvider.SetOwnerFromMainForm( win );
                if (win.ShowDialog().GetValueOrDefault())
                    return win.SelectedDevice;
            }

            return null;
        }

        private bool IsCompatible( IDevice offlineDevice, IDevice onlineDevice )
        {
            // Compatible means the application logic accepts the pair and IsDoubleAxis finds
            // matching axis types, or finds no strategy on either side.
            return ApplicationLogic.AreDevicesCompatible( offlineDevice, onlineDevice ) &&
                   IsDoubleAxis( offlineDevice, onlineDevice );
        }

        /// <summary>
        /// Copies the online device's connection id and channel id into the offline device's stored
        /// connection information. Username and password are copied only when credentials exist and
        /// StoreCredentials is set. Then it links the pair, marks the offline device modified and,
        /// for double axes, links the partner axes too.
        /// </summary>
        private void LinkDevices( IDevice offlineDevice, IDevice onlineDevice )
        {
            if (!ApplicationLogic.AreDevicesCompatible( offlineDevice, onlineDevice ))
                return;

            var connection = ConnectionManager.GetConnection( onlineDevice );
            if (connection.Credentials != null && connection.StoreCredentials)
            {
                OfflineFrameFacade.StoreConnectionInformation( offlineDevice,
                                                               new ConnectionInformation( connection.Id,
                                                                                          connection.Channel.Id,
                                                                                          connection.Credentials
                                                                                                    .Username,
                                                                                          connection.Credentials
                                                                                                    .Password ) );
            }
            else
                OfflineFrameFacade.StoreConnectionInformation( offlineDevice,
                                                               new ConnectionInformation( connection.Id,
                                                                                          connection.Channel.Id ) );

            DeviceLinks.AddDeviceLink( offlineDevice, onlineDevice, false );
            DeviceApplicationManager.SetIsModified( offlineDevice );
            if (!IsDoubleAxis( offlineDevice, onlineDevice ))
                return;

            // The partner axes are linked by recursion. For A to A2 it finds A2's partner B2 and
            // A's partner B, and calls LinkDevices(B, B2). That call finds B2's partner A2 already
            // linked and returns, which ends the recursion.
            var axis = DoubleAxes.GetLinkedAxis( onlineDevice );
            if (axis == null)
                return;

            if (DeviceLinks.HasLink( axis ))
                return;

            var doubleAxis = DoubleAxes.GetLinkedAxis( offlineDevice );
            if (doubleAxis != null && IsDoubleAxis( doubleAxis, axis ))
                LinkDevices( doubleAxis, axis );
        }

        private bool IsDoubleAxis( IDevice offlineDevice, IDevice onlineDevice )
        {
            // Despite its name, this returns true unless both devices have a double-axis strategy
            // and their AxisType values differ.
            var strategy1 = DeviceStrategyManager.GetStrategy< IDoubleAxis >( onlineDevice );
            var strategy2 = DeviceStrategyManager.GetStrategy< IDoubleAxis >( offlineDevice );
            if (strategy1 == null || strategy2 == null)
                return true;

            return strategy1.AxisType == strategy2.AxisType;
        }

        /// <summary>
        /// Builds a new list on every access from every device in the current project (recursive
        /// search) whose connection state is not Disconnected.
        /// </summary>
        private List< IDevice > OnlineDevices
        {
            get
            {
                var deviceList = new List<IDevice>();
                var allDevices = ProjectManager.GetElementsByType<IDevice>(
                    ProjectManager.CurrentProject, true );

                foreach (var device in allDevices)
                {
                    if (ConnectionManager.GetConnectionState( device ) != ConnectionState.Disconnected)
                        deviceList.Add( device);
                }

                return deviceList;
            }
        }

        /// <summary>
        /// Enabled when any selected device is linked, or has stored connection information that
        /// leads to a compatible online device or to no match at all. The first device meeting the
        /// in-use-and-linked condition returns false at once, before later devices are checked. As
        /// a fallback the manual-assignment conditions of AssignConnectionFromOnlineDevice apply.
        /// </summary>
        private bool CanSelectLinks()
        {
            var selectedDevices = Navigator.SelectedDevices;
            foreach (var offlineDevice in selectedDevices)
            {
                if (DeviceLinks.HasLink( offlineDevice ))
                    return true;
                if (OfflineDeviceHasConnection( offlineDevice ))
                {
                    var connection = GetConnectionFromOfflineDevice( offlineDevice );
                    var device = GetMatchingOnlineDevice( offlineDevice );
                    if (ApplicationLogic.IsConnectionInUse( connection ) && DeviceLinks.HasLink( device ))
                        return false;
                    if (device == null)
                        return true;
                    if (ApplicationLogic.AreDevicesCompatible( device, offlineDevice ))
                        return true;
                }
            }

            var selectedOfflineDevices = Navigator.SelectedOfflineDevices;
            if (selectedOfflineDevices.Count == 1 && OnlineDeviceWithoutLinkExists)
                return !OfflineDeviceHasConnection( selectedOfflineDevices[0] );
            return false;
        }

        private bool CanRemoveLinks()
        {
            // True as soon as one selected device has a link, so mixed selections are enabled.
            var devices = Navigator.SelectedDevices;
            foreach (var device in devices)
            {
                if (DeviceLinks.HasLink( device ))
                    return true;
            }

            return false;
        }

        public bool OnlineDeviceWithoutLinkExists
        {
            // Scans the freshly computed OnlineDevices and stops at the first device without a
            // link.
            get
            {
                var onlineDevices = OnlineDevices;
                foreach (var device in onlineDevices)
                {
                    if (!DeviceLinks.HasLink( device ))
                        return true;
                }

                return false;
            }
        }

        private bool OfflineDeviceHasConnection( IDevice device )
        {
            // Devices whose connection state is not Disconnected always report false, because
            // GetConnectionFromOfflineDevice returns null for them.
            return GetConnectionFromOfflineDevice( device ) != null;
        }

        private IConnection GetConnectionFromOfflineDevice( IDevice device )
        {
            // A connection is built only for disconnected devices whose stored connection
            // information exists and is valid. CreateConnection may itself return null.
            if (ConnectionManager.GetConnectionState( device ) == ConnectionState.Disconnected )
            {
                var connectionInformation = OfflineFrameFacade.GetConnectionInformation( device );
                if (connectionInformation != null && connectionInformation.IsValid)
                    return ConnectionManager.CreateConnection( connectionInformation );
            }

            return null;
        }

        private void ApplicationControllerOnIsRestoreConnectionsActiveChanged( object sender, EventArgs eventArgs )
        {
            // Only the add and remove commands depend on whether connections are being restored.
            AddDeviceCommand.OnCanExecuteChanged();
            RemoveCommand.OnCanExecuteChanged();
        }

        private void OnDeviceLinksChanged( object sender, DeviceLinksEventArgs deviceLinksEventArgs )
        {
            // A link added or removed can change both link commands without any selection change.
            SelectLinksCommand.RaiseCanExecuteChanged();
            RemoveLinkCommand.RaiseCanExecuteChanged();
        }

        private void OfflineFrameFacadeOnConnectionInformationChanged( object sender,
                                                                       ConnectionInformationEventArgs
                                                                           connectionInformationEventArgs )
        {
            // Stored connection information drives whether offline devices can be matched, so both
            // link commands re-query.
            SelectLinksCommand.RaiseCanExecuteChanged();
            RemoveLinkCommand.RaiseCanExecuteChanged();
        }

        private bool CanCombineSeparateDevices()
        {
            // Enabled only for exactly one selected offline device that has a double-axis
            // strategy, whether or not it is already part of a double axis.
            if (!GetSelectedOfflineDevice( out var offlineDevice ))
                return false;

            var strategy = DeviceStrategyManager.GetStrategy< IDoubleAxis >( offlineDevice );
            return strategy != null;
        }

        private void CombineSeparateDevices()
        {

            if (!GetSelectedOfflineDevice( out var offlineDevice ))
                return;
            // Toggles the device. An existing double axis is dissolved. Otherwise a window lets
            // the user choose a partner, rooted at the first offline folder directly under the
            // project, so at least one such folder must exist.
            if (DoubleAxes.IsPartOfDoubleAxis( offlineDevice ))
            {
                DoubleAxes.RemoveDoubleAxis( offlineDevice );
            }
            else
            {
                var  win = new DoubleAxesDeviceSelectionWindow(
                    ProjectManager.GetElementsByType<IOfflineFolder>( ProjectManager.CurrentProject, false )[0],
                    offlineDevice );
                WindowInteropProvider.SetOwnerFromMainForm( win );
                win.ShowDialog();
            }
        }

        private bool IsAlreadyDoubleAxis()
        {
            // Reads only the first selected offline device. The tooltip calls this only after
            // CanCombineSeparateDevices has confirmed exactly one.
            var offlineDevice = Navigator.SelectedOfflineDevices.FirstOrDefault();
            var axis = DeviceStrategyManager.GetStrategy< IDoubleAxis >( offlineDevice );
            return axis != null && DoubleAxes.IsPartOfDoubleAxis( offlineDevice );
        }

        private bool GetSelectedOfflineDevice( out IDevice offlineDevice )
        {
            var selectedOfflineDevices = Navigator.SelectedOfflineDevices;

            // Zero or several selected offline devices give false. With exactly one,
            // SingleOrDefault returns it, and the result is true unless that entry is null.
            if (!selectedOfflineDevices.Any() || selectedOfflineDevices.Count() > 1)
            {
                offlineDevice = null;
                return false;
            }

            offlineDevice = selectedOfflineDevices.SingleOrDefault();
            return offlineDevice != null;
        }
    }
}
