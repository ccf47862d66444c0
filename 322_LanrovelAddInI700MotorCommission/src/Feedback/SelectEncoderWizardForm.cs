/*
 * Runs a three-step wizard in which the user picks a feedback encoder for a device, after which
 * the parameter values computed for that encoder are written to it. Initialize must run before the
 * form loads, because it stores the device, offset, cultures and services and builds the step
 * panels that ActiveStep colours. On load, backgroundWorker1 fetches the selectable encoders and
 * caches one grid row for each valid description. Its completion handler restores the saved
 * filters and shows the selection panel, whose filter controls rebuild the grid from that cache.
 * Next starts backgroundWorker2, which logs to the shared WizardReport that RefreshRtfBox renders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Lanrovel.AddIn.I700MotorCommissioning.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Strategies;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.I700MotorCommissioning.Feedback
{
    /// <summary>
    /// Select Encoder Wizard Form
    /// </summary>
    public partial class SelectEncoderWizardForm : Form
    {
        #region internal class definition
        /// <summary>
        /// Cache entry for one encoder that passed validation: the parsed values that the filters
        /// compare, the description handed on to the parameter calculation, and the grid row built
        /// once for it. The row's Tag points back to the entry, so a selected row leads to its
        /// description.
        /// </summary>
        internal class EncoderDataForDataGrid
        {
            internal string Type;
            internal string EncoderInterface;
            internal uint IncrementsPerRevolution;
            internal ushort AbsoluteRevolutions;
            /// <summary>
            /// This description is what SelectedEncoderDescription returns and what
            /// backgroundWorker2 passes to GetFeedbackParameterization.
            /// </summary>
            internal IEncoderDescription EncoderDescription;
            /// <summary>
            /// The same row instance is removed by Rows.Clear and added again on every refresh, so
            /// its cell text is formatted only once, in FillDataGridDataOfAllEncoders.
            /// </summary>
            internal DataGridViewRow DataGridViewRow;
        }
        #endregion

        #region LXD related constant definitons
        /// <summary>
        /// Names of the LXD data items read from each encoder description; an encoder with no type
        /// key, or with no interface, increments or absolute revolutions item, is left out of the
        /// grid.
        /// </summary>
        private const string ItemKeyProductKey = "Product key";
        private const string ItemKeyManufacturerProductKey = "Manufacturer product key";
        private const string ItemKeyEncoderInterface = "Encoder Interface";
        private const string ItemKeyIncrementsPerRevolution = "Increments / revolution";
        private const string ItemKeyAbsoluteRevolutions = "Absolute revolutions";
        #endregion

        #region fields
        // required services
        private IIndexParameterManager indexParameterManager;
        /// <summary>
        /// Fetched in Initialize and used from both background workers, first to list the encoders
        /// and then to compute the parameterization.
        /// </summary>
        private IFeedbackCommissioningService feedbackCommissioningService;

        // Access to the current device
        private IDevice myDevice;

        // address offset of the device
        private int myOffset;
        /// <summary>
        /// Set in the constructor, so it is available to every handler, including the FormClosing
        /// catch block.
        /// </summary>
        private readonly Lanrovel.Engineering.ITracing tracing;

        // UI elements
        private readonly Label lblPleaseWait;
        /// <summary>
        /// Font and colour pairs used to mark the increments text box; the italic invalidInputFont
        /// also acts as the marker RefreshSelectEncoderPanel checks to know whether the last parse
        /// failed.
        /// </summary>
        private readonly Font validInputFont;
        private readonly Color validInputForeColor;
        private Font invalidInputFont;
        private readonly Color invalidInputForeColor;
        /// <summary>
        /// Captured on the UI thread in Initialize and assigned to each worker thread at the start
        /// of DoWork, so that parsing, number formatting and resource lookups there use the same
        /// culture as the UI.
        /// </summary>
        private CultureInfo myCurrentCulture;
        private CultureInfo myCurrentUiCulture;

        // Protocol control to be filled by the two background workers
        private WizardReport wizardReport;

        // Read-only collection of all available encoders
        private readonly SortedList<string, EncoderDataForDataGrid> dataGridDataOfAllEncoders =
            new SortedList<string, EncoderDataForDataGrid>();
        /// <summary>
        /// Rebuilt on every refresh from the entries that match all filters, keyed like the full
        /// list, so the grid keeps the same order.
        /// </summary>
        private SortedList<string, EncoderDataForDataGrid> dataGridDataOfFilteredEncoders =
            new SortedList<string, EncoderDataForDataGrid>();

        /// <summary>
        /// All available encoder interfaces
        /// </summary>
        private readonly SortedList<string, string> allAvailableEncoderInterfaces =
            new SortedList<string, string>();

        #endregion

        #region constants for step indices
        /// <summary>
        /// Indices into stepListPanelList, which match the order in which Initialize adds the three
        /// step texts.
        /// </summary>
        private const int StepIndexSelectEncoder = 0;
        private const int StepIndexSetEncoderParameters = 1;
        private const int StepIndexFinish = 2;
        #endregion

        #region constants for Windows control properties
        /// <summary>
        /// Pixel layout of the step navigator: each step panel is inset 3 from the sides, the first
        /// starts 5 from the top and the panels are stacked 33 apart.
        /// </summary>
        private const int StepListPanelVerticalBorderWidth = 5;
        private const int StepListPanelHorizontalBorderWidth = 3;
        private const int SingleStepPanelHeight = 33;
        #endregion

        #region initialization
        /// <summary>
        /// Builds the designer controls first, because the following lines read
        /// lblIncrementsPerRevolution's font and fill designer picture boxes and labels.
        /// </summary>
        public SelectEncoderWizardForm()
        {
            InitializeComponent();

            // Overlay shown while backgroundWorker1 loads the encoders; it is added to the form
            // itself, not to a panel, and backgroundWorker1_RunWorkerCompleted hides it.
            lblPleaseWait = new Label
            {
                BorderStyle = BorderStyle.FixedSingle,
                Name = "lblPleaseWait",
                Text = Resources.PleaseWaitWhileLoadingEncoderData,
                AutoSize = false,
                Size = new Size(458, 124),
                Location = new Point(199, 166),
                TextAlign = ContentAlignment.MiddleCenter
            };
            // Added after InitializeComponent, so it comes last in the form's control collection.
            Controls.Add(lblPleaseWait);

            // determine settings for inactive input fields
            validInputFont = lblIncrementsPerRevolution.Font;
            // The valid look is taken from a label, not the text box, so a text box that has been
            // restyled to invalid can later be put back to the label's normal font and colour.
            validInputForeColor = lblIncrementsPerRevolution.ForeColor;
            // A new Font object the form owns; the designer's Dispose releases it.
            invalidInputFont = new Font(validInputFont, FontStyle.Italic);
            invalidInputForeColor = Color.Blue;

            // Product names in the empty-index help text are replaced through the customization
            // service before display.
            var customization = SystemManager.GetService<ICustomization>();
            pictureBoxIndexEmptyInfo.Image = CommonResources.ImageInfo;
            richTextBoxIndexEmptyInfo.Text = customization.ReplaceProductNames(Resources.EncoderDescriptionIndexIsEmptyText);
            labelIndexEmptyInfo.Text = Resources.EncoderDescriptionIndexIsEmptyLabel;

            // The success icon is set here too; backgroundWorker2_RunWorkerCompleted swaps it for
            // a warning icon when errors occurred.
            pbxInteraction4.Image = CommonResources.ImageInfo;

            // obtain tracing instance
            tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Initializes the wizard for the given device
        /// </summary>
        /// <param name="device">device to be commissioned</param>
        /// <param name="offset">address offset of device</param>
        /// <param name="encoderCommissioningStrategy">object that supports this wizard</param>
        public void Initialize(IDevice device, int offset, IEncoderCommissioning encoderCommissioningStrategy)
        {
            // store culture infos
            myCurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Read here on the calling UI thread; both DoWork handlers reassign these cultures to
            // their own threads.
            myCurrentUiCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            // store needed constructor arguments
            myDevice = device;
            // Stored only to be passed to GetFeedbackParameterization in backgroundWorker2_DoWork.
            myOffset = offset;

            // obtain needed service
            indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
            // Both services must be set before the form loads, because Load starts
            // backgroundWorker1, which calls feedbackCommissioningService at once.
            feedbackCommissioningService = SystemManager.GetService<IFeedbackCommissioningService>();

            // provide access to steps via the protocol control
            wizardReport = new WizardReport(
                System.Threading.Thread.CurrentThread.CurrentCulture,
                300, 1400, 6700, 7700);

            // display and print header
            AddToStepList(Resources.StepTextSelectEncoder);
            // The step list must hold all three panels before ActiveStep is first set, because its
            // setter indexes stepListPanelList by the old and the new step.
            AddToStepList(Resources.StepTextSetEncoderParameters);
            AddToStepList(Resources.StepTextFinish);

            // Opens the first report step; btnInteraction1Next_Click finishes it and opens the
            // next one.
            wizardReport.ReportNewStep(Resources.StepTextSelectEncoder);
            // Since activeStep starts at 0, this first assignment resets panel 0 to the navigator
            // colour and then highlights it.
            ActiveStep = StepIndexSelectEncoder;
        }
        #endregion

        #region event handler methods - form
        /// <summary>
        /// Loading runs on a worker thread, so the form appears with the please-wait label while
        /// the encoder list is fetched.
        /// </summary>
        private void SelectEncoderWizardForm_Load(object sender, EventArgs e)
        {
            backgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// Saves the four filter settings for the current user so that the next wizard restores
        /// them; every failure is traced, and none of them keeps the form from closing.
        /// </summary>
        private void SelectEncoderWizardForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // store settings
            try
            {
                // When no configuration service is available nothing is saved and the form closes
                // normally.
                var configurationService = SystemManager.GetService<IConfiguration>();
                if (configurationService == null)
                {
                    return;
                }

                // Keys are built from the runtime type name, for example
                // "SelectEncoderWizardForm.Type", the same keys that
                // backgroundWorker1_RunWorkerCompleted reads.
                string key = GetType().Name;

                configurationService.SetValue(
                    Lanrovel.Engineering.Configuration.Contracts.Model.StorageOption.ApplicationUser,
                    key + ".Type",
                    tbType.Text ?? string.Empty);

                // The interface is saved only when the combo box has a selection; otherwise the
                // value stored earlier stays unchanged.
                if (comboBoxEncoderInterface.SelectedItem != null)
                    configurationService.SetValue(
                        Lanrovel.Engineering.Configuration.Contracts.Model.StorageOption.ApplicationUser,
                        key + ".EncoderInterface",
                        comboBoxEncoderInterface.SelectedItem.ToString());

                // The text box is parsed with the UI culture but stored in the LXD numeric format,
                // so a saved value reads back the same way in any culture.
                uint iprParsed;
                // Empty or unparsable text, such as "12a", stores an empty string, which clears
                // the saved filter; "2048" stores "2048".
                if (!string.IsNullOrEmpty(tbIncrementsPerRevolution.Text)
                &&
                    (uint.TryParse(
                        tbIncrementsPerRevolution.Text,
                        NumberStyles.Integer,
                        myCurrentCulture,
                        out iprParsed)))
                {
                    configurationService.SetValue(
                        Lanrovel.Engineering.Configuration.Contracts.Model.StorageOption.ApplicationUser,
                        key + ".IncrementsPerRevolution",
                        iprParsed.ToString(DorsaVo.LXD.NUMERICFORMATPROVIDER));
                }
                else
                {
                    // The setting is overwritten, not left alone, so a cleared filter stays
                    // cleared next time.
                    configurationService.SetValue(
                        Lanrovel.Engineering.Configuration.Contracts.Model.StorageOption.ApplicationUser,
                        key + ".IncrementsPerRevolution", string.Empty);
                }

                configurationService.SetValue(
                    Lanrovel.Engineering.Configuration.Contracts.Model.StorageOption.ApplicationUser,
                    key + ".OnlyAbsoluteEncoders",
                    checkBoxOnlyAbsoluteEncoders.Checked);
            }
            catch(Exception exception)
            {
                // Configuration errors are traced and swallowed, so closing the form goes ahead.
                tracing.Exception(exception);
            }
        }
        #endregion

        #region readonly property definitions

        /// <summary>
        /// Gets the encoder description of the selected encoder 
        /// </summary>
        private IEncoderDescription SelectedEncoderDescription
        {
            // Reads the first selected row's Tag; the grid allows only single full-row selection,
            // so there is at most one such row.
            get
            {
                // The type test also rules out a null Tag; if there is no selection, or the Tag is
                // of another type, the property returns null.
                if (0 < dgvEncoder.SelectedRows.Count
                &&
                    (dgvEncoder.SelectedRows[0].Tag != null)
                &&
                    (dgvEncoder.SelectedRows[0].Tag is EncoderDataForDataGrid))
                {
                    // Also read from backgroundWorker2_DoWork, after the user has pressed Next
                    // with a row selected.
                    return ((EncoderDataForDataGrid) dgvEncoder.SelectedRows[0].Tag).EncoderDescription;
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

        #region common methods
        /// <summary>
        /// Shows the whole report in the protocol box and scrolls to its end; each stage has its
        /// own try block, so a failure is traced and later stages are skipped.
        /// </summary>
        private void RefreshRtfBox()
        {
            // Builds the complete RTF text to assign.
            string rtfText;
            try
            {
                // Appends a paragraph end and the closing brace of the RTF group to the report's
                // accumulated text before it is assigned.
                rtfText = wizardReport.RtfStringBuilderText + @"\par }";
            }
            catch (Exception exception)
            {
                tracing.Exception("Converting StringBuilder to string failed.", exception);
                return;
            }

            try
            {
                // Assigning Rtf replaces the whole content, so each refresh redraws the full
                // protocol, not just the new lines.
                rtbxProtocol.Rtf = rtfText;
            }
            catch (Exception exception)
            {
                tracing.Exception("Assigning string to Rtf failed.", exception);
                return;
            }

            try
            {
                // scroll to the end of the text
                rtbxProtocol.Select(rtbxProtocol.Text.Length, 0);
                // Putting the caret after the last character and scrolling to it keeps the newest
                // report lines in view.
                rtbxProtocol.ScrollToCaret();
            }
            catch (Exception exception)
            {
                tracing.Exception("Refreshing RtfBox failed.", exception);
            }

            // Outside the try blocks, so the box is repainted even when only the scroll step
            // failed.
            rtbxProtocol.Refresh();
        }
        #endregion

        #region methods for second background worker working in the user interface area
        /// <summary>
        /// Wired only to backgroundWorker2; its progress reports arrive on the UI thread, so the
        /// protocol box can be updated safely from here.
        /// </summary>
        private void BackgroundWorkerProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Re-renders the entire report on every progress report instead of adding only the
            // changed lines.
            RefreshRtfBox();
        }
        #endregion

        #region event handling methods for protocol area
        /// <summary>
        /// Copies only the current selection in the protocol box, through its context menu.
        /// </summary>
        private void copyToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbxProtocol.Copy();
        }
        #endregion

        #region methods for navigator on the left
        /// <summary>
        /// Adds a panel at the end of the panelStepList panel
        /// </summary>
        /// <param name="text"></param>
        private void AddToStepList(string text)
        {
            // The list is created on first use, because AddToStepList is the first code to touch
            // it.
            if (stepListPanelList == null)
            {
                stepListPanelList = new List<Panel>();
            }

            // Stacks panels from the top: with Count 2 the third panel lands at (3, 5 + 2*33 = 71)
            // and is as wide as panelStepList minus 2*3 minus 1.
            Panel panel = new Panel
                              {
                                  Location =
                                      new Point(StepListPanelHorizontalBorderWidth,
                                                StepListPanelVerticalBorderWidth +
                                                stepListPanelList.Count*SingleStepPanelHeight),
                                  Name = "panel" + stepListPanelList.Count,
                                  Size =
                                      new Size(
                                      panelStepList.Width - (2*StepListPanelHorizontalBorderWidth) - 1,
                                      SingleStepPanelHeight)
                              };
            stepListPanelList.Add(panel);
            panelStepList.Controls.Add(panel);

            // The label fills its panel, so the panel's back colour, which ActiveStep changes,
            // shows behind the white text.
            Label label = new Label
                              {
                                  AutoSize = false,
                                  Dock = DockStyle.Fill,
                                  Location = new Point(0, 0),
                                  Name = "label" + Convert.ToString(stepListPanelList.Count - 1, CultureInfo.InvariantCulture),
                                  TabIndex = 0,
                                  Text = text,
                                  TextAlign = ContentAlignment.MiddleLeft,
                                  ForeColor = Color.White,
                                  Font = new Font("Microsoft Sans Serif", 8.25F,
                                                  FontStyle.Regular,
                                                  GraphicsUnit.Point, ((byte) (0)))
                              };
            // Each label is a child of its panel, which keeps the label's Dock fill inside that
            // one step row.
            panel.Controls.Add(label);
        }

        /// <summary>
        /// Holds the step panels in the order they were added; step indices used with ActiveStep
        /// are positions in this list.
        /// </summary>
        private List<Panel> stepListPanelList;
        /// <summary>
        /// Starts at 0, which is why the first assignment to ActiveStep resets panel 0 before it
        /// highlights the new step.
        /// </summary>
        private int activeStep;

        /// <summary>
        /// Changes the step color of the designated step
        /// </summary>
        private int ActiveStep
        {
            // Setter only: the old step's panel goes back to the navigator's background colour
            // before the new one turns DodgerBlue, so only one step is highlighted at a time.
            set
            {
                stepListPanelList[activeStep].BackColor = panelStepList.BackColor;
                activeStep = value;
                stepListPanelList[activeStep].BackColor = Color.DodgerBlue;
            }
        }
        #endregion

        #region methods for first background worker working in the user interface area
        /// <summary>
        /// Runs off the UI thread and touches no controls; it only fills the cached collections
        /// that the completion handler then shows.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // set culture infos
            System.Threading.Thread.CurrentThread.CurrentCulture = myCurrentCulture;
            // Assigned before the service call, so parsing and formatting inside it use the same
            // culture as the UI.
            System.Threading.Thread.CurrentThread.CurrentUICulture = myCurrentUiCulture;

            // Fill collection of available encoders using the feedbackCommissioningService
            IResult<ReadOnlyCollection<IEncoderDescription>> result =
                feedbackCommissioningService.GetSelectableEncoders(myDevice, null);
            // Takes ResultObject directly; the result's error state is not checked here. Any
            // exception raised here is passed to RunWorkerCompleted.
            FillDataGridDataOfAllEncoders(result.ResultObject);
        }

        /// <summary>
        /// Runs on the UI thread after loading: it builds the interface choices, restores the saved
        /// filters, and then shows and fills the selection panel.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The loading overlay is hidden whatever the outcome, including an empty encoder list.
            lblPleaseWait.Visible = false;

            // fill selection box for encoder interfaces
            comboBoxEncoderInterface.Items.Clear();
            // Item 0 is always the localized "any" entry, and it is selected by default; the
            // interface names follow in sorted order.
            comboBoxEncoderInterface.Items.Add(Resources.EncoderInterfaceSelectionAny);
            foreach (string allAvailableEncoderInterface in allAvailableEncoderInterfaces.Values)
            {
                comboBoxEncoderInterface.Items.Add(allAvailableEncoderInterface);
            }

            // Selected before the filters are restored, so RefreshSelectEncoderPanel always finds
            // a SelectedItem, even when the saved interface is no longer listed.
            comboBoxEncoderInterface.SelectedItem = comboBoxEncoderInterface.Items[0];

            // Restore last used type and IPR from configuration
            var configurationService = SystemManager.GetService<IConfiguration>();
            // Without the configuration service the filters keep their defaults: empty text, "any"
            // and unchecked.
            if (configurationService != null)
            {
                // Same key prefix as in SelectEncoderWizardForm_FormClosing.
                string key = GetType().Name;

                // Setting these controls fires their change handlers; while panelSelectEncoder is
                // not visible they return at once, leaving one refresh at the end.
                tbType.Text =
                    configurationService.GetValue(key + ".Type", string.Empty);

                // The name is matched against the combo items by their text, so a saved interface
                // that no longer exists leaves item 0 selected.
                string encinf = configurationService.GetValue(key + ".EncoderInterface", string.Empty);
                // Empty values and the literal "any" skip the search, which leaves the default
                // selection.
                if (!string.IsNullOrEmpty(encinf) && !encinf.Equals("any"))
                {
                    foreach (object item in comboBoxEncoderInterface.Items)
                    {
                        if (item.ToString().Equals(encinf))
                        {
                            comboBoxEncoderInterface.SelectedItem = item;
                            break;
                        }
                    }
                }

                // The saved value is in the LXD numeric format; it is checked with that format and
                // then copied into the text box unchanged.
                string ipr
                    = configurationService.GetValue(key + ".IncrementsPerRevolution", string.Empty);
                // An empty saved value leaves the increments filter off.
                if (!string.IsNullOrEmpty(ipr))
                {
                    uint iprParsed;
                    // A saved value that no longer parses is ignored, so the text box stays empty.
                    if (uint.TryParse(
                        ipr,
                        NumberStyles.Integer,
                        DorsaVo.LXD.NUMERICFORMATPROVIDER,
                        out iprParsed))
                    {
                        // Shows the stored text as it is; RefreshSelectEncoderPanel later parses
                        // it with the UI culture.
                        tbIncrementsPerRevolution.Text = ipr;
                    }
                }

                // Missing settings default to false, so all encoders are listed.
                checkBoxOnlyAbsoluteEncoders.Checked =
                    configurationService.GetValue(key + ".OnlyAbsoluteEncoders", false);
            }

            // Made visible before the refresh, so that from now on the filter handlers rebuild the
            // grid on every change.
            panelSelectEncoder.Visible = true;
            // Builds the first filtered grid, or switches to the empty-index view when no encoder
            // passed validation.
            RefreshSelectEncoderPanel();
        }

        /// <summary>
        /// Turns each encoder description into one cached entry with a pre-built grid row. A
        /// description is skipped, with a trace, when it has no type key at all, or when its
        /// interface, increments per revolution or absolute revolutions item is missing, empty or
        /// unparsable.
        /// </summary>
        private void FillDataGridDataOfAllEncoders(Lanrovel.Engineering.IReadOnlyCollection<IEncoderDescription> encoderDescriptions)
        {
            tracing.Info("Fill data grid using encoder descriptions with {0} entries", encoderDescriptions.Count);

            // Only the encoder cache is cleared; allAvailableEncoderInterfaces keeps any names
            // added before.
            dataGridDataOfAllEncoders.Clear();

            foreach (var encoderDescription in encoderDescriptions)
            {
                // form type section
                string type = string.Empty;
                // subsection product key
                LXDDataItem dataItemProductKey = encoderDescription.LxdEncoder.GetDataItem(ItemKeyProductKey);
                if (null == dataItemProductKey)
                {
                    tracing.Info("Missing entry \"{0}\" in encoder with Id = \"{1}\"",
                                 ItemKeyProductKey,
                                 encoderDescription.EncoderId);
                }
                else
                {
                    // An item that is present with an empty value adds nothing to the type, but
                    // still counts as present for the check below.
                    if (!string.IsNullOrEmpty(dataItemProductKey.Value))
                    {
                        type = dataItemProductKey.Value.Trim();
                    }
                }
                // subsection manufacturer product key
                LXDDataItem dataItemManufacturerProductKey =
                    encoderDescription.LxdEncoder.GetDataItem(ItemKeyManufacturerProductKey);
                if (null == dataItemManufacturerProductKey)
                {
                    tracing.Info("Missing entry \"{0}\" in encoder with Id = \"{1}\"",
                                 ItemKeyManufacturerProductKey,
                                 encoderDescription.EncoderId);
                }
                else
                {
                    if (!string.IsNullOrEmpty(dataItemManufacturerProductKey.Value))
                    {
                        if (string.IsNullOrEmpty(type))
                        {
                            type = dataItemManufacturerProductKey.Value.Trim();
                        }
                        else
                        {
                            type += " (" + dataItemManufacturerProductKey.Value.Trim() + ")";
                        }
                    }
                }
                // Skipped only when both key items are missing, so an encoder whose key items
                // exist but are empty is kept with an empty type.
                if ((null == dataItemProductKey) && (null == dataItemManufacturerProductKey))
                {
                    tracing.Error("No type key information for encoder with Id = \"{0}\"",
                                  encoderDescription.EncoderId);
                    continue;
                }

                // form encoder interface section
                string encoderInterface;
                LXDDataItem dataItemEncoderInterface = encoderDescription.LxdEncoder.GetDataItem(ItemKeyEncoderInterface);
                if (null == dataItemEncoderInterface)
                {
                    tracing.Error("Missing entry \"{0}\" in encoder with Id = \"{1}\"",
                                  ItemKeyEncoderInterface,
                                  encoderDescription.EncoderId);
                    continue;
                }
                else
                {
                    // The trimmed value is both the list key and the display name, so names that
                    // differ only in surrounding spaces are listed once.
                    string trimmedValue = dataItemEncoderInterface.Value.Trim();
                    // The interface is registered before the increments and revolutions checks, so
                    // it stays listed even if this encoder is then skipped.
                    if (!allAvailableEncoderInterfaces.ContainsKey(trimmedValue))
                    {
                        allAvailableEncoderInterfaces.Add(trimmedValue, trimmedValue);
                    }
                    encoderInterface = trimmedValue;
                }

                // determine increments per revolution
                LXDDataItem dataItemIncrementsPerRevolution =
                    encoderDescription.LxdEncoder.GetDataItem(ItemKeyIncrementsPerRevolution);
                if (null == dataItemIncrementsPerRevolution)
                {
                    tracing.Error("Missing entry \"{0}\" in encoder with Id = \"{1}\"",
                                  ItemKeyIncrementsPerRevolution,
                                  encoderDescription.EncoderId);
                    continue;
                }
                uint increments;
                if (string.IsNullOrEmpty(dataItemIncrementsPerRevolution.Value))
                {
                    tracing.Error("Invalid entry \"{0}\" in encoder with Id = \"{1}\"",
                                  ItemKeyIncrementsPerRevolution,
                                  encoderDescription.EncoderId);
                    continue;
                }
                else
                {
                    // Parsed with the LXD numeric format provider as an unsigned 32-bit value; a
                    // negative or non-numeric text skips the encoder.
                    if (!uint.TryParse(
                        dataItemIncrementsPerRevolution.Value,
                        NumberStyles.Integer,
                        DorsaVo.LXD.NUMERICFORMATPROVIDER,
                        out increments))
                    {
                        tracing.Error("Error in conversion of entry \"{0}\" in encoder with Id = \"{1}\"",
                                      ItemKeyIncrementsPerRevolution,
                                      encoderDescription.EncoderId);
                        continue;
                    }
                }

                // determine absolute increments
                LXDDataItem dataItemAbsoluteRevolutions =
                    encoderDescription.LxdEncoder.GetDataItem(ItemKeyAbsoluteRevolutions);
                if (null == dataItemAbsoluteRevolutions)
                {
                    tracing.Error("Missing entry \"{0}\" in encoder with Id = \"{1}\"",
                                  ItemKeyAbsoluteRevolutions,
                                  encoderDescription.EncoderId);
                    continue;
                }
                // Stored as ushort, so a value above 65535 fails to parse and the encoder is
                // skipped; 0 is kept and means the encoder is treated as not absolute.
                ushort revolutions;
                if (string.IsNullOrEmpty(dataItemAbsoluteRevolutions.Value))
                {
                    tracing.Error("Invalid entry \"{0}\" in encoder with Id = \"{1}\"",
                                  ItemKeyAbsoluteRevolutions,
                                  encoderDescription.EncoderId);
                    continue;
                }
                else
                {
                    if (!ushort.TryParse(dataItemAbsoluteRevolutions.Value,
                                         NumberStyles.Integer,
                                         DorsaVo.LXD.NUMERICFORMATPROVIDER,
                                         out revolutions))
                    {
                        tracing.Error("Error in conversion of entry \"{0}\" in encoder with Id = \"{1}\"",
                                      ItemKeyAbsoluteRevolutions,
                                      encoderDescription.EncoderId);
                        continue;
                    }
                }

                // Fixed row height; the grid does not let users resize rows.
                DataGridViewRow row = new DataGridViewRow()
                    {
                        Height = 18
                        };
                // CreateCells takes the grid's columns as its template; the values follow the
                // column order type, interface, increments, revolutions, with numbers formatted in
                // the UI culture.
                row.CreateCells(dgvEncoder,
                    type,
                    encoderInterface,
                    increments.ToString(myCurrentCulture),
                    revolutions.ToString(myCurrentCulture));

                // store encoder description at dgv row
                EncoderDataForDataGrid newEntry =
                    new EncoderDataForDataGrid
                        {
                            Type = type,
                            EncoderInterface = encoderInterface,
                            IncrementsPerRevolution = increments,
                            AbsoluteRevolutions = revolutions,
                            EncoderDescription = encoderDescription,
                            DataGridViewRow = row
                        };
                // The Tag link is what SelectedEncoderDescription and btnInteraction1Next_Click
                // use to get from a selected row back to this entry.
                row.Tag = newEntry;

                // Keyed by description file name, so grid order follows file names, not type; a
                // second description with the same file name makes SortedList.Add throw.
                dataGridDataOfAllEncoders.Add(encoderDescription.DescriptionFileName, newEntry);
            }
        }
        #endregion

        #region private methods on select encoder panel
        /// <summary>
        /// Updates the encoder list according to the filter criteria.
        /// </summary>
        private void RefreshSelectEncoderPanel()
        {
            // With no valid encoders the filters are disabled, the help panel is shown, and only
            // the Close button, which returns Cancel, is offered.
            if (0 == dataGridDataOfAllEncoders.Count)
            {
                // Disabled controls and buttons
                panelDescriptionIndexIsEmpty.Visible = true;

                btnInteraction1Next.Visible = false;
                btnInteraction1Cancel.Visible = false;
                btnInteraction1Close.Visible = true;

                tbType.Enabled = false;
                comboBoxEncoderInterface.Enabled = false;
                tbIncrementsPerRevolution.Enabled = false;
                checkBoxOnlyAbsoluteEncoders.Enabled = false;

                lvDetails.Enabled = false;
            }
            else
            {
                // Enabled controls and buttons
                btnInteraction1Next.Visible = true;
                btnInteraction1Cancel.Visible = true;
                btnInteraction1Close.Visible = false;

                // refresh datagridview
                dgvEncoder.Rows.Clear();
                // A new list each time; entries are shared with the full cache, not copied.
                dataGridDataOfFilteredEncoders = new SortedList<string, EncoderDataForDataGrid>();

                // Stays 0 when the text is empty, where the increments filter is off and ipr is
                // never compared.
                uint ipr = 0;
                if (string.IsNullOrEmpty(tbIncrementsPerRevolution.Text))
                {
                    tbIncrementsPerRevolution.Font = validInputFont;
                    tbIncrementsPerRevolution.ForeColor = validInputForeColor;
                }
                else
                {
                    // Parsed with the UI culture: "2048" gives 2048 and restores the normal look,
                    // while "2k" fails and turns the text italic blue.
                    if (uint.TryParse(tbIncrementsPerRevolution.Text, NumberStyles.Integer,
                                      myCurrentCulture, out ipr))
                    {
                        tbIncrementsPerRevolution.Font = validInputFont;
                        tbIncrementsPerRevolution.ForeColor = validInputForeColor;
                    }
                    else
                    {
                        tbIncrementsPerRevolution.Font = invalidInputFont;
                        tbIncrementsPerRevolution.ForeColor = invalidInputForeColor;
                    }
                }

                // An encoder is kept only if it passes all four filters; an empty text filter,
                // "any", or an unchecked box lets every encoder through for that filter.
                foreach (var item in dataGridDataOfAllEncoders.Values)
                {
                    // If filter criteria is empty or matching the encoder type
                    if (string.IsNullOrEmpty(tbType.Text)
                        ||
                        item.Type.ToUpperInvariant().Contains(tbType.Text.ToUpperInvariant()))
                    {
                        // If filter criteria of encoder interface is "any"
                        string selectedEncoderInterface = comboBoxEncoderInterface.SelectedItem.ToString();
                        if (selectedEncoderInterface.Equals(Resources.EncoderInterfaceSelectionAny)
                            ||
                            item.EncoderInterface.Equals(selectedEncoderInterface))
                        {
                            // The invalid-input font acts as the parse-failure flag, so unparsable
                            // increments text hides every encoder instead of being ignored.
                            if (!tbIncrementsPerRevolution.Font.Equals(invalidInputFont))
                            {
                                // If filter criteria is empty or matching the IPR
                                if (string.IsNullOrEmpty(tbIncrementsPerRevolution.Text)
                                    ||
                                    (item.IncrementsPerRevolution == ipr))
                                {
                                    // If filter criteria is no absolute encoders only or has absolute increments
                                    if (!checkBoxOnlyAbsoluteEncoders.Checked
                                        ||
                                        (0 != item.AbsoluteRevolutions))
                                    {
                                        // Keyed by the same file name as the full cache, so no
                                        // duplicate can arise here.
                                        dataGridDataOfFilteredEncoders.Add(item.EncoderDescription.DescriptionFileName,
                                                                      item);
                                    }
                                }
                            }
                        }
                    }
                }

                // fill dgv with rows found
                foreach (var encoderEntry in dataGridDataOfFilteredEncoders.Values)
                {
                    // Adds the cached row instance itself, the one whose Tag leads back to this
                    // entry.
                    dgvEncoder.Rows.Add(encoderEntry.DataGridViewRow);
                }

                // enable next button if an encoder is selected
                btnInteraction1Next.Enabled = 0 < dgvEncoder.Rows.Count && 0 < dgvEncoder.SelectedRows.Count;

                // finish refresh
                dgvEncoder.Refresh();
            }

        }
        #endregion

        #region event handler methods - select encoder panel
        /// <summary>
        /// Each filter handler below does nothing while the selection panel is hidden, which skips
        /// the refreshes caused by restoring saved values and keeps the grid from changing after
        /// the wizard has moved on.
        /// </summary>
        private void tbType_TextChanged(object sender, EventArgs e)
        {
            if (!panelSelectEncoder.Visible)
            {
                return;
            }
            RefreshSelectEncoderPanel();
        }

        private void comboBoxEncoderInterface_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!panelSelectEncoder.Visible)
            {
                return;
            }
            RefreshSelectEncoderPanel();
        }

        private void tbIncrementsPerRevolution_TextChanged(object sender, EventArgs e)
        {
            if (!panelSelectEncoder.Visible)
            {
                return;
            }
            RefreshSelectEncoderPanel();
        }

        private void checkBoxOnlyAbsoluteEncoders_CheckedChanged(object sender, EventArgs e)
        {
            if (!panelSelectEncoder.Visible)
            {
                return;
            }
            RefreshSelectEncoderPanel();
        }

        /// <summary>
        /// Fills the details list and the description label from the selected encoder's LXD data.
        /// </summary>
        private void dgvEncoder_SelectionChanged(object sender, EventArgs e)
        {
            if (!panelSelectEncoder.Visible)
            {
                return;
            }
            // refresh items
            lvDetails.Items.Clear();
            if (0 == dgvEncoder.SelectedRows.Count)
            {
                return;
            }

            // determine LXD of encoder
            var encoderDescription = SelectedEncoderDescription;
            if (null == encoderDescription)
            {
                return;
            }

            foreach (var dataItem in encoderDescription.LxdEncoder.DataItems)
            {
                // Items whose value is empty or only "-" are not listed.
                if (!string.IsNullOrEmpty(dataItem.Value) && !dataItem.Value.Trim().Equals("-"))
                {
                    string localizedName = dataItem.Name;
                    // Looks up a localized display name under the item name plus "#Name"; if none
                    // is found, the raw item name is shown.
                    string localized = dataItem.EnclosingLXD.GetLocalizedStringFromDictionary(
                        localizedName + "#Name", myCurrentCulture);
                    if (!string.IsNullOrEmpty(localized))
                    {
                        localizedName = localized;
                    }

                    if (string.IsNullOrEmpty(dataItem.Unit))
                    {
                        lvDetails.Items.Add(new ListViewItem(new[] {localizedName, dataItem.Value}));
                    }
                    else
                    {
                        string value = dataItem.Value;
                        double valueParsed;
                        // Values that have a unit are reformatted from the LXD format into the UI
                        // culture; with a comma-decimal culture, "0.5" with unit "mm" shows as
                        // "0,5 mm". Values that do not parse are shown as they are.
                        if (double.TryParse(value,
                                            NumberStyles.Float,
                                            DorsaVo.LXD.NUMERICFORMATPROVIDER,
                                            out valueParsed))
                        {
                            value = valueParsed.ToString(myCurrentCulture);
                        }
                        lvDetails.Items.Add(new ListViewItem(new[]
                                                                 {localizedName, value + " " + dataItem.Unit}));
                    }
                }
            }

            var textitem = encoderDescription.LxdEncoder.GetTextItem("Description");
            // The label is cleared when the encoder has no Description text item, so text from an
            // earlier selection does not remain.
            labelDescription.Text = null != textitem ? textitem.GetLocalizedCDATA(myCurrentUiCulture) : string.Empty;
        }

        /// <summary>
        /// Moves from step one to step two: it logs the choice, finishes and opens the report
        /// steps, switches to the protocol panel, and starts the calculation.
        /// </summary>
        private void btnInteraction1Next_Click(object sender, EventArgs e)
        {
            // Cell 0 is the type column, so the report records the type text shown in the grid.
            string encoderFamilyName = dgvEncoder.SelectedRows[0].Cells[0].Value.ToString();

            wizardReport.ReportLine(string.Format(
                                        myCurrentCulture,
                                        "{0}: {1}",
                                        Resources.SelectedMotorFeedbackSystem,
                                        encoderFamilyName));

            // The step is finished before the new one is opened, so the report shows the selection
            // step as complete ahead of the calculation.
            wizardReport.FinishStep(WizardReportResult.Finished);

            // Prepare next step
            wizardReport.ReportNewStep(Resources.StepTextSetEncoderParameters);

            // change to second wizard step
            ActiveStep = StepIndexSetEncoderParameters;
            // Renders the report at once, so the protocol panel opens with the first two steps
            // already shown.
            RefreshRtfBox();

            // start calculation of encoder parameters
            panelSelectEncoder.Visible = false;
            // Hiding the selection panel also makes its filter and selection handlers return early
            // from now on.
            panelWithProtocol.Visible = true;
            // Started only after the panel switch; progress from this worker comes back through
            // BackgroundWorkerProgressChanged.
            backgroundWorker2.RunWorkerAsync();
        }

        #region private methods update encoder
        /// <summary>
        /// Runs off the UI thread: it computes the parameterization for the selected encoder and
        /// writes it to the device, logging each stage to wizardReport.
        /// </summary>
        private void backgroundWorker2_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // set culture infos
            System.Threading.Thread.CurrentThread.CurrentCulture = myCurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = myCurrentUiCulture;

            // perform parameterization
            wizardReport.ReportLine(Resources.Calculating);

            // The selected description is read from the grid at this point; the selection panel is
            // hidden by now, so it can no longer change.
            var result = feedbackCommissioningService.GetFeedbackParameterization(
                myDevice, myOffset, null, SelectedEncoderDescription, null);
            // On an error the failure is logged and nothing is written; the completion handler
            // still finishes the step and counts the error.
            if (result.HasError)
            {
                wizardReport.ReportError(
                    Resources.ErrorWhileCalculatingParameterValues,
                    result.ErrorObject);
                return;
            }

            // write parameter values
            WizardFunctionLibrary.WriteParameterValues(myDevice, backgroundWorker2, wizardReport,
                                                       indexParameterManager, result.ResultObject);

            // finish step
            wizardReport.FinishStep(WizardReportResult.Finished);
        }

        /// <summary>
        /// Runs on the UI thread in every outcome: it closes the parameter step, opens the finish
        /// step, and shows a success or warning summary.
        /// </summary>
        private void backgroundWorker2_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Called again even after DoWork has already finished the step, so the parameter step
            // is closed whether DoWork returned early or threw.
            wizardReport.FinishStep(WizardReportResult.Finished);
            wizardReport.ReportNewStep(Resources.StepTextFinish);

            // change to final wizard step
            ActiveStep = StepIndexFinish;

            // An exception from DoWork arrives here as e.Error; it is traced and also forces the
            // warning summary below.
            if (e.Error != null)
            {
                tracing.Exception(e.Error);
            }

            // display summary page
            if ((0 == wizardReport.OverallErrorsCount) && !wizardReport.AbortedByUserRequest && (e.Error == null))
            {
                pbxInteraction4.Image = CommonResources.ImageInfo;
                lblInteraction4.Text = Resources.OperationCompletedSuccessfully;
                wizardReport.FinishReport(Resources.OperationCompletedSuccessfully);
            }
            else
            {
                pbxInteraction4.Image = CommonResources.ImageWarning;
                lblInteraction4.Text = Resources.OperationFinishedWithErrors;
                // Only the warning path fills this text box, which points the user to the protocol
                // above.
                rtbxInteraction4.Text = Resources.SeeMessagesListedAbove;
                wizardReport.FinishReport(Resources.OperationFinishedWithErrors);
            }
            // Renders the final report text before the summary panel appears over the protocol.
            RefreshRtfBox();
            // The summary panel's Close button returns OK, which ends the wizard.
            panelInteraction4.Visible = true;
        }
        #endregion
        #endregion
    }
}
