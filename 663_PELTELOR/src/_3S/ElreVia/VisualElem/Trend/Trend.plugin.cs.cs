/*
 * Works out the extra Y-axes and the combined default Y-axis label shared by the trend elements
 * whose data belongs to one application. It rescans the project whenever a visualization object in
 * it is modified, then tells a variable-settings controller to refresh. It also supplies
 * culture-based default time and date format patterns. An advanced recording dialog and its
 * controller edit a working copy of a trace packet (sample every N task cycles, plus an extra
 * runtime buffer in milliseconds); the view raises a _bFromController flag so its own updates are
 * not echoed back, and the controller copies the working copy into the original only on OK. A base
 * record-settings user control holds the shared helpers for creating the IEC editor, filling and
 * selecting the task combo box, and forwarding record-condition edits; most of its Show methods
 * are empty virtuals for derived controls.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectCommands;
using _3S.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.PropertyView;
using _3S.ElreVia.TargetSettings;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Versioning;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.Trend
{
    #region --- Trend Settings -----------------------------------------------------------------
    #region TrendAdditionalYAxesProvider
    /// <summary>
    /// Provides the additional Y-axes and the default Y-axis description of all trends of an application.
    /// </summary>
    internal sealed class TrendAdditionalYAxesProvider : PELTELOR.ElreVia.VisualElem.Trace.IAdditionalYAxesProvider
    {
        #region --- data members ----------------------------------------------------------------

        /// <summary>
        /// Finds the application that holds the data of a given trend element; it is created once
        /// in the constructor and reused on every rescan.
        /// </summary>
        private ApplicationConfigurationEvaluator _applicationConfigurationEvaluator;
		/// <summary>
		/// Handle of my project.
		/// </summary>
		private int _iProjectHandle;
        /// <summary>
        /// GUID of my application.
        /// </summary>
        private Guid _gdApplication;
        /// <summary>
        /// Additional Y-axis settings of all diagrams of all trends of my application.
        /// </summary>
		private IAxisSettings[] _additionalYAxes;
        /// <summary>
        /// Label of the default Y-Axis : description of the common Y-axis of all trends of my application.
        /// </summary>
        private string _stDefaultYAxisDescription;
        /// <summary>
        /// This controller is notified about changes of the additional Y-axes.
        /// </summary>
        private PELTELOR.ElreVia.VisualElem.Trace.Variable.VariableSettingsControlController _variableSettingsControlController;

        #endregion

        #region --- constructor -----------------------------------------------------------------

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="packet">Only the diagram settings of the diagrams of all trends of my application are provided.</param>
		/// <param name="iProjectHandle">Handle of my project.</param>
		/// <param name="gdApplication">GUID of my application.</param>
        /// <param name="variableSettingsControlController">This controller will be notified about changes of the provided data.</param>
		internal TrendAdditionalYAxesProvider(ITraceMgrPacket packet, int iProjectHandle, Guid gdApplication, PELTELOR.ElreVia.VisualElem.Trace.Variable.VariableSettingsControlController variableSettingsControlController)
        {
            // These assignments must come before DetermineAdditionalYAxes, which reads the project
            // handle, the application GUID and the evaluator.
            _variableSettingsControlController = variableSettingsControlController;
            _iProjectHandle = iProjectHandle;
            _gdApplication = gdApplication;
            _applicationConfigurationEvaluator = new ApplicationConfigurationEvaluator();
            // The first computation runs before the event subscription, so _additionalYAxes is
            // already a filled array when the getters or the handler are first called.
            DetermineAdditionalYAxes();
			// The global object manager now holds a reference to this provider and keeps calling
			// the handler until BeforeClose removes the subscription.
			APEnvironment.ObjectMgr.ObjectModified += OnObjectMgr_ObjectModified;
		}

        #endregion

        #region --- internal methods ------------------------------------------------------------

        /// <summary>
        /// (Re)computes my data : separates out the additional Y-axes provided only in the
        /// diagram setings of the trends and combines the Y-axis descriptions.
        /// </summary>
		private void DetermineAdditionalYAxes()
		{
            // additionals collects every extra axis of every matching trend, duplicates included;
            // commonYAxisSettings collects one common Y-axis setting per matching trend.
            List<IAxisSettings> additionals = new List<IAxisSettings>();
            List<IAxisSettings> commonYAxisSettings = new List<IAxisSettings>();
            // Only visualization objects of this provider's project are scanned; each element
            // inside them is then filtered below.
            List<IObject> allVisu = ((PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllObjects(_iProjectHandle, typeof(IVisualObject));
            // With no visualization objects the label ends up null and the additional-axes array
            // ends up empty.
            if (allVisu != null)
            {
                foreach (IObject visuObj in allVisu)
                {
                    foreach (IVisualElem ve in ((IVisualObject)visuObj).VisualElemList)
                    {
                        // An element counts as a trend only if both its element name and its type
                        // name match.
                        if (ve.ElementName.Equals("Trend") && ve.TypeName.Equals("VisuFbElemTrend"))
                        {
                            // Trends whose data lives in another application are skipped, and so
                            // is any element for which no containing application is found (null).
                            IMetaObjectStub container = _applicationConfigurationEvaluator.GetDataContainingApplication(visuObj.MetaObject, ve);
                            if (container != null && _gdApplication.Equals(container.ObjectGuid))
                            {
                                IVisualElemMember trace = ve.GetVisualElemMember("Trace");
                                // The type test also rejects a null member value, so the cast
                                // below is guarded.
                                if (trace != null && trace.Value is ITraceMgrPacketContainer)
                                {

                                    ITraceMgrPacketContainer value = ((ITraceMgrPacketContainer)trace.Value);
                                    // Diagrams that do not implement IDiagramSettings4 contribute
                                    // no additional axes, but their trend's common Y-axis is still
                                    // collected below.
                                    IDiagramSettings4 diagram = (value.Packet.Appearance.Diagram) as IDiagramSettings4;
                                    if (diagram != null)
                                    {
                                        // Duplicates are kept at this point; GetAdditionalYAxes
                                        // removes them by label when it is called.
                                        additionals.AddRange(diagram.AdditionalYAxes);
                                    }
                                    commonYAxisSettings.Add(value.Packet.Appearance.YAxisCommon);
                                }
                            }
                        }
                    }
                }
            }
            // Reset so that a rescan rebuilds the label from scratch instead of appending to the
            // previous result.
            _stDefaultYAxisDescription = null;
            foreach (IAxisSettings yAxis in commonYAxisSettings)
            {
                // Only descriptions that are drawn and non-empty take part in the label.
                if (yAxis.DrawDescription && !string.IsNullOrEmpty(yAxis.Description))
                {
                    if (_stDefaultYAxisDescription == null)
                    {
                        _stDefaultYAxisDescription = yAxis.Description;
                    }
                    else
                    {
                        // Example: three trends with visible descriptions "Temp", hidden "Flow"
                        // and visible "Level" give "Temp / Level"; equal descriptions are not
                        // merged, so "Temp" twice gives "Temp / Temp".
                        _stDefaultYAxisDescription = string.Format("{0} / {1}", _stDefaultYAxisDescription, yAxis.Description);
                    }
                }
            }
            // The stored array is replaced as a whole on every rescan.
            this._additionalYAxes = additionals.ToArray();
		}

        #endregion

        #region --- IAdditionalYAxesProvider members --------------------------------------------

        /// <summary>The label of the default (subordinated) Y-axis. 
        /// The concatenated descriptions of all Y-axes (common Y-axis setting) of all documents
        /// of my application which descriptions are visible and not empty.
        /// </summary>
        /// <returns></returns>
        public string GetDefaultYAxisDescription()
        {
            // Returns null when no matching trend has a drawn, non-empty common Y-axis
            // description.
            return _stDefaultYAxisDescription;
        }

        /// <summary>The unique (additional) Y-axis settings. 
        /// Only the first settings of each visible, non-empty Y-axis description are provided.
        /// </summary>
        /// <returns></returns>
        public IAxisSettings[] GetAdditionalYAxes()
        {
            // tmpLabels is used only as a set of the labels already taken; its default string
            // comparison is case-sensitive.
            List<IAxisSettings> result = new List<IAxisSettings>();
            Dictionary<string, object> tmpLabels = new Dictionary<string,object>();
            for (int i = 0; i < _additionalYAxes.Length; i++)
            {
                string stAxisLabel = string.Empty;
                // Axes whose description is hidden or empty keep an empty label and are dropped
                // below.
                if (_additionalYAxes[i].DrawDescription && !string.IsNullOrEmpty(_additionalYAxes[i].Description))
                {
                    stAxisLabel = _additionalYAxes[i].Description;
                }
                // The first axis with a given label wins and the original order is kept. Example:
                // labels "Temp", "Pressure", "Temp" yield the first "Temp" axis and the "Pressure"
                // axis.
                if (!string.IsNullOrEmpty(stAxisLabel) && !tmpLabels.ContainsKey(stAxisLabel))
                {
                    result.Add(_additionalYAxes[i]);
                    tmpLabels.Add(stAxisLabel, null);
                }
            }
            // A new array is built on every call.
            return result.ToArray();
        }

        /// <summary>
        /// Must be called when the provider is no longer needed; otherwise the subscription made in
        /// the constructor stays active.
        /// </summary>
        public void BeforeClose()
        {
			APEnvironment.ObjectMgr.ObjectModified -= OnObjectMgr_ObjectModified;
        }

        #region --- private methods -------------------------------------------------------------

        private void OnObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
			// The stub is fetched only to learn the type of the modified object.
			IMetaObjectStub ms = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

			// Any modified visualization object of the same project triggers a full rescan,
			// whether or not it contains a trend.
			if (typeof(IVisualObject).IsAssignableFrom(ms.ObjectType)
				&& _iProjectHandle == e.ProjectHandle)
			{
				DetermineAdditionalYAxes();
				// The controller is notified only after the data has been recomputed, so it reads
				// the new axes.
				_variableSettingsControlController.ShowAdditionalYAxes();
			}
		}

        #endregion

        #endregion
    }
    #endregion
    #endregion TrendSettings

    #region --- Trend - Recording -------------------------------------------------------------
    #region InitialValueProviders
	namespace InitialValueProvider
	{
		using PELTELOR.ElreVia.Core.Components;
		using System.Globalization;

		#region TimeFormatPatternInitialValueProviderTypeGuidAttribute
		[TypeGuid("{75F08C9B-2E89-447D-A28A-826A9BCA2C05}")]
		internal sealed class TimeFormatPatternInitialValueProvider : IInitialValueProvider
		{
			public object GetInitialValue(IBasicTypeNode basicTypeNode)
			{
				// Example: the en-US long time pattern "h:mm:ss tt" becomes "h:mm:ss tt:ms". The
				// culture is read at call time and the type node argument is ignored.
				return CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern + ":ms";
			}
		}
		#endregion

		#region DateFormatPatternInitialValueProviderTypeGuidAttribute
		[TypeGuid("{DEB51002-F65A-44BF-A607-77172AFA1887}")]
		internal sealed class DateFormatPatternInitialValueProvider : IInitialValueProvider
		{
			public object GetInitialValue(IBasicTypeNode basicTypeNode)
			{
				// Uses the current culture at call time, for example "M/d/yyyy" for en-US.
				return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
			}
		}
		#endregion

	}
    #endregion

    #region Advanced Settings : Measurement cycle and additional ring buffer
    namespace Advanced
    {
        #region EditableIntegerComboBox
        /// <summary>
        /// A combo box whose keyboard input is limited to digits and basic editing keys; its text
        /// is still parsed by the dialog before use.
        /// </summary>
        public class EditableIntegerComboBox : System.Windows.Forms.ComboBox
        {
            public EditableIntegerComboBox()
                : base()
            {
                this.KeyDown += new KeyEventHandler(OnKeyDown);
            }

            private void OnKeyDown(object sender, KeyEventArgs e)
            {
                    // Backspace, Delete, the arrow keys, Home and End are always allowed so the
                    // text can be edited.
                    bool bAcceptKey = (Keys.Back == e.KeyCode
                        || Keys.Left == e.KeyCode
                        || Keys.Right == e.KeyCode
                        || Keys.Home == e.KeyCode
                        || Keys.End == e.KeyCode
                        || Keys.Delete == e.KeyCode);
                    if (!bAcceptKey)
                    {
                        // Accepts the top-row digit keys by comparing the key value with the D0–D9
                        // range.
                        bAcceptKey = ((int)Keys.D0 <= e.KeyValue && (int)Keys.D9 >= e.KeyValue);
                    }
                    if (!bAcceptKey)
                    {
                        // Accepts the numeric keypad digits in the same way.
                        bAcceptKey = ((int)Keys.NumPad0 <= e.KeyValue && (int)Keys.NumPad9 >= e.KeyValue);
                    }
                    if (!bAcceptKey)
                    {
                        // SuppressKeyPress stops the character from reaching the edit field;
                        // Handled marks the key as consumed.
                        e.SuppressKeyPress = true;
                        e.Handled = true;
                    }

            }
        }
        #endregion


		#region AdvancedSettingsDialog
		[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_trend_recording_advanced_settings.htm")]
		internal sealed class AdvancedSettingsDialog : System.Windows.Forms.Form, IAdvancedSettingsDialogModelListener
		{
            private System.Collections.Generic.Dictionary<Control, bool> m_errorCtrls;
            
            /// <summary>
			/// The controller which holds the working copy of the trace packet, this dialog works on.
			/// </summary>
			IAdvancedSettingsDialogViewListener _advancedSettingsDialogViewListener;

			/// <summary>
			/// True, if the current action is invoked by the controller which holds the same data as this dialog.
			/// </summary>
			bool _bFromController;
			
			#region Designer methods

			/// <summary> 
			/// Clean up any resources being used.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				// Frees the components container that owns the tooltip and the error provider.
				if (disposing && (components != null))
				{
					components.Dispose();
				}
				base.Dispose(disposing);
			}

			#region Windows Form Designer generated code

			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
				this.components = new System.ComponentModel.Container();
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedSettingsDialog));
                this.m_btCancel = new System.Windows.Forms.Button();
                this.m_btOK = new System.Windows.Forms.Button();
                this.m_tbAdditionalMilliseconds = new PELTELOR.ElreVia.VisualElem.Trace.Common.IntegerTextBox();
                this.m_lbAdditionalMilliseconds = new System.Windows.Forms.Label();
                this.m_tt = new System.Windows.Forms.ToolTip(this.components);
                this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
                this.m_lbEveryNth = new System.Windows.Forms.Label();
                this.m_cmbEveryNth = new PELTELOR.ElreVia.VisualElem.Trend.Advanced.EditableIntegerComboBox();
                this.m_lbMilliseconds = new System.Windows.Forms.Label();
                this.m_lbTimeBetweenSamples = new System.Windows.Forms.Label();
			    ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
                this.SuspendLayout();
                // 
                // m_btCancel
                // 
                resources.ApplyResources(this.m_btCancel, "m_btCancel");
                this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.m_btCancel.Name = "m_btCancel";
                // 
                // m_btOK
                // 
                resources.ApplyResources(this.m_btOK, "m_btOK");
                this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.m_btOK.Name = "m_btOK";
                this.m_btOK.Click += new System.EventHandler(this.m_btOK_Click);
                // 
                // m_tbAdditionalMilliseconds
                // 
                this.m_tbAdditionalMilliseconds.AllowNegativeValues = false;
                resources.ApplyResources(this.m_tbAdditionalMilliseconds, "m_tbAdditionalMilliseconds");
                this.m_tbAdditionalMilliseconds.Name = "m_tbAdditionalMilliseconds";
                this.m_tt.SetToolTip(this.m_tbAdditionalMilliseconds, resources.GetString("m_tbAdditionalMilliseconds.ToolTip"));
                this.m_tbAdditionalMilliseconds.TextChanged += new System.EventHandler(this.m_tbAdditionalMilliseconds_TextChanged);
                // 
                // m_lbAdditionalMilliseconds
                // 
                resources.ApplyResources(this.m_lbAdditionalMilliseconds, "m_lbAdditionalMilliseconds");
                this.m_lbAdditionalMilliseconds.Name = "m_lbAdditionalMilliseconds";
                // 
                // m_errorProvider
                // 
                this.m_errorProvider.ContainerControl = this;
                // 
                // m_lbEveryNth
                // 
                resources.ApplyResources(this.m_lbEveryNth, "m_lbEveryNth");
                this.m_lbEveryNth.Name = "m_lbEveryNth";
                // 
                // m_cmbEveryNth
                // 
                resources.ApplyResources(this.m_cmbEveryNth, "m_cmbEveryNth");
                this.m_cmbEveryNth.DisplayMember = "1";
                this.m_cmbEveryNth.Name = "m_cmbEveryNth";
                this.m_cmbEveryNth.ValueMember = "1";
                this.m_cmbEveryNth.SelectedIndexChanged += new System.EventHandler(this.m_cmbEveryNth_SelectedIndexChanged);
                this.m_cmbEveryNth.TextChanged += new System.EventHandler(this.m_cmbEveryNth_TextChanged);
                // 
                // m_lbMilliseconds
                // 
                resources.ApplyResources(this.m_lbMilliseconds, "m_lbMilliseconds");
                this.m_lbMilliseconds.Name = "m_lbMilliseconds";
                // 
                // m_lbTimeBetweenSamples
                // 
                resources.ApplyResources(this.m_lbTimeBetweenSamples, "m_lbTimeBetweenSamples");
                this.m_lbTimeBetweenSamples.Name = "m_lbTimeBetweenSamples";
                // 
                // AdvancedSettingsDialog
                // 
                this.AcceptButton = this.m_btOK;
                resources.ApplyResources(this, "$this");
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.CancelButton = this.m_btCancel;
                this.Controls.Add(this.m_lbTimeBetweenSamples);
                this.Controls.Add(this.m_lbMilliseconds);
                this.Controls.Add(this.m_lbEveryNth);
                this.Controls.Add(this.m_cmbEveryNth);
                this.Controls.Add(this.m_tbAdditionalMilliseconds);
                this.Controls.Add(this.m_lbAdditionalMilliseconds);
                this.Controls.Add(this.m_btCancel);
                this.Controls.Add(this.m_btOK);
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "AdvancedSettingsDialog";
                this.ShowInTaskbar = false;
                ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
                this.ResumeLayout(false);
                this.PerformLayout();

			}

			private System.Windows.Forms.Label m_lbTimeBetweenSamples;
			private System.ComponentModel.IContainer components;
			private System.Windows.Forms.Button m_btCancel;
			private System.Windows.Forms.Button m_btOK;
			private PELTELOR.ElreVia.VisualElem.Trace.Common.IntegerTextBox m_tbAdditionalMilliseconds;
			private System.Windows.Forms.Label m_lbAdditionalMilliseconds;
			private System.Windows.Forms.ToolTip m_tt;
			private System.Windows.Forms.ErrorProvider m_errorProvider;
			private System.Windows.Forms.Label m_lbEveryNth;
			private EditableIntegerComboBox m_cmbEveryNth;
			private System.Windows.Forms.Label m_lbMilliseconds;
			#endregion
		
			#endregion

			/// <summary>
			/// Constructor. 
			/// </summary>
			/// <param name="ulTaskCycleTimeMicros">Optional : the current task cycle (if available) to calculate the measurement cycle.</param>
			/// <param name="traceMgrPacket">The original data. This dialog uses its own copy of the original data.</param>
			public AdvancedSettingsDialog(ulong? ulTaskCycleTimeMicros, ITraceMgrPacket traceMgrPacket)
			{
                m_errorCtrls = new Dictionary<Control, bool>();
                // The controls must exist before the controller is created, because Initialize
                // immediately calls back into the Show methods.
                InitializeComponent();

                // The controller takes its own copy of the packet; this dialog never writes to the
                // original directly.
                _advancedSettingsDialogViewListener = new AdvancedSettingsDialogController(this, ulTaskCycleTimeMicros, traceMgrPacket);
				_advancedSettingsDialogViewListener.Initialize();
			}

			#region --- IAdvancedSettingsDialogModelListener method ---------------------------------

			public void ShowCycleSteps(uint[] uiCycleSteps)
			{
				// Clearing and refilling the items can raise SelectedIndexChanged or TextChanged;
				// the flag keeps those events from being sent back to the controller, and finally
				// lowers it even if an exception occurs.
				_bFromController = true;
				try
				{
					m_cmbEveryNth.Items.Clear();
					foreach (uint ui in uiCycleSteps)
					{
						m_cmbEveryNth.Items.Add(ui);
					}
				}
				finally
				{
					_bFromController = false;
				}
			}

			public void ShowCycleStep(uint uiCycleStep)
			{
				_bFromController = true;
				try
				{
					bool bFound = false;
					int i = 0;
					// Linear search by value. Example: step 20 is found at index 15 and selected;
					// step 50 is not in the list and is shown as the typed text "50".
					while (!bFound && i < m_cmbEveryNth.Items.Count)
					{
						// The items are boxed uint values added by ShowCycleSteps, so unboxing to
						// uint matches their type exactly.
						if ((uint)m_cmbEveryNth.Items[i] == uiCycleStep)
						{
							bFound = true;
						}
						else
						{
							++i;
						}
					}
					if (bFound)
					{
						m_cmbEveryNth.SelectedIndex = i;
					}
					else
					{
						m_cmbEveryNth.Text = uiCycleStep.ToString();
					}

				}
				finally
				{
					_bFromController = false;
				}

			}

			public void ShowAdditionalRuntimeBufferForNMilliseconds(uint uiMilliseconds)
			{
				// Keeps the TextChanged handler from sending the value just received from the
				// controller straight back to it.
				_bFromController = true;
				try
				{
					m_tbAdditionalMilliseconds.Text = uiMilliseconds.ToString();
				}
				finally
				{
					_bFromController = false;
				}
			}

			public void ShowTimeBetweenSamples(string stTime)
			{
				// No flag is needed here because no event handler is attached to this label.
				m_lbTimeBetweenSamples.Text = stTime;
			}

			public void ShowError(EditorPosition editorPosition, string stErrorMsg)
			{
				// An empty message clears the error icon of that control, which is how the
				// controller removes an earlier error.
				switch (editorPosition)
				{
					case EditorPosition.AdditionalRuntimeBufferForNMilliseconds :
						m_errorProvider.SetError(m_tbAdditionalMilliseconds, stErrorMsg);
						m_errorProvider.SetIconAlignment(m_tbAdditionalMilliseconds, ErrorIconAlignment.MiddleLeft);
						break;

					case EditorPosition.EveryNCycles:
						m_errorProvider.SetError(m_cmbEveryNth, stErrorMsg);
						m_errorProvider.SetIconAlignment(m_cmbEveryNth, ErrorIconAlignment.MiddleLeft);
						break;

					// Positions without a matching control are ignored.
					default:
						break;
				}
			}

			#endregion

			#region --- Events ----------------------------------------------------------------------

			/// <summary>
			/// A new measurement cycle has been selected.
			/// </summary>
			private void m_cmbEveryNth_SelectedIndexChanged(object sender, EventArgs e)
			{
				// Only selections made by the user are passed on; changes made through
				// ShowCycleStep are not.
				if (!_bFromController)
				{
					// The unboxed uint widens to ulong for CycleStepChanged.
					_advancedSettingsDialogViewListener.CycleStepChanged((uint)m_cmbEveryNth.SelectedItem);
				}
			}

			private void m_cmbEveryNth_TextChanged(object sender, EventArgs e)
			{
				if (!_bFromController)
				{
					// Parsing as UInt64 lets values above the uint range reach the controller,
					// which reports them as too big. Text that does not parse, such as an empty
					// field, sends nothing, so the last valid value and the current error stay as
					// they are.
					UInt64 ui64 = 0;
					if (UInt64.TryParse(m_cmbEveryNth.Text, out ui64))
					{
						_advancedSettingsDialogViewListener.CycleStepChanged(ui64);
					}

				}
			}

			/// <summary>
			/// Save those changes of the current (uncommited) values to the original data.
			/// </summary>
			private void m_btOK_Click(object sender, EventArgs e)
			{
				// Runs before the OK button's DialogResult closes the dialog; Cancel has no
				// handler, so the working copy is dropped and the original is left untouched.
				_advancedSettingsDialogViewListener.SaveChanges();
			}

			private void m_tbAdditionalMilliseconds_TextChanged(object sender, EventArgs e)
			{ 
				if (!_bFromController)
				{
					// The raw text is passed on; parsing and validation happen in the controller.
					_advancedSettingsDialogViewListener.AdditionalRuntimeBufferForNMillisecondsChanged(m_tbAdditionalMilliseconds.Text);
				}
			}

			#endregion

		}
		#endregion

		#region AdvancedSettingsDialogController
		/// <summary>
		/// The controller of the advanced setting dialog works on a copy of the supplied trace packet.
		/// The changes are written back to the original data via SaveChanges().
		/// </summary>
		internal sealed class AdvancedSettingsDialogController : IAdvancedSettingsDialogViewListener, PELTELOR.ElreVia.VisualElem.Trace.Advanced.IAdvancedSettingsDialogViewListener
		{
			/// <summary>
			/// The view which is notified about changes of the working copy.
			/// </summary>
			IAdvancedSettingsDialogModelListener _advancedSettingsDialogModelListener;

			/// <summary>
			/// The original data.
			/// </summary>
            ITraceMgrPacket _traceMgrPacketOriginal;

			/// <summary>
			/// A working copy.
			/// </summary>
			ITraceMgrPacket _traceMgrPacketWorkingCopy;

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="advancedSettingsDialogModelListener"></param>
			/// <param name="ulTaskCycleTimeMicros">Optional : if avaialable is the current task cycle and it is the base for measurement cycle calulation.</param>
            /// <param name="traceMgrPacket">The original data.</param>
            internal AdvancedSettingsDialogController(IAdvancedSettingsDialogModelListener advancedSettingsDialogModelListener, ulong? ulTaskCycleTimeMicros, ITraceMgrPacket traceMgrPacket)
			{
				_advancedSettingsDialogModelListener = advancedSettingsDialogModelListener;
                m_ulTaskCycleTimeMicros = ulTaskCycleTimeMicros;
				_traceMgrPacketOriginal = traceMgrPacket;

                // A fresh packet filled from the original serves as the working copy, so edits
                // stay local until SaveChanges.
                _traceMgrPacketWorkingCopy = PELTELOR.ElreVia.VisualElem.Trace.Objects.TraceMgrPacket.CreateInstance();
                PELTELOR.ElreVia.VisualElem.Trace.TraceConfigDialogController.CopyTo(_traceMgrPacketOriginal, _traceMgrPacketWorkingCopy);
			}

			/// <summary>
			/// Recalculate the time between two samples and show it.
			/// </summary>
			private void MeasurementCycleChanged()
			{
                string stTime = string.Empty;
				if (m_ulTaskCycleTimeMicros.HasValue)
				{
					// Example: a 10000 µs task cycle with EveryNCycles = 20 gives 200000 µs, which
					// is passed to TimeToStr for formatting.
					double dMeasurementTimeMicro = m_ulTaskCycleTimeMicros.Value * _traceMgrPacketWorkingCopy.EveryNCycles;
					stTime = APEnvironment.TraceConfigurationUtilities.TimeToStr(dMeasurementTimeMicro, -1);
				}
				// Without a known task cycle an empty string is sent, which clears the label.
				_advancedSettingsDialogModelListener.ShowTimeBetweenSamples(stTime);

			}

			#region --- IAdvancedSettingsDialogViewListener methods ---------------------------------

			public void Initialize()
			{
				// The preset list must be shown first, because ShowCycleStep looks the current
				// step up in it.
				_advancedSettingsDialogModelListener.ShowCycleSteps(s_CycleSteps);
				_advancedSettingsDialogModelListener.ShowCycleStep(_traceMgrPacketWorkingCopy.EveryNCycles);

				// The extra runtime buffer exists only on ITraceMgrPacket2; for other packets that
				// field keeps its designer value.
				ITraceMgrPacket2 traceMgrPacket2 = _traceMgrPacketWorkingCopy as ITraceMgrPacket2;
				if (traceMgrPacket2 != null)
				{
					_advancedSettingsDialogModelListener.ShowAdditionalRuntimeBufferForNMilliseconds(traceMgrPacket2.AdditionalRuntimeBufferForNMilliseconds);
				}

				// The time label is computed last, from the step already held in the working copy.
				MeasurementCycleChanged();
			}

			/// <summary>
			/// Save those changes of the current (uncommited) values to the original data.
			/// </summary>
			public void SaveChanges()
			{
				// Copies the whole working copy back, so every field of the original is
				// overwritten, not only the fields this dialog edits.
				PELTELOR.ElreVia.VisualElem.Trace.TraceConfigDialogController.CopyTo(_traceMgrPacketWorkingCopy, _traceMgrPacketOriginal);
			}

            public void CycleStepChanged(ulong ulCycleStep)
            {
                string stError = string.Empty;

                // Zero is rejected. Values above UInt32.MaxValue (for example 4294967296) are
                // rejected as too big. In both cases the working copy keeps its last valid step.
                if (ulCycleStep == 0)
                {
                    stError = Strings.TrendInvalidCycleStep0_Error;
                }
                else if (ulCycleStep > UInt32.MaxValue)
                {
                    stError = Strings.TrendInvalidCycleStepTooBig_Error;
                }
                else
                {
                    // The range check above makes this narrowing cast lossless.
                    _traceMgrPacketWorkingCopy.EveryNCycles = (uint)ulCycleStep;

                    //update the calculated measurement time	
                    MeasurementCycleChanged();
                }
                // Called on every path; an empty string clears any error shown before.
                _advancedSettingsDialogModelListener.ShowError(EditorPosition.EveryNCycles, stError);
            }

			/// <summary>
			/// Parse the text and store it in the temporary trace data packet.
			/// Additionally, call ShowError of your model to take care about invalid values.
			/// </summary>
			public void AdditionalRuntimeBufferForNMillisecondsChanged (string stMilliseconds)
			{
				// For packets without ITraceMgrPacket2 this method changes nothing and shows no
				// error.
				ITraceMgrPacket2 traceMgrPacket2 = _traceMgrPacketWorkingCopy as ITraceMgrPacket2;
				if (traceMgrPacket2 != null)
				{
					uint ui = 0;
					if (!string.IsNullOrEmpty(stMilliseconds))
					{
						// The result of TryParse is ignored: text that does not parse, or is out
						// of range, leaves ui at 0. Example: "abc" or "5000000000" stores 0.
						UInt32.TryParse(stMilliseconds, out ui);
					}
					traceMgrPacket2.AdditionalRuntimeBufferForNMilliseconds = ui;

					string stError = string.Empty;
					// Zero is still stored, but the user sees a warning message beside the field.
					if (ui == 0)
					{
						stError = Strings.NoAdditionalRuntimeBufferForNMilliseconds_Warning;
					}
					_advancedSettingsDialogModelListener.ShowError(EditorPosition.AdditionalRuntimeBufferForNMilliseconds, stError);
				}
			}

			#endregion
			
			#region --- member(s) for measuring time ---------------------------------------------

            /// <summary>
            /// Optional : the program cycle time of the main task calling the owner code,
            /// null if the task cycle could not be determined for whatever reason.
            /// </summary>
            private ulong? m_ulTaskCycleTimeMicros;


			/// <summary>
			/// The preset steps offered in the combo box; values in between, such as 50, can only
			/// be typed.
			/// </summary>
			private static uint[] s_CycleSteps = new uint[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 20, 100, 200, 500, 1000 };

			#endregion
		}
		#endregion
	}
    #endregion

    #region RecordSettingsControl...
    namespace Record
	{
		using PELTELOR.ElreVia.IECTextEditor;
		using PELTELOR.ElreVia.VisualElem.Trace;
		using PELTELOR.ElreVia.VisualElem.Trace.Common;
		using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;

		#region RecordSettingsControl *UserControl*
		/// <summary>
		/// Base for record-settings controls. Most listener methods are empty virtuals that derived
		/// controls override. ControlViewListener is set from outside and may be null, in which
		/// case edits are not forwarded.
		/// </summary>
		public class BaseClassRecordSettingsControl : UserControl, PELTELOR.ElreVia.VisualElem.Trace.Record.IRecordSettingsControlModelListener
		{
			/// <summary>
			/// My one and only (UserControl) listener.
			/// </summary>
			internal PELTELOR.ElreVia.VisualElem.Trace.Record.IRecordSettingsControlViewListener ControlViewListener { get; set; }

			/// <summary>
			/// Selects the given range of the record condition, doesn't set the focus.
			/// </summary>
			/// <param name="sOffset">Offset to select</param>
			/// <param name="nLength">Length to select</param>
            public void SelectRecordCondition(short sOffset, int nLength)
            {
				// Does nothing while the editor has not been created by
				// HelperInitializeRecordConditionSelection.
				if (_editorRecordCondition != null)
				{
					_editorRecordCondition.Select(sOffset, nLength);
				}
            }

			/// <summary>
			/// Determines the position and the selection of the focused record condition editor.
			/// </summary>
			/// <param name="position"></param>
			/// <returns></returns>
            public virtual void GetPosition(ref long position, out int nOffset, out int nLength)
            {
				// The outputs default to zero. position is changed only when the record-condition
				// editor has focus; otherwise the caller's value is returned unchanged.
				nOffset = 0;
				nLength = 0;

				if (_editorRecordCondition != null && _editorRecordCondition.Control.ContainsFocus)
				{
					GetSingleLineIECPositionOffset(_editorRecordCondition, out nOffset, out nLength);
					// The position is computed from a fixed base with offset 0; the selection is
					// returned separately through nOffset and nLength.
					position = (long)APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EEditorPosition.FENVAVELAdditionalBasePosition, 0);
				}
            }

			/// <summary>
			/// Reads the selection of the given single line IEC editor.
			/// </summary>
			protected void GetSingleLineIECPositionOffset(ISingleLineIECTextEditor ed, out int nOffset, out int nLength)
			{
				// The assertion is active only in debug builds.
				Debug.Assert(ed != null, "ed != null");
				nOffset = ed.SelectionStart;
				nLength = ed.SelectionLength;
			}

			/// <summary>
			/// The default is a no-op; derived controls that show a record condition override it.
			/// </summary>
			public virtual void InitializeRecordConditionSelection(PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
			{
			}

			public virtual void InitializeTriggerVariableSelection(PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
			{
			}

			public virtual void SetEnabled(PELTELOR.ElreVia.VisualElem.Trace.Record.EditorPosition editorPosition, bool bEnable)
			{
			}

            public virtual void SetVisible(PELTELOR.ElreVia.VisualElem.Trace.Record.EditorPosition editorPosition, bool bVisible)
            {
            }
			
			public virtual void ShowAutostartOption(bool bAutostart)
			{
			}

			public virtual void ShowBufferDuration(string stDuration)
			{
			}

			public virtual void ShowComment(string stComment)
			{
			}

			public virtual void ShowError(PELTELOR.ElreVia.VisualElem.Trace.Record.EditorPosition editorPosition, string stErrorMsg)
			{
			}

			public virtual void ShowPostTrigger(uint uiValue)
			{
			}

			public void ShowRecordCondition(string stVariable)
			{
				// Prevents RecordCondition_TextChanged from sending the controller's own value
				// back to it.
				_bFromController = true;
				try
				{
					_editorRecordCondition.Text = stVariable;
				}
				finally
				{
					_bFromController = false;
				}
			}

			public virtual void ShowResolution(PELTELOR.ElreVia.VisualElem.Trace.Resolution eResolution)
			{
			}

			public virtual void ShowSignal(PELTELOR.ElreVia.VisualElem.Trace.Common.ESignal eSignal)
			{
			}

			public virtual void ShowTask(PELTELOR.ElreVia.VisualElem.Trace.Common.Task.ITaskWrapper task)
			{
			}

			public virtual void ShowTasks(ICollection<PELTELOR.ElreVia.VisualElem.Trace.Common.Task.ITaskWrapper> allTasks)
			{
			}

			public virtual void ShowTriggerEdge(TriggerEdge eTriggerEdge)
			{
			}

			public virtual void ShowTriggerEdges(ICollection<TriggerEdge> triggerEdges)
			{
			}

			public virtual void ShowTriggerEnabled(bool bEnabled)
			{
			}

			public virtual void ShowTriggerLevel(string stValue)
			{
			}

			public virtual void ShowTriggerSignal(ESignal eSignal)
			{
			}

			public virtual void ShowTriggerVariable(string stVariable)
			{
			}

			#region ---- Common helper -------------------------------------------------------------

			protected void HelperInitializeRecordConditionSelection(Panel panel, bool bEnableIntelliSense, PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback, KeyEventHandler OnKeyDown)
			{
				// Connects RecordCondition_TextChanged to the editor stored in
				// _editorRecordCondition.
				HelperInitializeIntellisenseControl(panel, bEnableIntelliSense, inputAssistantCategories, callback, OnKeyDown, RecordCondition_TextChanged, ref _editorRecordCondition);
			}

			protected void HelperInitializeIntellisenseControl(Panel panel, bool bEnableIntelliSense, PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] inputAssistantCategories, 
																IntelliSenseItemsCallback callback, KeyEventHandler OnKeyDown, EventHandler onTextChanged, ref ISingleLineIECTextEditor3 result)
			{
				// The editor is created only once. Later calls keep the existing editor, and the
				// handlers passed to them are not attached.
				if (result == null)
				{
					result = Utils.CreateIECEditor(panel, onTextChanged, bEnableIntelliSense, inputAssistantCategories, callback);
					result.KeyDown += OnKeyDown;
				}
			}

			internal void HelperShowTask(ITaskWrapper task, IconComboBox cmbTask)
			{
				// The flag stops the SelectedIndex change from being echoed back to the
				// controller.
				_bFromController = true;
				try
				{
					bool bFound = false;
					int indexInCombo = 0;
					while (!bFound && indexInCombo < cmbTask.Items.Count)
					{
						// Items that are not IconComboBoxItem, or whose Tag is not a task wrapper,
						// are skipped.
						IconComboBoxItem item = cmbTask.Items[indexInCombo] as IconComboBoxItem;
						if (item == null)
						{
							++indexInCombo;
							continue;
						}
						ITaskWrapper iTask = item.Tag as ITaskWrapper;
						if (iTask == null)
						{
							++indexInCombo;
							continue;
						}
						// Tasks are matched by name with a case-sensitive comparison. If no item
						// matches, the current selection is left unchanged.
						bFound = iTask.Name.Equals(task.Name);
						if (!bFound)
						{
							++indexInCombo;
						}
					}

					if (bFound)
					{
						cmbTask.SelectedIndex = indexInCombo;
					}
				}
				finally
				{
					_bFromController = false;
				}
			}

			internal void HelperShowTasks(ICollection<ITaskWrapper> allTasks, IconComboBox cmbTask)
			{
				_bFromController = true;
				try
				{
					// The list is always cleared first; a null collection leaves the combo box
					// empty.
					cmbTask.Items.Clear();

					if (allTasks != null)
					{
						// One icon, loaded from the resources that belong to this type, is shared
						// by all task items.
						Icon iconTask = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.TaskSmall.ico");
						foreach (ITaskWrapper task in allTasks)
						{
							// The task wrapper is stored as the item's Tag, and HelperShowTask
							// reads it back from there.
							IconComboBoxItem item = new IconComboBoxItem(task.Name, iconTask, task);
							cmbTask.Items.Add(item);
						}
					}
				}
				finally
				{
					_bFromController = false;
				}
			}

			#endregion

			#region --- listener methods ---

			/// <summary>
			/// The text of the TextControl has changed. Notify the controller.
			/// </summary>
			private void RecordCondition_TextChanged(object sender, EventArgs e)
			{
				if (!_bFromController && ControlViewListener != null)
				{
					// The text is trimmed before it is forwarded, so leading and trailing spaces
					// never reach the controller.
					ControlViewListener.RecordConditionChanged(_editorRecordCondition.Text.Trim());
				}
			}

			#endregion

			#region ---- members ----

			/// <summary>The IEC-editor to specify the record condition. </summary>
			internal ISingleLineIECTextEditor3 _editorRecordCondition;

			/// <summary>
			/// True, if the current action is invoked by the controller which holds the same data as this dialog.
			/// </summary>
			internal bool _bFromController;

			#endregion
		}
		#endregion
	}
    #endregion

    #endregion
}
