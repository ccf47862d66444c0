/*
 * Hosts the network settings of a safety network variable list, for either a sender editor or a
 * receiver editor, as a WinForms user control. Reload reads the parent's object and fills a
 * four-column table (list identifier pair, IP address, port), the identifier textboxes and the
 * broadcast checkbox. Each accepted cell edit or range edit is validated, then sent through
 * PerformAction as an undoable replace action. Rejected input is put back from _cellBeforeEdit or
 * from the stored value. ChangeNetworkConfigTable and ChangeTextBoxContent write values into the
 * object and save it. Event handlers are attached in OnHandleCreated and removed in
 * OnHandleDestroyed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	public class SafetyNVLMainPLCConfigurator : UserControl
	{
		#region [Attributes]

		/// <summary>
		/// Holds either a SafetyNVLSenderEditor or a SafetyNVLReceiverEditor. Most methods test its
		/// runtime type to choose which ReplaceNVLNetworkEntryAction constructor to call.
		/// </summary>
		private AbstractSafetyOnlineEditor _parentEditor;
		/// <summary>
		/// Created in Initialize rather than in InitializeComponent. Its rows mirror the provider's
		/// SNVLReceiverNetworkItems.
		/// </summary>
		private TreeTableView _contentTableView;
		private IUndoManager _undoMgr;
		/// <summary>
		/// Text of the focused cell, captured in BeforeTreeTableEdited. The validators use it as
		/// the old value of an undo action and as the value to restore when input is rejected.
		/// Reload resets it to empty.
		/// </summary>
		private string _cellBeforeEdit;

		/// <summary>
		/// Used as the new or old value of an action with row -1 and column -1 to record the
		/// broadcast checkbox state. ChangeNetworkConfigTable compares against it to set the
		/// checkbox.
		/// </summary>
		private const string CHECKBOX_CHECKED_STATE = "x";
		/// <summary>
		/// The delegate is kept in a field so the same instance can be detached and reattached. It
		/// is null until OnHandleCreated runs, and removing or adding a null handler does nothing.
		/// </summary>
		private EventHandler _ehCheckboxState;
		private GroupBox _groupBoxUDPConfig;
		private Label _labelVariableIdent;
		private Panel _panelParameters;
		private Panel _panelVariablelistIdent;
		private MaskedTextBox _maskedTextBoxVariablelistIdent;
		private Panel _panelVariablelistIdentRange;
		private SafetyUndoableMaskedTextBox _maskedTextBoxVariablelistIdentRange;
		private Label _labelVariableIdentRange;
		private Label label1;
		private Panel _panelVariablelistIdent2;
		private MaskedTextBox _maskedTextBoxVariablelistIdentEnd;
		private Panel _panelCheckBoxBroadcast;
		private CheckBox _checkBoxBroadcast;
		private Panel _panelBC;
		private Panel _panelIPConfig;
		private FlowLayoutPanel _flowLayoutPanelGroupListIdent;
		private Panel _panelPlaceholderBig1;
		private Panel _panelPlaceholderSmall1;
		private Panel _panelPlaceholderSmall2;
		/// <summary>
		/// Designer component container, disposed in Dispose when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion
		#region [Constructors]		

		/// <summary>
		/// Constructor of the SafetyNVLConfigurator for SafetyNVLSenderEditor class.
		/// </summary>
		/// <param name="parentEditor">The parent editor for initialize the SafetyNVLConfigurator.</param>
		/// <param name="undoMgr">The undo manager for control operations.</param>
		public SafetyNVLMainPLCConfigurator(SafetyNVLSenderEditor parentEditor, IUndoManager undoMgr)
		{
			_parentEditor = parentEditor;
			_undoMgr = undoMgr;
			// InitializeComponent must run before Initialize, because Initialize adds the table to
			// _panelIPConfig and sets properties on designer-created controls.
			InitializeComponent();
			// true selects the sender layout in Initialize.
			Initialize(true);
		}

		/// <summary>
		/// Constructor of the SafetyNVLConfigurator for SafetyNVLReceiverEditor class.
		/// </summary>
		/// <param name="parentEditor">The parent editor for initialize the SafetyNVLConfigurator.</param>
		/// <param name="undoMgr">The undo manager for control operations.</param>
		public SafetyNVLMainPLCConfigurator(SafetyNVLReceiverEditor parentEditor, IUndoManager undoMgr)
		{
			_parentEditor = parentEditor;
			_undoMgr = undoMgr;
			InitializeComponent();
			// false selects the receiver layout in Initialize.
			Initialize(false);
		}

		#endregion
		#region [Methods]

		/// <summary>
		/// Method for initialize the SafetyNVLConfigurator with the pines from TreeTableView.
		/// </summary>
		private void Initialize(bool isSender)
		{
            // The table fills _panelIPConfig. Double-clicking a cell opens its editor, and only
            // one row can be selected.
            _contentTableView = new TreeTableView();
			_contentTableView.Model = new SafetyNVLNetworkTableModel();
			_contentTableView.Dock = DockStyle.Fill;
			_contentTableView.ShowRootLines = false;
			_contentTableView.MultiSelect = false;
			_contentTableView.OpenEditOnDblClk = true;
			_panelIPConfig.Controls.Add(_contentTableView);

			// The caption shows the same default broadcast address and custom port that
			// DoChangesAccordingToCheckeboxState writes into the rows when the box is checked.
			_checkBoxBroadcast.Text = string.Format(StringsSafety.NVLNetworkLabelDefaultIPAndPort, NVLConstants.NVLPropertyDefaultBroadCastAddr, NVLCustomizationHooks.GetSafetyNetVarCustomPort());

			// The sender shows the range textbox, its label and the parameters panel. The receiver
			// branch leaves them at the visibility set by the resources. Whether the range textbox
			// is visible later decides if OnHandleCreated hooks its Validated event.
			if (isSender)
			{
				// Sender settings:
				_maskedTextBoxVariablelistIdentRange.Visible = true;
				_labelVariableIdentRange.Visible = true;
				_panelParameters.Visible = true;
				// The heading names the other side: a sender edits receiver addresses, and a
				// receiver edits sender addresses.
				_groupBoxUDPConfig.Text = string.Format(StringsSafety.NVLNetworkCommunicationHeading, StringsSafety.NVLObjectReceiver);
			}
			else
			{
				// Receiver settings:
				_contentTableView.SetColumnEditable(0, true);
				_groupBoxUDPConfig.Text = string.Format(StringsSafety.NVLNetworkCommunicationHeading, StringsSafety.NVLObjectSender);
			}

			// Runs once with the table width at construction time; no resize handler here calls it
			// again.
			AdjustColumns();
        }

		/// <summary>
		/// Gets the label from the list idents for printing.
		/// </summary>
		public string LabelListIdentForPrinting
		{
			// Returns the current label text, as loaded from the resources.
			get { return _labelVariableIdent.Text; }
        }

		/// <summary>
		/// Gets the list for printing.
		/// </summary>
		public List<List<string>> ListForPrinting
		{
			get
			{
				// The first row is the header. Each data row is passed to
				// MultiLineTableEntry.ConvertTo with 40, and all the rows that call returns are
				// appended.
				List<List<string>> nvlListForPrinting = new List<List<string>>();
				List<string> nextRowToPrint = new List<string>();
				nextRowToPrint.Add(StringsSafety.NVLNetworkTableHeaderListIdentifiers);
				// An empty header cell keeps the header aligned with the two list identifier
				// columns of each data row.
				nextRowToPrint.Add(""); // Additional column for PAIR of listidents
				nextRowToPrint.Add(StringsSafety.NVLNetworkTableHeaderNetworkAddress);
				nextRowToPrint.Add(StringsSafety.NVLNetworkTableHeaderPort);
				nvlListForPrinting.Add(nextRowToPrint);
				foreach (TreeTableViewNode node in _contentTableView.Nodes)
				{
					SafetyNVLNetworkTableNode modelNode = _contentTableView.GetModelNode(node) as SafetyNVLNetworkTableNode;
					// Rows whose model node is not a SafetyNVLNetworkTableNode are skipped.
					if (modelNode != null)
					{
						string listIdentFrom = modelNode.GetValue(0).ToString();
						string listIdentTo = modelNode.GetValue(1).ToString();
						string ipAddress = modelNode.GetValue(2).ToString();
						string port = modelNode.GetValue(3).ToString();

						List<string> rowToPrint = new List<string>();

						rowToPrint.Add(listIdentFrom);
						rowToPrint.Add(listIdentTo);
						rowToPrint.Add(ipAddress);
						rowToPrint.Add(port);

						nvlListForPrinting.AddRange(MultiLineTableEntry.ConvertTo(rowToPrint, 40));
					}
				}
				return nvlListForPrinting;
			}
		}

		/// <summary>
		/// Gets the table title for printing.
		/// </summary>
		public string TableTitleForPrinting
		{
			get { return _groupBoxUDPConfig.Text; }
		}

		/// <summary>
		/// Gets the state of the defaults for printing.
		/// </summary>
		public string UseDefaultsStateForPrinting
		{
			get
			{
				// The result is the checkbox caption, a space, then "X" when checked or "O" when
				// unchecked.
				string checkboxState = string.Empty;
				if (_checkBoxBroadcast.Checked)
				{
					checkboxState = "X";
				}
				else
				{
					checkboxState = "O";
				}

				string useDefaultsStateForPrinting = _checkBoxBroadcast.Text + " " + checkboxState;
				return useDefaultsStateForPrinting;
			}
		}

		/// <summary>
		/// Gets the statement that list idents allows only even values.
		/// </summary>
		public string LabelGroupOfListidentsForPrinting
		{
			// Returns the text of the range label, which ValidateListIdent also uses in its error
			// messages.
			get { return _labelVariableIdentRange.Text; }
		}

		/// <summary>
		/// Method for adjusting TreeTableView columns according to the available visible
		/// </summary>
		private void AdjustColumns()
		{
			// With four columns, the width minus 5 is split into twelve parts in the ratio
			// 2:1:6:3. Example: width 245 gives 240 / 12 = 20, so the columns are 40, 20, 120 and
			// 60. Integer division drops any remainder.
			if (_contentTableView.Columns.Count == 4)
			{
                // Handling additional column stuff.
                int width = _contentTableView.Width - 5;

                int nOnePiece = width / 12;

				_contentTableView.Columns[0].Width = nOnePiece * 2;
				_contentTableView.Columns[1].Width = nOnePiece;
				_contentTableView.Columns[2].Width = nOnePiece * 6;
				_contentTableView.Columns[3].Width = nOnePiece * 3;
            }
            else
            {
                // Any other column count is left to the view's even distribution.
                _contentTableView.DistributeColumnWidths();
            }
        }

        /// <summary>
        /// Method for reloading the configurator.
        /// </summary>
        public void Reload(bool isParentInDisabledMode)
		{
			// Reads from GetObjectToRead, not GetObjectToModify, so reloading does not request a
			// writable object.
			ISafetyNVLMainPLCConfigProvider mainPLCConfigProvider = _parentEditor.GetObjectToRead().Object as ISafetyNVLMainPLCConfigProvider;

			if (mainPLCConfigProvider != null)
			{
				_maskedTextBoxVariablelistIdentRange.Text = mainPLCConfigProvider.SNVLIdentRange.ToString();
				_maskedTextBoxVariablelistIdent.Text = mainPLCConfigProvider.ListIdentFrom;
				_maskedTextBoxVariablelistIdentEnd.Text = mainPLCConfigProvider.ListIdentTo;
                // Rebuilds every table row from the provider's network items, replacing the rows
                // shown before.
                this.SynchronizeModelFromList(mainPLCConfigProvider);
            }

            // Sets the checkbox from the first network item without raising the checkbox handler.
            this.AdaptCheckboxStateToValue(mainPLCConfigProvider);

			// Clears the snapshot so no value from before the reload is used as an old value.
			_cellBeforeEdit = string.Empty;
			this.AdaptOnlineMode(isParentInDisabledMode);
		}

		/// <summary>
		/// Method for adapting the online mode.
		/// </summary>		
		public void AdaptOnlineMode(bool isParentInDisabledMode)
		{
			var showOnlineView = _parentEditor.ShowOnlineView;

			// The control is editable only when the parent is neither in online view nor in
			// disabled mode.
			this.Enabled = !showOnlineView && !isParentInDisabledMode;
		}

        private void AdaptCheckboxStateToValue(ISafetyNVLMainPLCConfigProvider inputProvider)
        {
            // Only the first item's UseDefaultValues decides the checkbox. If the property holds
            // another IList type, the cast yields null, which is handled like an empty list and
            // gives an unchecked box.
            IList netVarNetworkConfigItems = inputProvider.SNVLReceiverNetworkItems as List<NetVarNetworkConfigItem>;

            // Detached so that setting Checked here does not run
            // OnCheckBoxBroadcastCheckedChanged, which would record undo actions and change the
            // rows.
            _checkBoxBroadcast.CheckedChanged -= _ehCheckboxState;
            if (netVarNetworkConfigItems != null && netVarNetworkConfigItems.Count > 0)
            {
                NetVarNetworkConfigItem configItem = (NetVarNetworkConfigItem)netVarNetworkConfigItems[0];
                bool useDefaultsTrue = configItem.UseDefaultValues;
                if (useDefaultsTrue)
                {
                    _checkBoxBroadcast.Checked = true;
                    // The table is disabled only in the checked case. The unchecked branches leave
                    // its Enabled state as it was.
                    _contentTableView.Enabled = false;
                }
                else
                {
                    _checkBoxBroadcast.Checked = false;
                }
            }
            else
            {
                _checkBoxBroadcast.Checked = false;
            }
            // Reattached after the programmatic change, so only user changes reach the handler.
            _checkBoxBroadcast.CheckedChanged += _ehCheckboxState;
        }

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// Hooked only in the sender layout, where the range textbox is visible. OnTextboxKeyUp
			// also reaches the same validator when Return is pressed.
			if (_maskedTextBoxVariablelistIdentRange.Visible)
			{
				_maskedTextBoxVariablelistIdentRange.Validated += OnTextBoxIdentRangeValidationCompleted;
			}

			// The delegate is created here. Before the handle exists, AdaptCheckboxStateToValue
			// detaches and reattaches a null handler, which does nothing.
			_ehCheckboxState = new EventHandler(OnCheckBoxBroadcastCheckedChanged);
			_checkBoxBroadcast.CheckedChanged += _ehCheckboxState;

			_maskedTextBoxVariablelistIdentRange.KeyUp += OnTextboxKeyUp;
            _contentTableView.AfterEditAccepted += OnTreeTableEdited;
            _contentTableView.BeforeEdit += BeforeTreeTableEdited;
        }

		/// <summary>
		/// Detaches the same handlers attached in OnHandleCreated, using the same visibility test
		/// for the Validated event.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			// An InvalidProjectHandleException thrown in this block is caught and ignored. Any
			// detach steps after the throw point are skipped.
			try
			{
				base.OnHandleDestroyed(e);

				if (_maskedTextBoxVariablelistIdentRange.Visible)
				{
					_maskedTextBoxVariablelistIdentRange.Validated -= OnTextBoxIdentRangeValidationCompleted;
				}

				_checkBoxBroadcast.CheckedChanged -= _ehCheckboxState;
				_maskedTextBoxVariablelistIdentRange.KeyUp -= OnTextboxKeyUp;
				_contentTableView.AfterEditAccepted -= OnTreeTableEdited;
				_contentTableView.BeforeEdit -= BeforeTreeTableEdited;
			}
			catch (InvalidProjectHandleException) { }
		}

		/// <summary>
		/// Handling the cell content before editing it.
		/// </summary>
		private void BeforeTreeTableEdited(object sender, TreeTableViewEditEventArgs e)
		{
			int nColumn;
			// Reads the focused cell's column, then stores that cell's current text as the value
			// to restore or to record as the old value.
			TreeTableViewNode node = _contentTableView.GetFocusedNode(out nColumn);
			if (node != null)
			{
				SafetyNVLNetworkTableNode modelNode = (SafetyNVLNetworkTableNode)_contentTableView.GetModelNode(node);
				if (modelNode != null)
				{
					_cellBeforeEdit = modelNode.GetValue(nColumn).ToString();
				}
			}
		}

		/// <summary>
		/// Handling the KeyUp event.
		/// </summary>
		private void OnTextboxKeyUp(object sender, KeyEventArgs e)
		{
			// Only the Return key continues. Other keys are left to the textbox.
			if (e.KeyCode != Keys.Return)
			{
				return;
			}

			// Return commits the range through the same validator as Validated, without the user
			// having to leave the box.
			if (sender.Equals(_maskedTextBoxVariablelistIdentRange))
			{
				this.OnTextBoxIdentRangeValidationCompleted(sender, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Handling the Config of Checkbox.
		/// If the checkbox has the state checked, the IP address and the port will set to Default.
		/// </summary>
		private void OnCheckBoxBroadcastCheckedChanged(object sender, EventArgs e)
		{
			// If the object cannot be modified, the checkbox goes back to the stored state with
			// its handler detached, and Save(false) is called. Otherwise the change is applied as
			// undoable actions.
			IMetaObject metaObject = _parentEditor.GetObjectToModify();
			ISafetyNVLMainPLCConfigProvider mainPLCConfigProvider = metaObject.Object as ISafetyNVLMainPLCConfigProvider;

			if (!metaObject.IsToModify)
			{
				this.AdaptCheckboxStateToValue(mainPLCConfigProvider);
				_parentEditor.Save(false);
			}
			else
			{
				DoChangesAccordingToCheckeboxState();
			}
		}

		/// <summary>
		/// When checkbox has been selected, the used listidents should be adapted to the broadcast usage, but this setting shouldn't be overwritten, in case the name changes again
		/// </summary>
		private void DoChangesAccordingToCheckeboxState()
		{
			// The checked branch groups every action in one compound action, so a single undo
			// reverts the checkbox marker and all forced values together.
			if (_checkBoxBroadcast.Checked)
			{
				_contentTableView.Enabled = false;
				try // BEGIN COMPOUNDACTION
				{
					this._undoMgr.BeginCompoundAction(string.Empty);

					if (_parentEditor is SafetyNVLReceiverEditor)
					{
						// Row -1 and column -1 with the value going from empty to the marker
						// records the checkbox state. ChangeNetworkConfigTable treats that pair as
						// the checkbox.
						this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLReceiverEditor)_parentEditor, -1,
                            -1, "", CHECKBOX_CHECKED_STATE, false, false));
					}
					else if (_parentEditor is SafetyNVLSenderEditor)
					{
						this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLSenderEditor)_parentEditor, -1, -1, "",
                            CHECKBOX_CHECKED_STATE, false, false));
					}

					// Each visible row is checked. An action is recorded only for a cell whose
					// value differs from the default, so matching cells add nothing to the undo
					// history.
					for (int rowindex = 0; rowindex < _contentTableView.GetNodeCount(false); rowindex++)
					{
						SafetyNVLNetworkTableNode modelNode = _contentTableView.GetModelNode(_contentTableView.GetNodeAtRow(rowindex)) as SafetyNVLNetworkTableNode;

						if (modelNode != null)
						{
							// replacing the old network port etc. anyway
							string firstListIdent = modelNode.GetValue(0).ToString();
							string broadCastip = modelNode.GetValue(2).ToString();
							string port = modelNode.GetValue(3).ToString();
							// For a receiver, list identifiers are refreshed with
							// UpdateNetVarListIdentifiers(false), and the provider's ListIdentFrom
							// becomes the value of column 0. All receiver writes here target row
							// 0, columns 0, 2 and 3.
							if (_parentEditor is SafetyNVLReceiverEditor)
							{
								SafetyNVLReceiverObject ob = _parentEditor.GetObjectToRead().Object as SafetyNVLReceiverObject;
								ob.UpdateNetVarListIdentifiers(false);
								ISafetyNVLMainPLCConfigProvider configProvider = ob;
								if (configProvider != null)
								{
									// regenerating the listIdents involved
									if (firstListIdent != configProvider.ListIdentFrom)
									{
										this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLReceiverEditor)_parentEditor, 0, 0, firstListIdent, configProvider.ListIdentFrom, false, false));
									}
									if (broadCastip != NVLConstants.NVLPropertyDefaultBroadCastAddr)
									{
										this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLReceiverEditor)_parentEditor, 0, 2, broadCastip, NVLConstants.NVLPropertyDefaultBroadCastAddr, false, false));
									}
									if (port != NVLCustomizationHooks.GetSafetyNetVarCustomPort())
									{
										this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLReceiverEditor)_parentEditor, 0, 3, port, NVLCustomizationHooks.GetSafetyNetVarCustomPort(), false, false));
									}
								}
							}
							else if (_parentEditor is SafetyNVLSenderEditor)
							{
								// broadcast IP should be forced when checkbox is checked
								if (broadCastip != NVLConstants.NVLPropertyDefaultBroadCastAddr)
								{
									this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLSenderEditor)_parentEditor, rowindex, 2, broadCastip, NVLConstants.NVLPropertyDefaultBroadCastAddr, false, false));
								}
								if (port != NVLCustomizationHooks.GetSafetyNetVarCustomPort())
								{
									this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLSenderEditor)_parentEditor, rowindex, 3, port, NVLCustomizationHooks.GetSafetyNetVarCustomPort(), false, false));
								}
							}
						}
					}
				}
				finally // End Undo
				{
					// Runs in finally, so the compound action is closed even if an action throws.
					_undoMgr.EndCompoundAction();
				}
			}
			else  // checkbox unselected
			{
				// Unchecking re-enables the table and records only the marker going back to empty.
				// The forced addresses and ports remain until edited.
				_contentTableView.Enabled = true;
				if (_parentEditor is SafetyNVLReceiverEditor)
				{
					this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLReceiverEditor)_parentEditor, -1, -1, CHECKBOX_CHECKED_STATE, "", false, false));
				}
				else if (_parentEditor is SafetyNVLSenderEditor)
				{
					this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLSenderEditor)_parentEditor, -1, -1, CHECKBOX_CHECKED_STATE, "", false, false));
				}
			}
		}

		/// <summary>
		/// Handles the validation for the TreeTableView.
		/// </summary>
		/// <param name="sender">The sender is the ListView.</param>
		/// <param name="e">The arguments handling.</param>
		private void OnTreeTableEdited(object sender, TreeTableViewEditEventArgs e)
		{
            // Dispatches by column. Columns without a case, such as the second list identifier
            // column, get no validation here.
            SafetyNVLNetworkTableNode modelNode = _contentTableView.GetModelNode(e.Node) as SafetyNVLNetworkTableNode;
            if (modelNode != null)
            {
                switch ((NVLShowNetworkTableCol)e.ColumnIndex)
                {
                    case (NVLShowNetworkTableCol.NVLNetworkListIdentFrom): //LISTIDENT FROM
                        ValidateListIdent(modelNode, e.ColumnIndex);
                        break;
                    case (NVLShowNetworkTableCol.NVLNetworkTableIP):    //IP
                        ValidateIP(modelNode, e.ColumnIndex);
                        break;
                    case (NVLShowNetworkTableCol.NVLNetworkTablePort):    //PORT
                        ValidatePort(modelNode, e.ColumnIndex);
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the validation from list identifier.
        /// The range is between 0 and 65535.
        /// </summary>
        /// <param name="modelNode">The selected node.</param>
        /// <param name="nIndex">The selected column.</param>
        private void ValidateListIdent(SafetyNVLNetworkTableNode modelNode, int nIndex)
        {
            // The snapshot from BeforeTreeTableEdited is the value to put back when the edit is
            // refused.
            string wrongListIdent = _cellBeforeEdit;
            IMetaObject metaObject = _parentEditor.GetObjectToModify();
            ISafetyNVLMainPLCConfigProvider mainPLCProvider = metaObject.Object as ISafetyNVLMainPLCConfigProvider;
                                          
            // A read-only object gets the old text back and Save(false). No action is recorded.
            if (!metaObject.IsToModify)
            {
                modelNode.SetValue(nIndex, wrongListIdent);
                _parentEditor.Save(false);
                return;
            }

			string inputListIdent = modelNode.GetValue(nIndex).ToString();
			ushort udwListIdentificator;
			// ushort parsing limits the value to 0 through 65535. For example, "abc" and "70000"
			// both fail, the old value is restored, and an error is reported.
			bool noFaultOccured = ushort.TryParse(inputListIdent, out udwListIdentificator);
			if (noFaultOccured == false)
			{
				string faultstringExtension = StringsSafety.NVLNetworkTableHeaderListIdentifiers;
				SafetyNVLHelper.ReportInvalidValueError(inputListIdent, faultstringExtension);
				modelNode.SetValue(nIndex, wrongListIdent);
				_parentEditor.Save(false);
			}
			else
			{
				// Only even identifiers are accepted. "7" is rejected and restored; "8" continues.
				if (udwListIdentificator % 2 != 0)
				{
					string faultstringExtension = StringsSafety.NVLNetworkTableHeaderListIdentifiers;
					SafetyNVLHelper.ReportInvalidValueError(inputListIdent, faultstringExtension);
					modelNode.SetValue(nIndex, wrongListIdent);
					_parentEditor.Save(false);
					return;
				}

				if (mainPLCProvider != null)
				{
					if (_parentEditor is SafetyNVLReceiverEditor)
					{
						// The row is looked up from the edited model node. The new value is the
						// parsed number's string form, so "008" is recorded as "8".
						this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLReceiverEditor)_parentEditor,
                            _contentTableView.GetRowOfNode(_contentTableView.GetViewNode(modelNode)), nIndex, wrongListIdent, udwListIdentificator.ToString(), false, false));
					}
					else if (_parentEditor is SafetyNVLSenderEditor)
					{
						this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLSenderEditor)_parentEditor,
                            _contentTableView.GetRowOfNode(_contentTableView.GetViewNode(modelNode)), nIndex, wrongListIdent, udwListIdentificator.ToString(), false, false));
					}
				}
				else
				{
					string faultstringExtension = StringsSafety.NVLNetworkTableHeaderListIdentifiers;
					SafetyNVLHelper.ReportInvalidValueError(inputListIdent, faultstringExtension);
					modelNode.SetValue(nIndex, wrongListIdent);
					_parentEditor.Save(false);
				}
			}
		}

		/// <summary>
		/// Handles the validation from IP.
		/// </summary>
		/// <param name="modelNode">The selected node.</param>
		/// <param name="nIndex">The selected column.</param>
		private void ValidateIP(SafetyNVLNetworkTableNode modelNode, int nIndex)
		{
			// The edited cell already holds the new text when AfterEditAccepted fires. The old
			// text comes from the snapshot.
			string inputIp = modelNode.GetValue(nIndex).ToString();
			System.Net.IPAddress outIp;
			IMetaObject tempMetaObject = _parentEditor.GetObjectToModify();
			ISafetyNVLMainPLCConfigProvider mainPLCProvider = tempMetaObject.Object as ISafetyNVLMainPLCConfigProvider;

			string wrongIp = _cellBeforeEdit;

			// A read-only object gets the old text back and Save(false).
			if (!tempMetaObject.IsToModify)
			{
				modelNode.SetValue(nIndex, wrongIp);
				_parentEditor.Save(false);
				return;
			}

			if (System.Net.IPAddress.TryParse(inputIp, out outIp) == false
				|| System.Text.RegularExpressions.Regex.IsMatch(inputIp, @"^[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}$") == false)
			{
				SafetyNVLHelper.ReportInvalidValueError(inputIp, StringsSafety.NVLNetworkTableHeaderNetworkAddress);
				modelNode.SetValue(nIndex, wrongIp);
				_parentEditor.Save(false);
			}
			else
			{
				if (mainPLCProvider != null)
				{
					if (_parentEditor is SafetyNVLReceiverEditor)
					{
						// The recorded new value is the parsed address's ToString form, not the
						// raw text the user typed.
						this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLReceiverEditor)_parentEditor,
                            _contentTableView.GetRowOfNode(_contentTableView.GetViewNode(modelNode)), nIndex, wrongIp, outIp.ToString(), false, false));
					}
					else if (_parentEditor is SafetyNVLSenderEditor)
					{
						this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLSenderEditor)_parentEditor,
                            _contentTableView.GetRowOfNode(_contentTableView.GetViewNode(modelNode)), nIndex, wrongIp, outIp.ToString(), false, false));
					}
				}
				else
				{
					// Without a provider, the address is treated as invalid and the old value is
					// restored.
					SafetyNVLHelper.ReportInvalidValueError(inputIp, StringsSafety.NVLNetworkTableHeaderNetworkAddress);
					modelNode.SetValue(nIndex, wrongIp);
					_parentEditor.Save(false);
				}
			}
		}

		/// <summary>
		/// Handles the validation from port.
		/// The range is between 0 and 65535.
		/// </summary>
		/// <param name="modelNode">The selected node.</param>
		/// <param name="nIndex">The selected column.</param>
		private void ValidatePort(SafetyNVLNetworkTableNode modelNode, int nIndex)
		{
			ISafetyNVLMainPLCConfigProvider mainPLCConfigProvider = null;
			string wrongPort = _cellBeforeEdit;
			IMetaObject metaObject = _parentEditor.GetObjectToModify();
            mainPLCConfigProvider = metaObject.Object as ISafetyNVLMainPLCConfigProvider;

 			// A read-only object gets the old port back and Save(false).
 			if (!metaObject.IsToModify)
			{
				modelNode.SetValue(nIndex, wrongPort);
				_parentEditor.Save(false);
				return;
			}

            string inputPort = modelNode.GetValue(nIndex).ToString();
            ushort udwPort;
			// ushort parsing accepts 0 through 65535. "65536" or an empty cell fails, and the old
			// value is restored.
			bool noFaultOccured = ushort.TryParse(inputPort, out udwPort);
			if (noFaultOccured == false)
			{
				string faultstringExtension = StringsSafety.NVLNetworkTableHeaderPort;
				SafetyNVLHelper.ReportInvalidValueError(inputPort, faultstringExtension);
				modelNode.SetValue(nIndex, wrongPort);
				_parentEditor.Save(false);
				return;
			}
			else
			{
				if (mainPLCConfigProvider != null)
				{
					if (_parentEditor is SafetyNVLReceiverEditor)
					{
						// The recorded value is the parsed number's string form, so leading zeros
						// are dropped.
						this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLReceiverEditor)_parentEditor, 
                            _contentTableView.GetRowOfNode(_contentTableView.GetViewNode(modelNode)), nIndex, wrongPort, udwPort.ToString(), false, false));
					}
					else if (_parentEditor is SafetyNVLSenderEditor)
					{
						this.PerformAction(new ReplaceNVLNetworkEntryAction((SafetyNVLSenderEditor)_parentEditor,
                            _contentTableView.GetRowOfNode(_contentTableView.GetViewNode(modelNode)), nIndex, wrongPort, udwPort.ToString(), false, false));
					}
				}
				else
				{
					// Without a provider, the port is treated as invalid and restored.
					string faultstringExtension = StringsSafety.NVLNetworkTableHeaderPort;
					SafetyNVLHelper.ReportInvalidValueError(inputPort, faultstringExtension);
					modelNode.SetValue(nIndex, wrongPort);
					_parentEditor.Save(false);
				}
			}
		}

		/// <summary>
		/// Synchronize the TreeTableView list with the model.
		/// </summary>
		/// <param name="tempNVLProps">Allows to use the temporary object.</param>
		/// <param name="causeOfSync">The sync cause is either 0 for repairporpuse, 1 for convertion purpuse... and -1 for regular modifications.</param>
		private void SynchronizeListFromModel(ISafetyNVLMainPLCConfigProvider tempNVLProps, int causeOfSync = -1)
		{
			// Rebuilds the provider's list from the table, skipping rows whose address or port is
			// empty. Every kept item takes UseDefaultValues from the current checkbox state.
			List<NetVarNetworkConfigItem> netVarNetworkConfigItems = new List<NetVarNetworkConfigItem>();
			int listIdentIterator = 0;
			foreach (TreeTableViewNode node in _contentTableView.Nodes)
			{
				SafetyNVLNetworkTableNode modelNode = _contentTableView.GetModelNode(node) as SafetyNVLNetworkTableNode;

				if (modelNode != null)
				{
					string listIdentFrom = modelNode.GetValue(0).ToString();
					string listIdentTo = modelNode.GetValue(1).ToString();
					string ipAddress = modelNode.GetValue(2).ToString();
					string port = modelNode.GetValue(3).ToString();

					if (ipAddress != string.Empty && port != string.Empty)
					{
						NetVarNetworkConfigItem newConfigItem = new NetVarNetworkConfigItem(ipAddress, port);
						newConfigItem.UseDefaultValues = _checkBoxBroadcast.Checked;
						if (_parentEditor is SafetyNVLSenderEditor)
						{
							SafetyNVLSenderObject senderObject = _parentEditor.GetObjectToRead().Object as SafetyNVLSenderObject;
							if (senderObject != null)
							{
								// A sender gets list identifier pairs by position, with the
								// counter advancing only for rows that were kept. For example, if
								// the second of three rows lacks a port, the first and third rows
								// get pair indices 0 and 1.
								newConfigItem.AssociatedListIdent = senderObject.GetNextNetVarListidentifierPairByIndex(listIdentIterator);
								listIdentIterator++;
							}
						}
						else if (_parentEditor is SafetyNVLReceiverEditor)
						{
							SafetyNVLReceiverObject receiverObject = _parentEditor.GetObjectToRead().Object as SafetyNVLReceiverObject;
							if (receiverObject != null)
							{
								// A receiver gives every kept row the same single list identifier
								// pair.
								newConfigItem.AssociatedListIdent = receiverObject.NetVarListIdentifiers;
							}
						}

						netVarNetworkConfigItems.Add(newConfigItem);
					}
				}
			}

			// Replaces the provider's whole list. Items for rows that were skipped are not carried
			// over.
			tempNVLProps.SNVLReceiverNetworkItems = netVarNetworkConfigItems;
		}

		/// <summary>
		/// Synchronize the model with the TreeTableView list.
		/// </summary>
		/// <param name="tempNVLProps">Allows to use the temporary object.</param>
		private void SynchronizeModelFromList(ISafetyNVLMainPLCConfigProvider tempNVLProps)
		{
			List<SafetyNVLNetworkTableNode> networkTableNodes = new List<SafetyNVLNetworkTableNode>();
			// If the items are not a List of NetVarNetworkConfigItem, nothing is added, and Refill
			// then empties the table.
			List<NetVarNetworkConfigItem> netVarNetworkConfigItems = tempNVLProps.SNVLReceiverNetworkItems as List<NetVarNetworkConfigItem>;
			if (netVarNetworkConfigItems != null)
			{
				foreach (NetVarNetworkConfigItem item in netVarNetworkConfigItems)
				{
					SafetyNVLNetworkTableNode modelNode = null;
					if (item.AssociatedListIdent != null)
					{
						// The even identifier goes to column 0 and the odd one to column 1. An
						// item without a pair shows empty identifier cells.
						modelNode = new SafetyNVLNetworkTableNode(item.AssociatedListIdent.ListIdentifierEven, item.AssociatedListIdent.ListIdentifierOdd, item.IPAddress, item.Port);
					}
					else
					{
						modelNode = new SafetyNVLNetworkTableNode("", "", item.IPAddress, item.Port);
					}

					networkTableNodes.Add(modelNode);
				}
			}

			((SafetyNVLNetworkTableModel)_contentTableView.Model).Refill(networkTableNodes.ToArray());
		}

		/// <summary>
		/// Validates the listIdent range.
		/// The lowest range should be 1 and the highest range should be 255.
		/// </summary>
		private void OnTextBoxIdentRangeValidationCompleted(object sender, EventArgs e)
		{
			// Returns at once if the text was not changed since it was last set. Repeated Return
			// presses or focus loss with no edit therefore do nothing.
			if (!_maskedTextBoxVariablelistIdentRange.Modified)
			{
				return;
			}

			IMetaObject metaObject = _parentEditor.GetObjectToModify();
			ISafetyNVLMainPLCConfigProvider mainPLCConfigProvider = metaObject.Object as ISafetyNVLMainPLCConfigProvider;
			// The stored range, as text, is the value to restore and the old value for the undo
			// action.
			string lastIdentRangeValue = mainPLCConfigProvider.SNVLIdentRange.ToString(); //restore old value
			{
				if (!metaObject.IsToModify)
				{
					_maskedTextBoxVariablelistIdentRange.Text = lastIdentRangeValue;
					_parentEditor.Save(false);
					return;
				}

				// Only sender objects accept a range. For any other object, control reaches the
				// error report after this block.
				if (typeof(ISafetyNVLSenderObject).IsAssignableFrom(metaObject.Object.GetType()))
				{
					ushort udwListIdentRange;
					bool noFaultOccured = ushort.TryParse(_maskedTextBoxVariablelistIdentRange.Text, out udwListIdentRange);
					// A failed parse leaves the value at 0, so rangeValid is false then too. For
					// example, "0" and "300" are both rejected, while "12" is accepted.
					bool rangeValid = udwListIdentRange >= 1 && udwListIdentRange <= 255;
					if (noFaultOccured == false || rangeValid == false)
					{
						SafetyNVLHelper.ReportInvalidValueError(_maskedTextBoxVariablelistIdentRange.Text, _labelVariableIdentRange.Text);
						_maskedTextBoxVariablelistIdentRange.Text = lastIdentRangeValue;
						_parentEditor.Save(false);
					}
					else
					{
						if (mainPLCConfigProvider != null)
						{
							// An action is recorded only when the number's text differs from the
							// stored value. If 12 is stored, entering "012" parses to 12 and
							// records nothing.
							if (string.Compare(lastIdentRangeValue, udwListIdentRange.ToString(), StringComparison.InvariantCulture) != 0)
							{
								this.PerformAction(new ReplaceNVLTextBoxEntryAction((SafetyNVLSenderEditor)_parentEditor,
                                    _maskedTextBoxVariablelistIdentRange, lastIdentRangeValue, udwListIdentRange.ToString(), false, false));
							}
						}
					}

					return;
				}

				// Reached for non-sender objects: the entry is reported as invalid and the stored
				// value is put back.
				SafetyNVLHelper.ReportInvalidValueError(_maskedTextBoxVariablelistIdentRange.Text, _labelVariableIdentRange.Text);
				_maskedTextBoxVariablelistIdentRange.Text = lastIdentRangeValue;
				_parentEditor.Save(false);
			}
		}

		/// <summary>
		/// Change content of any exisiting textbox in the gui.
		/// </summary>
		/// <param name="inputTextbox">the textbox to change</param>
		/// <param name="inputValue">the new value</param>
		/// <returns>Whether the value was taken.</returns>
		public bool ChangeTextBoxContent(MaskedTextBox inputTextbox, string inputValue)
		{
			// Applies a value to the range textbox only. Other textboxes, a missing provider or
			// non-numeric input return false and change nothing.
			IMetaObject metaObject = _parentEditor.GetObjectToModify();
			ISafetyNVLMainPLCConfigProvider mainPLCConfigProvider = metaObject.Object as ISafetyNVLMainPLCConfigProvider;
			if (mainPLCConfigProvider != null)
			{
				if (inputTextbox == _maskedTextBoxVariablelistIdentRange)
				{
					ushort newIdentRange = 0;
					// Only ushort parsing is checked here, not the 1 to 255 range enforced in
					// OnTextBoxIdentRangeValidationCompleted.
					if (ushort.TryParse(inputValue, out newIdentRange))
					{
						mainPLCConfigProvider.SNVLIdentRange = newIdentRange;
						// Save(true) is called after the property is set on the object obtained
						// for modification.
						_parentEditor.Save(true);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Select contents of NetworkConfigTable with given event trace
		/// </summary>
		/// <param name="nRow">the row of the cell in the treetableview</param>
		/// <param name="nCol">the column of the cell in the treetableview</param>
		public void SelectNetworkConfigTable(int nRow, int nCol)
		{
			// nRow indexes the top-level Nodes collection directly. The row is selected and the
			// cell in column nCol is focused and scrolled into view.
			_contentTableView.Focus();
			_contentTableView.DeselectAll();

			_contentTableView.Nodes[nRow].Selected = true;
			_contentTableView.Nodes[nRow].Focus(nCol);
			_contentTableView.Nodes[nRow].EnsureVisible(nCol);
        }

		/// <summary>
		/// Select the textbox for input assistent search results
		/// </summary>
		/// <param name="boxToSelect">the textbox to select</param>
		/// <param name="sOffset">the position in the string</param>
		/// <param name="nLength">the length of the selected range</param>
		public void SelectTextBox(int boxToSelect, short sOffset, int nLength)
		{
			// The integer is read as an NVLSenderSearchTextbox value. Values outside the three
			// cases change neither focus nor selection.
			switch ((NVLSenderSearchTextbox)boxToSelect)
			{
				case NVLSenderSearchTextbox.GroupListRange:
					_maskedTextBoxVariablelistIdentRange.Focus();
					_maskedTextBoxVariablelistIdentRange.Select(sOffset, nLength);
					break;

				case NVLSenderSearchTextbox.ListRangeFrom:
					_maskedTextBoxVariablelistIdent.Focus();
					_maskedTextBoxVariablelistIdent.Select(sOffset, nLength);
					break;

				case NVLSenderSearchTextbox.ListRangeTo:
					_maskedTextBoxVariablelistIdentEnd.Focus();
					_maskedTextBoxVariablelistIdentEnd.Select(sOffset, nLength);
					break;
			}
		}

		/// <summary>
		/// Method for changing the networkConfigTable.
		/// </summary>
		/// <param name="nRow">the row of the networkConfigTable</param>
		/// <param name="nCol">the column of the networkConfigTable</param>
        public void ChangeNetworkConfigTable(int nRow, int nCol, string inputValue)
		{
			IMetaObject metaObject = _parentEditor.GetObjectToModify();
			ISafetyNVLMainPLCConfigProvider config = metaObject.Object as ISafetyNVLMainPLCConfigProvider;
			// Row and column both negative is the checkbox marker case. Any value other than
			// CHECKBOX_CHECKED_STATE unchecks the box. When the state really changes and the
			// handler is attached, WinForms raises CheckedChanged and
			// OnCheckBoxBroadcastCheckedChanged runs.
			if (nRow < 0 && nCol < 0)
            {
                if (inputValue == CHECKBOX_CHECKED_STATE)
                {
                    _checkBoxBroadcast.Checked = true;
                }
                else
                {
                    _checkBoxBroadcast.Checked = false;
                }
            } 
			else if (_contentTableView.GetNodeCount(true) > nRow)
			{
				TreeTableViewNode node = _contentTableView.GetNodeAtRow(nRow);
				SafetyNVLNetworkTableNode modelNode = _contentTableView.GetModelNode(node) as SafetyNVLNetworkTableNode;
				if (modelNode != null)
				{
					modelNode.SetValue(nCol, inputValue);
				}

                SafetyNVLReceiverObject receiver = metaObject.Object as SafetyNVLReceiverObject;
				// For a receiver, a numeric value in column 0 also sets the identifier pair to
				// that value and the next one. For example, "8" gives the pair "8" and "9".
				if (receiver != null && nCol == 0)
				{
					int valueAsInt = -1;
					bool isNumeric = int.TryParse(inputValue, out valueAsInt);
					if (isNumeric)
					{
						receiver.NetVarListIdentifiers = new NetVarListIdentifierPair( inputValue, (valueAsInt + 1).ToString());
					}
				}
			}
			// Every path ends by writing the table back into the provider's network items and
			// saving with Save(true).
			this.SynchronizeListFromModel(config);
			_parentEditor.Save(true);
		}

		/// <summary>
		/// Performs a undoable action.
		/// </summary>
		/// <param name="action">The action to redo.</param>
		private void PerformAction(IUndoableAction action)
		{
			// The action is applied first and then recorded, so the undo manager only holds
			// actions whose Redo has already run once.
			action.Redo();
			_undoMgr.AddAction(action);
        }

        #endregion

        #region [Inherited from Component]

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			// Disposes the designer container when disposing, then lets the base class release the
			// control's resources.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyNVLMainPLCConfigurator));
			this._groupBoxUDPConfig = new System.Windows.Forms.GroupBox();
			this._panelIPConfig = new System.Windows.Forms.Panel();
			this._panelBC = new System.Windows.Forms.Panel();
			this._panelCheckBoxBroadcast = new System.Windows.Forms.Panel();
			this._checkBoxBroadcast = new System.Windows.Forms.CheckBox();
			this._labelVariableIdent = new System.Windows.Forms.Label();
			this._panelParameters = new System.Windows.Forms.Panel();
			this._flowLayoutPanelGroupListIdent = new System.Windows.Forms.FlowLayoutPanel();
			this._labelVariableIdentRange = new System.Windows.Forms.Label();
			this._panelPlaceholderSmall1 = new System.Windows.Forms.Panel();
			this._panelVariablelistIdentRange = new System.Windows.Forms.Panel();
			this._maskedTextBoxVariablelistIdentRange = new PELTELOR.ElreVia.Safety.NetVar.SafetyUndoableMaskedTextBox();
			this._panelPlaceholderBig1 = new System.Windows.Forms.Panel();
			this._panelPlaceholderSmall2 = new System.Windows.Forms.Panel();
			this._panelVariablelistIdent = new System.Windows.Forms.Panel();
			this._maskedTextBoxVariablelistIdent = new System.Windows.Forms.MaskedTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this._panelVariablelistIdent2 = new System.Windows.Forms.Panel();
			this._maskedTextBoxVariablelistIdentEnd = new System.Windows.Forms.MaskedTextBox();
			this._groupBoxUDPConfig.SuspendLayout();
			this._panelBC.SuspendLayout();
			this._panelCheckBoxBroadcast.SuspendLayout();
			this._panelParameters.SuspendLayout();
			this._flowLayoutPanelGroupListIdent.SuspendLayout();
			this._panelVariablelistIdentRange.SuspendLayout();
			this._panelVariablelistIdent.SuspendLayout();
			this._panelVariablelistIdent2.SuspendLayout();
			this.SuspendLayout();
			// 
			// _groupBoxUDPConfig
			// 
			this._groupBoxUDPConfig.Controls.Add(this._panelIPConfig);
			this._groupBoxUDPConfig.Controls.Add(this._panelBC);
			resources.ApplyResources(this._groupBoxUDPConfig, "_groupBoxUDPConfig");
			this._groupBoxUDPConfig.Name = "_groupBoxUDPConfig";
			this._groupBoxUDPConfig.TabStop = false;
			// 
			// _panelIPConfig
			// 
			resources.ApplyResources(this._panelIPConfig, "_panelIPConfig");
			this._panelIPConfig.Name = "_panelIPConfig";
			// 
			// _panelBC
			// 
			this._panelBC.Controls.Add(this._panelCheckBoxBroadcast);
			resources.ApplyResources(this._panelBC, "_panelBC");
			this._panelBC.Name = "_panelBC";
			// 
			// _panelCheckBoxBroadcast
			// 
			resources.ApplyResources(this._panelCheckBoxBroadcast, "_panelCheckBoxBroadcast");
			this._panelCheckBoxBroadcast.Controls.Add(this._checkBoxBroadcast);
			this._panelCheckBoxBroadcast.Name = "_panelCheckBoxBroadcast";
			// 
			// _checkBoxBroadcast
			// 
			resources.ApplyResources(this._checkBoxBroadcast, "_checkBoxBroadcast");
			this._checkBoxBroadcast.Name = "_checkBoxBroadcast";
			this._checkBoxBroadcast.UseVisualStyleBackColor = true;
			// 
			// _labelVariableIdent
			// 
			resources.ApplyResources(this._labelVariableIdent, "_labelVariableIdent");
			this._labelVariableIdent.Name = "_labelVariableIdent";
			// 
			// _panelParameters
			// 
			resources.ApplyResources(this._panelParameters, "_panelParameters");
			this._panelParameters.Controls.Add(this._flowLayoutPanelGroupListIdent);
			this._panelParameters.Name = "_panelParameters";
			// 
			// _flowLayoutPanelGroupListIdent
			// 
			this._flowLayoutPanelGroupListIdent.Controls.Add(this._labelVariableIdentRange);
			this._flowLayoutPanelGroupListIdent.Controls.Add(this._panelPlaceholderSmall1);
			this._flowLayoutPanelGroupListIdent.Controls.Add(this._panelVariablelistIdentRange);
			this._flowLayoutPanelGroupListIdent.Controls.Add(this._panelPlaceholderBig1);
			this._flowLayoutPanelGroupListIdent.Controls.Add(this._labelVariableIdent);
			this._flowLayoutPanelGroupListIdent.Controls.Add(this._panelPlaceholderSmall2);
			this._flowLayoutPanelGroupListIdent.Controls.Add(this._panelVariablelistIdent);
			this._flowLayoutPanelGroupListIdent.Controls.Add(this.label1);
			this._flowLayoutPanelGroupListIdent.Controls.Add(this._panelVariablelistIdent2);
			resources.ApplyResources(this._flowLayoutPanelGroupListIdent, "_flowLayoutPanelGroupListIdent");
			this._flowLayoutPanelGroupListIdent.Name = "_flowLayoutPanelGroupListIdent";
			// 
			// _labelVariableIdentRange
			// 
			resources.ApplyResources(this._labelVariableIdentRange, "_labelVariableIdentRange");
			this._labelVariableIdentRange.Name = "_labelVariableIdentRange";
			// 
			// _panelPlaceholderSmall1
			// 
			resources.ApplyResources(this._panelPlaceholderSmall1, "_panelPlaceholderSmall1");
			this._panelPlaceholderSmall1.Name = "_panelPlaceholderSmall1";
			// 
			// _panelVariablelistIdentRange
			// 
			resources.ApplyResources(this._panelVariablelistIdentRange, "_panelVariablelistIdentRange");
			this._panelVariablelistIdentRange.Controls.Add(this._maskedTextBoxVariablelistIdentRange);
			this._panelVariablelistIdentRange.Name = "_panelVariablelistIdentRange";
			// 
			// _maskedTextBoxVariablelistIdentRange
			// 
			resources.ApplyResources(this._maskedTextBoxVariablelistIdentRange, "_maskedTextBoxVariablelistIdentRange");
			this._maskedTextBoxVariablelistIdentRange.Name = "_maskedTextBoxVariablelistIdentRange";
			// 
			// _panelPlaceholderBig1
			// 
			resources.ApplyResources(this._panelPlaceholderBig1, "_panelPlaceholderBig1");
			this._panelPlaceholderBig1.Name = "_panelPlaceholderBig1";
			// 
			// _panelPlaceholderSmall2
			// 
			resources.ApplyResources(this._panelPlaceholderSmall2, "_panelPlaceholderSmall2");
			this._panelPlaceholderSmall2.Name = "_panelPlaceholderSmall2";
			// 
			// _panelVariablelistIdent
			// 
			this._panelVariablelistIdent.Controls.Add(this._maskedTextBoxVariablelistIdent);
			resources.ApplyResources(this._panelVariablelistIdent, "_panelVariablelistIdent");
			this._panelVariablelistIdent.Name = "_panelVariablelistIdent";
			// 
			// _maskedTextBoxVariablelistIdent
			// 
			resources.ApplyResources(this._maskedTextBoxVariablelistIdent, "_maskedTextBoxVariablelistIdent");
			this._maskedTextBoxVariablelistIdent.Name = "_maskedTextBoxVariablelistIdent";
			this._maskedTextBoxVariablelistIdent.ReadOnly = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _panelVariablelistIdent2
			// 
			resources.ApplyResources(this._panelVariablelistIdent2, "_panelVariablelistIdent2");
			this._panelVariablelistIdent2.Controls.Add(this._maskedTextBoxVariablelistIdentEnd);
			this._panelVariablelistIdent2.Name = "_panelVariablelistIdent2";
			// 
			// _maskedTextBoxVariablelistIdentEnd
			// 
			resources.ApplyResources(this._maskedTextBoxVariablelistIdentEnd, "_maskedTextBoxVariablelistIdentEnd");
			this._maskedTextBoxVariablelistIdentEnd.Name = "_maskedTextBoxVariablelistIdentEnd";
			this._maskedTextBoxVariablelistIdentEnd.ReadOnly = true;
			// 
			// SafetyNVLMainPLCConfigurator
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._groupBoxUDPConfig);
			this.Controls.Add(this._panelParameters);
			this.Name = "SafetyNVLMainPLCConfigurator";
			this._groupBoxUDPConfig.ResumeLayout(false);
			this._panelBC.ResumeLayout(false);
			this._panelBC.PerformLayout();
			this._panelCheckBoxBroadcast.ResumeLayout(false);
			this._panelCheckBoxBroadcast.PerformLayout();
			this._panelParameters.ResumeLayout(false);
			this._flowLayoutPanelGroupListIdent.ResumeLayout(false);
			this._flowLayoutPanelGroupListIdent.PerformLayout();
			this._panelVariablelistIdentRange.ResumeLayout(false);
			this._panelVariablelistIdentRange.PerformLayout();
			this._panelVariablelistIdent.ResumeLayout(false);
			this._panelVariablelistIdent.PerformLayout();
			this._panelVariablelistIdent2.ResumeLayout(false);
			this._panelVariablelistIdent2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
