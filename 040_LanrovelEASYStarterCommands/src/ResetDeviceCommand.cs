/*
 * Offers a factory reset for the devices selected in the navigator. CanExecute decides from the
 * selection, the connection state and each device's factory-settings function extension whether a
 * reset is offered. Execute gathers the resettable devices and hands them to a modal factory
 * settings form. IsSameDeviceType compares encoded type strings from the description manager, so
 * that several devices are accepted only when they share one type. Connection state changes raise
 * CanExecuteChanged so the enabled state is re-evaluated, and Dispose removes that handler again.
 */
namespace Lanrovel.EASYStarter.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
    using static Lanrovel.Engineering.SystemManager;
    using Lanrovel.EASYStarter.Commands.Properties;
    using Lanrovel.Gui.FactorySettings;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;

    using Microsoft.Practices.Unity;

    /// <summary>The Command is used to reset the device to factory state.</summary>
    public class ResetDeviceCommand : CommandBase
    {
        #region properties

        /// <summary>Gets or sets the connection manager.</summary>
        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        /// <summary>Gets or sets the device description manager.</summary>
        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        /// <summary>Gets the display text.</summary>
        public override string Text
        {
            get
            {
                return Resources.ResetDevice;
            }
        }

        /// <summary>Gets the tool tip.</summary>
        public override string Tooltip
        {
            get
            {
                return Resources.ResetDeviceTooltip;
            }
        }

        #endregion

        #region construction + destruction

        /// <summary>Initializes a new instance of the <see cref="ResetDeviceCommand"/> class.</summary>
        public ResetDeviceCommand()
        {
            // Any change of a device's connection state can change the result of CanExecute, so
            // the handler below asks for it again; the matching unsubscribe is in Dispose.
            this.ConnectionManager.ConnectionStateChanged += this.ConnectionManager_ConnectionStateChanged;
        }

        #endregion construction + destruction

        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            // Tells bound controls that CanExecute must be queried again.
            this.OnCanExecuteChanged();
        }

        #region methods

        /// <summary>
        /// Disposes resources held by the command.
        /// </summary>
        /// <param name="disposing"><c>true</c> if called from <see cref="IDisposable.Dispose" />, <c>false</c> if called from the destructor.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Detaching the handler stops the connection manager from calling into this
                // command after disposal.
                this.ConnectionManager.ConnectionStateChanged -= this.ConnectionManager_ConnectionStateChanged;
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        public override void Execute(object parameter)
        {
            // Leaves out non-device elements, devices without a factory-settings extension and
            // devices whose extension reports CanFactorySettings false, so the list can be empty.
            List<IDevice> selectedDevices = new List<IDevice>();
            foreach (IProjectElement element in this.Navigator.SelectedElements)
            {
                IDevice device = element as IDevice;
                if (device != null)
                {
                    IFactorySettingsFunctionExtension factorySettingsFunctionExtension = FunctionStrategyManager.GetFunctionStrategy<IFactorySettingsFunctionExtension>(device);
                    if (factorySettingsFunctionExtension != null && factorySettingsFunctionExtension.CanFactorySettings)
                    {
                        selectedDevices.Add(device);
                    }
                }
            }

            // The form is disposed when the using block ends; the dialog is shown only when
            // Initialize accepts the device list, so a false result ends the command without any
            // message.
            using (FactorySettingsForm formFactorySettings = new FactorySettingsForm(Resources.ResetDevice))
            {
                if (formFactorySettings.Initialize(selectedDevices))
                {
                    // Modal dialog owned by the main window.
                    formFactorySettings.ShowDialog(MainForm);
                }
            }
        }

        /// <summary>Determines if the command can execute.</summary>
        /// <param name="parameter">The command parameter.</param>
        /// <returns><c>true</c> if the command can execute, otherwise <c>false</c>.</returns>
        public override bool CanExecute(object parameter)
        {
            // View-only mode never allows a reset.
            if (this.IsViewOnly)
            {
                return false;
            }

            if (this.Navigator.SelectedElements.Count > 0)
            {
                // Only the first selected element is tested for being an offline folder.
                if (this.Navigator.SelectedElements[0] is IOfflineFolder)
                {
                    return false;
                }
            }

            // check if more than one device is selected
            if (this.Navigator.SelectedDevices.Count > 1)
            {
                // A selection of two or more devices is refused here, before any per-device check.
                return false;
            }

            // A selected online device with a broken connection disables the command.
            if (this.IsOneOrMoreOnlineDeviceSelectedAndConnectionBroken(this.ConnectionManager))
            {
                return false;
            }

            // Stays false unless a device passes the checks below, so a selection that holds no
            // device yields false.
            bool result = false;

            // check if only online or only offline devices are selected
            if (!this.Navigator.SelectedOfflineDevices.Any())
            {
                // all Devices are online
                IDevice currentDevice = null;
                // Online case: a device without a factory-settings extension is skipped and leaves
                // the result unchanged, whereas one whose extension reports CanFactorySettings
                // false ends the scan with false.
                foreach (IProjectElement element in this.Navigator.SelectedElements)
                {
                    IDevice device = element as IDevice;
                    if (device != null)
                    {
                        // check if device is disconnected
                        if (this.ConnectionManager.GetConnectionState(device) == default(ConnectionState))
                        {
                            // A connection state equal to the enum's default value counts as
                            // disconnected and ends the scan with false, even if an earlier device
                            // had already set true.
                            result = false;
                            break;
                        }

                        IFactorySettingsFunctionExtension factorySettingsFunctionExtension = FunctionStrategyManager.GetFunctionStrategy<IFactorySettingsFunctionExtension>(device);
                        if (factorySettingsFunctionExtension != null)
                        {
                            if (factorySettingsFunctionExtension.CanFactorySettings)
                            {
                                if (currentDevice == null)
                                {
                                    currentDevice = device;
                                    // The first resettable device fixes the reference type that
                                    // later devices must match through IsSameDeviceType.
                                    result = true;
                                }
                                else if (this.IsSameDeviceType(currentDevice, device))
                                {
                                    // ok
                                }
                                else
                                {
                                    // A device of another type ends the scan with false.
                                    result = false;
                                    break;
                                }
                            }
                            else
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // offline devices are selected
                result = true;
                // Offline case: the result starts true and every selected offline device must
                // pass. Unlike the online branch, a null device, a missing extension or
                // CanFactorySettingsOffline false each make it false. Example: two offline devices
                // whose descriptions carry the same encoded type give true; if the second has
                // another type, the result is false.
                IDevice currentDevice = null;
                foreach (IDevice offlineDevice in this.Navigator.SelectedOfflineDevices)
                {
                    if (offlineDevice == null)
                    {
                        result = false;
                        break;
                    }

                    IFactorySettingsFunctionExtension factorySettingsFunctionExtension = FunctionStrategyManager.GetFunctionStrategy<IFactorySettingsFunctionExtension>(offlineDevice);
                    if (factorySettingsFunctionExtension != null)
                    {
                        if (factorySettingsFunctionExtension.CanFactorySettingsOffline)
                        {
                            if (currentDevice == null)
                            {
                                currentDevice = offlineDevice;
                                // The first offline device becomes the reference for the type
                                // comparison.
                                continue;
                            }

                            if (this.IsSameDeviceType(currentDevice, offlineDevice))
                            {
                                continue;
                            }

                            result = false;
                            break;
                        }

                        // Reached when the extension exists but does not allow an offline reset.
                        result = false;
                        break;
                    }

                    // Reached when the device has no factory-settings extension.
                    result = false;
                    break;
                }
            }

            return result;
        }

        #endregion methods

        #region CommandBase

        /// <summary>Gets the shortcut.</summary>
        public override Shortcut Shortcut
        {
            get
            {
                // Ctrl+R triggers the reset.
                return Shortcut.CtrlR;
            }
        }

        #endregion CommandBase

        /// <summary>To check if two devices are of same type</summary>
        /// <param name="device1">first device</param>
        /// <param name="device2">second device</param>
        /// <returns>true if two devices are of same type else false</returns>
        private bool IsSameDeviceType(IDevice device1, IDevice device2)
        {
            // Returns false when the first device is null, when either description is missing, or
            // when either encoded type is null or empty. Otherwise the two strings are compared
            // with ordinal, case-sensitive equality, so "X1" and "x1" give false.
            bool result = false;
            if (device1 == null)
            {
                return result;
            }

            IDeviceDescription deviceDescription = this.DescriptionManager.GetDescription(device1);
            if (deviceDescription == null)
            {
                return result;
            }

            string encdoedType = deviceDescription.Identity.EncodedType;

            if (string.IsNullOrEmpty(encdoedType))
            {
                return result;
            }

            string typeDevice1 = encdoedType;

            // The same description lookup and empty check are repeated for the second device.
            deviceDescription = this.DescriptionManager.GetDescription(device2);
            if (deviceDescription == null)
            {
                return result;
            }

            encdoedType = deviceDescription.Identity.EncodedType;

            if (string.IsNullOrEmpty(encdoedType))
            {
                return result;
            }

            string typeDevice2 = encdoedType;

            if (typeDevice1 == typeDevice2)
            {
                result = true;
            }

            return result;
        }
    }
}
