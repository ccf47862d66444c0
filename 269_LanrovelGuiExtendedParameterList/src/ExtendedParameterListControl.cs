/*
 * Shows the parameters of one device in a grid next to a menu, which is either parameterMenuTree
 * or parameterMenuJalousie depending on the device's IParameterListExtension. Selecting a menu
 * entry loads that entry's parameters into parameterList.Tag; Filter then narrows them by search
 * text, filter combo and keypad view and refills the grid. Toolbar buttons copy a value, print,
 * apply a default value, configure the user menu and transfer a value between the device and its
 * linked offline device. Write-access protection, view-only mode and the configuration key
 * "KeypadView" decide edit permission and button state. Initialize(device) must run before menu
 * events, and OnShowControl/OnHideControl resume or suspend communication and keep the splitter
 * distance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Common.Resources;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using Lanrovel.Engineering.Notification.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.GUI.HelpManager;
using Lanrovel.Gui.ParameterList;
using Lanrovel.GuiToolbox.EditControls.FilterParameters;
using Lanrovel.GuiToolbox.EditControls.Search;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Gui.ExtendedParameterList
{
    [HelpContextType(HelpTargetContext.ParameterList, "ParameterList")]
    [HelpDialogReferenceName("HI_00000032")]
    // ReSharper disable once InconsistentNaming
    public partial class ExtendedParameterListControl : BasicDialogHelpControl
    {
        /// <summary>
        /// Backing field for ParameterFileManager, filled on first use through
        /// SystemManager.InjectServices; only the copy button reads it.
        /// </summary>
        private IParameterFileManager parameterFileManager;
        /// <summary>
        /// Backing field for FavoriteChangeNotifier; see that property's getter for how it is
        /// resolved.
        /// </summary>
        private IFavoriteChangeNotifier favoriteChangeNotifier;
        /// <summary>
        /// Created on first access of CompareParameter and then reused for every toolbar update.
        /// </summary>
        private ICompareParameter compareParameter;
        /// <summary>
        /// Parameter of the last value compared in EnableDisableToolbarButton. Both transfer
        /// buttons act on this field rather than on the list's current selection, so it only
        /// follows the selection when the toolbar update reaches that method.
        /// </summary>
        private IParameter currentParameter;
        /// <summary>
        /// Filled on first access of DeviceLinks from SystemManager.
        /// </summary>
        private IDeviceLinks _deviceLinks;

        /// <summary>
        /// Once true, Filter no longer returns early for an empty parameter set or an unchanged
        /// filter key, so the grid is rebuilt after a keypad view switch.
        /// Configuration_configurationValueChanged sets it, and nothing in this class sets it back
        /// to false.
        /// </summary>
        public bool ConfigurationViewModified { get; set; }

        /// <summary>
        /// Besides holding the search text, its Tag stores the filter key string of the last filter
        /// applied, which Filter compares against to skip redundant refills.
        /// </summary>
        private readonly SearchTextBox searchTextBox;
        /// <summary>
        /// Created in the constructor and hosted in the toolbar; its selected FilterTypes value
        /// drives the attribute tests in Filter.
        /// </summary>
        private readonly FilterComboBox comboBoxFilter;

        /// <summary>
        /// Written by GetFilterSelection and handed to the print dialog. It starts true so that
        /// printing reports all parameters until a specific filter has been read.
        /// </summary>
        private bool allParamsSelected = true;
        /// <summary>
        /// Set when Filter is entered while it is already running, so the finally block runs it
        /// once more afterwards.
        /// </summary>
        private bool isAnyPendingExecution;
        /// <summary>
        /// Re-entrancy guard for Filter: nested calls are queued through isAnyPendingExecution
        /// rather than run inside the current pass.
        /// </summary>
        private bool isFilterExecuting;

        /// <summary>
        /// Desired visibility for the online-to-offline button. UpdateToolBar applies it only when
        /// the selected device is not an offline device.
        /// </summary>
        private bool _tsbWriteValueFromDeviceToLinkedOfflineDeviceVisible = true;
        /// <summary>
        /// Desired visibility for the offline-to-online button, applied the same way as the field
        /// above.
        /// </summary>
        private bool _tsbWriteValueFromLinkedOfflineDeviceToDeviceVisible = true;

        /// <summary>
        /// Marked for container injection, but the constructor also assigns it from SystemManager,
        /// and Dispose unsubscribes from whichever instance it holds then.
        /// </summary>
        [Dependency]
        public IConfiguration Configuration { get; set; }

        /// <summary>
        /// Raised again by this control, with itself as sender, whenever the inner parameter list
        /// reports a value change in progress.
        /// </summary>
        public event EventHandler<ParameterValueChangingEventArgs> ParameterValueChanging;

        /// <summary>
        /// Builds the search box and filter combo into the toolbar, resolves the services, and
        /// subscribes to the events that Dispose unsubscribes from later.
        /// </summary>
        public ExtendedParameterListControl()
        {
            this.InitializeComponent();
            // Each change of the search text runs a full Filter pass; the filter key check inside
            // Filter skips the refill when nothing effective changed.
            this.searchTextBox = new SearchTextBox { DefaultText = ResourcesStrings.SearchTextBoxDefaultText };
            this.searchTextBox.SearchTextChanged += (sender, args) => this.Filter();
            var inputTextBox = new ToolStripControlHost(this.searchTextBox)
            {
                ControlAlign = System.Drawing.ContentAlignment.MiddleLeft,
                Padding = new Padding(10, 0, 10, 0),
                BackColor = this.toolStrip.BackColor
            };
            // The designer adds seven items, with the keypad combo at index 6. Inserting here
            // places the search box after the user menu button and before the keypad combo.
            this.toolStrip.Items.Insert(6, inputTextBox);

            // The filter combo goes in at index 7, right after the search box, which moves the
            // keypad combo to index 8.
            this.comboBoxFilter = new FilterComboBox();
            var comboBoxFilterTextBox = new ToolStripControlHost(this.comboBoxFilter)
            {
                ControlAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Padding = new Padding(10, 15, 10, 0),
                BackColor = this.toolStrip.BackColor
            };
            // Subscribed before the default value is set below, so any change event raised by that
            // assignment already reaches Filter.
            this.comboBoxFilter.FilterSelectedIndexChanged += this.comboBoxFilter_FilterSelectedIndexChanged;
            this.toolStrip.Items.Insert(7, comboBoxFilterTextBox);
            // Any Filter pass this triggers returns early, because parameterList.Tag holds no
            // parameters yet and ConfigurationViewModified is still false.
            this.comboBoxFilter.FilterSelectedValue = FilterTypes.All;

            // Services are taken from the SystemManager service locator. Later members use them
            // without null checks, except WriteAccessProtectionManager in IsFactorySettingEnabled.
            this.ParameterManager = SystemManager.GetService<IParameterManager>();
            this.ParameterMenu = SystemManager.GetService<IParameterMenu>();
            this.ActionManager = SystemManager.GetService<IActionManager>();
            this.WriteAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();
            this.ApplicationLogic = SystemManager.GetService<IApplicationLogic>();
            // Protection changes for any device arrive here; the handler ignores devices other
            // than Device.
            this.WriteAccessProtectionManager.WriteAccessProtectionStateChanged += this.WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;

            // Reassigned here even though the property is marked for injection; the null check
            // keeps the control usable when no configuration service exists.
            this.Configuration = SystemManager.GetService<IConfiguration>();
            if (this.Configuration != null)
            {
                this.Configuration.ConfigurationValueChanged += this.Configuration_configurationValueChanged;
            }
            // Reading FavoriteChangeNotifier may call SystemManager.InjectServices on this
            // control, which can also fill the other injected properties.
            if (this.FavoriteChangeNotifier != null)
            {
                this.FavoriteChangeNotifier.MonitorWindowFavoritesModified += this.FavoriteChangeNotifier_MonitorWindowFavoritesModified;
            }
            // Connects the inner list's value-changing event to the public ParameterValueChanging
            // event.
            this.parameterList.ParameterValueChanging += this.ParameterList_ParameterValueChanging;
            IApplicationController applicationController = SystemManager.GetService<IApplicationController>();
            // In the Desk2 application frame the toolbar uses 16x16 icons and the list hides
            // invisible parameters.
            if (applicationController != null && applicationController.ApplicationFrame == ApplicationFrames.Desk2)
            {
                this.SmallIcons = true;
                this.parameterList.ShowInvisible = false;
            }
        }

        /// <summary>
        /// Setting the combo's value lets its change event trigger Filter, so callers change the
        /// active filter without touching the grid directly.
        /// </summary>
        public void UpdateFilterType(FilterTypes filterTypes)
        {
            this.comboBoxFilter.FilterSelectedValue = filterTypes;
        }

        /// <summary>
        /// Repackages the inner event args into this namespace's ParameterValueChangingEventArgs,
        /// carrying only the parameter value; it does nothing when no one is subscribed.
        /// </summary>
        private void ParameterList_ParameterValueChanging(object sender, Lanrovel.Gui.ParameterList.ParameterValueChangingEventArgs e)
        {
            if (this.ParameterValueChanging != null)
            {
                this.ParameterValueChanging(this, new ParameterValueChangingEventArgs(e.ParameterValue));
            }
        }

        /// <summary>
        /// Reloads the list for the current entry of whichever menu is visible, so favorites edited
        /// elsewhere show up immediately. The jalousie menu is checked first.
        /// </summary>
        private void FavoriteChangeNotifier_MonitorWindowFavoritesModified(object sender, EventArgs e)
        {
            if (this.parameterMenuJalousie.Visible)
            {
                this.parameterMenuJalousie_SelectedItemChanged(this.parameterMenuJalousie, e);
                return;
            }
            this.parameterMenuTree_SelectedItemChanged(this.parameterMenuTree, e);
        }

        /// <summary>
        /// When the field is null and SystemManager is initialized, the getter injects services
        /// into this control, which may fill the field through the setter. Otherwise it looks the
        /// service up from SystemManager again on every read, replacing the field.
        /// </summary>
        [Dependency]
        public IFavoriteChangeNotifier FavoriteChangeNotifier
        {
            get
            {
                if (this.favoriteChangeNotifier == null && SystemManager.IsInitialized)
                {
                    SystemManager.InjectServices(this);
                }
                else
                {
                    this.favoriteChangeNotifier = SystemManager.GetService<IFavoriteChangeNotifier>();
                }
                return this.favoriteChangeNotifier;
            }
            set { this.favoriteChangeNotifier = value; }
        }

        /// <summary>
        /// Never taken from the container in the shown code: the first read creates a
        /// CompareParameter and caches it.
        /// </summary>
        [Dependency]
        protected ICompareParameter CompareParameter
        {
            get { return this.compareParameter ?? (this.compareParameter = new CompareParameter()); }
        }

        /// <summary>
        /// Resolved from SystemManager on first access; the transfer click handlers use it to find
        /// the linked device.
        /// </summary>
        [Dependency]
        protected IDeviceLinks DeviceLinks
        {
            get { return this._deviceLinks ?? (this._deviceLinks = SystemManager.GetService<IDeviceLinks>()); }
        }

        /// <summary>
        /// Triggers service injection only while the field is null; afterwards the cached instance
        /// is returned.
        /// </summary>
        [Dependency]
        public IParameterFileManager ParameterFileManager
        {
            get
            {
                if (this.parameterFileManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.parameterFileManager;
            }
            set { this.parameterFileManager = value; }
        }
        

        /// <summary>
        /// Prefix for this control's configuration keys, and passed on to parameterList in
        /// Initialize, so instances with different contexts keep separate settings.
        /// </summary>
        public string ViewContext { get; set; }

        /// <summary>
        /// The key is ViewContext plus "_NavigationTreeViewSplitterDistanceParameterList". For
        /// example, ViewContext "X" gives "X_NavigationTreeViewSplitterDistanceParameterList", and
        /// a null ViewContext leaves just the suffix. Without a configuration, or for an unstored
        /// value, the distance is 100.
        /// </summary>
        private int SplitterDistanceFromConfig
        {
            get
            {
                if (this.Configuration == null)
                {
                    return 100;
                }
                return this.Configuration.GetValue(this.ViewContext + "_NavigationTreeViewSplitterDistanceParameterList", 100);
            }

            // Stored in user settings under the same key the getter reads; without a configuration
            // the value is dropped.
            set
            {
                if (this.Configuration != null)
                {
                    this.Configuration.SetValue(StorageOption.UserSettings, this.ViewContext + "_NavigationTreeViewSplitterDistanceParameterList", value);
                }
            }
        }

        /// <summary>
        /// Write-only; the value takes effect the next time UpdateToolBar runs.
        /// </summary>
        public bool TsbWriteValueFromLinkedOfflineDeviceToDeviceVisible
        {
            set { this._tsbWriteValueFromLinkedOfflineDeviceToDeviceVisible = value; }
        }

        /// <summary>
        /// Write-only; the value takes effect the next time UpdateToolBar runs.
        /// </summary>
        public bool TsbWriteValueFromDeviceToLinkedOfflineDeviceVisible
        {
            set { this._tsbWriteValueFromDeviceToLinkedOfflineDeviceVisible = value; }
        }

        /// <summary>
        /// Reacts only to the "KeypadView" key, and only for devices that provide an
        /// IParameterListExtension, since only those can switch keypad view.
        /// </summary>
        private void Configuration_configurationValueChanged(object sender, SetConfigEventArgs e)
        {
            if (e.ConfigKey == "KeypadView")
            {
                if (SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterListExtension>(this.Device) != null)
                {
                    // Forces the next Filter pass to refill the grid even when the filter key
                    // string is unchanged.
                    this.ConfigurationViewModified = true;
                    // The wait cursor is reset in ReInitializeGrid's finally block, whether or not
                    // rebuilding fails.
                    Cursor.Current = Cursors.WaitCursor;
                    this.ReInitializeGrid();
                }
            }
        }

        /// <summary>
        /// Picks a fresh controller because the keypad setting can change which one applies,
        /// refilters, then syncs the keypad combo to the current setting.
        /// </summary>
        private void ReInitializeGrid()
        {
            try
            {
                this.parameterList.Initialize(this.FindController());
                this.Filter();
                // Index 1 means keypad view and index 0 normal view. Changing the index raises
                // toolStripComboBoxKeypadView_SelectedIndexChanged, which writes the matching
                // KeypadView value back.
                if (this.IsSupportKeypadView())
                {
                    this.toolStripComboBoxKeypadView.SelectedIndex = 1;
                }
                else
                {
                    this.toolStripComboBoxKeypadView.SelectedIndex = 0;
                }
            }
            catch (Exception exception)
            {
                // Exceptions are traced rather than rethrown, so a failed rebuild leaves the
                // previous grid in place.
                SystemManager.GetTracing(this).Exception(exception);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void comboBoxFilter_FilterSelectedIndexChanged(object sender, EventArgs e)
        {
            this.Filter();
        }

        public IDevice Device { get; private set; }

        public bool SupportKeypad { get; set; }

        private IParameterManager ParameterManager { get; set; }
        private IParameterMenu ParameterMenu { get; set; }

        private IActionManager ActionManager { get; set; }

        private IWriteAccessProtectionManager WriteAccessProtectionManager { get; set; }
        private IApplicationLogic ApplicationLogic { get; set; }

        /// <summary>
        /// Device is set first because FindController and IsSupportKeypadView both look up the
        /// extension through it. No menu entry is selected yet, so the controller comes from the
        /// extension or defaults to CodeListController.
        /// </summary>
        public void Initialize(IDevice device)
        {
            this.Device = device;
            this.parameterList.ViewContext = this.ViewContext;

            // Defaults to the jalousie menu when the device has no extension.
            bool isTreeView = false;
            IParameterListExtension parameterListExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterListExtension>(device);
            if (parameterListExtension != null)
            {
                isTreeView = parameterListExtension.HasTreeMenu;
            }
            this.parameterList.Initialize(this.FindController());

            // The keypad combo is shown only when both the extension and the KeypadView setting
            // allow it.
            if (this.IsSupportKeypadView())
            {
                this.toolStripComboBoxKeypadView.SelectedIndex = 1;
                this.toolStripComboBoxKeypadView.Visible = true;
            }
            else
            {
                this.toolStripComboBoxKeypadView.Visible = false;
            }

            // Only the chosen menu is initialized with the device. The other stays hidden, so
            // handlers that branch on Visible use the chosen one.
            if (isTreeView)
            {
                this.parameterMenuTree.Initialize(device);
                this.parameterMenuTree.Visible = true;
                this.parameterMenuJalousie.Visible = false;
            }
            else
            {
                this.parameterMenuJalousie.Initialize(device);
                this.parameterMenuTree.Visible = false;
                this.parameterMenuJalousie.Visible = true;
            }
        }

        public System.Windows.Forms.Control AddInControl
        {
            get { return this; }
        }

        /// <summary>
        /// Called when the control is shown: communication restarts before the list restores its
        /// configuration, and the stored splitter distance is applied.
        /// </summary>
        public void OnShowControl()
        {
            this.parameterList.ResumeCommunication();
            this.parameterList.RestoreConfiguration();
            this.splitContainer.SplitterDistance = this.SplitterDistanceFromConfig;
        }

        /// <summary>
        /// Called when the control is hidden: communication stops and the current splitter distance
        /// is saved for the next OnShowControl.
        /// </summary>
        public void OnHideControl()
        {
            this.parameterList.SuspendCommunication();
            this.SplitterDistanceFromConfig = this.splitContainer.SplitterDistance;
        }

        /// <summary>
        /// Runs while the menu selection is changing. It records the list's current parameter id
        /// against the menu entry SelectedItem returns at this point, so returning to that entry
        /// can restore the selection.
        /// </summary>
        private void parameterMenuJalousie_SelectedItemChanging(object sender, EventArgs e)
        {
            IMenuDescription menuDescription = this.parameterMenuJalousie.SelectedItem;
            if (menuDescription == null)
            {
                return;
            }

            // Failures are traced so that a menu change is never blocked by remembering the
            // selection.
            try
            {
                IParameter parameter = this.parameterList.CurrentParameter;
                if (parameter != null)
                {
                    this.parameterMenuJalousie.SetCurrentParameter(menuDescription, parameter.Id);
                }
            }
            catch (Exception exception)
            {
                SystemManager.GetTracing(this).Exception(exception);
            }
        }

        /// <summary>
        /// Looks up the parameter remembered for the newly selected entry, if any, and reloads the
        /// list with it preselected.
        /// </summary>
        private void parameterMenuJalousie_SelectedItemChanged(object sender, EventArgs e)
        {
            IMenuDescription menuDescription = this.parameterMenuJalousie.SelectedItem;
            if (menuDescription == null)
            {
                return;
            }
            IParameter selectedParameter = null;
            var paramId = this.parameterMenuJalousie.GetCurrentParameter(menuDescription);
            if (paramId != null)
            {
                // The remembered id is resolved against Device; a null result just means no
                // preselection.
                selectedParameter = this.ParameterManager.GetParameter(this.Device, paramId);
            }
            this.FillParameterList(menuDescription, selectedParameter);
        }

        /// <summary>
        /// Tree counterpart of parameterMenuJalousie_SelectedItemChanging, storing the current
        /// parameter id against the tree entry.
        /// </summary>
        private void parameterMenuTree_SelectedItemChanging(object sender, EventArgs e)
        {
            IMenuDescription menuDescription = this.parameterMenuTree.SelectedItem;
            if (menuDescription == null)
            {
                return;
            }

            try
            {
                IParameter parameter = this.parameterList.CurrentParameter;
                if (parameter != null)
                {
                    this.parameterMenuTree.SetCurrentParameter(menuDescription, parameter.Id);
                }
            }
            catch (Exception exception)
            {
                SystemManager.GetTracing(this).Exception(exception);
            }
        }

        /// <summary>
        /// Tree counterpart of parameterMenuJalousie_SelectedItemChanged.
        /// </summary>
        private void parameterMenuTree_SelectedItemChanged(object sender, EventArgs e)
        {
            IMenuDescription menuDescription = this.parameterMenuTree.SelectedItem;
            if (menuDescription == null)
            {
                return;
            }
            IParameter selectedParameter = null;
            var paramId = this.parameterMenuTree.GetCurrentParameter(menuDescription);
            if (paramId != null)
            {
                selectedParameter = this.ParameterManager.GetParameter(this.Device, paramId);
            }
            this.FillParameterList(menuDescription, selectedParameter);
        }

        /// <summary>
        /// Chooses the menu by the extension's HasTreeMenu flag, not by visibility. With no
        /// extension it returns the jalousie selection, and it returns null when the chosen menu is
        /// null.
        /// </summary>
        private IMenuDescription SelectedMenuDescription
        {
            get
            {
                bool isTreeView = false;
                IParameterListExtension parameterListExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterListExtension>(this.Device);
                if (parameterListExtension != null)
                {
                    isTreeView = parameterListExtension.HasTreeMenu;
                }

                if (isTreeView)
                {
                    return this.parameterMenuTree?.SelectedItem;
                }

                return this.parameterMenuJalousie?.SelectedItem;
            }
        }

        /// <summary>
        /// Builds the title for printing from whichever menu is visible, passing true when the
        /// jalousie menu is shown and false when the tree is shown; with neither visible it returns
        /// null.
        /// </summary>
        private string MenuHierarchy(IDevice device, IMenuDescription menuDescription)
        {
            if (this.parameterMenuJalousie.Visible)
            {
                return this.parameterMenuJalousie.GetHierarchyName(device, menuDescription, true);
            }
            else if (this.parameterMenuTree.Visible)
            {
                return this.parameterMenuJalousie.GetHierarchyName(device, menuDescription, false);
            }

            return null;
        }

        /// <summary>
        /// Loads a menu entry. Its parameters go into parameterList.Tag before Filter reads them,
        /// and the preselected parameter is set only after the grid is filled, because filling
        /// replaces the rows.
        /// </summary>
        private void FillParameterList(IMenuDescription menu, IParameter selectedParameter)
        {
            if (menu == null)
            {
                return;
            }

            try
            {
                var parameters = this.ParameterMenu.GetParameters(this.Device, menu);
                // Editing starts from view-only mode alone; UpdateWriteAccessProtectionState below
                // may narrow it further for protected devices.
                this.parameterList.AllowEdit = !this.ApplicationLogic.IsViewOnlyModeActive;
                this.parameterList.Initialize(this.FindController());
                this.parameterList.Tag = parameters;
                // Without clearing the stored key, a search and filter identical to the previous
                // menu's would make Filter return early and keep the old menu's rows.
                this.ClearLastFilter();
                this.Filter();

                if (selectedParameter != null)
                {
                    this.parameterList.CurrentParameter = selectedParameter;
                }

                // Protection-dependent edit rights are recomputed only for devices that have a
                // protection state at all.
                if (this.WriteAccessProtectionManager.HasWriteAccessProtectionState(this.Device))
                {
                    this.UpdateWriteAccessProtectionState();
                }

                this.UpdateToolBar();
            }
            catch (Exception exc)
            {
                // Any failure while loading is traced and leaves the grid as it was.
                SystemManager.GetTracing(this).Exception(exc);
            }
        }

        /// <summary>
        /// The extension's controller wins when it supplies one. Otherwise the controller depends
        /// on the selected entry's parameters: IndexListController if any is an IIndexParameter,
        /// else CodeListController, which is also used with no selection or no ParameterMenu.
        /// </summary>
        private IParameterListController FindController()
        {
            IParameterListExtension parameterListExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterListExtension>(this.Device);

            if (parameterListExtension != null)
            {
                IParameterListController parameterListController = parameterListExtension.GetParameterListController();
                if (parameterListController != null)
                {
                    return parameterListController;
                }
            }

            IMenuDescription menuDescription = this.parameterMenuJalousie.SelectedItem;
            IMenuDescription menuTreeDescription = this.parameterMenuTree.SelectedItem;

            if (menuDescription == null && menuTreeDescription == null)
            {
                return new CodeListController();
            }

            if (this.ParameterMenu == null)
            {
                return new CodeListController();
            }

            ReadOnlyCollection<IParameter> parameters = null;
            // The jalousie selection is checked first, so a tree selection counts only when the
            // jalousie menu has none.
            if (menuDescription != null)
            {
                parameters = this.ParameterMenu.GetParameters(this.Device, menuDescription);
            }
            else if (menuTreeDescription != null)
            {
                parameters = this.ParameterMenu.GetParameters(this.Device, menuTreeDescription);
            }

            // For example, a menu with three plain parameters and one IIndexParameter gets an
            // IndexListController; an empty or null list gets CodeListController.
            if (parameters != null && parameters.OfType<IIndexParameter>().Any())
            {
                return new IndexListController();
            }

            return new CodeListController();
        }

        /// <summary>
        /// Selection changes refresh every toolbar button's state and tooltip.
        /// </summary>
        private void parameterList_SelectedParametersChanged(object sender, EventArgs e)
        {
            this.UpdateToolBar();
        }

        #region Config

        /// <summary>
        /// Reads true only for a width of 16; the setter switches between 16x16 and 32x32.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        [DefaultValue(false)]
        public bool SmallIcons
        {
            get { return toolStrip.ImageScalingSize.Width == 16; }
            set
            {
                if (value)
                {
                    toolStrip.ImageScalingSize = new Size(16, 16);
                }
                else
                {
                    toolStrip.ImageScalingSize = new Size(32, 32);
                }
            }
        }

        /// <summary>
        /// Sets the factory button's enabled state and its tooltip. When enabled with a selected
        /// value, the tooltip appends the first selected parameter's default value text and unit,
        /// for example "50" and "Hz" give ApplyFactorySettingsEx + "50 Hz".
        /// </summary>
        private void SetFactorySettingButtonToolTip(bool factorySettingEnabled)
        {
            tsbApplyFactorySetting.Enabled = factorySettingEnabled;
            if (!factorySettingEnabled)
            {
                tsbApplyFactorySetting.ToolTipText = ResourcesStrings.ApplyFactorySettings;
            }
            else
            {
                if (this.parameterList != null)
                {
                    if (this.parameterList.GetSelectedParameterValue() != null)
                    {
                        IParameter parameter = this.parameterList?.SelectedParameters[0];
                        tsbApplyFactorySetting.ToolTipText = ResourcesStrings.ApplyFactorySettingsEx + parameter?.DefaultValue?.ValueText + " " + parameter?.Unit;
                    }
                    else
                    {
                        tsbApplyFactorySetting.ToolTipText = ResourcesStrings.ApplyFactorySettings;
                    }
                }
            }
        }

        /// <summary>
        /// Enabled only online, with the device not write protected, and when at least one selected
        /// parameter both has write access and a verified default value.
        /// </summary>
        private bool IsFactorySettingEnabled()
        {
            if (this.WriteAccessProtectionManager == null)
            {
                return false;
            }

            // A device counts as protected only if it has a protection state and that state
            // reports write protection.
            bool writeProtected = this.WriteAccessProtectionManager.HasWriteAccessProtectionState(this.Device)
                && this.WriteAccessProtectionManager.IsWriteProtected(this.Device);
            if (writeProtected && this.IsFavoritesEntry(this.SelectedMenuDescription))
            {
                // Inside a favorites entry, the state WriteProtectedFavoritesMenuEnabled lifts the
                // protection; any other protected state keeps it.
                writeProtected = this.WriteAccessProtectionManager.GetWriteAccessProtectionState(this.Device) != WriteProtectionState.WriteProtectedFavoritesMenuEnabled;
            }

            if (!writeProtected && this.ActionManager.ExecutionLevel == ActionManagerExecutionLevel.Online)
            {
                foreach (IParameter parameter in this.parameterList.SelectedParameters)
                {
                    if (parameter.Attributes.HasWriteAccess() && parameter.DefaultValue.IsVerified)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Recomputes every toolbar button. Transfer buttons are hidden when the selected device is
        /// an offline device. Otherwise they are shown per the visibility fields and start
        /// disabled, and EnableDisableToolbarButton may enable them when a linked device exists.
        /// </summary>
        private void UpdateToolBar(IParameterResult parameterResult = null)
        {
            bool factorySettingsEnabled = this.IsFactorySettingEnabled();

            if (!this.CompareParameter.IsSelectedOfflineDevice())
            {
                this.tsbWriteValueFromDeviceToLinkedOfflineDevice.Visible = this._tsbWriteValueFromDeviceToLinkedOfflineDeviceVisible;
                this.tsbWriteValueFromLinkedOfflineDeviceToDevice.Visible = this._tsbWriteValueFromLinkedOfflineDeviceToDeviceVisible;
                this.tsbWriteValueFromDeviceToLinkedOfflineDevice.Enabled = false;
                this.tsbWriteValueFromLinkedOfflineDeviceToDevice.Enabled = false;
                this.tsbWriteValueFromDeviceToLinkedOfflineDevice.ToolTipText = ResourcesStrings.WriteOnlineDeviceToLinkedOfflineDevice;
                this.tsbWriteValueFromLinkedOfflineDeviceToDevice.ToolTipText = ResourcesStrings.WriteLinkedOfflineDeviceToOnlineDevice;
                if (this.CompareParameter.HasLinkedDevice())
                {
                    this.EnableDisableToolbarButton();
                }
            }
            else
            {
                this.tsbWriteValueFromDeviceToLinkedOfflineDevice.Visible = false;
                this.tsbWriteValueFromLinkedOfflineDeviceToDevice.Visible = false;
            }

            this.SetFactorySettingButtonToolTip(factorySettingsEnabled);

            // The user menu button is enabled only outside view-only mode, on an unprotected
            // device, in a favorites entry, and when the extension offers the configuration
            // dialog. Here no protection state is exempt.
            bool isConfigUserMenuEnabled = false;
            var selectedMenuDescription = this.SelectedMenuDescription;
            bool isViewOnlyModeActive = this.ApplicationLogic.IsViewOnlyModeActive;
            bool isWriteProtected = this.WriteAccessProtectionManager.HasWriteAccessProtectionState(this.Device)
                && this.WriteAccessProtectionManager.IsWriteProtected(this.Device);
            if (!isViewOnlyModeActive && !isWriteProtected && this.IsFavoritesEntry(selectedMenuDescription))
            {
                IParameterListExtension parameterListExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterListExtension>(this.Device);
                if (parameterListExtension != null)
                {
                    isConfigUserMenuEnabled = parameterListExtension.HasUserMenuConfigurationDialog;
                }
            }

            this.tsbConfigUserMenu.Enabled = isConfigUserMenuEnabled;
            // Copy needs at least one selected parameter that is also displayed after filtering.
            this.tsbCopy.Enabled = this.parameterList.DisplayedSelectedParameters.Any();
        }

        /// <summary>
        /// Enables both transfer buttons for a selected settings parameter when the device is
        /// online and not write protected, with the same favorites exemption as
        /// IsFactorySettingEnabled. The tooltips show the online value and the linked offline
        /// value, each with its unit.
        /// </summary>
        private void EnableDisableToolbarButton()
        {
            bool writeProtected = this.WriteAccessProtectionManager.HasWriteAccessProtectionState(this.Device)
                && this.WriteAccessProtectionManager.IsWriteProtected(this.Device);
            if (writeProtected && this.IsFavoritesEntry(this.SelectedMenuDescription))
            {
                writeProtected = this.WriteAccessProtectionManager.GetWriteAccessProtectionState(this.Device) != WriteProtectionState.WriteProtectedFavoritesMenuEnabled;
            }

            IParameterValue parameterValue = this.parameterList.GetSelectedParameterValue();
            if (parameterValue != null)
            {
                if (parameterValue.Parameter != null)
                {
                    ICompareParameterResult comparisonResult = null;
                    // The comparison with the linked offline device supplies both the settings
                    // flag and the offline value shown in the tooltip.
                    comparisonResult = this.CompareParameter.CompareOffineParameter(parameterValue);
                    // Stored even when the buttons stay disabled, so the click handlers always act
                    // on the last compared parameter.
                    this.currentParameter = parameterValue.Parameter;
                    if (comparisonResult != null && comparisonResult.IsSettingsParameter && !writeProtected && this.ActionManager.ExecutionLevel == ActionManagerExecutionLevel.Online)
                    {
                        this.tsbWriteValueFromDeviceToLinkedOfflineDevice.Enabled = true;
                        this.tsbWriteValueFromLinkedOfflineDeviceToDevice.Enabled = true;
                        this.tsbWriteValueFromDeviceToLinkedOfflineDevice.ToolTipText = ResourcesStrings.WriteOnlineDeviceToLinkedOfflineDeviceEx
                                                                                        + (parameterValue != null ? (parameterValue != null ? parameterValue.ValueText : null) : "?")
                                                                                        + " "
                                                                                        + (parameterValue != null ? parameterValue.Parameter?.Unit : null);

                        // A missing compared value shows "?" in place of the offline value.
                        this.tsbWriteValueFromLinkedOfflineDeviceToDevice.ToolTipText = ResourcesStrings.WriteLinkedOfflineDeviceToOnlineDeviceEx
                                                                                        + (comparisonResult?.ComparedParameterValue != null ? (comparisonResult != null ? comparisonResult.ComparedParameterValue?.ValueText : null) : "?")
                                                                                        + " "
                                                                                        + (comparisonResult?.ComparedParameterValue?.Parameter?.Unit);
                    }
                }
            }
        }

        /// <summary>
        /// Forgets the stored filter key so that the next Filter pass always refills the grid.
        /// </summary>
        private void ClearLastFilter()
        {
            this.searchTextBox.Tag = null;
        }

        /// <summary>
        /// Resets search and filter to All and stores the key string that Filter would compute for
        /// that state.
        /// </summary>
        private void ClearFilter()
        {
            this.searchTextBox.Clear();
            var searchTextBoxTag = this.searchTextBox.SearchText;
            this.comboBoxFilter.FilterSelectedValue = FilterTypes.All;
            var onlySettings = this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.All) || this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.InfoSettings);
            var onlyWriteAccess = this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.All) || this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.Read);
            var onlyOtherWriting = this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.All) || this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.Write);
            var onlyReading = this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.All) || this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.ReadWrite);

            this.searchTextBox.Tag = searchTextBoxTag + onlySettings + onlyWriteAccess + onlyOtherWriting + onlyReading;
        }

        /// <summary>
        /// Rebuilds the grid from parameterList.Tag. Nested calls, for example ones raised by the
        /// keypad combo changes below, are deferred through the guard fields, and the finally block
        /// runs one extra pass for them, including after early returns.
        /// </summary>
        private void Filter()
        {
            if (this.isFilterExecuting)
            {
                this.isAnyPendingExecution = true;
                return;
            }

            try
            {
                this.isFilterExecuting = true;
                // The filter-active indicator gets false for All or None and true for any other
                // selection.
                if (this.comboBoxFilter.FilterSelectedValue == FilterTypes.All
                    || this.comboBoxFilter.FilterSelectedValue == FilterTypes.None)
                {
                    this.parameterList.FilterActiveVisibility(false);
                }
                else
                {
                    this.parameterList.FilterActiveVisibility(true);
                }

                // Anything other than a ReadOnlyCollection<IParameter> in Tag is treated as an
                // empty set.
                var parameters = this.parameterList.Tag as ReadOnlyCollection<IParameter>;
                if (parameters == null)
                {
                    parameters = new ReadOnlyCollection<IParameter>(Array.Empty<IParameter>());
                }

                // An empty set is skipped unless a keypad view change forces a rebuild, which lets
                // an empty grid be refreshed.
                if (!this.ConfigurationViewModified)
                {
                    if (parameters.Count == 0)
                    {
                        return;
                    }
                }

                var keyPadParameters = new List<IParameter>();
                // In keypad view, only index parameters with a DisplayCode are candidates. If none
                // qualify, the count check below falls back to the full set.
                if (this.IsSupportKeypadView())
                {
                    // Re-selecting the combo index can raise its change handler and write
                    // KeypadView; any Filter call that causes is deferred by the guard.
                    this.toolStripComboBoxKeypadView.SelectedIndex = 1;
                    this.toolStripComboBoxKeypadView.Visible = true;
                    foreach (var parameter in parameters)
                    {
                        var indexParameter = parameter as IIndexParameter;
                        if (indexParameter != null)
                        {
                            if (indexParameter.DisplayCode != null)
                            {
                                keyPadParameters.Add(indexParameter);
                            }
                        }
                    }
                }
                else
                {
                    this.toolStripComboBoxKeypadView.SelectedIndex = 0;
                }

                // Each flag is true when All is set or its own filter bit is set. These values
                // only form the key string; the per-parameter tests below read the combo directly.
                var searchFilter = this.searchTextBox.SearchText;
                var onlySettings = this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.All) || this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.InfoSettings);
                var onlyWritable = this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.All) || this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.Read);
                var onlyReadOnly = this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.All) || this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.Write);
                var onlyWriteOnly = this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.All) || this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.ReadWrite);

                var parametersFilters = this.searchTextBox.Tag as string;
                // bool concatenates as "True" or "False". For example, search "speed" with All
                // selected gives "speedTrueTrueTrueTrue".
                var newParametersFilters = searchFilter + onlySettings + onlyWritable + onlyReadOnly + onlyWriteOnly;
                if (!this.ConfigurationViewModified)
                {
                    // Same key as the last pass means the grid already shows this result, so it is
                    // left untouched.
                    if (parametersFilters == newParametersFilters)
                    {
                        return;
                    }
                }
                // Captured before refilling so the selection survives the rebuild where the
                // parameter is still listed.
                var currentParameter = this.parameterList.CurrentParameter;
                var filteredParameters = new List<IParameter>();
                // Both sides are lower-cased invariantly, so the search ignores case.
                searchFilter = searchFilter.ToLowerInvariant();
                if (keyPadParameters.Count != 0)
                {
                    foreach (var parameter in keyPadParameters)
                    {
                        // Each set filter bit requires its attribute test to pass: InfoSettings
                        // needs IsSetting, Read needs IsReading, Write needs IsOtherWriting and
                        // ReadWrite needs HasWriteAccess.
                        if ((!this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.InfoSettings) || parameter.Attributes.IsSetting()))
                        {
                            if (!this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.Read) || parameter.Attributes.IsReading())
                            {
                                if (!this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.Write) || parameter.Attributes.IsOtherWriting())
                                {
                                    if (!this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.ReadWrite) || parameter.Attributes.HasWriteAccess())
                                    {
                                        bool showParameter = false;
                                        // An empty search accepts every parameter that passed the
                                        // attribute tests.
                                        if (string.IsNullOrEmpty(searchFilter))
                                        {
                                            showParameter = true;
                                        }
                                        else
                                        {
                                            // Search texts come from the active controller, so
                                            // what can be searched depends on the chosen list
                                            // controller; a null result drops the parameter.
                                            var texts = this.parameterList.Controller.GetSearchTexts(parameter);
                                            if (texts == null)
                                            {
                                                continue;
                                            }

                                            // The parameter is kept as soon as one non-empty text
                                            // contains the search text.
                                            foreach (string text in texts)
                                            {
                                                if (string.IsNullOrEmpty(text))
                                                {
                                                    continue;
                                                }

                                                if (text.ToLowerInvariant().Contains(searchFilter))
                                                {
                                                    showParameter = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (showParameter)
                                        {
                                            filteredParameters.Add(parameter);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Same attribute and search rules as the keypad branch, applied to the full
                    // parameter set.
                    foreach (var parameter in parameters)
                    {
                        if (!this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.InfoSettings) || parameter.Attributes.IsSetting())
                        {
                            if (!this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.Read) || parameter.Attributes.IsReading())
                            {
                                if (!this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.Write) || parameter.Attributes.IsOtherWriting())
                                {
                                    if (!this.comboBoxFilter.FilterSelectedValue.HasFlag(FilterTypes.ReadWrite) || parameter.Attributes.HasWriteAccess())
                                    {
                                        bool showParameter = false;
                                        if (string.IsNullOrEmpty(searchFilter))
                                        {
                                            showParameter = true;
                                        }
                                        else
                                        {
                                            var texts = this.parameterList.Controller.GetSearchTexts(parameter);
                                            if (texts == null)
                                            {
                                                continue;
                                            }

                                            foreach (string text in texts)
                                            {
                                                if (string.IsNullOrEmpty(text))
                                                {
                                                    continue;
                                                }

                                                if (text.ToLowerInvariant().Contains(searchFilter))
                                                {
                                                    showParameter = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (showParameter)
                                        {
                                            filteredParameters.Add(parameter);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Stored only after filtering succeeds, so a pass that throws leaves the old key
                // and is not skipped next time.
                this.searchTextBox.Tag = newParametersFilters;
                lock (this.parameterList)
                {
                    // FillList runs under a lock on parameterList.
                    this.parameterList.FillList(filteredParameters);
                }

                // Restores the selection captured before FillList.
                this.parameterList.CurrentParameter = currentParameter;
            }
            finally
            {
                this.isFilterExecuting = false;

                if (this.isAnyPendingExecution)
                {
                    this.isAnyPendingExecution = false;
                    this.Filter();
                }
            }
        }

        /// <summary>
        /// Keypad view needs both the extension's IsSupportKeypad and the configuration key
        /// "KeypadView" set to true. A missing extension or configuration, or an unset key, gives
        /// false.
        /// </summary>
        private bool IsSupportKeypadView()
        {
            IParameterListExtension parameterListExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterListExtension>(this.Device);
            if (parameterListExtension == null || !parameterListExtension.IsSupportKeypad)
            {
                return false;
            }

            var conf = SystemManager.GetService<IConfiguration>();
            if (conf == null)
            {
                return false;
            }

            return conf.GetValue("KeypadView", false);
        }

        /// <summary>
        /// Resetting to defaults is done entirely by the list, for its own selection.
        /// </summary>
        private void tsbApplyFactorySetting_Click(object sender, EventArgs e)
        {
            this.parameterList.ApplyFactorySettings();
        }

        /// <summary>
        /// Prints the list's AllParameters with the menu hierarchy as title, the entry text as
        /// second line and the filter description as third line. Nothing happens without a selected
        /// menu entry.
        /// </summary>
        private void tsbPrint_Click(object sender, EventArgs e)
        {
            IMenuDescription selectedItem = this.SelectedMenuDescription;
            if (null == selectedItem)
            {
                return;
            }

            bool supportKeypad = false;
            IParameterListExtension parameterListExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterListExtension>(this.Device);
            if (parameterListExtension != null)
            {
                supportKeypad = parameterListExtension.IsSupportKeypad;
            }

            // Only the device's first parameter decides IsIndexParameter for the whole printout.
            IParameter parameter = this.ParameterManager.GetParameters(this.Device).FirstOrDefault();

            // Object initializers assign in order, so Line3 runs GetFilterSelection and updates
            // allParamsSelected before AllParamSelected reads it.
            using (var printParameter = new PrintParameterList.PrintParameterListDialog(this.parameterList.AllParameters, supportKeypad)
            {
                Device = this.Device,
                PrintTitle = this.MenuHierarchy(this.Device, selectedItem),
                Line2 = selectedItem.Text,
                Line3 = this.GetFilterSelection(),
                AllParamSelected = this.allParamsSelected,
                ShowAddressAndDisplayCode = (this.parameterList.Controller as ParListController) != null,
                IsIndexParameter = parameter is IIndexParameter
            })
            {
                printParameter.ShowDialog(this);
            }
        }

        /// <summary>
        /// Returns the filter description for printing and records in allParamsSelected whether All
        /// is active.
        /// </summary>
        private string GetFilterSelection()
        {
            switch (this.comboBoxFilter.FilterSelectedValue)
            {
                case FilterTypes.All:
                    this.allParamsSelected = true;
                    // Example: keypad view on, filter All, blank search gives VisibleKeypad; the
                    // same with search "rpm" gives MultipleFilters.
                    if (this.IsSupportKeypadView() && string.IsNullOrEmpty(this.searchTextBox.SearchText.Trim()))
                    {
                        return ResourcesStrings.VisibleKeypad;
                    }

                    var filterType = ResourcesStrings.MultipleFilters;

                    // In keypad mode don't print any filters
                    if (this.IsSupportKeypadView())
                    {
                        return filterType;
                    }

                    // In simple search mode add all filters plus "search for".
                    else if (!this.IsSupportKeypadView() && !string.IsNullOrEmpty(this.searchTextBox.SearchText.Trim()))
                    {
                        // Without keypad view and with search "rpm", the line reads SearchFor + "
                        // rpm", using the untrimmed search text.
                        filterType = ResourcesStrings.SearchFor + " " + this.searchTextBox.SearchText;

                        return filterType;
                    }

                    // No search no keypad mode print the filter selected.
                    else
                    {
                        return this.comboBoxFilter.FilterSelection;
                    }

                // Any specific filter clears allParamsSelected. The line names the filter only
                // without keypad view and without search text; otherwise it reads MultipleFilters.
                case FilterTypes.ReadWrite:
                case FilterTypes.InfoSettings:
                case FilterTypes.Write:
                case FilterTypes.Read:
                    this.allParamsSelected = false;
                    var filterSelected = ResourcesStrings.MultipleFilters;

                    // In keypad mode don't print any filters 
                    if (this.IsSupportKeypadView())
                    {
                        return filterSelected;
                    }

                    else if (!string.IsNullOrEmpty(this.searchTextBox.SearchText.Trim()))
                    {
                        return filterSelected;
                    }

                    // No search no keypad mode print the filter selected.
                    else
                    {
                        return this.comboBoxFilter.FilterSelection;
                    }

                // Other values, such as None, return null and leave allParamsSelected unchanged.
                default:
                    return null;
            }
        }

        /// <summary>
        /// After the dialog closes, favorites listeners are notified and the visible menu's current
        /// entry is reloaded, so the list shows the edited user menu.
        /// </summary>
        private void tsbConfigUserMenu_Click(object sender, EventArgs e)
        {
            IParameterListExtension parameterListExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterListExtension>(this.Device);
            if (parameterListExtension == null)
            {
                return;
            }
            parameterListExtension.ShowUserMenuConfigurationDialog(this);

            this.FavoriteChangeNotifier?.RaiseMenuFavoritesModified();

            if (this.parameterMenuJalousie.Visible)
            {
                this.parameterMenuJalousie_SelectedItemChanged(this.parameterMenuJalousie, e);
                return;
            }

            this.parameterMenuTree_SelectedItemChanged(this.parameterMenuTree, e);
        }

        /// <summary>
        /// Ignores protection changes for devices other than the shown Device.
        /// </summary>
        private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            if (deviceEventArgs.Device != this.Device)
            {
                return;
            }

            this.UpdateWriteAccessProtectionState();
        }

        /// <summary>
        /// Toolbar first, then edit rights. In a favorites entry, editing is blocked only by the
        /// exact state WriteProtected; elsewhere any protected state blocks it. View-only mode
        /// always blocks editing.
        /// </summary>
        private void UpdateWriteAccessProtectionState()
        {
            this.UpdateToolBar();
            if (this.IsFavoritesEntry(this.SelectedMenuDescription))
            {
                this.parameterList.AllowEdit = !this.ApplicationLogic.IsViewOnlyModeActive && this.WriteAccessProtectionManager.GetWriteAccessProtectionState(this.Device) != WriteProtectionState.WriteProtected;
            }
            else
            {
                this.parameterList.AllowEdit = !this.ApplicationLogic.IsViewOnlyModeActive && !this.WriteAccessProtectionManager.IsWriteProtected(this.Device);
            }
        }

        /// <summary>
        /// A menu counts as favorites when its text contains " 0 - Favor". The comparison is
        /// case-sensitive, and a null menu is not favorites.
        /// </summary>
        private bool IsFavoritesEntry(IMenuDescription menu)
        {
            if (menu == null)
            {
                return false;
            }
            return menu.Text.Contains(" 0 - Favor");
        }

        /// <summary>
        /// Index 0 stores KeypadView false and index 1 stores true in user settings; any other
        /// index, such as -1, stores nothing.
        /// </summary>
        private void toolStripComboBoxKeypadView_SelectedIndexChanged(object sender, EventArgs e)
        {
            IConfiguration conf = SystemManager.GetService<IConfiguration>();
            if (conf != null)
            {
                if (this.toolStripComboBoxKeypadView.SelectedIndex == 0)
                {
                    conf.SetValue(StorageOption.UserSettings, "KeypadView", false, true);
                }
                else if (this.toolStripComboBoxKeypadView.SelectedIndex == 1)
                {
                    conf.SetValue(StorageOption.UserSettings, "KeypadView", true, true);
                }
            }
        }

        /// <summary>
        /// Replaces the designer images with the 32x32 icon set when the control loads.
        /// </summary>
        private void ParameterListAddInControl_Load(object sender, EventArgs e)
        {
            this.tsbWriteValueFromDeviceToLinkedOfflineDevice.Image = Icons_32x32.ic_write_value_from_device_to_linked_offline_device_32x32;
            this.tsbWriteValueFromLinkedOfflineDeviceToDevice.Image = Icons_32x32.ic_write_value_from_linked_offline_device_to_device_32x32;
            this.tsbApplyFactorySetting.Image = Icons_32x32.ic_apply_factory_setting_32x32;
            this.tsbPrint.Image = Icons_32x32.ic_print_32x32;
            this.tsbCopy.Image = Icons_32x32.ic_copy_32x32;
            this.tsbConfigUserMenu.Image = Icons_32x32.ic_edit_32x32;
        }

        /// <summary>
        /// Looks up the parameter with the same Id as currentParameter in the linked device and
        /// copies the online value into it. Without a matching parameter it shows a warning.
        /// </summary>
        private void tsbWriteValueFromDeviceToLinkedOfflineDevice_Click(object sender, EventArgs e)
        {
            if (this.currentParameter != null)
            {
                var currentDevice = this.ParameterManager.GetDevice(this.currentParameter);
                var linkedDevice = this.DeviceLinks.GetLinkedDevice(currentDevice);

                var linkedParameter = this.ParameterManager.GetParameter(linkedDevice, this.currentParameter.Id);

                if (linkedParameter != null)
                {
                    this.WriteValueFromOnlineToOfflineDevice(linkedParameter);
                }
                else
                {
                    MessageBox.Show(ResourcesStrings.TheParameterDoesNotExistInTheLinkedOfflineDevice, ResourcesStrings.WriteValueFromDeviceIntoLinkedOfflineDevice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Reads the online value of currentParameter and converts it to the offline parameter's
        /// type. It writes only when the converted value is non-null, verified and valid; otherwise
        /// it shows the value and unit that were refused.
        /// </summary>
        private void WriteValueFromOnlineToOfflineDevice(IParameter offlineParameter)
        {
            var onlineComparedParameterValue = this.ParameterManager.Read(this.currentParameter).ParameterValue;

            if (onlineComparedParameterValue == null)
            {
                // An unreadable online value is reported as "?" followed by the unit.
                MessageBox.Show(ResourcesStrings.TheValueIsNotAllowedForTheLinkedOfflineDevice + Environment.NewLine + "? " + this.currentParameter.Unit, ResourcesStrings.WriteValueFromDeviceIntoLinkedOfflineDevice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (offlineParameter.Attributes.HasWriteAccess())
            {
                var parameterValueToWrite = this.ParameterManager.CreateParameterValue(offlineParameter, onlineComparedParameterValue.Value);

                if (parameterValueToWrite.Value != null && parameterValueToWrite.IsVerified && parameterValueToWrite.IsValid)
                {
                    var parameterResult = this.ParameterManager.Write(parameterValueToWrite);

                    // Only a failed write is reported; a successful write gives no feedback.
                    if (parameterResult.HasError)
                    {
                        MessageBox.Show(ResourcesStrings.WriteErrorValueUnchanged, ResourcesStrings.WriteValueFromDeviceIntoLinkedOfflineDevice, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    OnValueNotAllowedForDevice(onlineComparedParameterValue, this.currentParameter.Unit, ResourcesStrings.TheValueIsNotAllowedForTheLinkedOfflineDevice, ResourcesStrings.WriteValueFromDeviceIntoLinkedOfflineDevice);
                }
            }
            else
            {
                MessageBox.Show(ResourcesStrings.TheParameterHasNoWriteAccessInTheLinkedOfflineDevice, ResourcesStrings.WriteValueFromDeviceIntoLinkedOfflineDevice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Mirror of the online-to-offline handler: finds the linked device's parameter with the
        /// same Id and copies its value into this device.
        /// </summary>
        private void tsbWriteValueFromLinkedOfflineDeviceToDevice_Click(object sender, EventArgs e)
        {
            if (this.currentParameter != null)
            {
                var currentDevice = this.ParameterManager.GetDevice(this.currentParameter);
                var linkedDevice = this.DeviceLinks.GetLinkedDevice(currentDevice);

                var linkedParameter = this.ParameterManager.GetParameter(linkedDevice, this.currentParameter.Id);

                if (linkedParameter != null)
                {
                    this.WriteValueFromOfflineToOnlineDevice(linkedParameter);
                }
                else
                {
                    MessageBox.Show(ResourcesStrings.TheParameterDoesNotExistInTheLinkedOfflineDevice, ResourcesStrings.WriteValueFromLinkedOfflineDeviceIntoDevice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// The offline value must be verified before it is converted for currentParameter. The
        /// write goes through parameterList rather than ParameterManager directly.
        /// </summary>
        private void WriteValueFromOfflineToOnlineDevice(IParameter offlineParameter)
        {
            var valueFromOfflineDevice = this.ParameterManager.Read(offlineParameter).ParameterValue;

            if (valueFromOfflineDevice != null && valueFromOfflineDevice.IsVerified)
            {
                var parameterValueToWrite = this.ParameterManager.CreateParameterValue(this.currentParameter, valueFromOfflineDevice.Value);

                if (parameterValueToWrite.IsVerified && parameterValueToWrite.IsValid)
                {
                    this.parameterList.WriteValueFromOfflineToOnlineDevice(parameterValueToWrite);
                }
                else
                {
                    OnValueNotAllowedForDevice(valueFromOfflineDevice, offlineParameter.Unit, ResourcesStrings.ValueFromLinkedOfflineDeviceIsNotAllowedForThisDevice, ResourcesStrings.WriteValueFromLinkedOfflineDeviceIntoDevice);
                }
            }
            else
            {
                MessageBox.Show(ResourcesStrings.ValueFromLinkedOfflineDeviceIsUnknown, ResourcesStrings.WriteValueFromLinkedOfflineDeviceIntoDevice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Formats the refused value as decimal text plus a space and the unit, for example "12.5
        /// A"; a null value shows as "? A". It appends this on a new line under the message.
        /// </summary>
        private static void OnValueNotAllowedForDevice(IParameterValue parameterValue, string parameterUnit, string text, string caption)
        {
            string valueAndUnit;

            if (parameterValue.Value == null)
            {
                valueAndUnit = "? " + parameterUnit;
            }
            else
            {
                valueAndUnit = parameterValue.GetFormattedValueText(NumberFormat.Decimal) + " " + parameterUnit;
            }

            MessageBox.Show(text + Environment.NewLine + valueAndUnit, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Copies only the first selected parameter's value to the clipboard; with no selection, or
        /// no value for it, nothing is written.
        /// </summary>
        private void tsbCopy_Click(object sender, EventArgs e)
        {
            List<IParameterValue> paramValues = new List<IParameterValue>();
            var paramValue = this.parameterList.GetParameterValue(this.parameterList.SelectedParameters.FirstOrDefault());
            if (paramValue != null)
            {
                paramValues.Add(paramValue);
                this.ParameterFileManager.WriteDataToClipBoard(paramValues);
            }
        }

        /// <summary>
        /// Filtering can hide selected rows, so the copy button is re-checked whenever the visible
        /// rows change.
        /// </summary>
        private void parameterList_VisibleParametersChanged(object sender, EventArgs e)
        {
            this.tsbCopy.Enabled = this.parameterList.DisplayedSelectedParameters.Any();
        }

        /// <summary>
        /// Saves the distance after every move, using the same configuration key OnHideControl
        /// writes.
        /// </summary>
        private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            this.SplitterDistanceFromConfig = this.splitContainer.SplitterDistance;
        }
    }
}
