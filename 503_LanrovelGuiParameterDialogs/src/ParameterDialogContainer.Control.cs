/*
 * Hosts one parameter dialog at a time for a device and lets the user move between dialogs through
 * a drop-down tree, a side tree view, Home and Back buttons, and a search box. Navigation handlers
 * only record SelectedTreeDescription. A 100 ms timer then saves the shown dialog's scroll and
 * panel states, disposes it and activates the requested one, which syncs both trees. Search
 * matches typed text against parameters read from a mapping XML file, bolds matching dialogs,
 * counts results and highlights matching controls. Initialize must run before OnShowAddInControl,
 * which wires the search handlers that OnHideAddInControl removes.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Gui.ComboTreeBox.ComboTreeBox;
using Lanrovel.GuiToolbox.EditControls.Search;
using Lanrovel.Common.Resources;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Gui.ParameterDialogs.Properties;

namespace Lanrovel.Gui.ParameterDialogs
{
#pragma warning disable 1591

    // Add-In Control
    public partial class ParameterDialogContainer : UserControl, IParameterDialogContainer, IAddInControl
    {
        /// <summary>
        /// Trace sink taken from SystemManager in the constructor; CreateControl and the background
        /// mapping-file task report caught exceptions through it instead of letting them propagate.
        /// </summary>
        private readonly ITracing tracing;

        /// <summary>
        /// Search box hosted on the tool strip; its events are subscribed in OnShowAddInControl and
        /// removed in OnHideAddInControl, and its counter text is rewritten whenever
        /// SelectedSearchIndex is set.
        /// </summary>
        private readonly SearchDialogTextBox searchDialogTextBox;

        /// <summary>
        /// Path of the parameter mapping XML. It starts from the application setting, but
        /// Initialize replaces it with the mapper extension's destination folder, which stays null
        /// when the device has no mapper; File.Exists is false for null, so the file is then
        /// treated as missing.
        /// </summary>
        private string xmlMapFilePath = ParamSettings.Default.XMLParamMapPathEN;

        /// <summary>
        /// Destination folder reported by the mapper extension in Initialize; copied into
        /// xmlMapFilePath, which is the field used for every file check.
        /// </summary>
        private string mappingFilePath;
        /// <summary>
        /// Taken from the mapper extension in Initialize and decides whether the search box is
        /// shown at all; stays false when the device has no mapper extension.
        /// </summary>
        private bool supportSettingsSearch;
        /// <summary>
        /// Defers tool strip resizing: toolStrip_SizeChanged starts it and the tick stops it before
        /// resizing, so size changes arriving while it already runs lead to a single
        /// ResizeToolStripContents call.
        /// </summary>
        private readonly System.Windows.Forms.Timer toolStriptimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Host of the drop-down navigation tree; visible only while the side tree view is hidden,
        /// always the opposite of the label host.
        /// </summary>
        private ToolStripControlHost toolStripControlHostComboTreeNavigation = null;
        /// <summary>
        /// Host of labelNavigation, which takes the drop-down tree's place on the tool strip while
        /// the side tree view is open and only paints the selected path.
        /// </summary>
        private ToolStripControlHost toolStripControlHostLabelNavigation = null;
        private Label labelNavigation = null;
        private ToolStripControlHost searchHost = null;
        /// <summary>
        /// Text is vertically centered and, when wider than the label, shortened with an ellipsis
        /// in the middle of the path, laid out like a single-line text box.
        /// </summary>
        private const TextFormatFlags TEXT_FORMAT_FLAGS = TextFormatFlags.VerticalCenter |
                                                                TextFormatFlags.PathEllipsis |
                                                                TextFormatFlags.TextBoxControl;
        /// <summary>
        /// Compared against a message's WParam in WndProc; either value closes the search box's
        /// visibility tooltip.
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x201; // the left button down code
        private const int WM_RBUTTONDOWN = 0x204; // the right button down code
        /// <summary>
        /// Mapping entries read from the XML by ParseXmlData, each with a control name that
        /// FindDialog compares to a dialog type's full name and a parameter list. Replaced as a
        /// whole on each parse, possibly from the background task started by
        /// LoadParameterSearchResult.
        /// </summary>
        private List<ParamControl> paramControlList = new List<ParamControl>();

        /// <summary>
        /// Polls every 100 ms and performs the actual dialog switch when SelectedTreeDescription
        /// differs from PreviousTreeDescription; enabled from construction, but its ticks do
        /// nothing until the first selection clears isFirstIntilization.
        /// </summary>
        private readonly System.Windows.Forms.Timer treeViewItemChangedtimer = new System.Windows.Forms.Timer();
        
        /// <summary>
        /// Dialogs left through Deactivate(true), most recent on top; tsbBack_Click pops one to
        /// return to it. The 20 is only the initial capacity, the stack keeps growing.
        /// </summary>
        private readonly Stack<ParameterDialogDescription> history = new Stack<ParameterDialogDescription>(20);
        /// <summary>
        /// Dialogs holding at least one match for the current search, in the order FindDialog
        /// visits them and without duplicates; SelectedSearchIndex is a 1-based position in this
        /// list and 0 means no current result.
        /// </summary>
        private readonly List<ParameterDialogDescription> listSearchResults = new List<ParameterDialogDescription>();
        /// <summary>
        /// Maps a dialog description Id to the parameters of that dialog that matched the search
        /// text; cleared and refilled by each FindEvent and read by ShowCurrentControl,
        /// GetSearchResults and EnableHighLightParameters.
        /// </summary>
        private readonly Dictionary<string, List<Parameter>> matchedParameterList = new Dictionary<string, List<Parameter>>();
        /// <summary>
        /// Function strategy for the device, fetched in Initialize and again in
        /// CreateReadXmlMappingFile if still null; when the device offers none, no mapping file is
        /// generated.
        /// </summary>
        private IParameterMapperExtension mapperExtension;
        /// <summary>
        /// Top-level dialog descriptions passed to Initialize; search and ExistsDialog walk them
        /// recursively. While null, searches find nothing and ExistsDialog returns false.
        /// </summary>
        private IEnumerable<ParameterDialogDescription> controlDialogDescriptions;
        /// <summary>
        /// Id and display name of each dialog matched by the last search; ClearPreviousResult uses
        /// it to remove the bold styling before the next search. Ids can repeat when several
        /// mapping entries match one dialog.
        /// </summary>
        private List<KeyValuePair<string, string>> names;
        /// <summary>
        /// Background color restored on the search box when a search has no match or is cleared;
        /// set in Initialize.
        /// </summary>
        private Color orgBackColor;
        /// <summary>
        /// One-shot 300 ms timer that highlights search matches after a monitored parameter has
        /// reported; see StartListeningParameterNotifications.
        /// </summary>
        private readonly System.Windows.Forms.Timer highlightTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Controls whose HighlightControl was set by the last highlight pass; a new list is
        /// created at the start of each pass.
        /// </summary>
        private List<object> highLightedParameterControls;
        /// <summary>
        /// Checked in OnHideAddInControl: if the process holds more GDI or USER objects than these,
        /// the hidden dialog is disposed and rebuilt on the next show.
        /// </summary>
        private const int GdiDisposeThreshold = 5000;   // 5,000 GDI objects
        private const int UserDisposeThreshold = 7000;     // 7,000 User objects

        // P/Invoke to get GDI/User object counts
        [DllImport("user32.dll")]
        static extern int GetGuiResources(IntPtr hProcess, int uiFlags);

        /// <summary>
        /// Set by OnHideAddInControl when it disposes the dialog to free GDI and USER objects;
        /// OnShowAddInControl then tries to rebuild a dialog and clears the flag.
        /// </summary>
        bool _recreateDialogOnNextShow = false;
        /// <summary>
        /// Keeps LoadParameterSearchResult to one background mapping-file task at a time; cleared
        /// on the UI thread when the task ends, whether it succeeded or failed.
        /// </summary>
        private bool isParameterLoadingInProgress;
        /// <summary>
        /// Drop-down navigation tree; each node's Tag holds its ParameterDialogDescription, which
        /// is how selection, search and history map nodes to dialogs.
        /// </summary>
        private readonly Lanrovel.Gui.ComboTreeBox.ComboTreeBox.ComboTreeBox comboTree;
        /// <summary>
        /// Raised while UpdateComboTree and UpdateTree select nodes from code, so the selection
        /// handlers of both trees ignore those changes instead of issuing another navigation
        /// request.
        /// </summary>
        private bool isProgrammaticTreeChange = false;
        /// <summary>
        /// Raised while a handler writes SelectedTreeDescription; the switch timer skips any tick
        /// that sees it set.
        /// </summary>
        private bool IsTreeNodeSelecting = false;
        /// <summary>
        /// True while a timer tick is switching dialogs; a tick arriving during the switch returns
        /// at once, so switches never nest.
        /// </summary>
        private bool IsContainerInitializing = false;
        /// <summary>
        /// Dialog most recently requested by tree selection, search result navigation, Back or
        /// Home; read by the switch timer.
        /// </summary>
        private ParameterDialogDescription SelectedTreeDescription;
        /// <summary>
        /// Dialog the switch timer last activated; a tick acts only when SelectedTreeDescription is
        /// a different object.
        /// </summary>
        private ParameterDialogDescription PreviousTreeDescription;
        /// <summary>
        /// True until the first user selection in the drop-down tree; that selection activates its
        /// dialog directly, because the switch timer ignores ticks until this flag is cleared.
        /// </summary>
        private bool isFirstIntilization = true;

        /// <summary>
        /// Service that reports write protection per device; assigned in Initialize and listened to
        /// while the control is shown, so the current dialog can refresh its write-protection
        /// state.
        /// </summary>
        public IWriteAccessProtectionManager WriteAccessProtectionManager { get; set; }

        /// <summary>
        /// Adds the three tool strip hosts in the order drop-down tree, path label, search box,
        /// wires the tree selection handlers and sets up the resize and dialog-switch timers. The
        /// tree and search box start 450 pixels wide and are later resized together by
        /// ResizeToolStripContents.
        /// </summary>
        public ParameterDialogContainer()
        {
            this.InitializeComponent();
            this.tracing = SystemManager.GetTracing(this);

            this.comboTree = new Lanrovel.Gui.ComboTreeBox.ComboTreeBox.ComboTreeBox()
            {
                Size = new Size(450, 20),
                ShowPath = true,
                DropDownHeight = 500,
            };

            this.toolStripControlHostComboTreeNavigation = new ToolStripControlHost(this.comboTree)
            {
                ControlAlign = ContentAlignment.MiddleLeft,
                Height = 20,
                Dock = DockStyle.None,
                AutoSize = false,
                Margin = new Padding(0, 0, 20, 0),
            };
         
            this.toolStrip.Items.Add(this.toolStripControlHostComboTreeNavigation);

            this.labelNavigation = new Label()
            {
                Size = new Size(425, 21),
            };

            // The label draws comboTree.Path itself in LabelNavigation_Paint, which is why
            // Activate refreshes it after every switch.
            this.labelNavigation.Paint += LabelNavigation_Paint;

            this.toolStripControlHostLabelNavigation = new ToolStripControlHost(this.labelNavigation)
            {
                ControlAlign = ContentAlignment.MiddleLeft,
                Height = 20,
                Dock = DockStyle.None,
                AutoSize = false,
                Margin = new Padding(0, 0, 0, 0),
                Visible = false,
            };

            this.toolStrip.Items.Add(this.toolStripControlHostLabelNavigation);

            this.searchDialogTextBox = new SearchDialogTextBox()
            {
                DefaultText = Resources.SearchTextboxDefaultText,
                Size = new Size(450, 20),
            };

            this.searchHost = new ToolStripControlHost(this.searchDialogTextBox)
            {
                ControlAlign = ContentAlignment.TopLeft,
                Padding = new Padding(10, 0, 10, 0),
                AutoSize = false,
                Margin = new Padding(0, 7, 0, 0),
            };
            
            this.toolStrip.Items.Add(this.searchHost);

            this.comboTree.SelectedNodeChanged += ComboTreeSelectedNodeChanged;
            
            this.pictureBoxNavigationTreeClose.Image = Icons_16x16.ic_delete_16x16;
            
            this.treeViewNavigation.AfterSelect += TreeViewNavigation_AfterSelect;

            // Items are not moved into an overflow menu; instead ResizeToolStripContents narrows
            // the three hosted controls to fit the strip.
            this.toolStrip.CanOverflow = false;

            this.toolStriptimer.Enabled = false;
            this.toolStriptimer.Interval = 100;
            // Stopping first makes each start produce one resize; Invalidate(true) repaints the
            // strip together with its hosted controls at their new sizes.
            this.toolStriptimer.Tick += (s, e) =>
            {
                this.toolStriptimer.Stop();
                this.ResizeToolStripContents();
                this.toolStrip.Invalidate(true);
            };

            this.treeViewItemChangedtimer.Enabled = true;
            this.treeViewItemChangedtimer.Interval = 100;
            this.treeViewItemChangedtimer.Tick += (s, e) =>
            {
                // The switch happens here, not in the selection handlers: a tick does nothing
                // while a request is being written, before the first activation, with no request,
                // during another switch, or when the requested dialog is already shown.
                if (this.IsTreeNodeSelecting || isFirstIntilization)
                    return;

                if (this.SelectedTreeDescription == null)
                    return;

                if (IsContainerInitializing)
                    return;
                
                if (this.PreviousTreeDescription == this.SelectedTreeDescription)
                    return;

                try
                {
                    // The busy flag and wait cursor are reset in finally, so a failing Activate
                    // does not block later switches; PreviousTreeDescription is updated first, so
                    // the same request is not retried on the next tick even if activation fails.
                    this.IsContainerInitializing = true;
                    this.Cursor = Cursors.WaitCursor;
                    this.PreviousTreeDescription = this.SelectedTreeDescription;
                    this.UpdateCurrentIndex(this.PreviousTreeDescription);
                    // Deactivate must come before Activate, which throws while the panel still
                    // holds a dialog; it also pushes the old dialog on the history. If a handler
                    // already deactivated, this call finds no dialog and returns.
                    this.Deactivate(true);                        
                    this.Activate(this.PreviousTreeDescription);
                    // With the side tree open, focus is handed back to the tree view after
                    // Activate gave it to the new dialog.
                    if (this.NavigationTreeViewVisibilityState)
                    {
                        this.toolStrip.Refresh();
                        this.treeViewNavigation.Focus();
                    }
                }
                finally
                {
                    this.IsContainerInitializing = false;
                    this.Cursor = Cursors.Default;
                }
            };
        }

         /// <summary>
         /// Paints the selected drop-down path inside the label, 2 pixels in from the left and
         /// ending 8 pixels short of the right edge, with TEXT_FORMAT_FLAGS shortening a long path
         /// in its middle.
         /// </summary>
         void LabelNavigation_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rc = new Rectangle(2, 0, labelNavigation.Width - 10, labelNavigation.Height);
            TextRenderer.DrawText(e.Graphics, comboTree.Path, this.Font, rc, this.ForeColor, TEXT_FORMAT_FLAGS);
        }

        /// <summary>
        /// Gives the drop-down tree, path label and search box one shared width. Example: items
        /// totalling 1,500 with the three controls at 450 each leave 150 for fixed items; a client
        /// width of 1,200 gives (1,050 / 2) − 20 = 505, clamped to 450, while a width of 700 gives
        /// 255, raised to 300.
        /// </summary>
        private void ResizeToolStripContents()
        {
            int toolStripItemWidth = 0;
            foreach (var item in this.toolStrip.Items)
            {
                // Sums the width of every item, so the three resizable controls are subtracted
                // again below to leave only the fixed items.
                toolStripItemWidth = toolStripItemWidth + ((ToolStripItem)(item)).Size.Width;
            }

            toolStripItemWidth = toolStripItemWidth - this.labelNavigation.Size.Width;
            toolStripItemWidth = toolStripItemWidth - this.searchDialogTextBox.Size.Width;
            toolStripItemWidth = toolStripItemWidth - this.comboTree.Size.Width;

            int remainingWidth = this.toolStrip.ClientSize.Width - toolStripItemWidth;
            // Halved because the drop-down tree (or the label in its place) and the search box
            // share what the fixed items leave, with 20 pixels kept free.
            remainingWidth = (remainingWidth / 2) - 20;

            if (remainingWidth < 300)
            {
                remainingWidth = 300;
            }

            if (remainingWidth > 450)
            {
                remainingWidth = 450;
            }

            this.comboTree.Size = new Size(remainingWidth, 20);
            this.labelNavigation.Size = new Size(remainingWidth, 21);
            this.searchDialogTextBox.Size = new Size(remainingWidth, 20);
        }
                
        /// <summary>
        /// When the overflow drop-down closes, the suggestion list, focus and visibility tooltip
        /// are cleared so none of them stays over the dialog.
        /// </summary>
        private void OverflowButton_DropDownClosed(object sender, EventArgs e)
        {
            this.searchDialogTextBox.IsListVisible = false;
            this.ActiveControl = null;
            this.searchDialogTextBox.DisposeVisibilityTooltip();
        }

        /// <summary>
        /// On entering the search box, the cursor is reset to the default one when no mapping file
        /// exists.
        /// </summary>
        private void SearchDialogTextBox_Enter(object sender, EventArgs e)
        {
            if (!File.Exists(xmlMapFilePath))
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs on every search text change. It clears the previous result and highlighting, then
        /// searches only when the trimmed text is longer than the count in the
        /// ParamSearchStartAfterXCharacters resource. A match tints the box and positions the
        /// counter; no match keeps the original color; an exception during the search empties the
        /// result list and resets the counter.
        /// </summary>
        private void Filter(object sender, EventArgs e)
        {
            // Do not perform filter operation if some text is selected in the search box
            var senderTextBox = this.searchDialogTextBox.ActiveControl as TextBox;
            // Skips only when the selected text is exactly one of the offered suggestion values;
            // any other selection still filters.
            if(senderTextBox != null && this.searchDialogTextBox.Values != null &&
               this.searchDialogTextBox.Values.Any(x => x.Equals(senderTextBox.SelectedText)))
            {
                return;
            }

            var srchText = this.searchDialogTextBox.SearchText;
                       
            this.searchDialogTextBox.SearchTextBackColor = this.orgBackColor;

            if (!string.IsNullOrEmpty(srchText))
            {
                this.searchDialogTextBox.IsDeleteEnable = true;
            }
            else
            {
                this.searchDialogTextBox.IsDeleteEnable = false;
            }
            
            // Old bold styling, result list and counter go before the new search, so results of
            // different texts never mix.
            this.ClearPreviousResult();
                        
            // Highlights of the old search are removed from the dialog currently shown.
            this.DisableHighLightParameters(this.CurrentParameterDialog);

            // Example: if the resource held 2, then "ab" only clears the old results, while "abc"
            // starts a search. Convert.ToInt32 throws if the resource text is not a number.
            if (srchText.Trim().Length > Convert.ToInt32(Resources.ParamSearchStartAfterXCharacters.Trim(), CultureInfo.InvariantCulture))
            {
                this.searchDialogTextBox.SearchTextBackColor = this.orgBackColor;

                // Starts empty, so if FindEvent has no descriptions to search, the next
                // ClearPreviousResult has no stale names to reset.
                this.names = new List<KeyValuePair<string, string>>();
                
                try
                {
                    if (this.FindEvent(srchText.Trim()))
                    {
                        // A fixed light tint marks a successful search.
                        this.searchDialogTextBox.SearchTextBackColor = ColorTranslator.FromHtml("#DFFFC9");
                        this.DisplaySearchResults();
                    }
                    else
                    {
                        this.searchDialogTextBox.SearchTextBackColor = this.orgBackColor;
                    }
                }
                catch (Exception ex)
                {
                    this.listSearchResults.Clear();
                    this.SelectedSearchIndex = 0;
                }
            }
        }

        /// <summary>
        /// Called after a successful search: enables the arrows and, when the dialog selected in
        /// the drop-down tree is itself a result, sets the counter to its 1-based position, so the
        /// second of three results shows 2/3; otherwise the counter stays at 0. Then highlights
        /// matches in the shown dialog.
        /// </summary>
        private void DisplaySearchResults()
        {
            this.SelectedSearchIndex = 0;
            this.searchDialogTextBox.IsNextEnabled = true;
            this.searchDialogTextBox.IsPreviousEnabled = true;
            if (this.comboTree.SelectedNode == null)
            {
                return;
            }

            var currentParam = this.comboTree.SelectedNode.Tag as ParameterDialogDescription;
            if (currentParam == null)
            {
                return;
            }

            foreach (var res in listSearchResults)
            {
                if (res == currentParam)
                {
                    this.SelectedSearchIndex = listSearchResults.IndexOf(currentParam) < 0 ? 0 : listSearchResults.IndexOf(currentParam) + 1;
                    break;
                }
            }

           this.EnableHighLightParameters();
        }

        /// <summary>
        /// Steps forward through the results in a circle. SelectedSearchIndex is 1-based, so it is
        /// also the list index of the next item: at 3 of 3 it wraps to 0, item 0 is taken and the
        /// counter becomes 1/3. Navigation only records the request; the switch timer activates it.
        /// </summary>
        private void ShowNextSearchResult(object sender, EventArgs e)
        {
            if (this.listSearchResults != null && this.listSearchResults.Count > 0)
            {
                if (this.SelectedSearchIndex == this.listSearchResults.Count)
                {
                    this.SelectedSearchIndex = 0;
                }

                var param = this.listSearchResults.ElementAt(this.SelectedSearchIndex);
                this.SelectedSearchIndex = this.SelectedSearchIndex + 1;
                
                // If the result is already shown, only the counter moves. Otherwise the shown
                // dialog is deactivated here and pushed on the history, so the timer's own
                // Deactivate later finds an empty panel.
                if (this.comboTree.SelectedNode != null && this.comboTree.SelectedNode.Tag != param)
                {
                    this.Deactivate(true);
                    IsTreeNodeSelecting = true;
                    this.SelectedTreeDescription = param;
                    IsTreeNodeSelecting = false;
                }
            }
        }

        /// <summary>
        /// Steps backwards in a circle: from position 2 it goes to 1 and shows item 0; from
        /// position 1 or 0 it wraps to the last result, so with three results the counter becomes 3
        /// and item 2 is shown.
        /// </summary>
        private void ShowPreviousSearchResult(object sender, EventArgs e)
        {
            if (this.listSearchResults != null && this.listSearchResults.Count > 0)
            {
                this.SelectedSearchIndex = this.SelectedSearchIndex - 1 <= 0 ? this.listSearchResults.Count : this.SelectedSearchIndex - 1;

                var param = this.listSearchResults.ElementAt(this.SelectedSearchIndex - 1);                

                if (this.comboTree.SelectedNode != null && this.comboTree.SelectedNode.Tag != param)
                {
                    this.Deactivate(true);
                    IsTreeNodeSelecting = true;
                    this.SelectedTreeDescription = param;
                    IsTreeNodeSelecting = false;
                }
            }
        }

        /// <summary>
        /// Handles picking a suggestion. It finds the first dialog whose matched parameters include
        /// one with a full name equal to the box text, ignoring case. If the drop-down tree already
        /// shows any result dialog, only the counter is synced to it; otherwise it navigates to the
        /// first result, but only when that is the dialog found.
        /// </summary>
        private void ShowCurrentControl(object sender, EventArgs e)
        {
            var textToSearch = this.searchDialogTextBox.SearchText;

            if (!string.IsNullOrWhiteSpace(textToSearch) && this.listSearchResults != null && this.listSearchResults.Count > 0 && this.matchedParameterList != null && this.matchedParameterList.Count > 0)
            {
                var filteredActualParameter = this.matchedParameterList.Where(parameter =>
                {
                    return parameter.Value.Exists(p => !string.IsNullOrWhiteSpace(p.ParameterFullName) && p.ParameterFullName.Equals(textToSearch, StringComparison.OrdinalIgnoreCase));
                }).FirstOrDefault();

                // FirstOrDefault on the dictionary yields a default pair with a null key when
                // nothing matched, which the key check here catches.
                if (!string.IsNullOrWhiteSpace(filteredActualParameter.Key) && filteredActualParameter.Value != null && filteredActualParameter.Value.Count > 0)
                {
                    if (this.comboTree.SelectedNode != null && this.comboTree.SelectedNode.Tag != null && this.comboTree.SelectedNode.Tag is ParameterDialogDescription && this.listSearchResults.Contains(this.comboTree.SelectedNode.Tag))
                    {
                        this.SelectedSearchIndex = this.listSearchResults.IndexOf((ParameterDialogDescription)this.comboTree.SelectedNode.Tag) + 1;
                        return;
                    }

                    var dialog = this.listSearchResults.FirstOrDefault();

                    if (dialog != null && dialog.Id == filteredActualParameter.Key)
                    {
                        this.SelectedSearchIndex = 1;

                        if (this.comboTree.SelectedNode != null && this.comboTree.SelectedNode.Tag != dialog)
                        {
                            this.Deactivate(true);
                            IsTreeNodeSelecting = true;
                            this.SelectedTreeDescription = dialog;
                            IsTreeNodeSelecting = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the background task from LoadParameterSearchResult: asks the device's mapper
        /// extension to create the mapping file, then parses whatever file now exists at
        /// xmlMapFilePath. Without a device or extension it only parses.
        /// </summary>
        private void CreateReadXmlMappingFile()
        {
            if (this.Device != null)
            {
                if (this.mapperExtension == null)
                {
                    this.mapperExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterMapperExtension>(this.Device);
                }

                if (this.mapperExtension != null)
                {
                    // create the parameter mapping file
                    this.mapperExtension.CreateDeviceParameterMapping(this.Device);
                }
            }

            // Parse the Mapping file now
            this.ParseXmlData();
        }

        /// <summary>
        /// Populates the set of parameters based on the input from the User
        /// </summary>
        /// <param name="searchText">input searched by the user</param>
        /// <returns>returns the full names of the matching parameters, ordered by index and subindex</returns>
        private string[] PopulateSource(string searchText)
        {
            // Builds the suggestion list from matchedParameterList: each parameter's full name is
            // compared, ignoring case, with the FormatText form of the search text, and hits are
            // stored under a sortable index label.
            List<string> parameters = new List<string>();
            Dictionary<string, string> parameterDetails = new Dictionary<string, string>();

            foreach (KeyValuePair<string, List<Parameter>> param in this.matchedParameterList)
            {
                param.Value.All((p) =>
                {
                    if (!string.IsNullOrWhiteSpace(p.ParameterFullName) && !string.IsNullOrWhiteSpace(searchText) && p.ParameterFullName.ToLower(CultureInfo.InvariantCulture).Contains(FormatText(searchText).ToLower(CultureInfo.InvariantCulture)))
                    {
                        // Builds a fixed-width sort key from the hexadecimal index and decimal
                        // subindex, so index "2000" with subindex "5" gives "0x2000:005" and
                        // ordering the keys orders by index, then subindex. Both parse calls throw
                        // on text that is not a number.
                        string index = string.Format(CultureInfo.InvariantCulture, "0x{0:X4}:{1:D3}", int.Parse(p.ParameterIndex.ToString(), System.Globalization.NumberStyles.HexNumber, CultureInfo.CurrentUICulture), int.Parse(p.ParameterSubIndex, CultureInfo.CurrentUICulture));

                        // To avoid duplicates in the list
                        if (!parameterDetails.ContainsValue(p.ParameterFullName))
                        {
                            // Only the first parameter with a given full name is kept, under its
                            // own index key.
                            parameterDetails.Add(index, p.ParameterFullName);
                        }                        
                    }

                    return true;
                });
            }

            if (parameterDetails.Count > 0)
            {
                // Order the list by index and subindex
                foreach (KeyValuePair<string, string> param in parameterDetails.OrderBy(p => p.Key))
                {
                    // A second check so a full name never appears twice among the suggestions.
                    if (!parameters.Contains(param.Value))
                    {
                        parameters.Add(param.Value);
                    }
                }
            }

            return parameters.ToArray();
        }

        #region "Methods"

        #region "Container"
        /// <summary>
        /// The add-in host displays the container itself.
        /// </summary>
        public Control AddInControl => this;
        public IAddInControlDescription AddInControlDescription { get; private set; }

        /// <summary>
        /// Called each time the host shows the control. It enables saving of splitter moves,
        /// restores the stored splitter distance and rebuilds a dialog that OnHideAddInControl
        /// disposed. If a dialog is present it rewires the search and overflow handlers, shows the
        /// dialog, starts loading search data and listens for write-protection changes; each
        /// removal before an addition keeps repeated shows from attaching a handler twice.
        /// </summary>
        public void OnShowAddInControl()
        {
            this.dialogInitialized = true;
            this.splitContainer1.SplitterDistance = this.SplitterDistance;

            if(_recreateDialogOnNextShow && CurrentParameterDialog == null)
            {
                var selectedDlg = (this.comboTree.SelectedNode?.Tag as ParameterDialogDescription)
                    ?? this.PreviousTreeDescription
                    ?? this.HomeDialog;

                if (selectedDlg != null)
                    Activate(SelectedTreeDescription);

                // Cleared whether or not a dialog could be chosen, so the rebuild is tried once
                // per hide.
                _recreateDialogOnNextShow = false;
            }

            var dialog = this.CurrentParameterDialog;
            if (dialog != null)
            {
                if (this.searchDialogTextBox != null)
                {
                    this.searchDialogTextBox.SearchTextChanged -= Filter;
                    this.searchDialogTextBox.SearchTextChanged += Filter;
                    this.searchDialogTextBox.Enter -= SearchDialogTextBox_Enter;
                    this.searchDialogTextBox.Enter += SearchDialogTextBox_Enter;
                    this.searchDialogTextBox.NextSearchClicked -= ShowNextSearchResult;
                    this.searchDialogTextBox.NextSearchClicked += ShowNextSearchResult;
                    this.searchDialogTextBox.PreviousSearchClicked -= ShowPreviousSearchResult;
                    this.searchDialogTextBox.PreviousSearchClicked += ShowPreviousSearchResult;
                    this.searchDialogTextBox.ParameterSelected -= ShowCurrentControl;
                    this.searchDialogTextBox.ParameterSelected += ShowCurrentControl;
                }

                this.toolStrip.OverflowButton.DropDownClosed -= OverflowButton_DropDownClosed;
                this.toolStrip.OverflowButton.DropDownClosed += OverflowButton_DropDownClosed;
                // The dialog refreshes its write-protection state on showing, since the change
                // notifications are not received while the control is hidden.
                dialog.OnShow();
                dialog.OnUpdateWriteProtectionState();
                this.panelContainer.ScrollControlIntoView(dialog);

                dialog.Focus();
                dialog.Select();

                // Highlighting and search data are prepared only when there is a dialog to apply
                // them to.
                this.InitializeHighLightTimer();
                this.LoadParameterSearchResult();

                // Added without a prior removal; OnHideAddInControl removes it, so shows and hides
                // are expected to alternate.
                this.WriteAccessProtectionManager.WriteAccessProtectionStateChanged += WriteAccessProtectionManager_WriteAccessProtectionStateChanged;
            }
        }

        /// <summary>
        /// Generates and parses the mapping file on a thread-pool task when it does not exist yet.
        /// Meanwhile the box is emptied, disabled and shows a loading text; the continuation runs
        /// after success or failure and restores the box through Invoke on its UI thread. When the
        /// file exists nothing happens here, because Initialize already parsed it.
        /// </summary>
        private void LoadParameterSearchResult()
        {
            if (!File.Exists(this.xmlMapFilePath) && 
                !isParameterLoadingInProgress)
            {
                this.isParameterLoadingInProgress = true;
                this.searchDialogTextBox.SearchText = string.Empty;
                this.searchDialogTextBox.Enabled = false;
                this.searchDialogTextBox.DefaultText = Resources.SearchLoadingData;
                this.searchDialogTextBox.SearchTextBackColor = SystemColors.Control;

                Task.Run(() =>
                {
                    try
                    {
                        this.CreateReadXmlMappingFile();
                    }
                    catch (Exception ex)
                    {
                        // Failures are traced and swallowed, so the continuation still re-enables
                        // the search box.
                        this.tracing.Exception(ex);
                    }
                }).ContinueWith((item) =>
                {
                    this.searchDialogTextBox.Invoke(new Action(() =>
                    {
                        this.searchDialogTextBox.SearchTextBackColor = this.orgBackColor;
                        this.searchDialogTextBox.Enabled = true;
                        this.searchDialogTextBox.DefaultText = Resources.SearchTextboxDefaultText;
                        this.isParameterLoadingInProgress = false;
                    }));
                });
            }
        }

        /// <summary>
        /// Called when the host hides the control: stops write-protection updates, stops storing
        /// splitter moves, unhooks the search handlers and highlight timer and hides the dialog. If
        /// the process then holds too many GDI or USER objects, the dialog is disposed without
        /// touching the history and the next show rebuilds it; its scroll and panel states stay in
        /// its description.
        /// </summary>
        public void OnHideAddInControl()
        {
            this.WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManager_WriteAccessProtectionStateChanged;
            this.dialogInitialized = false;

            var dialog = this.CurrentParameterDialog;
            if (dialog != null)
            {
                if (this.searchDialogTextBox != null)
                {
                    this.searchDialogTextBox.SearchTextChanged -= Filter;
                    this.searchDialogTextBox.Enter -= SearchDialogTextBox_Enter;
                    this.searchDialogTextBox.NextSearchClicked -= ShowNextSearchResult;
                    this.searchDialogTextBox.PreviousSearchClicked -= ShowPreviousSearchResult;
                    this.searchDialogTextBox.ParameterSelected -= ShowCurrentControl;
                }

                this.toolStrip.OverflowButton.DropDownClosed -= OverflowButton_DropDownClosed;
                this.UnInitializeHighLightTimer();
                this.searchDialogTextBox.DisposeVisibilityTooltip();
                dialog.OnHide();                
            }

            if (this.CurrentParameterDialog != null)
            {
                if (GetCurrentGdiCount() > GdiDisposeThreshold ||
                    GetCurrentUserCount() > UserDisposeThreshold)
                {
                    _recreateDialogOnNextShow = true;
                    Deactivate(false);
                    return;
                }
            }                

            _recreateDialogOnNextShow = false;
        }

        /// <summary>
        /// Flag 0 of GetGuiResources counts this process's GDI objects; GetCurrentUserCount passes
        /// 1 to count USER objects.
        /// </summary>
        private static int GetCurrentGdiCount()
        {
            using (var process = Process.GetCurrentProcess())
            {
                return GetGuiResources(process.Handle, 0);
            }
        }
        private static int GetCurrentUserCount()
        {
            using (var process = Process.GetCurrentProcess())
            {
                return GetGuiResources(process.Handle, 1);
            }
        }

        /// <summary>
        /// Navigates the dialog to the specified dialog.
        /// </summary>
        /// <param name="descriptionId">Destination description id</param>
        public void NavigateTo(string descriptionId)
        {
            // Looks the id up depth first in the drop-down tree, so descriptions whose IsAvailable
            // was false, having no node, count as invalid targets. Selecting the node relies on
            // the tree's SelectedNodeChanged event to record the navigation request.
            var node = GetComboTreeNode(this.comboTree.Nodes, descriptionId);

            if (node == null)
            {
                MessageBox.Show(this, string.Format(CultureInfo.CurrentUICulture, Properties.Resources.InvalidNavigationTargetMsg, descriptionId), Properties.Resources.InvalidNavigationTargetTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);                
                return;
            }

            this.comboTree.SelectedNode = node;
        }
       
        public WriteProtectionState WriteProtectionState
        {
            // Asked from the write-protection service for this container's device on every read.
            get { return this.WriteAccessProtectionManager.GetWriteAccessProtectionState(this.Device); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDevice Device { get; private set; }
        
        /// <summary>
        /// Must run before the control is shown. It stores the device, takes the mapping path and
        /// search support from the mapper extension, parses an existing mapping file, makes the
        /// first description the Home dialog and fills both trees with the available descriptions.
        /// Selecting the first drop-down node then activates that dialog through the
        /// first-selection path, and the stored tree view visibility is applied last.
        /// </summary>
        public void Initialize(IDevice device, IAddInControlDescription addInControlDescription, IEnumerable<ParameterDialogDescription> descriptions)
        {
            this.Device = device;

            this.mapperExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterMapperExtension>(this.Device);
            if (this.mapperExtension != null)
            {
                this.mappingFilePath = this.mapperExtension.GetDestinationFolder(this.Device);
                this.supportSettingsSearch = this.mapperExtension.SupportSettingsSearch;
            }

            this.searchDialogTextBox.Visible = this.supportSettingsSearch;
            // Search box background used whenever no match is shown.
            this.orgBackColor = ColorTranslator.FromHtml("#FFFFFF");
            this.xmlMapFilePath = this.mappingFilePath;

            this.ParseXmlData();
            this.AddInControlDescription = addInControlDescription;
            WriteAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();

            // With no descriptions, HomeDialog stays null, tsbHome_Click does nothing and both
            // trees stay empty.
            if ((descriptions != null) && descriptions.Any())
            {
                this.controlDialogDescriptions = descriptions;
                this.HomeDialog = descriptions.First();
                tsbHome.ToolTipText = string.Format(CultureSettings.RegionalSettings, Properties.Resources.BackTo, HomeDialog.DisplayName);
            }

            comboTree.Nodes.Clear();
            // Only descriptions with IsAvailable set get nodes, in both trees, with their children
            // added recursively beneath them.
            AddComboTreeNodes(comboTree.Nodes, descriptions);
            comboTree.ExpandAll();                                        
                        
            treeViewNavigation.Nodes.Clear();
            AddTreeNodes(treeViewNavigation.Nodes, descriptions);


            if (comboTree.Nodes.Count > 0)
            {
                // Selecting the first available node while isFirstIntilization is still true
                // activates its dialog at once through ComboTreeSelectedNodeChanged.
                comboTree.SelectedNode = comboTree.Nodes[0];
            }

            NavigationTreeViewVisibilityStateChanged += ParameterDialogContainer_NavigationTreeViewVisibilityStateChanged;
            // Raises the visibility event so the split container and button follow the stored
            // state, then shows either the path label or the drop-down host.
            this.InitNavigationTreeViewVisibility();
        }

        /// <summary>
        /// Replaces paramControlList only when the mapping file exists; otherwise the previous
        /// list, empty at first, is kept.
        /// </summary>
        private void ParseXmlData()
        {
            // Parse only if the mapping file exists
            if (File.Exists(this.xmlMapFilePath))
            {
                ParamSearch search = new ParamSearch();
                this.paramControlList = search.ReadXML(this.xmlMapFilePath);
            }            
        }

        /// <summary>
        /// Relays write-protection changes to the shown dialog; with no dialog there is nothing to
        /// update.
        /// </summary>
        private void WriteAccessProtectionManager_WriteAccessProtectionStateChanged(object sender, DeviceEventArgs e)
        {
            if(this.CurrentParameterDialog != null)
            this.CurrentParameterDialog.OnUpdateWriteProtectionState();
        }          

        /// <summary>
        /// description of the home dialog
        /// </summary>
        private ParameterDialogDescription HomeDialog { get; set; }

        /// <summary>
        /// Turns a user selection in the drop-down tree into a navigation request. Programmatic
        /// selections from UpdateComboTree and nodes without a description are ignored. The very
        /// first selection activates its dialog here, because the switch timer waits for that;
        /// later ones only record the request for the timer.
        /// </summary>
        private void ComboTreeSelectedNodeChanged(object sender, EventArgs e)
        {
            if (isProgrammaticTreeChange)
                return;

            if (this.comboTree.SelectedNode == null)
                return;

            var source = this.comboTree.SelectedNode.Tag as ParameterDialogDescription;

            if (source == null)
                return;

            IsTreeNodeSelecting = true;
            this.SelectedTreeDescription = source;

            if (isFirstIntilization)
            {
                // Deactivate finds no dialog on this first run; PreviousTreeDescription is set
                // before Activate so the timer does not activate the same dialog a second time.
                this.UpdateCurrentIndex(this.SelectedTreeDescription);
                this.Deactivate(true);
                this.PreviousTreeDescription = this.SelectedTreeDescription;
                this.Activate(this.SelectedTreeDescription);
                isFirstIntilization = false;
            }

            IsTreeNodeSelecting = false;            
        }

        /// <summary>
        /// Like the drop-down handler, but it never activates directly; the switch timer picks the
        /// request up.
        /// </summary>
        private void TreeViewNavigation_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (isProgrammaticTreeChange)
                return;

            if (this.treeViewNavigation.SelectedNode == null)
                return;

            var source = this.treeViewNavigation.SelectedNode.Tag as ParameterDialogDescription;

            if (source == null)
                return;

            IsTreeNodeSelecting = true;
            this.SelectedTreeDescription = source;
            IsTreeNodeSelecting = false;
        }

        /// <summary>
        /// Mirrors the description hierarchy into the drop-down tree, skipping an unavailable
        /// description together with its whole subtree.
        /// </summary>
        private static void AddComboTreeNodes(ComboTreeNodeCollection nodes, IEnumerable<IParameterDialogDescription> descriptions)
        {
            if (descriptions == null)
                return;

            foreach (var description in descriptions)
            {
                if (!description.IsAvailable)
                    continue;

                var node = nodes.Add(description.DisplayName);
                node.Tag = description;
                AddComboTreeNodes(node.Nodes, description.SubElements);
            }
        }

        /// <summary>
        /// Builds the side tree the same way and expands a node when its description asks for it,
        /// after its children have been added.
        /// </summary>
        private static void AddTreeNodes(TreeNodeCollection nodes, IEnumerable<IParameterDialogDescription> descriptions)
        {
            if (descriptions == null)
                return;

            foreach (var description in descriptions)
            {
                if (!description.IsAvailable)
                    continue;

                TreeNode treeNode = nodes.Add(description.DisplayName);
                treeNode.Tag = description;

                AddTreeNodes(treeNode.Nodes, description.SubElements);

                if (description.IsExpanded)
                {
                    treeNode.Expand();
                }
            }
        }

        /// <summary>
        /// Depth-first search by reference: returns the first node whose Tag is the same
        /// description object, or null.
        /// </summary>
        private static ComboTreeNode GetComboTreeNode(IEnumerable<ComboTreeNode> nodes, ParameterDialogDescription description)
        {
            foreach (var node in nodes)
            {
                if (node.Tag == description)
                    return node;

                var subNode = GetComboTreeNode(node.Nodes, description);

                if (subNode != null)
                    return subNode;
            }

            return null;
        }

        private static TreeNode GetTreeNode(TreeNodeCollection nodes, ParameterDialogDescription description)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag == description)
                    return node;

                TreeNode subNode = GetTreeNode(node.Nodes, description);

                if (subNode != null)
                    return subNode;
            }

            return null;
        }

        /// <summary>
        /// Depth-first search by description Id; if ids repeat, the first node in tree order wins.
        /// </summary>
        private static ComboTreeNode GetComboTreeNode(IEnumerable<ComboTreeNode> nodes, string id)
        {
            foreach (var node in nodes)
            {
                ParameterDialogDescription desc = node.Tag as ParameterDialogDescription;
                if (desc != null && desc.Id == id)
                    return node;
                
                var subNode = GetComboTreeNode(node.Nodes, id);
                if (subNode != null)
                    return subNode;
            }
            return null;
        }

        private static TreeNode GetTreeNode(TreeNodeCollection nodes, string id)
        {
            foreach (TreeNode node in nodes)
            {
                ParameterDialogDescription desc = node.Tag as ParameterDialogDescription;
                if (desc != null && desc.Id == id)
                    return node;

                TreeNode subNode = GetTreeNode(node.Nodes, id);
                if (subNode != null)
                    return subNode;
            }
            return null;
        }

        /// <summary>
        /// Returns the ancestors of a node from nearest to root, so C under B under A gives [B, A]
        /// and callers use Last() for the top-level node. Empty for a root or a null node.
        /// </summary>
        private static IEnumerable<ComboTreeNode> GetParentNodes(ComboTreeNode childNode)
        {
            List<ComboTreeNode> nodes = new List<ComboTreeNode>();

            if (childNode != null && childNode.Parent != null)
            {
                nodes.Add(childNode.Parent);
                nodes.AddRange(GetParentNodes(childNode.Parent));
            }

            return nodes;
        }

        /// <summary>
        /// Union of the ancestors of all given nodes with duplicates removed, used to expand every
        /// branch leading to a search hit.
        /// </summary>
        private static IEnumerable<ComboTreeNode> GetParentNodes(List<ComboTreeNode> listNodes)
        {
            List<ComboTreeNode> parentNodes = new List<ComboTreeNode>();

            if (listNodes != null && listNodes.Count > 0)
            {
                foreach (ComboTreeNode child in listNodes)
                {
                    parentNodes.AddRange(GetParentNodes(child));
                }
            }

            return parentNodes.Distinct().ToList();
        }

        /// <summary>
        /// Selects the activated dialog's node in the drop-down tree; the flag stops
        /// ComboTreeSelectedNodeChanged from treating it as a new request. If the description has
        /// no node, the selection becomes null.
        /// </summary>
        private void UpdateComboTree(ParameterDialogDescription description)
        {
            if (this.comboTree.SelectedNode != null && this.comboTree.SelectedNode.Tag == description)
                return;
            
            this.isProgrammaticTreeChange = true;
            this.comboTree.SelectedNode = GetComboTreeNode(this.comboTree.Nodes, description);
            this.isProgrammaticTreeChange = false;
        }

        /// <summary>
        /// Same for the side tree; the selection becomes null when the description has no node
        /// there.
        /// </summary>
        private void UpdateTree(ParameterDialogDescription description)
        {
            if (this.treeViewNavigation.SelectedNode != null && this.treeViewNavigation.SelectedNode.Tag == description)
                return;

            this.isProgrammaticTreeChange = true;
            this.treeViewNavigation.SelectedNode = GetTreeNode(this.treeViewNavigation.Nodes, description);
            this.isProgrammaticTreeChange = false;
        }

        /// <summary>
        /// Sets the counter to the 1-based position of the dialog being activated among the search
        /// results, or 0 when it is not a result; activating the third result shows 3/n.
        /// </summary>
        private void UpdateCurrentIndex(ParameterDialogDescription description)
        {
            this.SelectedSearchIndex = 0;

            if (this.listSearchResults != null && this.listSearchResults.Count > 0 && this.listSearchResults.Any(o => o == description))
            {
                this.SelectedSearchIndex = this.listSearchResults.IndexOf(description) + 1;
            }
        }

        /// <summary>
        /// sets the selected index of the textbox
        /// </summary>
        private int SelectedSearchIndex
        {
            get => this.selectedSearchIndex;
            // Each assignment also rewrites the box's counter as position/total, such as 2/5; with
            // no results it reads 0/0.
            set
            {
                this.selectedSearchIndex = value;
                this.searchDialogTextBox.Count = value.ToString() + "/" + this.TotalResultsCount.ToString();
            }
        }

        /// <summary>
        /// Gets the count of the total results
        /// </summary>
        private int TotalResultsCount => this.listSearchResults.Count;

        /// <summary>
        /// Returns to the most recent dialog on the history. The current dialog is deactivated
        /// without being pushed, so Back does not grow the stack, and the timer's later Deactivate
        /// finds an empty panel. Both buttons stay disabled until Activate and UpdateBackButton
        /// enable them again.
        /// </summary>
        private void tsbBack_Click(object sender, EventArgs e)
        {
            if (this.history.Count < 1)
                return;

            this.tsbBack.Enabled = false;
            this.tsbHome.Enabled = false;
            Deactivate(false);
            IsTreeNodeSelecting = true;
            this.SelectedTreeDescription = this.history.Pop();
            IsTreeNodeSelecting = false;
        }

        /// <summary>
        /// Refreshes both tooltips after each activation. Back names the dialog on top of the
        /// history; Home names the top-level ancestor of the selected drop-down node, or the Home
        /// dialog when the node is itself top-level. With an empty history Back is disabled and
        /// Home's tooltip is left unchanged.
        /// </summary>
        private void UpdateBackButton()
        {
            if (this.history.Count > 0)
            {
                this.tsbBack.Enabled = true;
                this.tsbBack.ToolTipText = string.Format(CultureSettings.RegionalSettings, Properties.Resources.BackTo, this.history.Peek().DisplayName);

                var parentNodes = GetParentNodes(comboTree.SelectedNode);

                if (parentNodes.Any())
                {
                    var node = parentNodes.Last();
                    this.tsbHome.ToolTipText = string.Format(CultureSettings.RegionalSettings, Properties.Resources.BackTo, node.Text);
                }
                else
                {
                    this.tsbHome.ToolTipText = string.Format(CultureSettings.RegionalSettings, Properties.Resources.BackTo, this.HomeDialog.DisplayName);
                }
            }
            else
            {
                this.tsbBack.Enabled = false;
                this.tsbBack.ToolTipText = Properties.Resources.Back;
            }
        }

        /// <summary>
        /// Tears down the shown dialog: hides it, removes and disposes the tool strip items it
        /// contributed, saves its scroll offsets and expandable panel states into its description,
        /// optionally pushes that description on the history, then empties the panel and disposes
        /// the dialog. Clearing description.ParameterDialog makes CreateControl build a new
        /// instance next time. Returns at once when no dialog is shown.
        /// </summary>
        private void Deactivate(bool addToHistory)
        {
            var parameterDialog = this.CurrentParameterDialog;
            if (parameterDialog == null)
                return;

            parameterDialog.OnHide();

            // Activate stored the dialog's own tool strip items in toolStrip.Tag, which is how
            // they are told apart from the fixed buttons and hosts.
            var items = this.toolStrip.Tag as List<ToolStripItem>;
            if (items != null)
            {
                foreach (var item in items)
                {
                    this.toolStrip.Items.Remove(item);
                    item.Dispose();
                }

                this.toolStrip.Tag = null;
            }

            var description = parameterDialog.Tag as ParameterDialogDescription;

            if (description != null)
            {
                description.ParameterDialog = null;
                description.HorizontalScrollPosition = this.panelContainer.HorizontalScroll.Value;
                description.VerticalScrollPosition = this.panelContainer.VerticalScroll.Value;
                description.ExpandablePanelStates = this.GetExpandablePanelStates(parameterDialog);

                if (addToHistory)
                {
                    this.history.Push(description);
                }
            }

            // The panel must be empty for the next Activate, which throws otherwise.
            this.panelContainer.Controls.Clear();                        
            parameterDialog.Dispose();
        }

        /// <summary>
        /// Walks the control tree depth first and records every ExpandablePanel's name with its
        /// expanded state, so Activate can restore them on the next visit.
        /// </summary>
        private ExpandablePanelStates GetExpandablePanelStates(Control control)
        {
            lock (control)
            {
                ExpandablePanelStates result = new ExpandablePanelStates();

                ExpandablePanel expandablePanel = control as ExpandablePanel;
                if (expandablePanel != null)
                {
                    result.Add(expandablePanel.Name, expandablePanel.IsExpanded);
                }

                foreach (Control child in control.Controls)
                {
                    result.AddRange(this.GetExpandablePanelStates(child));
                }

                return result;
            }
        }

        /// <summary>
        /// Restores states by panel name; panels without a stored entry keep their current state,
        /// and a null state set changes nothing.
        /// </summary>
        private void SetExpandablePanelStates(Control control, ExpandablePanelStates expandablePanelStates)
        {
            lock (control)
            {
                if (expandablePanelStates == null)
                    return;

                ExpandablePanel expandablePanel = control as ExpandablePanel;
                if (expandablePanel != null)
                {
                    bool? value = expandablePanelStates.IsExpanded(expandablePanel.Name);

                    if (value.HasValue)
                    {
                        expandablePanel.IsExpanded = value.Value;
                    }
                }

                foreach (Control child in control.Controls)
                {
                    this.SetExpandablePanelStates(child, expandablePanelStates);
                }
            }
        }

        /// <summary>
        /// Embeds the description's dialog into the empty panel. It merges the dialog's tool strip
        /// items, restores expandable panels and then the saved scroll offsets, shows the dialog,
        /// syncs both trees, the Back and Home buttons and the path label, and starts highlighting
        /// search matches. If the dialog cannot be created, nothing is shown and the trees are not
        /// updated.
        /// </summary>
        private void Activate(ParameterDialogDescription description)
        {
            if (this.panelContainer.Controls.Count > 0)
            {
                throw new InvalidOperationException("Cannot embed new control: Container not empty!");
            }

            var parameterDialog = this.CreateControl(description);

            if (parameterDialog == null)
                return;

            parameterDialog.Dock = DockStyle.Fill;
            parameterDialog.Tag = description;
            panelContainer.AutoScrollMinSize = parameterDialog.MinimumSize;
            this.panelContainer.Controls.Add(parameterDialog);
            this.panelContainer.ScrollControlIntoView(parameterDialog);

              var toolStripItems = parameterDialog.ToolStripItems;
           

            if (toolStripItems != null)
            {
                var newItems = new List<ToolStripItem>(20);

                foreach (var item in toolStripItems)
                {
                    this.toolStrip.Items.Add(item);
                    newItems.Add(item);
                }

                // Remembered so that Deactivate removes and disposes exactly these items.
                this.toolStrip.Tag = newItems;
            }

            // Panel states are restored before the scroll offsets so the offsets apply to the same
            // expanded layout they were taken from.
            this.SetExpandablePanelStates(parameterDialog, description.ExpandablePanelStates);
            this.panelContainer.HorizontalScroll.Value = description.HorizontalScrollPosition;
            this.panelContainer.VerticalScroll.Value = description.VerticalScrollPosition;
            this.panelContainer.PerformLayout();
            parameterDialog.OnShow();
            parameterDialog.OnUpdateWriteProtectionState();

            this.UpdateComboTree(description);
            this.UpdateTree(description);
            this.UpdateBackButton();
            this.tsbHome.Enabled = true;
            this.StartListeningParameterNotifications(parameterDialog);
            this.labelNavigation.Refresh();
            //Sets the Focus to the dialog, as previously focus was in the textbox for select box. TFS2761 7363
            parameterDialog.Focus();
        }
    
        /// <summary>
        /// If the device is not connected, or no connection manager is registered, matches are
        /// highlighted at once. Otherwise the dialog's first non-public instance field of type
        /// ParameterMonitorComponent is found by reflection and highlighting waits until it reports
        /// the searched parameter; a dialog without such a field gets no highlighting on this path.
        /// </summary>
        private void StartListeningParameterNotifications(ParameterDialogBase parameterDialog)
        {
            var connectionState = SystemManager.GetService<IConnectionManager>()?.GetConnectionState(Device);
            if(connectionState != ConnectionState.Connected)
            {
                EnableHighLightParameters();
                return;
            }

            var field = parameterDialog.GetType().GetFields(BindingFlags.NonPublic|BindingFlags.Instance).FirstOrDefault(x => x.FieldType == typeof(ParameterMonitorComponent));

            var component = field?.GetValue(parameterDialog) as ParameterMonitorComponent;
            if (component != null)
            {
                component.ParameterNotified += MonitorComponent_ParameterNotified;
            }
        }

        private void MonitorComponent_ParameterNotified(object sender, ParameterResultEventArgs e)
        {
            // Acts only on notifications for the searched parameter, then unsubscribes so
            // highlighting fires once per activation, and starts the 300 ms timer.
            if (this.IsNotifiedForExactMatchSearchResult(e) || this.IsNotifiedForFirstPartialMatchSearchResults(e))
            {
                ((ParameterMonitorComponent)sender).ParameterNotified -= MonitorComponent_ParameterNotified;
                this.StartHighlightTimer();
            }
        }

        private bool IsNotifiedForExactMatchSearchResult(ParameterResultEventArgs e)
        {
            // Exact, case-sensitive comparison with the text in the search box.
            return e.ParameterResult.Parameter.FullName.Equals(this.searchDialogTextBox.SearchText);
        }

        private bool IsNotifiedForFirstPartialMatchSearchResults(ParameterResultEventArgs e)
        {
            // True when the notified parameter is the first parameter matched in the shown dialog.
            var searchResults = this.GetSearchResults();
            return searchResults.Count > 0 && searchResults.First().ParameterFullName.Equals(e.ParameterResult.Parameter.FullName); 
        }

        private List<Parameter> GetSearchResults()
        {
            // Reads the shown dialog's non-public Description property by reflection and returns
            // the parameters matched for its Id; the list is empty when the property is missing,
            // holds no ParameterDialogDescription, or the dialog has no matches.
            List<Parameter> parameters = new List<Parameter>();
            PropertyInfo property = CurrentParameterDialog.GetType().GetProperty("Description", BindingFlags.NonPublic | BindingFlags.Instance);
            if (property != null)
            {
                ParameterDialogDescription filteredDescription = property.GetValue(this.CurrentParameterDialog, null) as ParameterDialogDescription;
                if (filteredDescription != null && this.matchedParameterList.ContainsKey(filteredDescription.Id))
                {
                    parameters.AddRange(this.matchedParameterList[filteredDescription.Id]);
                }
            }

            return parameters;
        }

        private void HighLighTimer_Tick(object sender, EventArgs e)
        {
            // One-shot: highlights if a dialog is still shown, then stops itself.
            if (this.CurrentParameterDialog != null)
            {
                this.EnableHighLightParameters();
            }

            this.StopHighlightTimer();
        }

        private void InitializeHighLightTimer()
        {
            if (this.highlightTimer != null)
            {
                // Removing before adding keeps a single handler even when the control is shown
                // repeatedly.
                this.highlightTimer.Interval = 300;
                this.highlightTimer.Tick -= this.HighLighTimer_Tick;
                this.highlightTimer.Tick += this.HighLighTimer_Tick;
            }
        }

        private void UnInitializeHighLightTimer()
        {
            if (this.highlightTimer != null)
            {
                this.highlightTimer.Tick -= this.HighLighTimer_Tick;                
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Any message whose WParam equals one of the two button-down codes closes the search
            // box's visibility tooltip before normal processing.
            if ((long)m.WParam == WM_LBUTTONDOWN || (long)m.WParam == WM_RBUTTONDOWN)
            {
                this.searchDialogTextBox.DisposeVisibilityTooltip();
            }

            base.WndProc(ref m);
        }

        private ParameterDialogBase CurrentParameterDialog
        {
            get
            {
                // The panel holds at most the one active dialog, so its first child is that
                // dialog; null when the panel is empty or the child is not a ParameterDialogBase.
                if (this.panelContainer.Controls.Count < 1)
                {
                    return null;
                }

                return this.panelContainer.Controls[0] as ParameterDialogBase;
            }
        }
                
        private void StartHighlightTimer()
        {
            if (this.highlightTimer != null)
            {
                // Stopping before starting restarts the 300 ms countdown from zero when the timer
                // was already running.
                if (this.highlightTimer.Enabled)
                {
                    this.highlightTimer.Stop();
                }

                this.highlightTimer.Start();
            }
        }

        private void StopHighlightTimer()
        {
            if (this.highlightTimer != null && this.highlightTimer.Enabled)
            {
                this.highlightTimer.Stop();
            }
        }
        #endregion

        private ParameterDialogBase CreateControl(ParameterDialogDescription description)
        {
            // Reuses a dialog still attached to the description; since Deactivate clears it, a new
            // one is normally created by reflection from ParameterDialogType, which needs a public
            // parameterless constructor, and initialized with the device, description and this
            // container. Any failure is traced and yields null.
            if (description.ParameterDialog != null)
                return description.ParameterDialog;

            try
            {
                var parameterDialog = (ParameterDialogBase)Activator.CreateInstance(description.ParameterDialogType);
                parameterDialog.Initialize(this.Device, description, this);
                return parameterDialog;
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
            }

            return null;
        }

        public string GetFullName()
        {
            // Builds the backslash-separated path of the selected drop-down node by prepending
            // each ancestor: for C under B under A it goes C, then B\C, then A\B\C.
            string displayName = string.Empty;

            var description = (ParameterDialogDescription)this.comboTree.SelectedNode.Tag;
            if (description != null)
            {
                displayName = description.DisplayName;

                foreach (var node in GetParentNodes(this.comboTree.SelectedNode))
                {
                    var parent = (ParameterDialogDescription)node.Tag;
                    displayName = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", parent.DisplayName, displayName);
                }
            }
            return displayName;
        }
        private void tsbHome_Click(object sender, EventArgs e)
        {
            // Does nothing when there is no Home dialog or it is already shown. Otherwise the
            // current dialog goes on the history; with ancestors, the selected node's top-level
            // ancestor is selected and its selection handler records the request. Only at top
            // level is the Home dialog requested directly, with both buttons disabled until the
            // next activation.
            if (this.HomeDialog == null)
                return;

            if (this.comboTree.SelectedNode != null && this.comboTree.SelectedNode.Tag == this.HomeDialog)
                return;

            this.Deactivate(true);

            var parentNodes = GetParentNodes(comboTree.SelectedNode);

            if (parentNodes.Any())
            {
                var node = parentNodes.Last();
                this.comboTree.SelectedNode = node;
            }
            else
            {
                this.tsbHome.Enabled = false;
                this.tsbBack.Enabled = false;
                IsTreeNodeSelecting = true;
                this.SelectedTreeDescription = this.HomeDialog;
                IsTreeNodeSelecting = false;
            }
        }

        private void ParameterDialogContainer_Load(object sender, EventArgs e)
        {
            // Puts focus on the dialog panel and sets the 32-pixel button images when the control
            // loads.
            this.panelContainer.Focus();

            this.tsbNavigationTree.Image = Icons_32x32.ic_display_parameter_dialogs_32x32;
            this.tsbHome.Image = Icons_32x32.ic_home_32x32;
            this.tsbBack.Image = Icons_32x32.ic_back_32x32;
        }

        /// <summary>
        /// Runs one search: resets matchedParameterList, lets FindDialog collect matching dialogs
        /// and sets the suggestions. Each match that has a drop-down node is bolded and expanded in
        /// both trees and added once to listSearchResults, then every ancestor of the hits is
        /// expanded so all of them can be seen. Returns true when at least one match has a
        /// drop-down node.
        /// </summary>
        private bool FindEvent(string searchText)
        {
            var result = false;
            List<string> descriptions = new List<string>();
            string checkformat = searchText;

            this.matchedParameterList.Clear();

            if(this.controlDialogDescriptions != null)
            {
                this.names = this.FindDialog(this.controlDialogDescriptions, checkformat, ref descriptions);
                
                if (this.names != null)
                {
                    this.searchDialogTextBox.Values = this.PopulateSource(searchText);

                    var allNode = new List<ComboTreeNode>();
                    foreach (var result1 in this.names)
                    {
                        var comboNode = GetComboTreeNode(this.comboTree.Nodes, result1.Key);
                        if (comboNode == null)
                        {
                            continue;
                        }

                        result = true;
                        allNode.Add(comboNode);
                        // following style for combo tree
                        comboNode.FontStyle = FontStyle.Bold;

                        if (comboNode.Nodes != null && comboNode.Nodes.Count > 0)
                        {
                            if (!comboNode.Expanded)
                            {
                                comboNode.Expanded = true;
                            }
                        }

                        var treenode = GetTreeNode(this.treeViewNavigation.Nodes, result1.Key);

                        // following style for tree view
                        var temp = treenode.Text;
                        treenode.NodeFont = new Font(this.treeViewNavigation.Font, FontStyle.Bold);
                        treenode.Text = temp;

                        if (treenode.Nodes != null && treenode.Nodes.Count > 0)
                        {
                            if (!treenode.IsExpanded)
                            {
                                treenode.Expand();
                            }
                        }

                        // A dialog can be reported once per matching mapping entry, so it is added
                        // only once.
                        if (!this.listSearchResults.Contains((ParameterDialogDescription)comboNode.Tag))
                        {
                            this.listSearchResults.Add((ParameterDialogDescription)comboNode.Tag);
                        }
                    }

                    foreach (var comboNode in GetParentNodes(allNode))
                    {
                        if (!comboNode.Expanded)
                        {
                            comboNode.Expanded = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Walks the description tree depth first. For each description it takes the mapping
        /// entries whose control name equals the full name of its dialog type, keeps their
        /// parameters that Match the text, and on any hit records the description's id and name and
        /// stores those parameters under its id. A parent is searched before its children, and
        /// alldesc receives every display name visited.
        /// </summary>
        private List<KeyValuePair<string, string>> FindDialog(IEnumerable<IParameterDialogDescription> description, string textToSearch, ref List<string> alldesc)
        {
            var nameToBeAdded = new List<KeyValuePair<string, string>>();

            using (var iterator = description.GetEnumerator())
            {
                while (iterator.MoveNext())
                {
                    var innerElement = iterator.Current;
                    alldesc.Add(innerElement.DisplayName);

                    if (this.paramControlList != null && this.paramControlList.Count > 0)
                    {
                        foreach (var filtered in this.paramControlList.FindAll((i) =>
                          {
                              return innerElement.ParameterDialogType.FullName == i.ControlName;
                          }))
                        {
                            // Logic to search in mapped file for a match
                            if (filtered != null && filtered.ParameterList != null && filtered.ParameterList.Count > 0)
                            {
                                var param = filtered.ParameterList.FindAll(i => this.Match(i, textToSearch, textToSearch));
                                if (param.Count > 0 && param.First() != null)
                                {
                                    nameToBeAdded.Add(new KeyValuePair<string, string>(innerElement.Id, innerElement.DisplayName));

                                    // When several mapping entries match one dialog, the last
                                    // entry's parameters replace the earlier ones.
                                    if (this.matchedParameterList.ContainsKey(innerElement.Id))
                                    {
                                        // Override result
                                        this.matchedParameterList[innerElement.Id] = param;
                                    }
                                    else
                                    {
                                        /* Found parameter in the intended dialog, 
                                         * which can be used to filter results for navigation via 
                                         * textbox.
                                         * */
                                        this.matchedParameterList.Add(innerElement.Id, param);
                                    }
                                }
                            }
                        }
                    }

                    // Children are searched even when their parent had no match and regardless of
                    // IsAvailable; hits without a drop-down node are dropped later in FindEvent.
                    if (innerElement.SubElements.Count > 0)
                    {
                        nameToBeAdded.AddRange(this.FindDialog(innerElement.SubElements, textToSearch, ref alldesc));
                    }
                }
            }

            return nameToBeAdded;
        }

        /// <summary>
        /// Matches parameter's ParameterId, ParameterName, ParameterIndex, ParameterSubIndex,
        /// ParameterDisplayCode or ParameterFullname with text to match or alternate text.
        /// </summary>
        /// <param name="param">Parameter which needs to be matched</param>
        /// <param name="textToMatch">Text to be matched</param>
        /// <param name="altText">Alternate text to be matched</param>
        /// <returns>true or false based on if the parameter is matched or not</returns>
        private bool Match(Parameter param, string textToMatch, string altText)
        {
            // Tests the fields in a fixed order, each by trimmed, case-insensitive substring, and
            // stops at the first hit. If none fits, text of the form index:subindex is tried on
            // parameters whose id or display code has a colon: "2000:5" matches when the id or
            // display code contains "2000" and the subindex converts to 5. A non-numeric subindex
            // part, as in "2000:", gives no match.
            var result = false;
            if (ContainsText(param.ParameterId, textToMatch) || ContainsText(param.ParameterId, altText))
            {
                result = true;
            }
            else if (ContainsText(param.ParameterName, textToMatch) || ContainsText(param.ParameterName, altText))
            {
                result = true;
            }
            else if (ContainsText(param.ParameterIndex, textToMatch) || ContainsText(param.ParameterIndex, altText))
            {
                result = true;
            }
            else if (ContainsText(param.ParameterSubIndex, textToMatch) || ContainsText(param.ParameterSubIndex, altText))
            {
                result = true;
            }
            else if (ContainsText(param.ParameterDisplayCode, textToMatch) || ContainsText(param.ParameterDisplayCode, altText))
            {
                result = true;
            }
            else if (ContainsText(param.ParameterFullName, textToMatch) || ContainsText(param.ParameterFullName, altText))
            {
                result = true;
            }
            else
            {
                if(!string.IsNullOrEmpty(altText.Trim()) && altText.Contains(':'))
                {
                    if (param.ParameterId.Contains(':') || param.ParameterDisplayCode.Contains(':'))
                    {
                        // Only the parts before and after the first colon are used; anything after
                        // a second colon is ignored.
                        string subIndex = altText.Split(':')[1];
                        string indexId = altText.Split(':')[0];

                        int sindex = -1;
                        if(!Int32.TryParse(subIndex, out sindex))
                        {
                            return result;
                        }

                        if (ContainsText(param.ParameterId, indexId) && Convert.ToInt32(param.ParameterSubIndex, CultureInfo.InvariantCulture) == sindex)
                        {
                            result = true;
                        }
                        else if (ContainsText(param.ParameterDisplayCode, indexId) && Convert.ToInt32(param.ParameterSubIndex, CultureInfo.InvariantCulture) == sindex)
                        {
                            result = true;
                        }

                        return result;
                    }
                }

                if (textToMatch.Contains(':'))
                {
                    if (param.ParameterId.Contains(':') || param.ParameterDisplayCode.Contains(':'))
                    {
                        string subIndex = textToMatch.Split(':')[1];
                        string indexId = textToMatch.Split(':')[0];

                        int sindex = -1;
                        if (Int32.TryParse(subIndex, out sindex))
                        {
                            if (ContainsText(param.ParameterId, indexId) && Convert.ToInt32(param.ParameterSubIndex, CultureInfo.InvariantCulture) == sindex)
                            {
                                result = true;
                            }
                            else if (ContainsText(param.ParameterDisplayCode, indexId) && Convert.ToInt32(param.ParameterSubIndex, CultureInfo.InvariantCulture) == sindex)
                            {
                                result = true;
                            }
                        }
                    }
                }
            }
            return result;
        }

        private static bool ContainsText(string text, string textToMatch)
        {
            // Trimmed, case-insensitive substring test; a null or empty search text never matches.
            return !string.IsNullOrEmpty(textToMatch) && text.Trim().ToLower(CultureInfo.InvariantCulture).Contains(textToMatch.Trim().ToLower(CultureInfo.InvariantCulture));
        }

        private static string FormatText(string textToFormat)
        {
            // Turns text starting with "i0x" in any case into its lowercase form without the
            // leading "i", so "I0x2000" gives "0x2000"; any other text gives an empty string.
            string result = string.Empty;
            if (textToFormat.ToLower(CultureInfo.InvariantCulture).Length >= 3 && textToFormat.ToLower(CultureInfo.InvariantCulture).StartsWith("i0x", StringComparison.InvariantCulture))
            {
                result = textToFormat.ToLower(CultureInfo.InvariantCulture).Substring(1);
            }

            return result;
        }

        private void ClearPreviousResult()
        {
            // Undoes the last search's styling: each previously matched dialog's node goes back to
            // a regular font in both trees, then the result list, arrows, counter and suggestions
            // are reset.
            if (this.names != null)
            {
                foreach (var dialogs in this.names)
                {
                    // Clears combo tree search result
                    var tmp = GetComboTreeNode(this.comboTree.Nodes, dialogs.Key);
                    if (tmp == null)
                    {
                        continue;
                    }

                    tmp.FontStyle = FontStyle.Regular;

                    // clear tree view search result
                    var treeNode = GetTreeNode(this.treeViewNavigation.Nodes, dialogs.Key);
                    var temp = treeNode.Text;
                    treeNode.NodeFont = new Font(this.treeViewNavigation.Font, FontStyle.Regular);
                    treeNode.Text = temp;
                }
            }

            this.listSearchResults.Clear();
            this.searchDialogTextBox.IsNextEnabled = false;
            this.searchDialogTextBox.IsPreviousEnabled = false;
            this.SelectedSearchIndex = 0;
            this.searchDialogTextBox.Values = null;
        }

        public bool ExistsDialog(string pdId)
        {
            // True when any description at any depth has the given id, false before Initialize
            // supplied descriptions; unlike navigation, this also finds unavailable descriptions
            // that have no node.
            if (this.controlDialogDescriptions == null)
                return false;

            foreach(var pd in this.controlDialogDescriptions)
            {
                if (ExistsDialog(pd, pdId))
                    return true;
            }

            return false;
        }

        private bool ExistsDialog(IParameterDialogDescription dialogDescription, string pdId)
        {
            // Depth-first search that stops at the first hit.
            var result = false;

            if (pdId == dialogDescription.Id)
            {
                result = true;
            }
            else
            {
                if (dialogDescription.SubElements != null && dialogDescription.SubElements.Count > 0)
                {
                    foreach (var desc in dialogDescription.SubElements)
                    {
                        result = ExistsDialog(desc, pdId);
                        if (result)
                        {
                            break;
                        }
                    }
                }
            }

            return result;
        }

        private void EnableHighLightParameters()
        {
            // Highlights the shown dialog's controls that display a matched parameter; it needs a
            // dialog, search text and matches. Candidates come from the dialog's non-public fields
            // of known control types, from the panel of the switch type matched by full name, and
            // from every descendant control. At the end a not-visible message appears when exact
            // matches exist but no control showed them, or when a matched control was hidden or
            // unreachable and none got focus.
            var cd = this.CurrentParameterDialog;
            if (cd == null || string.IsNullOrEmpty(this.searchDialogTextBox.SearchText) || this.matchedParameterList.Count == 0)
            {
                return;
            }

            this.highLightedParameterControls = new List<object>();
            sbyte isVisible = -1;     // -1 = not valid, 0 = False, 1 = True
            this.searchDialogTextBox.DisposeVisibilityTooltip();

            var matched = this.GetSearchResults();
            // The ids of all parameters matched in this dialog decide which controls are
            // highlighted.
            var parameterId = matched.Select(a => a.ParameterId).ToList();

            var fields = cd.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
            // Only parameters whose full name equals the search text exactly count for focusing
            // and for the not-visible message.
            var result = matched.Where(s => s.ParameterFullName.Equals(this.searchDialogTextBox.SearchText)).ToList();
            bool isParPresent = false;

            // Get all the parameter controls's instance
            foreach (var field in fields)
            {
                if (field.FieldType == typeof(LedControl) ||
                    field.FieldType == typeof(ParameterControl) || 
                    field.FieldType == typeof(BitCheckboxControl) || 
                    field.FieldType == typeof(InvertBitControl) ||
                    field.FieldType == typeof(ExtendedParameterControl) ||
                    field.FieldType == typeof(LedParameterControl) ||
                    field.FieldType == typeof(CheckboxParameterControl))
                {
                    this.SelectHighlightControlType(field.GetValue(cd), result, parameterId, ref isVisible, ref isParPresent);
                }
                else if (field.FieldType.FullName.Equals("Lanrovel.ParameterDialogs.Devicei900.Common.BitmapSwitch", StringComparison.Ordinal))
                {
                    // If the field type is Bitmap switch, get the corresponding Bitamp switch's object using its instance (field.GetValue(cd))
                    // Then get the corresponding property (which is created on runtime) from the BitmapSwitch object (CurrentPanel) 
                    var psbitmap = field.FieldType.GetProperty("CurrentPanel").GetValue(field.GetValue(cd), null);
                    // For that type, its CurrentPanel property is read by reflection and the
                    // panel's direct children are checked; when no panel is returned and exact
                    // matches exist, the result is reported as not visible.
                    if (psbitmap != null)
                    {
                        if (psbitmap.GetType() == typeof(Panel))
                        {
                            var ps = psbitmap as Panel;
                            if (ps.Controls.Count > 0)
                            {
                                foreach (var controls in ps.Controls)
                                {
                                    // CurrentPanel returns the combination of Panel control consisting only of the parameter controls.
                                    // So does not need any type cast, just get the parameter's which are present in CurrentPanel's Panel and highlight them.
                                    if (controls.GetType() == typeof(ParameterControl) || 
                                        field.FieldType == typeof(ExtendedParameterControl) || 
                                        field.FieldType == typeof(BitCheckboxControl) || 
                                        field.FieldType == typeof(InvertBitControl) || 
                                        controls.GetType() == typeof(LedControl) ||
                                        controls.GetType() == typeof(LedParameterControl) ||
                                        field.FieldType == typeof(CheckboxParameterControl))
                                    {
                                        this.SelectHighlightControlType(controls, result, parameterId, ref isVisible, ref isParPresent);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (result.Count > 0)
                        {
                            isVisible = 1;
                        }
                    }
                }
            }

            // Also checks every nested control, so matching controls that no field refers to are
            // found as well.
            foreach (var parameters in GetAllControls(cd))
            {
                this.SelectHighlightControlType(parameters, result, parameterId, ref isVisible, ref isParPresent);
            }

            // No control showed a matched parameter although exact matches exist, so the parameter
            // belongs to this dialog but is not displayed and the message is shown.
            if (!isParPresent)
            {
                if (result.Count > 0)
                {
                    isVisible = 1;
                }
            }

            // 1 indicates that a matching parameter is not visible.
            if (isVisible == 1)
            {
                this.searchDialogTextBox.DisplayNoParameterVisible(MessageType.ParameterNotVisible);
            }
        }

        private IEnumerable<Control> GetAllControls(Control root)
        {
            // Collects all descendants depth first, each parent before its children.
            var list = new List<Control>();
            foreach (Control control in root.Controls)
            {
                list.Add(control);
                list.AddRange(GetAllControls(control));
            }

            return list;
        }
                
        private void SelectHighlightControlType(dynamic controlType, List<Parameter> result, List<string> parameterId, ref sbyte visibility, ref bool isParPresent)
        {
            // Checks one control: the first type that fits, in the order LedControl,
            // LedParameterControl, ParameterControl, BitCheckboxControl, InvertBitControl,
            // CheckboxParameterControl, is used through dynamic. A matched control is highlighted,
            // scrolled into view when only one id matched, and updates the visibility state:
            // hidden sets 1 if still −1, successful focus sets 0, failed focus sets 1 if still −1.
            // A hidden match followed by a focused one ends at 0, so no message.
            dynamic typeToBeChecked = null;
            // only the below (parameter) controls support highlighting
            LedControl led = controlType as LedControl;
            if (led != null)
            {
                typeToBeChecked = led;
            }
            else
            {
                ParameterControl param = controlType as ParameterControl;
                LedParameterControl lpc = controlType as LedParameterControl;
                BitCheckboxControl bcc = controlType as BitCheckboxControl;
                InvertBitControl inv = controlType as InvertBitControl;
                CheckboxParameterControl cpc = controlType as CheckboxParameterControl;
                
                if (lpc != null)
                {
                    typeToBeChecked = lpc;
                }
                else if (param != null)
                {
                    typeToBeChecked = param;
                }
                else if (bcc != null)
                {
                    typeToBeChecked = bcc;
                }
                else if (inv != null)
                {
                    typeToBeChecked = inv;
                }
                else if(cpc != null)
                {
                    typeToBeChecked = cpc;
                }
            }

            if(typeToBeChecked != null)
            {
                if (parameterId.Contains(typeToBeChecked.ParameterId))
                {
                    typeToBeChecked.HighlightControl = true;
                    this.highLightedParameterControls.Add(typeToBeChecked);

                    if (parameterId.Count == 1)
                    {
                        this.BringControlInView(typeToBeChecked);
                    }

                    // Indicates that the control type is present in the dialog, but still user can activate the control 
                    isParPresent = true;

                    // Focus is only attempted for exact full-name matches, so partial matches are
                    // highlighted without moving focus.
                    if (result.Count > 0)
                    {
                        if (!typeToBeChecked.Visible)
                        {
                            if (visibility == -1)
                            {
                                visibility = 1;
                            }
                        }
                        else if (this.TrySetFocus(typeToBeChecked))
                        {
                            // A focused control resets the visibility state, so that the next results get highlighted too.
                            // TFS - 7727
                            visibility = 0;
                        }
                        else if (visibility == -1)
                        {
                            visibility = 1;
                        }
                    }
                }
            }
        }

        private void SelectParameterControlType(object controlType, List<Parameter> result, List<string> parameterId, ref bool isInvisible, ref bool isParPresent)
        {
            ParameterControl param = controlType as ParameterControl;
            
            if (param != null && parameterId.Contains(param.ParameterId))
            {
                param.HighlightControl = true;
                this.highLightedParameterControls.Add(param);

                // Indicates that the control type is present in the dialog, but still user can activate the control 
                isParPresent = true;

                if (result.Count > 0)
                {
                    // TFS - 4628
                    if (!param.Visible)
                    {
                        isInvisible = true;
                    }
                    else
                    {
                        this.TrySetFocus(param);
                    }
                }
            }
        }

        private void SelectLEDControlType(object controlType, List<Parameter> result, List<string> parameterId, ref bool isInvisible, ref bool isParPresent)
        {
            LedControl led = controlType as LedControl;
            if (led != null && parameterId.Contains(led.ParameterId))
            {
                led.HighlightControl = true;
                this.highLightedParameterControls.Add(led);

                // Indicates that the control type is present in the dialog, but still user can activate the control 
                isParPresent = true;

                if (result.Count > 0)
                {
                    // TFS - 4628
                    if (!led.Visible)
                    {
                        isInvisible = true;
                    }
                    else
                    {
                        this.TrySetFocus(led);
                    }
                }
            }
        }

        private void SelectLEDParameterControlType(object controlType, List<Parameter> result, List<string> parameterId, ref bool isInvisible, ref bool isParPresent)
        {
            LedParameterControl ledParam = controlType as LedParameterControl;
            if (ledParam != null && parameterId.Contains(ledParam.ParameterId))
            {
                ledParam.HighlightControl = true;
                this.highLightedParameterControls.Add(ledParam);

                // Indicates that the control type is present in the dialog, but still user can activate the control 
                isParPresent = true;

                if (result.Count > 0)
                {
                    // TFS - 4628
                    if (!ledParam.Visible)
                    {
                        isInvisible = true;
                    }
                    else
                    {
                        this.TrySetFocus(ledParam);
                    }
                }
            }
        }

        private void SelectParameterValueComponent(object controlType, List<Parameter> result, List<string> parameterId, ref bool isParameterValueControl, ref bool isParPresent)
        {
            ParameterValueComponent parameterValueComponent = controlType as ParameterValueComponent;
            if (parameterValueComponent != null && parameterId.Contains(parameterValueComponent.ParameterId))
            {
                if (result.Count > 0)
                {
                    isParameterValueControl = true;

                    // Indicates that the control type is present in the dialog, but still user can activate the control 
                    isParPresent = true;
                }
            }
        }

        /// <summary>
        /// Sets focus to the parameter control
        /// </summary>
        /// <param name="parameter">Parameter, which should be searched</param>
        /// <returns>returns true, if it can be searched successfully else, it returns false</returns>
        private bool TrySetFocus(Control parameter)
        {
            lock (parameter)
            {
                // Expands the nearest enclosing ExpandablePanel so the control can be seen; a
                // disabled panel makes the control unreachable and focus is not attempted.
                Control parent = parameter.Parent;

                if (parent != null)
                {
                    ExpandablePanel expandablePanel = IsExpandableParent(parent);
                    if (expandablePanel != null)
                    {
                        if (!expandablePanel.Enabled)
                        {
                            return false;
                        }

                        expandablePanel.IsExpanded = true;
                    }
                }

                BringControlInView(parameter);
                parameter.Focus();
                return true;
            }
        }

        /// <summary>
        /// Brings the particluar control in view by calculating the X and Y position of the Control and positioning it properly in the client
        /// </summary>
        /// <param name="parameter">Control name in focus</param>
        private void BringControlInView(Control parameter)
        {
            if (parameter == null)
            {
                return;
            }

            try
            {
                //// Try finding the Panel, which contains the scroll bar
                Control parentLeft = parameter.Parent;

                // Finds the nearest ancestor whose type is exactly ScrollPanel; without one
                // nothing is scrolled.
                while (parentLeft != null && parentLeft.GetType() != typeof(ScrollPanel))
                {
                    parentLeft = parentLeft.Parent;
                }

                if (parentLeft != null)
                {
                    // After finding the control, which contains the ScrollBar, typecast it to Scroll Panel and perform actions
                    parentLeft = parentLeft as ScrollPanel;

                    // Reference - http://www.codeproject.com/Articles/9743/How-to-Scroll-a-Control-into-View
                    // The below calculations provides the distance from the control in focus to its most top-left parent (The owning control). Say we have a ThreePosControlPanel (TPC) in dialog's panel who does not have a scroll bar, 
                    // TPC has buttonpress (control in focus). Buttonpress was at 124,228 (X, Y), TPC was at 9,0 (X, Y). Going further up we found the owning control 
                    // which is dialog's panel which contains scroll bar. Its location is 0, 28 (X, Y).
                    // Location and hence the focus of the control for the below calculation is as follows -
                    // 9,0 + 124,228 = Focus at 133, 228 - Now we need to check for the focus of TPC found, with the dialog's panel
                    // Using the below code we need to find the distance between the controls and their X and Y positions, which in total will provide the focus location to 
                    // control in focus.
                    // Therefore the below X, Y coordinates provides the location of the control in focus for the owning control, which contains the scroll bar ---
                    Control parentOfTheControlInFocus = parameter.Parent;
                    Point locationOfTheControlInFocusInTheOwningControl = new Point(parameter.Bounds.X, parameter.Bounds.Y);

                    //// Calculate the X and Y Position of the Control in Focus along its entire hierarchy
                    while (parentOfTheControlInFocus != null && parentOfTheControlInFocus.Parent.GetType() != typeof(ScrollPanel))
                    {
                        //// As we reach the top of the hierarchy, we get the X and Y value of the control
                        locationOfTheControlInFocusInTheOwningControl.X += parentOfTheControlInFocus.Bounds.X;
                        locationOfTheControlInFocusInTheOwningControl.Y += parentOfTheControlInFocus.Bounds.Y;
                        parentOfTheControlInFocus = parentOfTheControlInFocus.Parent;
                    }

                    // After calculating the location of the control in focus
                    Point positionOfTheControlInFocus = locationOfTheControlInFocusInTheOwningControl;
                    int horizontalScrollPosition = (parentLeft as Panel).HorizontalScroll.Value;
                    int verticalScrollPosition = (parentLeft as Panel).VerticalScroll.Value;

                    // Check if the corresponding control is already in focus
                    // 1. if the control x position is greater than the horizontal scroll position
                    //  (i.e) If the control is at 133,77 
                    if (positionOfTheControlInFocus.X > horizontalScrollPosition)
                    {
                        // 1.1 If the control's x position is less than the horizontal scroll position + the width of the owning control.
                        // (i.e) 133 + control's width < 0 (starts from left) + 548 (the parent control's width)
                        if (positionOfTheControlInFocus.X + parameter.Width < horizontalScrollPosition + parentLeft.Bounds.Width)
                        {
                            // The control's y position is greater than the vertical scroll position (0)
                            // (i.e) 77 > 0 
                            if (positionOfTheControlInFocus.Y > verticalScrollPosition)
                            {
                                //// 1.3 The control's y position is less than the horizontal scroll position + the height of the owning control.
                                //// (i.e) 77 + control's height < 0 (starts from top) + 493 (the parent control's height)
                                if (positionOfTheControlInFocus.Y + parameter.Height < verticalScrollPosition + parentLeft.Bounds.Height)
                                {
                                    return;
                                }
                            }
                        }
                    }

                    // (i.e) 2. If the control is at 133,77 
                    // 133 > 548 (the parent control's width) --- For horizontal scroll bar
                    if (positionOfTheControlInFocus.X > horizontalScrollPosition + parentLeft.Bounds.Width)
                    {
                        // Scrolls right far enough to show the control's right edge plus 10
                        // pixels: at X 600, width 50, scroll 0 and view width 548 it moves 600 +
                        // 50 − 548 + 10 = 112, clamped to the scroll maximum.
                        int moveX = positionOfTheControlInFocus.X + parameter.Width - (horizontalScrollPosition + parentLeft.Bounds.Width) + 10;
                        if (horizontalScrollPosition + parentLeft.Bounds.Width + moveX > (parentLeft as Panel).HorizontalScroll.Maximum)
                        {
                            (parentLeft as Panel).HorizontalScroll.Value = (parentLeft as Panel).HorizontalScroll.Maximum;
                        }
                        else
                        {
                            (parentLeft as Panel).HorizontalScroll.Value = horizontalScrollPosition + moveX;
                        }
                    }
                    else if (positionOfTheControlInFocus.X < horizontalScrollPosition)
                    {
                        // Scrolls left by the gap, so the control's left edge ends at the view's
                        // left edge, never below the scroll minimum.
                        int moveX = horizontalScrollPosition - positionOfTheControlInFocus.X;

                        if (horizontalScrollPosition - moveX < (parentLeft as Panel).HorizontalScroll.Minimum)
                        {
                            (parentLeft as Panel).HorizontalScroll.Value = (parentLeft as Panel).HorizontalScroll.Minimum;
                        }
                        else
                        {
                            (parentLeft as Panel).HorizontalScroll.Value = horizontalScrollPosition - moveX;
                        }
                    }

                    // 2. If the control is at 133,77 
                    // 77 > 0 (the parent control's height) --- For vertical scroll bar
                    if (positionOfTheControlInFocus.Y > verticalScrollPosition + parentLeft.Bounds.Height)
                    {
                        // Same as horizontally: at Y 600, height 30, scroll 0 and view height 493
                        // it moves 600 + 30 − 493 + 10 = 147, clamped to the maximum.
                        var moveY = positionOfTheControlInFocus.Y + parameter.Height - (verticalScrollPosition + parentLeft.Bounds.Height) + 10;
                        if (verticalScrollPosition + parentLeft.Bounds.Height + moveY > (parentLeft as Panel).VerticalScroll.Maximum)
                        {
                            (parentLeft as Panel).VerticalScroll.Value = (parentLeft as Panel).VerticalScroll.Maximum;
                        }
                        else
                        {
                            (parentLeft as Panel).VerticalScroll.Value = verticalScrollPosition + moveY;
                        }
                    }
                    else if (positionOfTheControlInFocus.Y < verticalScrollPosition)
                    {
                        // Scrolls up so the control's top edge ends at the top of the view, never
                        // below the minimum.
                        var moveY = verticalScrollPosition - positionOfTheControlInFocus.Y;

                        if (verticalScrollPosition - moveY < (parentLeft as Panel).VerticalScroll.Minimum)
                        {
                            (parentLeft as Panel).VerticalScroll.Value = (parentLeft as Panel).VerticalScroll.Minimum;
                        }
                        else
                        {
                            (parentLeft as Panel).VerticalScroll.Value = verticalScrollPosition - moveY;
                        }
                    }

                    (parentLeft as Panel).PerformLayout();
                }
            }
            catch (Exception)
            {

            }
        }
                
        private ExpandablePanel IsExpandableParent(Control control)
        {
            // Walks up the parents and returns the first whose type is exactly ExpandablePanel, so
            // derived types do not count; null once the top is passed.
            if (control != null)
            {
                if (control.GetType() == typeof(ExpandablePanel))
                {
                    return control as ExpandablePanel;
                }
                else
                {
                    return this.IsExpandableParent(control.Parent);
                }
            }

            return null;
        }

        private void tsbNavigationTree_Click(object sender, EventArgs e)
        {
            this.ToggleNavigationTreeViewVisibility();
        }

        /// <summary>
        /// Stored per application user under a fixed configuration key, false by default. Without a
        /// configuration service it reads false, writes are dropped and no event is raised;
        /// otherwise setting it raises NavigationTreeViewVisibilityStateChanged.
        /// </summary>
        private bool NavigationTreeViewVisibilityState
        {
            get
            {
                var result = false;

                var configuration = SystemManager.GetService<IConfiguration>();
                if (configuration != null)
                {
                    result = configuration.GetValue("NavigationTreeViewVisibility", false);
                }

                return result;
            }
            set
            {
                var configuration = SystemManager.GetService<IConfiguration>();
                if (configuration != null)
                {
                    configuration.SetValue(StorageOption.ApplicationUser, "NavigationTreeViewVisibility", value);
                    OnNavigationTreeViewVisibilityStateChanged(value);
                }
            }
        }

        /// <summary>
        /// Width of the side tree panel, 250 by default and stored per application user. Writes are
        /// ignored unless dialogInitialized is set, which holds only between OnShowAddInControl and
        /// OnHideAddInControl, so splitter moves while the control is not shown are not stored.
        /// </summary>
        private int SplitterDistance
        {
            get
            {
                var result = 250;

                var configuration = SystemManager.GetService<IConfiguration>();
                if (configuration != null)
                {
                    result = configuration.GetValue("NavigationTreeViewSplitterDistance", 250);
                }

                return result;
            }
            set
            {
                if (!dialogInitialized)
                    return;

                var configuration = SystemManager.GetService<IConfiguration>();
                if (configuration != null)
                {
                    configuration.SetValue(StorageOption.ApplicationUser, "NavigationTreeViewSplitterDistance", value);
                }
            }
        }

        private void ToggleNavigationTreeViewVisibility()
        {
            // Flips the stored visibility and swaps hosts: while the side tree is open the path
            // label replaces the drop-down tree.
            bool visibilityState = true;
            if (this.NavigationTreeViewVisibilityState)
            {
                visibilityState = false;
            }
            this.NavigationTreeViewVisibilityState = visibilityState;
            this.toolStripControlHostComboTreeNavigation.Visible = !visibilityState;
            this.toolStripControlHostLabelNavigation.Visible = visibilityState;
            OnNavigationTreeViewVisibilityStateChanged(visibilityState);
        }

        public event EventHandler<NavigationTreeViewVisibilityStateEventArgs> NavigationTreeViewVisibilityStateChanged;

        protected virtual void OnNavigationTreeViewVisibilityStateChanged(bool visible)
        {
            // Carries the new visibility; the container's own handler applies it to the split
            // container and button.
            this.NavigationTreeViewVisibilityStateChanged?.Invoke(this, new NavigationTreeViewVisibilityStateEventArgs
            {
                Visible = visible
            });
        }

        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Persists splitter moves, subject to the dialogInitialized check in SplitterDistance.
            this.SplitterDistance = this.splitContainer1.SplitterDistance;
        }

        private void ParameterDialogContainer_NavigationTreeViewVisibilityStateChanged(object sender, NavigationTreeViewVisibilityStateEventArgs e)
        {
            // Checks the toolbar button to match, collapses or shows the tree panel and reapplies
            // the stored splitter distance.
            if (e != null)
            {
                this.tsbNavigationTree.Checked = e.Visible;
                this.splitContainer1.Panel1Collapsed = !e.Visible;
                this.splitContainer1.SplitterDistance = this.SplitterDistance;
            }
        }

        /// <summary>
        /// Set by OnShowAddInControl and cleared by OnHideAddInControl; only while true does
        /// SplitterDistance store values.
        /// </summary>
        private bool dialogInitialized = false;
        /// <summary>
        /// Backing value of SelectedSearchIndex; write through the property so the counter text
        /// stays in step.
        /// </summary>
        private int selectedSearchIndex = 0;

        private void InitNavigationTreeViewVisibility()
        {
            // Applies the stored visibility at startup without writing it back to the
            // configuration.
            var visibilityState = this.NavigationTreeViewVisibilityState;
            OnNavigationTreeViewVisibilityStateChanged(visibilityState);
            this.toolStripControlHostLabelNavigation.Visible = visibilityState;
            this.toolStripControlHostComboTreeNavigation.Visible = !visibilityState;
        }

        private void pictureBoxNavigationTreeClose_Click(object sender, EventArgs e)
        {
            this.ToggleNavigationTreeViewVisibility();
        }

        private void ParameterDialogContainer_SizeChanged(object sender, EventArgs e)
        {
            // Closes the search box's visibility tooltip whenever the container is resized.
            this.searchDialogTextBox.DisposeVisibilityTooltip();
        }

        private void toolStrip_SizeChanged(object sender, EventArgs e)
        {
            // Resizing is deferred to the timer tick instead of running inside the size event.
            this.toolStriptimer.Start();
        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The write-protection handler is removed and the manager reference dropped on either
            // dispose path; the drop-down tree is disposed explicitly because it is created in
            // code rather than added to components.
            if (WriteAccessProtectionManager != null)
            {
                WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= this.WriteAccessProtectionManager_WriteAccessProtectionStateChanged;
                WriteAccessProtectionManager = null;
            }

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            if(disposing && this.comboTree != null)
            {
                this.comboTree.Dispose();
            }

            base.Dispose(disposing);
        }










        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterDialogContainer));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsbNavigationTree = new System.Windows.Forms.ToolStripButton();
            this.tsbHome = new System.Windows.Forms.ToolStripButton();
            this.tsbBack = new System.Windows.Forms.ToolStripButton();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelNavigationTreeHeadline = new System.Windows.Forms.Label();
            this.pictureBoxNavigationTreeClose = new System.Windows.Forms.PictureBox();
            this.treeViewNavigation = new System.Windows.Forms.TreeView();
            this.panelContainer = new Lanrovel.Gui.ParameterDialogs.ScrollPanel();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNavigationTreeClose)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNavigationTree,
            this.tsbHome,
            this.tsbBack});
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip.SizeChanged += new System.EventHandler(this.toolStrip_SizeChanged);
            // 
            // tsbNavigationTree
            // 
            this.tsbNavigationTree.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbNavigationTree.Image = global::Lanrovel.Gui.ParameterDialogs.Properties.Resources.ic_display_parameter_dialogs_32x32;
            resources.ApplyResources(this.tsbNavigationTree, "tsbNavigationTree");
            this.tsbNavigationTree.Name = "tsbNavigationTree";
            this.tsbNavigationTree.Click += new System.EventHandler(this.tsbNavigationTree_Click);
            // 
            // tsbHome
            // 
            this.tsbHome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbHome.Image = global::Lanrovel.Gui.ParameterDialogs.Properties.Resources.home_32x32;
            resources.ApplyResources(this.tsbHome, "tsbHome");
            this.tsbHome.Name = "tsbHome";
            this.tsbHome.Click += new System.EventHandler(this.tsbHome_Click);
            // 
            // tsbBack
            // 
            this.tsbBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbBack, "tsbBack");
            this.tsbBack.Name = "tsbBack";
            this.tsbBack.Click += new System.EventHandler(this.tsbBack_Click);
            // 
            // buttonSearch
            // 
            resources.ApplyResources(this.buttonSearch, "buttonSearch");
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel1.Controls.Add(this.panel2);
            this.splitContainer1.Panel1.Controls.Add(this.treeViewNavigation);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panelContainer);
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.labelNavigationTreeHeadline);
            this.panel2.Controls.Add(this.pictureBoxNavigationTreeClose);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // labelNavigationTreeHeadline
            // 
            resources.ApplyResources(this.labelNavigationTreeHeadline, "labelNavigationTreeHeadline");
            this.labelNavigationTreeHeadline.Name = "labelNavigationTreeHeadline";
            // 
            // pictureBoxNavigationTreeClose
            // 
            resources.ApplyResources(this.pictureBoxNavigationTreeClose, "pictureBoxNavigationTreeClose");
            this.pictureBoxNavigationTreeClose.Name = "pictureBoxNavigationTreeClose";
            this.pictureBoxNavigationTreeClose.TabStop = false;
            this.pictureBoxNavigationTreeClose.Click += new System.EventHandler(this.pictureBoxNavigationTreeClose_Click);
            // 
            // treeViewNavigation
            // 
            resources.ApplyResources(this.treeViewNavigation, "treeViewNavigation");
            this.treeViewNavigation.BackColor = System.Drawing.SystemColors.ControlDark;
            this.treeViewNavigation.ForeColor = System.Drawing.Color.White;
            this.treeViewNavigation.HideSelection = false;
            this.treeViewNavigation.Name = "treeViewNavigation";
            // 
            // panelContainer
            // 
            resources.ApplyResources(this.panelContainer, "panelContainer");
            this.panelContainer.Name = "panelContainer";
            // 
            // ParameterDialogContainer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.buttonSearch);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip);
            this.Name = "ParameterDialogContainer";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.ParameterDialogContainer_Load);
            this.SizeChanged += new System.EventHandler(this.ParameterDialogContainer_SizeChanged);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNavigationTreeClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip;
        /// <summary>
        /// Holds the single active dialog; CurrentParameterDialog reads its first child and
        /// Activate refuses to add a second.
        /// </summary>
        private ScrollPanel panelContainer;
        private System.Windows.Forms.ToolStripButton tsbBack;
        private System.Windows.Forms.ToolStripButton tsbHome;
        private System.Windows.Forms.Button buttonSearch;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripButton tsbNavigationTree;
        /// <summary>
        /// Panel1 holds the side tree and is collapsed while the tree is hidden; Panel2 holds the
        /// dialog panel.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.PictureBox pictureBoxNavigationTreeClose;
        private System.Windows.Forms.Label labelNavigationTreeHeadline;
        /// <summary>
        /// Side navigation tree; like the drop-down tree, each node's Tag holds its description.
        /// </summary>
        private System.Windows.Forms.TreeView treeViewNavigation;
        private System.Windows.Forms.Panel panel2;
    }

#pragma warning restore 1591
}
#pragma warning restore 1591
