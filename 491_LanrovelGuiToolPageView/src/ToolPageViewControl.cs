/*
 * Defines the user control that hosts add-in tool pages, fetching its services from SystemManager
 * in the constructor and wiring their events to the rebuild and clean-up handlers. A global-trend
 * action, when present, is routed to ShowGlobalTrend, which brings the datalogger page to the
 * front. Memorized tab names are keyed by hash code in selectedToolPage, and add-in controls are
 * cached in toolPageCache. Public members let callers clear all state, read the current context
 * and control, and select a page by index.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Model;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.Security.Contracts.Model;
using Lanrovel.Engineering.Security.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.GUI.HelpManager;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Lanrovel.Engineering.Device.Contracts.Services;

#endregion

namespace Lanrovel.Gui.ToolPageView
{
    public partial class ToolPageViewControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Set before InitializeComponent and the initialization check, so it is available even
        /// when no services are fetched.
        /// </summary>
        private readonly ITracing tracing;

        // Optimization for the case that SelectedObjChanged event is invoked very often.
        private bool isUpdating;

        // Cache for AddIn control in tool pages
        private readonly AddInControlCache toolPageCache = new AddInControlCache(20);

        // Hashcode is remembered for all devices, when the selection is changed.
        private readonly Dictionary<int, string> selectedToolPage = new Dictionary<int, string>();
        /// <summary>
        /// Its hash is the shared key in selectedToolPage for every multi-element selection.
        /// </summary>
        private const string strAllDevices = "AllDevices";
        private readonly int hashCodeAllDevices = strAllDevices.GetHashCode();

        // Global trend:
        IGenericAction globalTrendAction;

        /// <summary>
        /// Set only while RemoveAllToolPages clears the tabs, so Selected events raised by the
        /// clear are ignored.
        /// </summary>
        private bool removingTabPages;

        #endregion

        #region Services

        private IActionManager ActionManager { get; }
        private IDeviceManager DeviceManager { get; }
        #endregion

        #region Constructor

        public ToolPageViewControl()
        {
            this.tracing = SystemManager.GetTracing(this);

            InitializeComponent();

            // When SystemManager is not initialized, the control keeps its designer layout and has
            // no services, handlers or tool pages.
            if (!SystemManager.IsInitialized)
                return;

            ActionManager = SystemManager.GetService<IActionManager>();
            if (ActionManager != null)
            {
                globalTrendAction = ActionManager.Get("GlobalTrend") as IGenericAction;
                if (globalTrendAction != null)
                {
                    globalTrendAction.ExecuteImplementation += ShowGlobalTrend;
                }
            }

            DeviceManager = SystemManager.GetService<IDeviceManager>();
            // Unlike the other services, the device manager is used here without a null check.
            DeviceManager.DevicesRemoved += DeviceManager_DevicesRemoved;

            AddInManager = SystemManager.GetService<IAddInManager>();
            if (AddInManager != null)
            {
                AddInManager.OnBeforeShutDown += AddInManager_OnBeforeShutDown;
            }

            Navigator = SystemManager.GetService<INavigator>();
            if (Navigator != null)
            {
                Navigator.SelectionChanged += Navigator_SelectionChanged;
            }

            ProjectManager = SystemManager.GetService<IProjectManager>();
            if (ProjectManager != null)
            {
                ProjectManager.ProjectElementsRemoved += ProjectManagerOnProjectElementsRemoved;
            }

            SecurityService = SystemManager.GetService<ISecurityService>();

            // Builds pages for whatever is already selected, since no SelectionChanged event has
            // fired yet.
            UpdateToolPages();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tears down pages first so controls are hidden and released before the context, memorized
        /// tabs and cache are reset.
        /// </summary>
        public void Clear()
        {
            RemoveAllToolPages();
            Context = null;
            selectedToolPage.Clear();
            toolPageCache.Clear();
        }

        #endregion

        #region Properties

        public ISecurityService SecurityService { get; }

        public IAddInManager AddInManager { get; }

        public object Context { get; private set; }

        public INavigator Navigator { get; }

        public IProjectManager ProjectManager { get; }

        /// <summary>
        /// Returns null until the selected page has been shown, because its Tag still holds a
        /// description until then.
        /// </summary>
        public IAddInControl SelectedControl
        {
            get
            {
                if (ToolTabControl == null || ToolTabControl.SelectedTab == null)
                {
                    return null;
                }
                return ToolTabControl.SelectedTab.Tag as IAddInControl;
            }
        }

        #endregion

        #region Event handlers

        private void ShowGlobalTrend(IAction obj)
        {
            try
            {
                SuspendLayout();

                IAddInControl control = null;

                // The early return still passes through the finally block, so layout is always
                // resumed.
                if (ToolTabControl.TabPages.Count <= 0)
                    return;

                foreach (TabPage page in ToolTabControl.TabPages)
                {
                    control = page.Tag as IAddInControl;
                    if (control == null)
                        continue;

                    // global trend is visible, if datalogger's add-in is selected.
                    if (IsDataloggerAddIn(control.AddInControlDescription.AddIn))
                    {
                        // SelectTab raises Selected, which shows the datalogger's control and
                        // remembers it as this context's tab; only the first matching page is
                        // selected.
                        ToolTabControl.SelectTab(page);
                        break;
                    }
                }
            }
            finally
            {
                ResumeLayout(true);
            }
        }

        public void ActivateToolPage(int index)
        {
            // Indexes outside the tab range are ignored, for example 5 when there are only three
            // tabs; a valid index raises Selected through the tab control.
            if (index < 0 || index >= ToolTabControl.TabPages.Count)
                return;

            ToolTabControl.SelectedIndex = index;
        }

        #endregion
    }
}
