/*
 * Shows either a monitor view alone or two tabs for the element selected in the navigator: the
 * monitor view, and a favorites page with two parameter lists of four favorites each. Tabs appear
 * only when a device and its IParameterListExtension are both known. The extension supplies the
 * list controllers, the favorites to show, and the writes made when a parameter is dropped onto a
 * list. Navigator selection, favorites-menu changes, the KeypadView setting and protection-state
 * events refresh the lists and their edit rights. Switching tabs resumes communication on the
 * shown page and suspends it on the other. Dispose removes the handlers attached to the navigator
 * and services.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.Notification.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.MonitorView;
using Lanrovel.Gui.ParameterList;
using Microsoft.Practices.Unity;
using Lanrovel.Model.Device;
using Lanrovel.Gui.MonitorViewTabControl.Properties;

namespace Lanrovel.Gui.MonitorViewTab
{
    public class MonitorViewTabControl : UserControl
    {

        #region Member Variables
        /// <summary>
        /// Raises MenuFavoritesModified when favorites change through the menu; each event rebuilds
        /// both lists, and the handler is removed in Dispose.
        /// </summary>
        private readonly IFavoriteChangeNotifier favoriteChangeNotifier;
        /// <summary>
        /// These must equal the designer Name values of the two lists. GetRowIndex compares the
        /// drop target's Name to the second one to choose an offset of 5 instead of 1, and
        /// RefreshParameterList uses both to rebuild a single list.
        /// </summary>
        private const string NameofParameterListControl1 = "parameterListControl1";
        private const string NameofParameterListControl2 = "parameterListControl2";
        /// <summary>
        /// Backing field for ParameterManager; it stays null until injection fills it.
        /// </summary>
        private IParameterManager parameterManager;
        private INavigator navigator;
        #endregion

        #region Designer Variables
        /// <summary>
        /// Owns imageList1 and is disposed in Dispose.
        /// </summary>
        private IContainer components = null;
        private MonitorViewControl monitorViewControl;
        private TableLayoutPanel parameterListTablePanel;
        private ParameterListControl parameterListControl1;
        private ParameterListControl parameterListControl2;
        private CustomTabControl tabControl1;
        private TabPage tabPageMonitorWindow;
        private TabPage tabPageFavoriteLists;
        /// <summary>
        /// Holds four tab icons: the unselected monitor and favorites icons at 0 and 1, and their
        /// selected forms at 2 and 3. DrawItem relies on this order.
        /// </summary>
        private ImageList imageList1;
        #endregion

        #region constructor
        /// <summary>
        /// The order of steps matters. Designer controls must exist before they are configured, and
        /// both lists get a controller before any favorites are filled. Device and
        /// ParameterListExtension are chosen from the navigator before InitParameterLists and
        /// UpdateView read them.
        /// </summary>
        public MonitorViewTabControl()
        {
            InitializeComponent();

            parameterListControl1.ViewContext = "Favorites_1";
            parameterListControl2.ViewContext = "Favorites_2";
            tabPageFavoriteLists.ToolTipText = Resources.FavoritesViewToolTip;
            tabPageMonitorWindow.ToolTipText = Resources.MonitorViewToolTip;
            // Each list accepts dropped parameters but does not start drags of its own rows.
            parameterListControl1.AllowDrop = true;
            parameterListControl1.AllowDrag = false;
            parameterListControl1.DragDrop += ParameterListControl_DragDrop;
            parameterListControl1.DragEnter += ParameterListControl_DragEnter;
            parameterListControl2.AllowDrop = true;
            parameterListControl2.AllowDrag = false;
            parameterListControl2.DragDrop += ParameterListControl_DragDrop;
            parameterListControl2.DragEnter += ParameterListControl_DragEnter;
            // These services are fetched directly rather than injected, so the subscriptions below
            // do not wait for the Navigator getter to request injection.
            WriteAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();
            ApplicationLogic = SystemManager.GetService<IApplicationLogic>();
            WriteAccessProtectionManager.WriteAccessProtectionStateChanged += WriteAccessProtectionManager_WriteAccessProtectionStateChanged;

            this.favoriteChangeNotifier = SystemManager.GetService<IFavoriteChangeNotifier>();
            favoriteChangeNotifier.MenuFavoritesModified += FavoriteChangeNotifier_MenuFavoritesModified;

            parameterListControl1.HideParameterInfoPanel();
            parameterListControl2.HideParameterInfoPanel();
            // ParameterListExtension has not been assigned yet here, so FindController gives each
            // list a new FavoritesParListController; a list gets the extension's controller only
            // on a later refresh.
            parameterListControl1.Initialize(FindController());
            parameterListControl2.Initialize(FindController());

            monitorViewControl.BringToFront();

            // The Navigator getter requests injection on first use. A device and its extension are
            // picked only when exactly one element is selected; otherwise both stay null and only
            // the monitor page is shown.
            if (Navigator.SelectedElements.Count == 1)
            {
                Device = Navigator.SelectedElements[0] as IDevice;
                if (Device != null)
                {
                    ParameterListExtension =
                        SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterListExtension>(Device);
                }
            }

            InitParameterLists();
            UpdateView();

            // Configuration is a [Dependency] property that nothing in this class assigns, so this
            // subscription relies on it having been injected by the time the constructor ends.
            Configuration.ConfigurationValueChanged += Configuration_configurationValueChanged;

        }

        /// <summary>
        /// Favorites edited through the menu are shown by rebuilding both lists from the device.
        /// </summary>
        private void FavoriteChangeNotifier_MenuFavoritesModified(object sender, EventArgs e)
        {
            RefreshParameterList();
        }

        /// <summary>
        /// Filled lazily: the first read while the field is null and SystemManager is initialized
        /// asks it to inject services into this control; before that the getter returns null.
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager
        {
            get
            {
                if (parameterManager == null && SystemManager.IsInitialized) SystemManager.InjectServices(this);
                return parameterManager;
            }
            set => parameterManager = value;
        }
        #endregion


        #region Parameter list
        /// <summary>
        /// Places a dropped parameter into the favorite slot under the cursor. Nothing happens in
        /// any of these cases: there is no device, the device is write-protected, the NoWriteAccess
        /// switch is set, there is no extension, the drop text names no parameter of this device,
        /// or the drop misses every row.
        /// </summary>
        private void ParameterListControl_DragDrop(object sender, DragEventArgs e)
        {
            if (Device == null || WriteAccessProtectionManager.IsWriteProtected(Device))
            {
                return;
            }

            var applicationController = SystemManager.GetService<IApplicationController>();
            if (applicationController != null && applicationController.IsSwitchSet(ApplicationSwitches.NoWriteAccess))
            {
                return;
            }

            IParameter parameter = GetDroppedParameter(e.Data);
            if (ParameterListExtension == null || parameter == null)
            {
                return;
            }

            // Favorites keyed by slot number; the shift loop below reads the entries it moves from
            // this result.
            var parameters = ParameterListExtension.ReadAllFavorites(Device);
            // The slot that already holds this parameter. It is 0 both when the parameter is not a
            // favorite and when its key is 0, so both cases count as a new favorite.
            int source = parameters.Where(x => x.Value == parameter).Select(x => x.Key).FirstOrDefault();
  
            int destination = GetRowIndex(sender, e, out int dataGridRowIndex, out DataGridView dataGrid);
            if (destination == -1)
            {
                return;
            }
  
            // tmp keeps the target slot, because the shift loop below advances destination until
            // it equals source.
            int tmp = destination;
              //  source - copy goes out, destination - copy will be inserted here
              if(source > 0)
              {
                  // Dropping a favorite onto its own slot leaves the lists unchanged.
                  if (source == destination || destination == -1)
                  {
                      return;
                  }
  
                  //move every parameter one step to the reset location
                  int operation = destination < source ? 1 : -1;
                  // Each entry between the target and the old slot moves one slot toward the old
                  // slot, which frees the target. For example, source 6 and destination 2 write
                  // slot 2 to 3, 3 to 4, 4 to 5 and 5 to 6, overwriting the parameter's old place.
                  // Source 2 and destination 5 write 5 to 4, 4 to 3 and 3 to 2.
                  while (destination != source)
                  {
                      IParameter parameter2 = parameters[destination];
                      ParameterListExtension.WriteFavorites(Device, 9756,  destination + operation, parameter2);
                      destination += operation;
                  }
            }
             // The dropped parameter goes into the target slot; for a new favorite this replaces
             // whatever that slot held, without shifting anything.
             ParameterListExtension.WriteFavorites(Device, 9756, tmp, parameter);
        
            // Both lists are rebuilt from the device, and then the row that received the drop is
            // selected again. dataGrid is non-null whenever dataGridRowIndex is 0 or more, because
            // the index is only set after the grid was found.
            RefreshParameterList();
            // select the selected row again
            if(dataGridRowIndex >= 0){
              dataGrid.Rows[dataGridRowIndex].Selected = true;
            }
        }

        /// <summary>
        /// Finds the grid under the drop point by going from the list control to its Panel child at
        /// that point, then to the DataGridView child. e.X and e.Y are screen coordinates, so each
        /// level converts them to its own client space. Any miss on the way leaves the grid null
        /// and the result -1.
        /// </summary>
        private int GetRowIndex(object sender, DragEventArgs e, out int dataGridRowIndex, out DataGridView dataGrid)
        {
            int indexTo = -1;
            dataGridRowIndex = -1;

            var control = sender as ParameterListControl;
            var panel = control?.GetChildAtPoint(control.PointToClient(new Point(e.X, e.Y))) as Panel;
            dataGrid = panel?.GetChildAtPoint(panel.PointToClient(new Point(e.X, e.Y))) as DataGridView;
            if (dataGrid != null)
            {
                Point clientPoint = dataGrid.PointToClient(new Point(e.X, e.Y));
                dataGridRowIndex = dataGrid.HitTest(clientPoint.X, clientPoint.Y).RowIndex;
                //add +1 because parameter in index 0 is not favorite
                if (ParameterListExtension != null && dataGridRowIndex >= 0)
                {
                    // The first list holds slots 1 to 4, so row 0 maps to slot 1; the second list
                    // holds the following slots, so row 0 maps to slot 5. A hit test off any row
                    // gives -1 and leaves the result at -1.
                    indexTo = control.Name == NameofParameterListControl2 ? dataGridRowIndex + 5 : dataGridRowIndex + 1;
                }
            }

            return indexTo;
        }

        /// <summary>
        /// Returns the first parameter of this control's Device that the drop text names. The regex
        /// dot does not cross line breaks, so each match runs from a "$Device$" marker to the end
        /// of its line. The text after the first "$Parameter$" in that match is parsed as a
        /// parameter id, and the device part is not used. Matches whose id does not parse or does
        /// not resolve are skipped; the result is null if none resolves or the text is empty or
        /// blank.
        /// </summary>
        private IParameter GetDroppedParameter(IDataObject droppedContent)
        {
            IParameter parameter = null;
            var stringContent = droppedContent.GetData(DataFormats.Text) as string;
            if (string.IsNullOrWhiteSpace(stringContent))
            {
                return null;
            }

            Regex regex = new Regex(@"\$Device\$.*\$Parameter\$.+");
            foreach (Match match in regex.Matches(stringContent))
            {
                string matchString = match.Value;
                int index = matchString.IndexOf("$Parameter$", StringComparison.OrdinalIgnoreCase);
                if (index >= 0)
                {
                    ParameterId parameterId = ParameterId.FromIdString(matchString.Substring(index + "$Parameter$".Length));
                    if (parameterId != null)
                    {
                        parameter = ParameterManager.GetParameter(Device, parameterId);
                        if (parameter != null)
                        {
                            break;
                        }
                    }
                }
            }

            return parameter;
        }

        /// <summary>
        /// Only sets the cursor effect: text that contains "$Parameter$" (case-sensitive) is
        /// offered as a copy, and everything else is refused. The drop parses the text again and
        /// may still find no parameter.
        /// </summary>
        private void ParameterListControl_DragEnter(object sender, DragEventArgs e)
        {
            var stringContent = e.Data.GetData(DataFormats.Text) as string;
            if (stringContent == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            if (stringContent.Contains("$Parameter$"))
            {
                e.Effect = DragDropEffects.Copy;
                return;
            }

            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Assigned once in the constructor and used for drop checks, edit rights and the
        /// protection-state subscription.
        /// </summary>
        private IWriteAccessProtectionManager WriteAccessProtectionManager { get; set; }
        private IApplicationLogic ApplicationLogic { get; set; }

        /// <summary>
        /// Reacts only to events for the device shown now. Editing is allowed unless the state is
        /// WriteProtected; unlike InitParameterLists, this handler does not look at the
        /// NoWriteAccess switch.
        /// </summary>
        private void WriteAccessProtectionManager_WriteAccessProtectionStateChanged(object sender, DeviceEventArgs e)
        {
            if (e.Device != Device)
            {
                return;
            }

            parameterListControl1.AllowEdit = WriteAccessProtectionManager.GetWriteAccessProtectionState(Device) != WriteProtectionState.WriteProtected;
            parameterListControl2.AllowEdit = WriteAccessProtectionManager.GetWriteAccessProtectionState(Device) != WriteProtectionState.WriteProtected;
            ApplyWriteProtectionOnParameterList();
        }

        /// <summary>
        /// Passes the device's protected flag to both lists. This is separate from AllowEdit, which
        /// the callers set from the protection state.
        /// </summary>
        private void ApplyWriteProtectionOnParameterList()
        {
            parameterListControl1.ApplyWriteProtection(WriteAccessProtectionManager.IsWriteProtected(Device));
            parameterListControl2.ApplyWriteProtection(WriteAccessProtectionManager.IsWriteProtected(Device));
        }

        #endregion

        #region Configure Properties

        /// <summary>
        /// Only a change of the "KeypadView" key rebuilds the lists, and only while the current
        /// device has an extension.
        /// </summary>
        private void Configuration_configurationValueChanged(object sender, SetConfigEventArgs e)
        {
            if (e.ConfigKey == "KeypadView" && ParameterListExtension != null)
            {
                Cursor.Current = Cursors.WaitCursor;
                RefreshParameterList();
            }
        }

        /// <summary>
        /// "parameterListControl1" or "parameterListControl2" rebuilds just that list; any other
        /// value, including the default "All", rebuilds both. Each Initialize call gets its own
        /// FindController result, and then the favorites are filled again.
        /// </summary>
        private void RefreshParameterList(string parameterListName = "All")
        {
            if (parameterListName == NameofParameterListControl1)
            {
                parameterListControl1.Initialize(FindController());
            }
            else if (parameterListName == NameofParameterListControl2)
            {
                parameterListControl2.Initialize(FindController());
            }
            else
            {
                parameterListControl1.Initialize(FindController());
                parameterListControl2.Initialize(FindController());
            }
            InitParameterLists(parameterListName);
        }

        #endregion

        #region Navigator
        /// <summary>
        /// Filled lazily, the same way as ParameterManager.
        /// </summary>
        [Dependency]
        public INavigator Navigator
        {
            get
            {
                if (navigator == null && SystemManager.IsInitialized) SystemManager.InjectServices(this);
                return navigator;
            }
            // Moves the SelectionChanged handler from the old navigator to the new one, so only
            // one navigator drives this control, and then recomputes the tab layout.
            set
            {
                if (navigator != null)
                {
                    navigator.SelectionChanged -= Navigator_SelectionChanged;
                }

                navigator = value;
                if (navigator != null)
                {
                    navigator.SelectionChanged += Navigator_SelectionChanged;
                }

                UpdateView();
            }
        }
        #endregion

        #region IParameterListExtension
        /// <summary>
        /// The device's favorites strategy, looked up when the selection changes. The code treats
        /// null as no favorites support: without it there are no tabs, no drops, no keypad refresh
        /// and no list filling.
        /// </summary>
        public IParameterListExtension ParameterListExtension { get; set; }
        #endregion
        [Dependency]
        public IConfiguration Configuration { get; set; }

        #region device
        /// <summary>
        /// Set only from the navigator selection; it is null unless the selection is exactly one
        /// device.
        /// </summary>
        public IDevice Device { get; private set; }
        #endregion

        #region View Configuration
        /// <summary>
        /// With no navigator, nothing changes. A device with an extension shows the tabs. A device
        /// without an extension, or no device at all, shows only the monitor page with the tabs
        /// hidden.
        /// </summary>
        private void UpdateView()
        {
            if (Navigator == null)
            {
                return;
            }

            if (Device != null)
            {
                if (ParameterListExtension == null)
                {
                    ConfigureMonitorViewOnly();
                    return;
                }

                ConfigureTabView();
            }
            else
            {
                ConfigureMonitorViewOnly();
            }
        }
        #endregion

        /// <summary>
        /// The lists are rebuilt before UpdateView chooses the layout. If the single selected
        /// element is not a device, Device becomes null but ParameterListExtension keeps its
        /// previous value; the layout still falls back to the monitor page because Device is null.
        /// </summary>
        private void Navigator_SelectionChanged(object sender, EventArgs e)
        {
            if (Navigator.SelectedElements.Count == 1)
            {
                Device = Navigator.SelectedElements[0] as IDevice;
                if (Device != null)
                {
                    ParameterListExtension =
                        SystemManager.FunctionStrategyManager.GetFunctionStrategy
                            <IParameterListExtension>(Device);
                }
            }
            else
            {
                Device = null;
                ParameterListExtension = null;
            }

            RefreshParameterList();

            UpdateView();
        }

        /// <summary>
        /// Forwards only to the monitor view; the lists' communication is switched in
        /// tabControl1_SelectedIndexChanged.
        /// </summary>
        public void ResumeCommunication()
        {
            monitorViewControl?.ResumeCommunication();
        }

        public void SuspendCommunication()
        {
            monitorViewControl?.SuspendCommunication();
        }

        private void btnMonitorView_Click(object sender, EventArgs e)
        {
            monitorViewControl.BringToFront();
        }


        private void btnFavoritesView_Click(object sender, EventArgs e)
        {
            parameterListTablePanel.BringToFront();
        }



        #region Tabs configuration
        /// <summary>
        /// The monitor page is selected before the strip is hidden, because with hidden tabs the
        /// user has no way to switch pages.
        /// </summary>
        private void ConfigureMonitorViewOnly()
        {
            tabControl1.SelectedTab = tabPageMonitorWindow;
            tabControl1.TabsVisible = false;
        }


        private void ConfigureTabView()
        {
            tabControl1.TabsVisible = true;
        }
        #endregion
        
        #region Init Parameters

        /// <summary>
        /// Returns the extension's favorites controller when there is an extension. Otherwise it
        /// returns a new FavoritesParListController, so each call without an extension gives a
        /// separate instance.
        /// </summary>
        private IParameterListController FindController()
        {
            return ParameterListExtension != null ? ParameterListExtension.GetFavoritesListController() : new FavoritesParListController(false);
        }

        /// <summary>
        /// Initiates the parameter lists with the parameter values of device
        /// </summary>
        private void InitParameterLists(string parameterListName = "All")
        {
            // Nothing is filled or changed without a device.
            if (Device != null)
            {
                IApplicationController applicationController = SystemManager.GetService<IApplicationController>();
                if (applicationController != null)
                {
                    // Without a protection state for the device, this switch alone decides
                    // AllowEdit.
                    bool noWrite = applicationController.IsSwitchSet(ApplicationSwitches.NoWriteAccess);
                    parameterListControl1.AllowEdit = !noWrite;
                    parameterListControl2.AllowEdit = !noWrite;
                }

                if (ParameterListExtension != null)
                {
                    var favorites = ParameterListExtension.ReadFavorites(Device);

                    // The lists are filled only when exactly eight favorites come back, split in
                    // enumeration order: values 1 to 4 go to the first list and 5 to 8 to the
                    // second. Any other count, such as 7, leaves the lists as Initialize left
                    // them.
                    if (favorites != null && favorites.Count == 8)
                    {
                        if (parameterListName == NameofParameterListControl1)
                        {
                            parameterListControl1.FillList(favorites.Values.Take(4));
                        }
                        else if (parameterListName == NameofParameterListControl2)
                        {
                            parameterListControl2.FillList(favorites.Values.Skip(4).Take(4));
                        }
                        else
                        {
                            parameterListControl1.FillList(favorites.Values.Take(4));
                            parameterListControl2.FillList(favorites.Values.Skip(4).Take(4));
                        }
                    }
                }

                // When the device has a protection state, this result replaces the one set from
                // the NoWriteAccess switch above.
                if (WriteAccessProtectionManager.HasWriteAccessProtectionState(Device))
                {
                    parameterListControl1.AllowEdit = WriteAccessProtectionManager.GetWriteAccessProtectionState(Device) != WriteProtectionState.WriteProtected;
                    parameterListControl2.AllowEdit = WriteAccessProtectionManager.GetWriteAccessProtectionState(Device) != WriteProtectionState.WriteProtected;
                }
                ApplyWriteProtectionOnParameterList();
            }
        }
        #endregion

        /// <summary>
        /// Draws each tab as its centered icon on a plain background, which is white for the
        /// selected tab. The selected tab uses the icon at its index plus the page count: with two
        /// pages, the monitor tab draws image 2 instead of 0, and favorites draws image 3 instead
        /// of 1.
        /// </summary>
        private void tabControl1_DrawItem(object sender, DrawItemEventArgs e)
        {
            var graphics = e.Graphics;
            int tabSelectedIndex = e.Index;
            if (tabControl1.TabPages[e.Index] == tabControl1.SelectedTab)
            {
                tabSelectedIndex = e.Index + tabControl1.TabPages.Count;
            }
            else
            {
                tabSelectedIndex = e.Index;
            }

            // Centers the icon in the tab: with a 100-pixel-wide tab and a 32-pixel icon, the icon
            // starts 34 pixels in. DrawImageUnscaled uses only the rectangle's location.
            var point = new Rectangle(e.Bounds.X + (e.Bounds.Width - imageList1.Images[tabSelectedIndex].Width) / 2,
                      e.Bounds.Y + (e.Bounds.Height - imageList1.Images[tabSelectedIndex].Height) / 2,
                      e.Bounds.Width,
                      e.Bounds.Height);

            var backgroundTabTitle = new SolidBrush(SystemColors.Control);
            if (tabControl1.SelectedIndex == e.Index)
            {
                backgroundTabTitle.Color = Color.White;

            }
            graphics.FillRectangle(backgroundTabTitle, e.Bounds);

            graphics.DrawImageUnscaled(imageList1.Images[tabSelectedIndex], point);

        }

        /// <summary>
        /// Page 1 is the favorites page, so showing it rebuilds the lists first. Page 0 lets the
        /// monitor view communicate and pauses both lists; any other index does the reverse.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedIndex == 1)
            {
                RefreshParameterList();
            }
            if (tabControl1.SelectedIndex == 0)
            {
                monitorViewControl?.ResumeCommunication();
                parameterListControl1?.SuspendCommunication();
                parameterListControl2?.SuspendCommunication();
            }
            else
            {
                monitorViewControl?.SuspendCommunication();
                parameterListControl1?.ResumeCommunication();
                parameterListControl2?.ResumeCommunication();
            }
        }

        /// <summary>
        /// Removes this control's handlers from the four event sources it subscribed to, so they no
        /// longer reach a disposed control. The navigator field is used instead of the property, so
        /// disposal does not trigger injection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                if (Configuration != null)
                {
                    Configuration.ConfigurationValueChanged -= Configuration_configurationValueChanged;
                }

                if(WriteAccessProtectionManager != null)
                {
                    WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManager_WriteAccessProtectionStateChanged;
                }
              
                if (navigator != null)
                {
                    navigator.SelectionChanged -= Navigator_SelectionChanged;
                }

                if(this.favoriteChangeNotifier != null)
                {
                  this.favoriteChangeNotifier.MenuFavoritesModified -= FavoriteChangeNotifier_MenuFavoritesModified;
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// OwnerDrawFixed is what makes DrawItem fire, and the image keys are set in the order that
        /// DrawItem's index arithmetic expects. The two list Name values must stay equal to the
        /// constants compared in GetRowIndex and RefreshParameterList.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonitorViewTabControl));
            this.parameterListControl1 = new Lanrovel.Gui.ParameterList.ParameterListControl();
            this.parameterListControl2 = new Lanrovel.Gui.ParameterList.ParameterListControl();
            this.parameterListTablePanel = new System.Windows.Forms.TableLayoutPanel();
            this.monitorViewControl = new Lanrovel.Gui.MonitorView.MonitorViewControl();
            this.tabControl1 = new Lanrovel.Gui.MonitorViewTab.CustomTabControl();
            this.tabPageMonitorWindow = new System.Windows.Forms.TabPage();
            this.tabPageFavoriteLists = new System.Windows.Forms.TabPage();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.parameterListTablePanel.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageMonitorWindow.SuspendLayout();
            this.tabPageFavoriteLists.SuspendLayout();
            this.SuspendLayout();
            // 
            // parameterListControl1
            // 
            this.parameterListControl1.AllowEdit = false;
            resources.ApplyResources(this.parameterListControl1, "parameterListControl1");
            this.parameterListControl1.IsInfoVisible = false;
            this.parameterListControl1.Name = "parameterListControl1";
            this.parameterListControl1.ViewContext = null;
            // 
            // parameterListControl2
            // 
            this.parameterListControl2.AllowEdit = false;
            resources.ApplyResources(this.parameterListControl2, "parameterListControl2");
            this.parameterListControl2.IsInfoVisible = false;
            this.parameterListControl2.Name = "parameterListControl2";
            this.parameterListControl2.ViewContext = null;
            // 
            // parameterListTablePanel
            // 
            resources.ApplyResources(this.parameterListTablePanel, "parameterListTablePanel");
            this.parameterListTablePanel.Controls.Add(this.parameterListControl1, 0, 0);
            this.parameterListTablePanel.Controls.Add(this.parameterListControl2, 1, 0);
            this.parameterListTablePanel.Name = "parameterListTablePanel";
            // 
            // monitorViewControl
            // 
            this.monitorViewControl.AllowDrop = true;
            this.monitorViewControl.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.monitorViewControl, "monitorViewControl");
            this.monitorViewControl.MonitorWindowManager = null;
            this.monitorViewControl.Name = "monitorViewControl";
            this.monitorViewControl.Navigator = null;
            this.monitorViewControl.ParameterManager = null;
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPageMonitorWindow);
            this.tabControl1.Controls.Add(this.tabPageFavoriteLists);
            this.tabControl1.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabControl1.ImageList = this.imageList1;
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
            this.tabControl1.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tabControl1_DrawItem);
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageMonitorWindow
            // 
            this.tabPageMonitorWindow.BackColor = System.Drawing.Color.Transparent;
            this.tabPageMonitorWindow.Controls.Add(this.monitorViewControl);
            resources.ApplyResources(this.tabPageMonitorWindow, "tabPageMonitorWindow");
            this.tabPageMonitorWindow.Name = "tabPageMonitorWindow";
            // 
            // tabPageFavoriteLists
            // 
            this.tabPageFavoriteLists.Controls.Add(this.parameterListTablePanel);
            resources.ApplyResources(this.tabPageFavoriteLists, "tabPageFavoriteLists");
            this.tabPageFavoriteLists.Name = "tabPageFavoriteLists";
            this.tabPageFavoriteLists.UseVisualStyleBackColor = true;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "ic_monitor_32x32.png");
            this.imageList1.Images.SetKeyName(1, "ic_favorites_32x32.png");
            this.imageList1.Images.SetKeyName(2, "ic_monitor_selected_32x32.png");
            this.imageList1.Images.SetKeyName(3, "ic_favorites_selected_32x32.png");
            // 
            // MonitorViewTabControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.Add(this.tabControl1);
            this.Name = "MonitorViewTabControl";
            this.parameterListTablePanel.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPageMonitorWindow.ResumeLayout(false);
            this.tabPageFavoriteLists.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
