/*
 * Drives the alarm banner wizard dialog. Through the model listener it fills the view with two
 * selectable element types and a two-row table of switching actions, and it keeps OK enabled only
 * while at least one row is checked. The view reports the chosen element type and the
 * multiple-alarms variable back through the listener methods, and Ok then reads the table to
 * produce the dialog's results. Initialize must run before Ok or any table change, since it
 * creates the table model and sets the default element type.
 */
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmBanner
{
    internal sealed class AlarmBannerWizardController : IAlarmBannerWizardViewListener
    {
        /// <summary>
        /// Set to the button description in Initialize and replaced only by non-null choices, so Ok
        /// can always read its type name.
        /// </summary>
        private VisualElementDescription _visualElement;
        private AlarmBannerWizardTreeTableModel _tableModel;
        private string _stMultipleAlarmsActiveVariable;
        private IAlarmBannerWizardModelListener _alarmBannerWizardModelListener;

        internal AlarmBannerWizardController(
            IAlarmBannerWizardModelListener alarmBannerWizardModelListener)
        {
            _alarmBannerWizardModelListener = alarmBannerWizardModelListener;
        }

        /// <summary>
        /// Scans the rows until it finds the first checked one. With no rows, or none checked, OK
        /// is disabled.
        /// </summary>
        private void OnTableModelChanged()
        {
            AlarmBannerWizardTreeTableNode[] nodes = _tableModel.Nodes;
            int i = 0;
            bool bAtLeastOneOptionSelected = false;
            while (!bAtLeastOneOptionSelected && i < nodes.Length)
            {
                if (nodes[i].Selected)
                {
                    bAtLeastOneOptionSelected = true;
                }
                else
                {
                    i++;
                }
            }
            _alarmBannerWizardModelListener.SetOkEnabled(bAtLeastOneOptionSelected);
        }

        public void Initialize(string stSwitchNextVariable, string stSwitchPrevVariable,
            string stMultipleAlarmsActiveVariable)
        {
            //Initialize possible visual elements list.
            VisualElementDescription[] arElements = new VisualElementDescription[2];
            System.Drawing.Icon icon = APEnvironment.Engine.ResourceManager.GetIcon(
                this.GetType(),
                "PELTELOR.ElreVia.VisualEditor.Resources.Button.ico");
            // The IEC type names given here are what Ok passes back as the element type to create.
            arElements[0] = new VisualElementDescription(
                icon,
                "VisuFbElemButton",
                Strings.VisuFbElemButton_Name);

            icon = APEnvironment.Engine.ResourceManager.GetIcon(
                this.GetType(),
                "PELTELOR.ElreVia.VisualEditor.Resources.Rectangle.ico");
            arElements[1] = new VisualElementDescription(
                icon,
                "VisuFbElemSimple",
                Strings.VisuFbElemSimple_Name);

            // The button description is listed first and selected by default.
            _alarmBannerWizardModelListener.SetVisualElements(arElements);
            _visualElement = arElements[0];
            _alarmBannerWizardModelListener.SelectVisualElement(_visualElement);

            //Initialize designated variable.
            if (string.IsNullOrEmpty(stSwitchNextVariable))
            {
                // Null or empty names are replaced by defaults, so a banner without configured
                // variables starts with xNext, xPrev and xMultipleAlarmsActive.
                stSwitchNextVariable = "xNext";
            }

            if (string.IsNullOrEmpty(stSwitchPrevVariable))
            {
                stSwitchPrevVariable = "xPrev";
            }

            if (string.IsNullOrEmpty(stMultipleAlarmsActiveVariable))
            {
                stMultipleAlarmsActiveVariable = "xMultipleAlarmsActive";
            }
            _stMultipleAlarmsActiveVariable = stMultipleAlarmsActiveVariable;

            //Initialize table of alarm types.
            _tableModel = new AlarmBannerWizardTreeTableModel();
            // Subscribed so that every change the table reports re-evaluates whether OK may be
            // enabled.
            _tableModel.AlarmBannerWizardChanged +=
                new AlarmBannerWizardTreeTableModel.AlarmBannerWizardEventHandler(
                    this.OnTableModelChanged);
            // Both rows start checked, so OK is possible right away.
            _tableModel.AddNode(
                new AlarmBannerWizardTreeTableNode(
                    _tableModel,
                    true,
                    AlarmBannerAction.SwitchNext,
                    Strings.SwitchNext_Text,
                    stSwitchNextVariable));
            _tableModel.AddNode(
                new AlarmBannerWizardTreeTableNode(
                    _tableModel,
                    true,
                    AlarmBannerAction.SwitchPrevious,
                    Strings.SwitchPrev_Text,
                    stSwitchPrevVariable));
            _alarmBannerWizardModelListener.SetTableModel(_tableModel);

            _alarmBannerWizardModelListener.SetMultipleAlarmsActiveVariable(_stMultipleAlarmsActiveVariable);
        }

        /// <summary>
        /// A variable is returned only for checked rows, and an unchecked row leaves its output
        /// null; with only the "next" row checked, stSwitchPrevVariable is null. The
        /// multiple-alarms variable is returned whatever the checkboxes say.
        /// </summary>
        public void Ok(out string stVisuElementTypeName, out string stSwitchNextVariable,
                       out string stSwitchPrevVariable, out string stMultipleAlarmsActiveVariable)
        {
            stVisuElementTypeName = _visualElement.IECTypeName;
            stSwitchNextVariable = null;
            stSwitchPrevVariable = null;
            stMultipleAlarmsActiveVariable = _stMultipleAlarmsActiveVariable;
            AlarmBannerWizardTreeTableNode[] nodes = _tableModel.Nodes;
            for (int i = 0; i < nodes.Length; i++)
            {
                if (nodes[i].Selected)
                {
                    switch (nodes[i].Action)
                    {
                        case AlarmBannerAction.SwitchNext:
                            stSwitchNextVariable = nodes[i].Variable;
                            break;
                        case AlarmBannerAction.SwitchPrevious:
                            stSwitchPrevVariable = nodes[i].Variable;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        public void VisualElementChanged(VisualElementDescription visualElement)
        {
            // A null choice is ignored and the previous element type is kept.
            if (null != visualElement)
            {
                _visualElement = visualElement;
            }
        }

        public void MultipleAlarmsActiveVariableChanged(string stVariable)
        {
            _stMultipleAlarmsActiveVariable = stVariable;
        }
    }
}
