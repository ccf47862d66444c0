/*
 * Drives the alarm table dialog through its view listener. Initialize offers two element types
 * with the button preselected, fills in a default name for each empty action variable, and builds
 * a four-row table model whose rows all start selected. Default names are made unique against the
 * visual object's local interface variables, which are fetched once and cached. Each table edit
 * rechecks the rows and enables OK only while at least one row is selected. Ok then returns the
 * chosen element type and the variable of each selected row, so Initialize must run first to
 * create the table model.
 */
using System;
using System.Linq;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
    /// <summary>
    /// The controller of the alarm table dialog. The controller manages the behavior of the alarm table dialog.
    /// </summary>
    sealed class AlarmTableWizardController : IAlarmTableWizardViewListener
    {
        #region Fields

        /// <summary>
        /// Current visu elem
        /// </summary>
        Common.VisualElementDescription _visualElement;

        /// <summary>
        /// The table view model of the alarm table dialog
        /// </summary>
        AlarmTableWizardTreeTableModel _tableModel;

        /// <summary>
        /// The listener implementing the view 
        /// </summary>
        IAlarmTableWizardModelListener _alarmTableWizardModelListener;

        /// <summary>
        /// Source of the interface variables used to keep generated default names unique.
        /// </summary>
        readonly IVisualObject _visualObject;
        /// <summary>
        /// Cache of the local interface variables, filled on the first lookup in
        /// VariableExistsInInterface and not reset anywhere in this class.
        /// </summary>
        IVisualInterfaceVariable[] _itfVariables;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="visualObject">the visual element to which you add the inserted visu elems</param>
        internal AlarmTableWizardController(IAlarmTableWizardModelListener alarmTableWizardModelListener, IVisualObject visualObject)
        {
            _alarmTableWizardModelListener = alarmTableWizardModelListener;
            _visualObject = visualObject;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Runs on each AlarmTableWizardChanged event and scans the rows, stopping at the first
        /// selected one. For example, selections [false, false, true, false] stop at index 2 and
        /// enable OK. All false, or no rows, run the index to the end and disable OK.
        /// </summary>
        private void OnTableModelChanged()
        {
            AlarmTableWizardTreeTableNode[] tableNodes = _tableModel.Nodes;
            int iIndex = 0;
            bool bSelectedNodeFound = false;
            while (!bSelectedNodeFound && iIndex < tableNodes.Length)
            {
                if (tableNodes[iIndex].Selected)
                {
                    bSelectedNodeFound = true;
                }
                else
                {
                    ++iIndex;
                }
            }

            _alarmTableWizardModelListener.SetOkEnabled(bSelectedNodeFound);
        }
        #endregion

        #region internal methods

        /// <summary>
        /// Initializes the alarm table dialog
        /// </summary>
        /// <param name="stAckSelectedVariable">the acknowledge selected variable</param>
        /// <param name="stAckAllVisibleVariable">the acknowledge all visible variable</param>
        /// <param name="stHistoryVariable">the history variable</param>
        /// <param name="stFreezeScrolingPosVariable">the freeze scrolling pos variable</param>
        public void Initialize(string stAckSelectedVariable, string stAckAllVisibleVariable, string stHistoryVariable, string stFreezeScrolingPosVariable)
        {
            Common.VisualElementDescription[] visualElements = new Common.VisualElementDescription[2];
            Icon visualElementIcon = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.Button.ico");
            visualElements[0] = new Common.VisualElementDescription(visualElementIcon, "VisuFbElemButton", Strings.VisuFbElemButton_Name);
            visualElementIcon = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.Rectangle.ico");
            visualElements[1] = new Common.VisualElementDescription(visualElementIcon, "VisuFbElemSimple", Strings.VisuFbElemSimple_Name);

            _alarmTableWizardModelListener.SetVisualElements(visualElements);
            // The button is the default choice. The view selects it while its controller flag is
            // set, so the combo box change is not echoed back through VisualElementChanged.
            _visualElement = visualElements[0];
            _alarmTableWizardModelListener.SelectVisualElement(_visualElement);

            // Must run before the rows are built so that every row shows a variable name. Only
            // null or empty names are replaced through the ref parameters.
            CreateVariableNames(ref stAckSelectedVariable, ref stAckAllVisibleVariable, ref stHistoryVariable, ref stFreezeScrolingPosVariable);
            _tableModel = new AlarmTableWizardTreeTableModel();
            // The handler is attached before any rows exist. Node edits made through SetValue
            // raise this event afterwards.
            _tableModel.AlarmTableWizardChanged += new AlarmTableWizardTreeTableModel.AlarmTableWizardEventHandler(OnTableModelChanged);
            // All four rows start selected, one per AlarmTableAction. The order of these calls is
            // the row order in the table.
            _tableModel.AddNode(new AlarmTableWizardTreeTableNode(_tableModel, true, AlarmTableAction.AcknowledgeSelected, Strings.AcknowledgeSelected_Text, stAckSelectedVariable));
            _tableModel.AddNode(new AlarmTableWizardTreeTableNode(_tableModel, true, AlarmTableAction.AcknowledgeAllVisible, Strings.AcknowledgeAllVisible_Text, stAckAllVisibleVariable));
            _tableModel.AddNode(new AlarmTableWizardTreeTableNode(_tableModel, true, AlarmTableAction.History, Strings.History_Text, stHistoryVariable));
            _tableModel.AddNode(new AlarmTableWizardTreeTableNode(_tableModel, true, AlarmTableAction.FreezeScrollingPosition, Strings.FreezeScrollingPosition_Text, stFreezeScrolingPosVariable));
            // The model is handed to the view only after all rows have been added.
            _alarmTableWizardModelListener.SetTableModel(_tableModel);
        }

        /// <summary>
        /// Caller-supplied names are kept as they are, even if they already exist in the interface.
        /// Each generated name uses a different base, so two defaults never collide with each
        /// other.
        /// </summary>
        private void CreateVariableNames(ref string stAckSelectedVariable, ref string stAckAllVisibleVariable, ref string stHistoryVariable, ref string stFreezeScrolingPosVariable)
        {
            if (string.IsNullOrEmpty(stAckSelectedVariable))
            {
                stAckSelectedVariable = DetermineNextVariableName("bAckSel");
            }

            if (string.IsNullOrEmpty(stAckAllVisibleVariable))
            {
                stAckAllVisibleVariable = DetermineNextVariableName("bAckVisible");
            }

            if (string.IsNullOrEmpty(stHistoryVariable))
            {
                stHistoryVariable = DetermineNextVariableName("bHistory");
            }

            if (string.IsNullOrEmpty(stFreezeScrolingPosVariable))
            {
                stFreezeScrolingPosVariable = DetermineNextVariableName("bFreezeScrlPos");
            }
        }

        /// <summary>
        /// Tries the base name first, then appends _1, _2 and so on until the name is free. For
        /// example, if the interface holds BACKSEL and BACKSEL_1, "bAckSel" is taken, "bAckSel_1"
        /// is taken, and "bAckSel_2" is returned.
        /// </summary>
        private string DetermineNextVariableName(string stDefaultName)
        {
            int intCounter = 1;
            string stNextVariableName = stDefaultName;
            while (VariableExistsInInterface(stNextVariableName))
            {
                // vaiable with default name already exists -> try new default name by appending _1, _2 etc.
                stNextVariableName = stDefaultName + "_" + intCounter.ToString();
                ++intCounter;
            }

            return stNextVariableName;
        }

        /// <summary>
        /// On the first call, creates and initializes an interface service for the visual object
        /// and stores only its local variables. Later calls reuse that stored array.
        /// </summary>
        private bool VariableExistsInInterface(string stVariable)
        {
            if (_itfVariables == null)
            {
                IVisualInterfaceService visuServ = APEnvironment.CreateVisualInterfaceService();
                visuServ.Initialize(_visualObject);
                _itfVariables = visuServ.GetVariables(GetVariablesRequest.LocalOnly);
            }

            // Only the candidate is upper-cased, so a match needs the stored name to equal the
            // upper-case form exactly.
            return _itfVariables.Any(itfVar => itfVar.Name == stVariable.ToUpper());
        }

        /// <summary>
        /// Uses user input as output variables
        /// </summary>
        /// <param name="stVisuElementTypeName">the visu elem type name</param>
        /// <param name="stAckSelectedVariable">the acknowledge selected variable</param>
        /// <param name="stAckAllVisibleVariable">the acknowledge all visible variable</param>
        /// <param name="stHistoryVariable">the history variable</param>
        /// <param name="stFreezeScrolingPosVariable">the freeze scrolling pos variable</param>
        public void Ok(out string stVisuElementTypeName, out string stAckSelectedVariable, out string stAckAllVisibleVariable, out string stHistoryVariable, out string stFreezeScrolingPosVariable)
        {
            // The element type comes from the last element accepted by Initialize or
            // VisualElementChanged. Each unselected row leaves its output null.
            stVisuElementTypeName = _visualElement.IECTypeName;
            stAckSelectedVariable = null;
            stAckAllVisibleVariable = null;
            stHistoryVariable = null;
            stFreezeScrolingPosVariable = null;
            AlarmTableWizardTreeTableNode[] nodes = _tableModel.Nodes;
            for (int i = 0; i < nodes.Length; ++i)
            {
                if (nodes[i].Selected)
                {
                    switch (nodes[i].Action)
                    {
                        case AlarmTableAction.AcknowledgeSelected:
                            stAckSelectedVariable = nodes[i].Variable;
                            break;
                        case AlarmTableAction.AcknowledgeAllVisible:
                            stAckAllVisibleVariable = nodes[i].Variable;
                            break;
                        case AlarmTableAction.History:
                            stHistoryVariable = nodes[i].Variable;
                            break;
                        case AlarmTableAction.FreezeScrollingPosition:
                            stFreezeScrolingPosVariable = nodes[i].Variable;
                            break;
                    }
                }
            }
        }
        #endregion internal methods

        #region IAlarmTableWizardViewListener Members

        /// <summary>
        /// Notification if a new visual element was selected
        /// </summary>
        /// <param name="visualElement">the new visualElement</param>
        public void VisualElementChanged(Common.VisualElementDescription visualElement)
        {
            // A null description is ignored, so the previously chosen element stays in effect.
            if (visualElement != null)
            {
                _visualElement = visualElement;
            }
        }
        #endregion

    }
}
