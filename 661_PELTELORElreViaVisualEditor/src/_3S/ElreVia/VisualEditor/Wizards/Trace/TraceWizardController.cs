/*
 * Builds the trace wizard's table and turns the rows the user ticks into generation records.
 * Initialize fills in default names for empty variables, creates the model with three plain rows
 * and two parent rows that each have a button child and a filename child, subscribes to the
 * model's change event and hands the model to the listener. Ok reads that same model, so it needs
 * Initialize to have run first. Each later cell edit raises the change event, and
 * OnTableModelChanged then enables or disables OK.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Engine;
	using PELTELOR.ElreVia.Engine;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Core.Objects;
	using System.Diagnostics;
	using PELTELOR.ElreVia.VisualEditor.Wizards.Common;


	/// <summary>
	/// Controls the table of the trace wizard
	/// </summary>
	internal sealed class TraceWizardController : ITraceWizardViewListener
	{

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="alarmTableWizardModelListener">The model the controller works on</param>
		internal TraceWizardController(ITraceWizardModelListener alarmTableWizardModelListener)
		{
			// Kept for the whole lifetime of the controller: Initialize passes it the model, and
			// OnTableModelChanged switches its OK state.
			this._alarmTableWizardModelListener = alarmTableWizardModelListener;
		}

		#region Implementation of ITraceWizardViewListener
		/// <summary>
		/// Initializes controller and corresponding model
		/// </summary>
		public void Initialize(TraceControlVariables traceControlVariables)
		{
			#region Initialize icon lists
			// Bool variable list
			VisualElementDescription visuElemButtonDesc = new VisualElementDescription(
				APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.VisualEditor.Resources.Button.ico"),
				"VisuFbElemButton",
				Strings.VisuFbElemButton_Name);

			VisualElementDescription visuElemFbSimpleDesc = new VisualElementDescription(
				APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.VisualEditor.Resources.Rectangle.ico"),
				"VisuFbElemSimple",
				Strings.VisuFbElemSimple_Name);

			VisualElementDescription visuElemTextfieldDesc = new VisualElementDescription(
				APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.VisualEditor.Resources.Textfield.ico"),
				"VisuFbElemTextfield",
				Strings.VisuFbElemTextField_Name);


			// BOOL rows can become a button or a simple rectangle; filename rows can become a
			// simple rectangle or a text field. The model chooses a list for each row from its
			// RequiresBoolVariable flag.
			VisualElementDescription[] lstBool = new VisualElementDescription[] { visuElemButtonDesc, visuElemFbSimpleDesc };

			// Filename variable list
			VisualElementDescription[] lstFilename = new VisualElementDescription[] { visuElemFbSimpleDesc, visuElemTextfieldDesc };

			#endregion

			#region Initialize TableModel

			// Fallbacks, if no variables are served.
			if (String.IsNullOrEmpty(traceControlVariables.m_stResetTrigger))
			{
				// Every null or empty name is replaced with a default identifier, so each row
				// starts with a variable name; a name that was already given is kept.
				traceControlVariables.m_stResetTrigger = "bResetTrigger";
			}
			if (String.IsNullOrEmpty(traceControlVariables.m_stStart))
			{
				traceControlVariables.m_stStart = "bStart";
			}
			if (String.IsNullOrEmpty(traceControlVariables.m_stStop))
			{
				traceControlVariables.m_stStop = "bStop";
			}
			if (String.IsNullOrEmpty(traceControlVariables.m_stStore))
			{
				traceControlVariables.m_stStore = "bStore";
			}
			if (String.IsNullOrEmpty(traceControlVariables.m_stStoreFilename))
			{
				traceControlVariables.m_stStoreFilename = "sStoreFilename";
			}
			if (String.IsNullOrEmpty(traceControlVariables.m_stRestore))
			{
				traceControlVariables.m_stRestore = "bRestore";
			}
			if (String.IsNullOrEmpty(traceControlVariables.m_stRestoreFilename))
			{
				traceControlVariables.m_stRestoreFilename = "sRestoreFilename";
			}

            this._tableModel = new TraceWizardTreeTableModel(lstBool, lstFilename);
			// The model raises this event from SetValue after any cell edit; adding nodes does not
			// raise it.
			this._tableModel.TraceWizardChanged += new TraceWizardTreeTableModel.TraceWizardEventHandler(OnTableModelChanged);

            // Create the control variables of type BOOL
            this._tableModel.AddNode(new TraceWizardTreeTableNode(this._tableModel, true, TraceControlVariable.ResetTrigger, Strings.ResetTrigger_Text, traceControlVariables.m_stResetTrigger, visuElemButtonDesc, true));
            // Each row starts ticked (the second argument), and the last argument marks whether
            // the row takes a BOOL variable, which decides its element list.
            this._tableModel.AddNode(new TraceWizardTreeTableNode(this._tableModel, true, TraceControlVariable.Start, Strings.Start_Text, traceControlVariables.m_stStart, visuElemButtonDesc, true));
            this._tableModel.AddNode(new TraceWizardTreeTableNode(this._tableModel, true, TraceControlVariable.Stop, Strings.Stop_Text, traceControlVariables.m_stStop, visuElemButtonDesc, true));

            // Create the control variables of parameterized functionality
            TraceWizardTreeTableNode nParamStore = new TraceWizardTreeTableNode(this._tableModel, true, TraceControlVariable.Store, Strings.StoreParent_Text, string.Empty, null, false);
            // The parent row has an empty variable and no element; because it has children,
            // EditableNodes leaves it out, so only the Store button row and its filename row reach
            // Ok. The filename child is not BOOL, so it is offered the filename elements.
            nParamStore.AddChild(new TraceWizardTreeTableNode(this._tableModel, true, TraceControlVariable.Store, Strings.Store_Text, traceControlVariables.m_stStore, visuElemButtonDesc, true));
            nParamStore.AddChild(new TraceWizardTreeTableNode(this._tableModel, true, TraceControlVariable.StoreFilename, Strings.Filename_Text, traceControlVariables.m_stStoreFilename, visuElemFbSimpleDesc, false));
            this._tableModel.AddNode(nParamStore);

            TraceWizardTreeTableNode nParamRestore = new TraceWizardTreeTableNode(this._tableModel, true, TraceControlVariable.Restore, Strings.RestoreParent_Text, string.Empty, null, false);
            nParamRestore.AddChild(new TraceWizardTreeTableNode(this._tableModel, true, TraceControlVariable.Restore, Strings.Restore_Text, traceControlVariables.m_stRestore, visuElemButtonDesc, true));
            // Same layout as Store: a Restore button row plus a Restore filename row under an
            // unlisted parent.
            nParamRestore.AddChild(new TraceWizardTreeTableNode(this._tableModel, true, TraceControlVariable.RestoreFilename, Strings.Filename_Text, traceControlVariables.m_stRestoreFilename, visuElemFbSimpleDesc, false));
            this._tableModel.AddNode(nParamRestore);

			// The listener gets the model only after all rows exist.
			this._alarmTableWizardModelListener.SetTableModel(this._tableModel);
			#endregion
		}

        /// <summary>
        /// OK-Button was pressed
        /// </summary>
        public void Ok(out ICollection<TraceControlVariableGenerationInfo> generationInfo)
        {
            // A new list on each call; it stays empty when no editable row is ticked.
            generationInfo = new List<TraceControlVariableGenerationInfo>();

            // The flattened order is ResetTrigger, Start, Stop, Store, StoreFilename, Restore,
            // RestoreFilename, which is seven rows in all.
            TraceWizardTreeTableNode[] editableNodes = this._tableModel.EditableNodes;
            for (int i = 0; i < editableNodes.Length; ++i)
            {
                if (editableNodes[i].Selected)
                {
                    // Create generation info for marked entries
                    TraceControlVariableGenerationInfo genInfo = new TraceControlVariableGenerationInfo();
                    genInfo.m_ControlVariable = editableNodes[i].ControlVariable;
                    genInfo.m_stVariable = editableNodes[i].Variable;
                    genInfo.m_visuElement = editableNodes[i].VisuElement;
                    // Element text stays empty unless a BOOL case below sets it.
                    genInfo.m_stElementText = string.Empty;
					
					// Since the routines creating the structured text in this section are global and used within the resource
					// manager (VisualEditor.txt) no Strings.xxx-constant can be used here

					// Determine variable type
                    if (TraceControlVariable.StoreFilename == genInfo.m_ControlVariable || TraceControlVariable.RestoreFilename == genInfo.m_ControlVariable)
                    {
                        // Both filename rows become STRING variables and keep empty element text.
                        genInfo.m_stType = "STRING";
                    }
                    else
                    {
                        // Every other control variable is BOOL and gets a fixed English label from
                        // the switch.
                        genInfo.m_stType = "BOOL";

                        // If data about variable is of type BOOL create structured text representation of variables description
                        switch (genInfo.m_ControlVariable)
                        {
							// With all seven rows ticked, the result holds five BOOL records
							// labeled Reset trigger, Start trace, Stop trace, Store trace and
							// Restore trace, plus two STRING records with no label.
							case TraceControlVariable.ResetTrigger:
								genInfo.m_stElementText = "Reset trigger";
								break;

							case TraceControlVariable.Start:
								genInfo.m_stElementText = "Start trace";
								break;

							case TraceControlVariable.Stop:
								genInfo.m_stElementText = "Stop trace";
								break;

							case TraceControlVariable.Store:
								genInfo.m_stElementText = "Store trace";
								break;

							case TraceControlVariable.Restore:
								genInfo.m_stElementText = "Restore trace";
								break;
						}
                    }

                    // Add genInfo to completed generationInfo list
                    generationInfo.Add(genInfo);
                }
            }

            return;
        }
		#endregion

		#region Event handling: traffic from model to controller and view (observer-pattern)
		/// <summary>
		/// Called when the model changes.<br />
		/// Eventualy <see cref="_alarmTableWizardModelListener"/> interface is notified about changes
		/// </summary>
		private void OnTableModelChanged()
		{
			// find a node, which is selected
			TraceWizardTreeTableNode[] editableNodes = this._tableModel.EditableNodes;
			// Linear search that stops at the first ticked editable row; parent rows are never
			// counted.
			int i = 0;
			bool bNodeSelected = false;
			while (!bNodeSelected && i < editableNodes.Length)
			{
				if (editableNodes[i].Selected)
				{
					bNodeSelected = true;
				}
				else
				{
					++i;
				}
			}
			// OK is enabled exactly when at least one editable row is ticked; unticking all seven
			// disables it.
			_alarmTableWizardModelListener.SetOkEnabled(bNodeSelected);
		}
		#endregion

		/// <summary>
		/// The model used for GUI operations
		/// </summary>
		private TraceWizardTreeTableModel _tableModel = null;

		/// <summary>
		/// So we do notifiy the model, if our state changes
		/// </summary>
		private ITraceWizardModelListener _alarmTableWizardModelListener = null;
	}
}
