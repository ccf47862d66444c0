using System.Linq;

using Lanrovel.AddIn.GlobalMonitorView.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.MonitorWindowManager.Contracts.Services;

namespace Lanrovel.AddIn.GlobalMonitorView
{
    /// <summary>
    /// Add-in that offers one monitor tab whenever several devices are selected, or one device is
    /// selected while the context is a project folder.
    /// </summary>
    public class GlobalMonitorViewAddIn : IAddIn
    {
        /// <summary>
        /// Identifier passed with this add-in when its control description is created; GetControl
        /// only accepts that same description instance.
        /// </summary>
        private const string c_monitorId = "Lanrovel.GlobalMonitor";

        /// <summary>
        /// Created on the first visible request and reused afterwards, so GetControl can match it
        /// by reference.
        /// </summary>
        private IAddInControlDescription monitorControlDescription;

        #region IAddIn Members

        /// <summary>
        /// Starts up the add-in
        /// </summary>
        public void StartUpAddIn()
        {
        }

        /// <summary>
        /// Shuts down the add-in
        /// </summary>
        public void ShutDownAddIn()
        {
        }

        /// <summary>
        /// Returns all control descriptions that an add-in makes available for a specific context
        /// </summary>
        /// <param name="context">An object (context) to use for identification</param>
        /// <returns>A read-only enumeration containing the control descriptions that the add-in provides</returns>
        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            // When the tab should not show, null is returned instead of an empty collection.
            if (IsVisible(context))
            {
                // The description is built once; later calls return the same instance so the
                // reference check in GetControl keeps matching.
                if (null == monitorControlDescription)
                {
                    var addInManager = SystemManager.GetService<IAddInManager>();
                    monitorControlDescription = addInManager.CreateAddInControlDescription(this, c_monitorId, Resources.TabPageNameMonitor, 7000, null);
                    // CacheMode.None is set on the description before it is first returned.
                    monitorControlDescription.CacheMode = CacheMode.None;
                }

                return new ReadOnlyCollection<IAddInControlDescription>(new[] { monitorControlDescription });
            }

            return null;
        }

        /// <summary>
        /// Gets a control for the specified control description
        /// </summary>
        /// <param name="controlDescription">A control description from which the control can be created</param>
        /// <param name="context">An object (context) to use for identifying the control</param>
        /// <returns>The control represented by control description or null if the context is incorrect or
        /// no control is available for the specified context</returns>
        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            // Descriptions that belong to another add-in are refused.
            if (!ReferenceEquals(controlDescription.AddIn, this))
            {
                return null;
            }

            if (ReferenceEquals(monitorControlDescription, controlDescription))
            {
                // Visibility is checked again because the selection may have changed since the
                // description was offered.
                if (IsVisible(context))
                {
                    var controlMonitorView = new GlobalMonitorViewControl();
                    controlMonitorView.Initialize(controlDescription);
                    return controlMonitorView;
                }
            }

            return null;
        }

        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            var globalMonitorViewControl = addInControl as GlobalMonitorViewControl;
            if (globalMonitorViewControl != null)
            {
                // Unsubscribing from the monitor manager before disposing keeps the static event
                // source from holding the disposed control.
                globalMonitorViewControl.ClearControls();
                globalMonitorViewControl.Dispose();
            }
        }

        #endregion

        private bool IsVisible(object context)
        {
            var navigator = SystemManager.GetService<Engineering.Navigator.Contracts.Services.INavigator>();
            var selectedDevices = navigator.SelectedDevices;

            // More than one selected device always shows the tab; with exactly one it shows only
            // for a folder context, and with none never.
            if (selectedDevices.Count > 1)
                return true;
            else
                return context is Model.ProjectManager.IFolder && selectedDevices.Count > 0;
        }
    }
}
