/*
 * Adapts the LES device list and the primary project's tree selection to a navigation-control
 * interface. SelectedElements and SortedElements turn selected tree nodes and the adapter's LES
 * devices into devices, dropping any that have no device. The constructor subscribes to project
 * switch and close events. The switch handler subscribes to the current primary project's
 * SelectionChanged, and both handlers can remove that subscription again. A handle of -1 together
 * with a null project reference means no subscription is active, and the two fields are always set
 * and cleared together.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Navigator.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using IProject = PELTELOR.ElreVia.Core.IProject;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    internal class NavigatorControl : INavigationControl
    {
        /// <summary>
        /// Handle of the project whose SelectionChanged is subscribed, or -1 when none; both
        /// handlers compare incoming handles against it before acting.
        /// </summary>
        private int projectHandleWithSelectionChangedEvent = -1;

        /// <summary>
        /// Project whose SelectionChanged this instance is subscribed to; null when no subscription
        /// is active.
        /// </summary>
        private IProject projectWithSelectionChangedEvent;

        #region Construction

        /// <summary>
        /// Only engine-wide events are subscribed here, so no selection subscription exists until
        /// the first primary project switch.
        /// </summary>
        public NavigatorControl()
        {
            // Add Additional Event Handler
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;
            SystemInstances.ObjectMgr.ProjectClosed += ObjectMgr_ProjectClosed;
        }

        #endregion

        #region Public Methods

        public IList<IProjectElement> GetSortedElements(IProjectElement parent)
        {
            MessageBox.Show(
                "Sorry, Function 'GetSortedElements' in NavigatorControl of PlC Designer is not implemented.\n" +
                "Please contact Lanrovel!");
            throw new NotImplementedException();
        }

        public void SelectElements(IEnumerable<IProjectElement> elements)
        {
        }

        public string GetDisplayText(IProjectElement element)
        {
            MessageBox.Show(
                "Sorry, Function 'GetDisplayText' in NavigatorControl of PlC Designer is not implemented.\n" +
                "Please contact Lanrovel!");
            return string.Empty;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the devices behind the primary project's selected tree nodes, in selection
        /// order, and an empty list when there is no primary project. A null LES device lookup
        /// passes the cast and is skipped by the null-conditional call, like a null device. The
        /// count can therefore be lower than the number of selected nodes.
        /// </summary>
        public ReadOnlyCollection<IProjectElement> SelectedElements
        {
            get
            {
                List<IProjectElement> selectedDevs = new List<IProjectElement>();
                if (SystemInstances.Engine.Projects.PrimaryProject != null) {
                    ISVNode[] svSelectedNodes = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes;

                    foreach (ISVNode svNode in SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes) {
                        LesDevice lesDevice = (LesDevice)APEnvironment.LanrovelLesAdapter.GetLesDevice(
                            svNode.GetMetaObjectStub().ObjectGuid);

                        IDevice dev = lesDevice?.GetDeviceFromLes();
                        if (dev != null) {
                            selectedDevs.Add(dev);
                        }
                    }
                }

                return new ReadOnlyCollection<IProjectElement>(selectedDevs);
            }
        }

#pragma warning disable 67
        public event EventHandler<EventArgs> SelectionChanged;
#pragma warning restore 67

        public event EventHandler DisplayTextsChanged;

        /// <summary>
        /// Lists the adapter's LES devices in their stored order; it reads the primary project's
        /// handle first, so a primary project must be open.
        /// </summary>
        public ReadOnlyCollection<IProjectElement> SortedElements
        {
            get
            {
                int projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                List<IProjectElement> elements = new List<IProjectElement>(LES_Adapter.Instance.LesDevices.Count);

                foreach (LesDevice lesDevice in LES_Adapter.Instance.LesDevices) {

                    // A controller whose soft-PLC parameter description for display tab pages is
                    // flagged dirty is left out and is not opened.
                    if (lesDevice is LesControllerDevice && ((LesControllerDevice)lesDevice).IsDirtySoftPlcParamDescriptionForDisplayTabPages) {
                        continue;
                    }

                    // Each remaining device is opened with its modules before its Device is
                    // checked; only devices whose Device is non-null after that are added.
                    LES_Adapter.Instance.OpenDeviceWithDeviceModules(lesDevice.DeviceObjectGuid);
                   
                    if (lesDevice.Device != null) {
                        SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, lesDevice.DeviceObjectGuid);
                        elements.Add(lesDevice.Device);
                    }
                }

                return new ReadOnlyCollection<IProjectElement>(elements);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Moves the SelectionChanged subscription to the current primary project. The old project
        /// is unsubscribed only if it is the recorded one. The new subscription uses the engine's
        /// PrimaryProject rather than newProject, and nothing is subscribed when there is no
        /// primary project.
        /// </summary>
        private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (oldProject != null
                && projectHandleWithSelectionChangedEvent != -1
                && oldProject.Handle == projectHandleWithSelectionChangedEvent) {

                RemoveSelectionChangedEvent();
            }

            // Add Additional Event Handler
            if (SystemInstances.Engine.Projects.PrimaryProject != null) {
                projectHandleWithSelectionChangedEvent = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                projectWithSelectionChangedEvent = SystemInstances.Engine.Projects.PrimaryProject;
                SystemInstances.Engine.Projects.PrimaryProject.SelectionChanged += PrimaryProject_SelectionChanged;
            }
        }

        /// <summary>
        /// Closing the recorded project drops the subscription; closing any other project changes
        /// nothing.
        /// </summary>
        private void ObjectMgr_ProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            if (projectHandleWithSelectionChangedEvent != -1 && e.ProjectHandle == projectHandleWithSelectionChangedEvent) {
                RemoveSelectionChangedEvent();
            }
        }

        /// <summary>
        /// Unsubscribes from the project that was recorded when the subscription was made.
        /// </summary>
        private void RemoveSelectionChangedEvent()
        {
            // The stored reference is non-null here, because both callers first check that the
            // handle is not -1, and handle and reference change together.
            projectWithSelectionChangedEvent.SelectionChanged -= PrimaryProject_SelectionChanged;
            projectWithSelectionChangedEvent = null;
            projectHandleWithSelectionChangedEvent = -1;
        }

        /// <summary>
        /// Forwards a change only when it comes from the recorded project and has listeners.
        /// Exactly one node must be selected, so zero or several selected nodes raise nothing. That
        /// node must also map to an LES device that has a device.
        /// </summary>
        private void PrimaryProject_SelectionChanged(IProject project)
        {
            if (project.Handle == projectHandleWithSelectionChangedEvent) {
                if (SelectionChanged != null) {
                    ISVNode[] svSelectedNodes = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes;
                    if (svSelectedNodes.Length != 1) {
                        return;
                    }
                    LesDevice lesDevice = (LesDevice)APEnvironment.LanrovelLesAdapter.GetLesDevice(
                        svSelectedNodes[0].GetMetaObjectStub().ObjectGuid);

                    if (lesDevice?.GetDeviceFromLes() == null) {
                        return;
                    }

                    SelectionChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion
    }
}
