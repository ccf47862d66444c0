/*
 * Shows a stack of collapsible panels, one per selected device, each pairing a status view with a
 * live monitor panel for that device. The constructor subscribes to the monitor window manager's
 * parameter-change event, Initialize builds the panels from the navigator's selection, and
 * ClearControls must be called before disposal to unsubscribe and dispose the panels. Show and
 * hide start and stop communication on every monitor panel. Each device's expanded or collapsed
 * state is kept in a static dictionary keyed by its system name, so it survives from one rebuild
 * to the next until any instance is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Lanrovel.AddIn.GlobalMonitorView.Properties;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using Lanrovel.Engineering.MonitorWindowManager.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.GUI.HelpManager;
using Lanrovel.Gui.MonitorView;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Gui.StatusViewControl;
using Lanrovel.GuiToolbox;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.AddIn.GlobalMonitorView
{
    /// <summary>
    /// Represents the monitor control for several selected devices.
    /// </summary>
    [HelpContextType(HelpTargetContext.DialogHelp)]
    [HelpDialogReferenceName("HI_00000030")]
    public class GlobalMonitorViewControl : BasicDialogHelpControl, IAddInControl
    {
                              /// <summary>
                              /// Cached on first use by the MonitorWindowManager property.
                              /// </summary>
                              private IMonitorWindowManager monitorWindowManager;
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        /// <summary>
        /// Static, so shared by every instance of this control; filled by OnPanelExpandedChanged
        /// and read when panels are built.
        /// </summary>
        private static readonly Dictionary<string, bool> dictExpandedState = new Dictionary<string, bool>();
        public GlobalMonitorViewControl()
        {
             
            InitializeComponent();
            MonitorWindowManager.MonitorParametersChanged += MonitorWindowManager_MonitorParametersChanged;
        }

        /// <summary>
        /// Communication is stopped on all monitor panels before the affected device's panel is
        /// replaced, and restarted on all of them afterwards, including the new panel.
        /// </summary>
        void MonitorWindowManager_MonitorParametersChanged(object sender, DeviceEventArgs e)
        {
            OnHideAddInControl();
            UpdateView1(e.Device);
            OnShowAddInControl();
        }

        private IMonitorWindowManager MonitorWindowManager
        {
            get
            {
                if (monitorWindowManager == null)
                {
                    monitorWindowManager = SystemManager.GetService<IMonitorWindowManager>();
                }
                return monitorWindowManager;
            }
        }

        public void Initialize(IAddInControlDescription controlDescription)
        {
            this.AddInControlDescription = controlDescription;
            UpdateView();
        }

        public void ClearControls()
        {
            MonitorWindowManager.MonitorParametersChanged -= MonitorWindowManager_MonitorParametersChanged;
            RemoveControls();
        }

        private INavigator navigator;
        private IDeviceManager deviceManager;
        /// <summary>
        /// Looked up once through SystemManager and cached in the navigator field.
        /// </summary>
        private INavigator Navigator
        {
            get
            {
                if (null == navigator)
                {
                    navigator = SystemManager.GetService<INavigator>();
                }

                return navigator;
            }
        }

        public Engineering.Device.Contracts.Services.IDeviceManager DeviceManager
        {
            get { return deviceManager ?? (deviceManager = SystemManager.GetService<IDeviceManager>()); }
        }

        #region IAddInControl Members

        public Control AddInControl
        {
            get { return this; }
        }

        public IAddInControlDescription AddInControlDescription { get; private set; }

        /// <summary>
        /// Only monitor panels that are direct children of an expandable panel in panel1 are
        /// reached, which matches the layout CreateControl builds.
        /// </summary>
        public void OnShowAddInControl()
        {
            foreach (Control control in panel1.Controls)
            {
                var expandablePanel = control as ExpandablePanel;
                if (expandablePanel != null)
                {
                    foreach (Control ctrl in expandablePanel.Controls)
                    {
                        var monitorPanel = ctrl as MonitorPanel;
                        if (monitorPanel != null)
                        {
                            monitorPanel.StartCommunication();
                        }
                    }
                }
            }
        }

        public void OnHideAddInControl()
        {
            foreach (Control control in panel1.Controls)
            {
                var expandablePanel = control as ExpandablePanel;
                if (expandablePanel != null)
                {
                    foreach (Control ctrl in expandablePanel.Controls)
                    {
                        var monitorPanel = ctrl as MonitorPanel;
                        if (monitorPanel != null)
                        {
                            monitorPanel.StopCommunication();
                        }
                    }
                }
            }
        }

        #endregion

        
        /// <summary>
        /// Lists only devices that share a parent with the first selected device and appear in the
        /// navigator's sorted order of that parent's children, capped at five.
        /// </summary>
        private void UpdateView()
        {
            RemoveControls();
            var selectedDevices = Navigator.SelectedDevices;
            if (selectedDevices.Count == 0)
                return;

            var projectManager = SystemManager.GetService<IProjectManager>();
            var parent = projectManager.GetParent(selectedDevices[0]);
            var devicesList = new List<IDevice>();

            foreach (var pe in Navigator.GetSortedElements(parent))
            {
                var device = pe as IDevice;

                if (device != null && selectedDevices.Contains(device))
                {
                    // Inserting at the front reverses the sorted order, e.g. matches A, B, C give
                    // the list C, B, A, which is then added to panel1 in that order.
                    devicesList.Insert(0, device);
                    // The loop stops after the fifth match, so further selected devices get no
                    // panel.
                    if (devicesList.Count >= 5)
                        break;
                }
            }

            foreach (var device in devicesList)
            {
                bool expanded;
                // A device with no recorded state starts expanded.
                if (!dictExpandedState.TryGetValue(device.SystemName, out expanded))
                    expanded = true;

                var panel = CreateControl(device, expanded);
                
                panel.Scale(AutoScale.AutoScaleFactor);
                panel1.Controls.Add(panel);
            }

        }
        /// <summary>
        /// Replaces only the first panel whose Tag equals the device. The new panel is always
        /// expanded, whatever the dictionary holds, and is added at the end of panel1's controls
        /// rather than at the old position. The loop breaks right after changing the collection it
        /// enumerates.
        /// </summary>
        private void UpdateView1(IDevice device)
        {
            var selectedDevices = Navigator.SelectedDevices;
            // With an empty selection nothing is rebuilt, even if a panel for the device exists.
            if (selectedDevices.Count == 0)
                return;
            foreach (Control control in this.panel1.Controls)
            {
                var panel = control as ExpandablePanel;

                if (panel != null)
                {
                    if (Equals(panel.Tag, device))
                    {
                        this.panel1.Controls.Remove(panel);

                        var newpanel = CreateControl(device, true);
                        newpanel.Scale(AutoScale.AutoScaleFactor);
                        panel1.Controls.Add(newpanel);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// The controls are copied to a list first, because disposing a control removes it from
        /// panel1.Controls while the loop would still be enumerating that collection.
        /// </summary>
        private void RemoveControls()
        {
            var list = new List<Control>();
            foreach (Control control in this.panel1.Controls)
                list.Add(control);
            foreach (Control control in list)
            {
                var panel = control as ExpandablePanel;

                // Unsubscribing keeps disposed panels from writing into the shared dictionary.
                if (panel != null)
                    panel.ExpandedChanged -= OnPanelExpandedChanged;

                control.Dispose();
            }
            this.panel1.Controls.Clear();
        }

        private Control CreateControl(IDevice device, bool expandedState)
        {
            
            // The device is stored in Tag so UpdateView1 and OnPanelExpandedChanged can find the
            // panel's device later.
            var panel = new ExpandablePanel
            {
                Dock = DockStyle.Top,
                Height = 150,
                Text = GetDeviceFullName(device),
                IsExpanded = expandedState,
                Tag = device
            };

            panel.ExpandedChanged += OnPanelExpandedChanged;

            var monitor = new MonitorPanel { Dock = DockStyle.Fill };
            monitor.Initialize(device);

            var status = new StatusView { Dock = DockStyle.Top };

            status.Initialize(device);

            panel.Controls.Add(monitor);
            panel.Controls.Add(status);

           
// After these two calls the monitor is at child index 0 and the status view at 1. Docking then
// lays out the status view along the top first, and the Fill-docked monitor takes the remaining
// space.
panel.Controls.SetChildIndex(status, 0);

            panel.Controls.SetChildIndex(monitor, 0);
            return panel;
        }

        /// <summary>
        /// Returns an empty string for a null device; otherwise the navigator's display text.
        /// </summary>
        public string GetDeviceFullName(IDevice device)
        {
            string deviceFullName = string.Empty;

            if (device == null)
                return deviceFullName;

            return Navigator.GetDisplayText(device);
        }
        /// <summary>
        /// Produces text like " [ Node : path ] " from the localized Node resource and the
        /// connection's display address path, or an empty string when there is no connection
        /// manager or no connection.
        /// </summary>
        private string GetDeviceConnectionName(IDevice device)
        {
            var connectionManager = SystemManager.GetService<IConnectionManager>();
            if (connectionManager == null)
                return string.Empty;

            var connection = connectionManager.GetConnection(device);
            if (connection == null)
                return string.Empty;

            return string.Format(CultureSettings.RegionalSettings, " [ {0} : {1} ] ", Resources.Node, connectionManager.GetDisplayAddressPath(connection));
        }

        /// <summary>
        /// Records the new state under the device's system name, so the next UpdateView restores it
        /// for the same device.
        /// </summary>
        private void OnPanelExpandedChanged(object sender, EventArgs e)
        {
            var panel = sender as ExpandablePanel;
            if (panel == null)
                return;

            var device = panel.Tag as IDevice;
            if (device == null)
                return;

            dictExpandedState[device.SystemName] = panel.IsExpanded;


        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing the static dictionary drops the stored states for every instance, not
                // just this one.
                dictExpandedState.Clear();
                
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(GlobalMonitorViewControl));
            this.panel1 = new Panel();
            this.SuspendLayout();
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.panel1);
            this.Name = "GlobalMonitorViewControl";
            this.ResumeLayout(false);
        }
    }
}
