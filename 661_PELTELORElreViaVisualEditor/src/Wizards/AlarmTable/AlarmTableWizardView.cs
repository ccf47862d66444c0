using System;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
    /// <summary>
    /// The alarmtable wizard dialog to select a visu elem for the alarm table actions in the visualization editor
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_insert_elements_for_acknowledging_alarms.htm")]
    public sealed partial class AlarmTableWizardView : Form, IAlarmTableWizardModelListener
    {
        #region Fields

        readonly IAlarmTableWizardViewListener _alarmTableWizardViewListener;
        /// <summary>
        /// True while the controller pushes data into the controls, so SelectedIndexChanged is not
        /// echoed back to the controller. Each setter resets it in a finally block, even if filling
        /// the control throws.
        /// </summary>
        bool _bFromController = false;
        string _stVisuElementTypeName;
        string _stAckSelectedVariable;
        string _stAckAllVisibleVariable;
        string _stHistoryVariable;
        string _stFreezeScrolingPosVariable;
        #endregion Fields

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="visualObject">the visual element to which you add the inserted visu elems</param>
        /// <param name="stAckSelectedVariable">the acknowledge selected variable</param>
        /// <param name="stAckAllVisibleVariable">the acknowledge all visible variable</param>
        /// <param name="stHistoryVariable">the history variable</param>
        /// <param name="stFreezeScrolingPosVariable">the freeze scrolling position variable</param>
        public AlarmTableWizardView(IVisualObject visualObject, string stAckSelectedVariable, string stAckAllVisibleVariable, string stHistoryVariable, string stFreezeScrolingPosVariable)
        {
            InitializeComponent();

            // The controller must be created after InitializeComponent, because Initialize
            // immediately fills _cmbElement and the table through this view.
            _alarmTableWizardViewListener = new AlarmTableWizardController(this, visualObject);
            _alarmTableWizardViewListener.Initialize(stAckSelectedVariable, stAckAllVisibleVariable, stHistoryVariable, stFreezeScrolingPosVariable);
        }

        #region Gui event handling

        /// <summary>
        /// Notification when the visu elem combobox selection changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event args</param>
        void _cmbElement_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                IconComboBoxItem item = _cmbElement.SelectedItem as IconComboBoxItem;
                if (item != null)
                {
                    // The Tag holds the VisualElementDescription stored in SetVisualElements. A
                    // tag of another type becomes null, which the controller ignores.
                    _alarmTableWizardViewListener.VisualElementChanged(item.Tag as VisualElementDescription);
                }
            }
        }

        /// <summary>
        /// Notification if ok-button pressed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event args</param>
        void _btnOk_Click(object sender, EventArgs e)
        {
            // The results are copied only here. After Cancel, every property stays null. The
            // designer sets DialogResult.OK on this button, so closing returns OK.
            _alarmTableWizardViewListener.Ok(out _stVisuElementTypeName, out _stAckSelectedVariable, out _stAckAllVisibleVariable, out _stHistoryVariable, out _stFreezeScrolingPosVariable);
            this.Close();
        }
        #endregion

        #region IAlarmTableWizardModel Members

        /// <summary>
        /// Sets alarm table wizard view's visual elements combobox content known from controller
        /// </summary>
        /// <param name="visualElements">the visual elements array</param>
        public void SetVisualElements(VisualElementDescription[] visualElements)
        {
            _bFromController = true;
            try
            {
                // Clearing the items can raise SelectedIndexChanged, which the flag suppresses.
                _cmbElement.Items.Clear();
                if (visualElements != null)
                {
                    for (int i = 0; i < visualElements.Length; ++i)
                    {
                        IconComboBoxItem item = new IconComboBoxItem(visualElements[i].DisplayName, visualElements[i].Icon, visualElements[i]);
                        _cmbElement.Items.Add(item);
                    }
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Sets alarm table wizard view's visual elements combobox single visu elem
        /// </summary>
        /// <param name="visualElement">the visual element to select</param>
        public void SelectVisualElement(VisualElementDescription visualElement)
        {
            _bFromController = true;
            try
            {
                bool bFound = false;
                int iIndex = 0;
                while (!bFound && iIndex < _cmbElement.Items.Count)
                {
                    IconComboBoxItem item = _cmbElement.Items[iIndex] as IconComboBoxItem;
                    if (item != null)
                    {
                        bFound = item.Tag.Equals(visualElement);
                    }
                    if (!bFound)
                    {
                        ++iIndex;
                    }
                }

                // If the element is not in the list, the current selection is left unchanged.
                if (bFound)
                {
                    _cmbElement.SelectedIndex = iIndex;
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void SetTableModel(AlarmTableWizardTreeTableModel tableModel)
        {
            _bFromController = true;
            try
            {
                _tblAdditionalParameter.Model = tableModel;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Enables the ok-button
        /// </summary>
        /// <param name="bEnabled">true if ok-button should be enabled</param>
        public void SetOkEnabled(bool bEnabled)
        {
            // No guard is needed here because changing Enabled raises no handler in this form.
            _btnOk.Enabled = bEnabled;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets visu elem type name
        /// </summary>
        internal string VisuElementTypeName
        {
            // The values are null until OK is pressed. Action variables are also null for rows
            // left unchecked.
            get
            {
                return _stVisuElementTypeName;
            }
        }

        /// <summary>
        /// Gets acknowledge selected variable name
        /// </summary>
        internal string AcknowledgeSelectedVariable
        {
            get
            {
                return _stAckSelectedVariable;
            }
        }

        /// <summary>
        /// Gets acknowledge all visible elements variable name
        /// </summary>
        internal string AcknowledgeAllVisibleVariable
        {
            get
            {
                return _stAckAllVisibleVariable;
            }
        }

        /// <summary>
        /// Gets history variable name
        /// </summary>
        internal string HistoryVariable
        {
            get
            {
                return _stHistoryVariable;
            }
        }
        /// <summary>
        /// Gets freeze scrolling position variable name
        /// </summary>
        internal string FreezeScrolingPosVariable
        {
            get
            {
                return _stFreezeScrolingPosVariable;
            }
        }
        #endregion Properties
    }
}
