/*
 * Offers a command that saves the field device parameter sets of the device running the primary
 * project's active application. Online-manager events track logins and logouts. A login of the
 * active application records its device and application GUIDs and enables the command if the
 * device description supports saving; the matching logouts clear them again. Executing the command
 * may first require a boot project on the device, then opens a modal form that runs the saving
 * step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;
using Lanrovel.PlcDesigner.Utilities;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using core = PELTELOR.ElreVia.Core;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands
{
    [TypeGuid("{7445CE6C-829B-4398-BEE7-15A39F85DD55}")]
    public class CommandSaveParSets : core.Commands.IStandardCommand, core.Commands.ICommand
    {
        /// <summary>
        /// Whether ExecuteBatch demands a boot project first; set true at each login unless the
        /// device description opts out.
        /// </summary>
        private bool checkForBootProjectEnabled;
        /// <summary>
        /// Device of the logged-in active application; Guid.Empty while no such login is recorded,
        /// which makes ExecuteBatch a no-op.
        /// </summary>
        private Guid onlineDeviceGuid = Guid.Empty;
        private Guid onlineApplicationGuid = Guid.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandSaveParSets"/> class.
        /// </summary>
        public CommandSaveParSets()
        {
            APEnvironment.OnlineMgr.AfterApplicationLogin += CommandSaveParSets_AfterApplicationLogin;
            APEnvironment.OnlineMgr.AfterApplicationLogout += CommandSaveParSets_AfterApplicationLogout;
            APEnvironment.OnlineMgr.AfterDeviceLogout += OnlineMgr_AfterDeviceLogout;
        }

        private void CommandSaveParSets_AfterApplicationLogin(object sender, core.Online.OnlineEventArgs e)
        {
            // Logins of applications other than the primary project's active one are ignored.
            if (e.GuidObject != SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication)
            {
                return;
            }
            IApplicationObject selectedApplicationObject =
                SystemInstances.ObjectMgr
                .GetObjectToRead(core.SystemInstances.Engine.Projects.PrimaryProject.Handle, APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication).Object as IApplicationObject;
            if (selectedApplicationObject == null)
            {
                return;
            }
            // Both GUIDs are recorded before the safety check, so for a safety device they are set
            // while Enabled keeps its previous value.
            onlineDeviceGuid = selectedApplicationObject.DeviceGuid;
            onlineApplicationGuid = e.GuidObject;
            var onlineDev = SystemInstances.OnlineMgr.GetOnlineDevice(onlineDeviceGuid);
            if (APEnvironment.LanrovelUtilities.Online.IsSafetyOnlineDevice(onlineDev))
            {
                return;
            }
            IDeviceObject selectedDevice = SystemInstances.ObjectMgr
                .GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, selectedApplicationObject.DeviceGuid).Object as IDeviceObject;
            // Check whether parameter set support is available.
            IDevDescCustomItemsPlc customItems = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(selectedDevice);
            // Enabled follows the device description's support flag alone.
            Enabled = customItems.SupportFieldDeviceParameterSets.SupportsSaveFieldParameterSets;
            checkForBootProjectEnabled = true;
            // Only the extended interface can switch off the boot-project check; descriptions
            // without it keep the check on.
            if (customItems.SupportFieldDeviceParameterSets is IFieldDeviceParameterSets2 custom2)
            {
                checkForBootProjectEnabled = !custom2.SupportsSaveFieldParameterSetsDisableCheckBootProject;
            }
        }

        private void CommandSaveParSets_AfterApplicationLogout(object sender, core.Online.OnlineEventArgs e)
        {
            // Ignores logouts of applications other than the one recorded at login.
            if (onlineApplicationGuid != e.GuidObject)
            {
                return;
            }
            onlineApplicationGuid = Guid.Empty;
            onlineDeviceGuid = Guid.Empty;
            Enabled = false;
        }

        /// <summary>
        /// A device logout clears the device GUID and disables the command, but leaves the
        /// application GUID set until the application logout arrives.
        /// </summary>
        private void OnlineMgr_AfterDeviceLogout(object sender, core.Online.OnlineEventArgs e)
        {
            if (onlineDeviceGuid != e.GuidObject)
            {
                return;
            }
            onlineDeviceGuid = Guid.Empty;
            Enabled = false;
        }
        #region ICommand implementation

        public string[] CreateBatchArguments() => Array.Empty<string>();

        public void AddedToUI()
        {
        }

        public string[] BatchCommand { get { return BATCH_COMMAND; } }

        private static readonly string[] BATCH_COMMAND = { "view", "Manual drive control" };

        public Guid Category { get { return GUID_ONLINECOMMANDCATEGORY; } }
        /// <summary>
        /// Online command category GUID returned by Category.
        /// </summary>
        private static readonly Guid GUID_ONLINECOMMANDCATEGORY = new Guid(@"{8ddbe3c7-2966-4ba9-a27b-7db46265241d}");

        public string Description { get { return Resources.CommandSaveParameterSets; } }

        public bool Enabled { get; private set; }

        /// <summary>
        /// Requires both a recorded device and Enabled; only the login handler sets them.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (onlineDeviceGuid == Guid.Empty)
            {
                return;
            }
            if (!Enabled)
            {
                return;
            }
            IOnlineDevice onlineDevice = SystemInstances.OnlineMgr.GetOnlineDevice(onlineDeviceGuid);

            if (checkForBootProjectEnabled)
            {
                // With the check on, saving starts only when the monitoring service reports a boot
                // project; otherwise the user is told to create one and nothing is saved.
                if ((BootProjectState)APEnvironment.LanrovelEssential.LanrovelMonitoringService.IsBootProject(onlineDevice) ==
                    BootProjectState.IsBootProject)
                {
                    StartParameterSaving(onlineDevice);
                }
                else
                {
                    APEnvironment.MessageService.Information(Resources.CreateBootProjectMessage, Resources.CommandSaveFieldDeviceParameterSets);
                }
            }
            else
            {
                StartParameterSaving(onlineDevice);
            }

        }

        /// <summary>
        /// The form receives a list with one step and starts and polls that step itself once
        /// initialized.
        /// </summary>
        private void StartParameterSaving(IOnlineDevice onlineDevice)
        {
            SaveParameterSetForm sfdParSetForm = new SaveParameterSetForm();
            List<ISaveParameterSets> list = new List<ISaveParameterSets>
            {
                new SaveFieldDeviceParameterSets()
            };
            sfdParSetForm.Initialize(onlineDevice, list);
            // Shown modally over the main frame, so this call returns only after the form closes.
            sfdParSetForm.ShowDialog(core.SystemInstances.FrameForm);
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Hidden in context menus and shown everywhere else.
            return !bContextMenu;
        }

        public Icon LargeIcon { get { return SmallIcon; } }

        public string Name { get { return Resources.CommandSaveParameterSets; } }

        public void RemovedFromUI()
        {
        }

        public Icon SmallIcon { get { return Resources.SaveParameterSet1; } }

        public string ToolTipText { get { return Description; } }
        #endregion
    }
}
