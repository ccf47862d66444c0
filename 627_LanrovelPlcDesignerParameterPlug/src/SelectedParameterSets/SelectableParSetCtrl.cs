/*
 * Lays out the table view under an add/delete button bar and gives the table model a reference to
 * this control. The control's public members read and write the drive's configuration parameter
 * and report a changed set to the drive's LES device.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SelectedParameterSets
{
    /// <summary>
    /// The parameter set option of a drive's connector editor: a table of the selectable parameter
    /// sets (number and name) with buttons to add and delete one. The sets are stored in the
    /// drive's configuration parameter (SelectedParSetsHelper.ParIdSelParConfiguration).
    /// </summary>
    internal class SelectableParSetCtrl : UserControl
    {
        private readonly IConnectorEditor editor;
        private readonly SelectableParSetTableModel model = new SelectableParSetTableModel();
        private readonly TreeTableView treeTableView = new TreeTableView();
        private readonly Button buttonAdd = new Button();
        private readonly Button buttonDelete = new Button();

        public SelectableParSetCtrl(IConnectorEditor editor)
        {
            this.editor = editor;

            // "+" asks the model for a new set. "-" goes through ButtonDelete_Click, which guards
            // the initial set.
            buttonAdd.Text = "+";
            buttonAdd.Width = 30;
            buttonAdd.Click += (sender, e) => model.AddNewParSet();
            buttonDelete.Text = "-";
            buttonDelete.Width = 30;
            buttonDelete.Click += ButtonDelete_Click;

            // Docking is laid out from the last-added control first, so the button bar takes the
            // top before the table fills the rest. Adding them in the other order would let the
            // table cover the buttons.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            buttons.Controls.Add(buttonAdd);
            buttons.Controls.Add(buttonDelete);
            treeTableView.Dock = DockStyle.Fill;
            Controls.Add(treeTableView);
            Controls.Add(buttons);

            // The model gets this control before the view receives it, so the view only sees a
            // model that has already been initialized.
            model.Init(this);
            treeTableView.Model = model;
        }

        /// <summary>
        /// The first set (the initial one) cannot be deleted.
        /// </summary>
        private void ButtonDelete_Click(object sender, EventArgs e)
        {
            // Nothing is deleted when no row has focus or the focused row is not a parameter-set
            // node.
            TreeTableViewNode focused = treeTableView.FocusedNode;
            SelectableParSetTableNode node = focused == null ? null : treeTableView.GetModelNode(focused) as SelectableParSetTableNode;
            if (node != null && node.Index > 0)
                model.DeleteParSet(node.Index);
        }

        public Guid GuidDeviceObject
        {
            // The read paths pass false to GetAssociatedDeviceObject, while the save below passes
            // true.
            get { return editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid; }
        }

        public string GetSelParSetConfigurationParameterValue()
        {
            return SelectedParSetsHelper.GetSelParSetConfigurationParameterValue(editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
        }

        /// <summary>
        /// Writes the configuration into the drive's parameter; a drive without it keeps nothing.
        /// </summary>
        public void SaveSelParSetConfigurationParameterValue(string value)
        {
            IParameter parameter;
            // The value is written only when both the connector and the configuration parameter
            // are found; otherwise the edit is silently not stored.
            if (SelectedParSetsHelper.GetConnectorAndParameterParSetConfiguration(editor.ConnectorEditorFrame.GetAssociatedDeviceObject(true), out parameter) != null && parameter != null)
            {
                parameter.Value = value;
            }
        }

        public void SendModifyToLesTabpages(int parSetNumber, string displayText)
        {
            // A drive with no LES device gets no notification, and the edit stays only in the
            // stored configuration.
            Lanrovel.PlcDesigner.LESAdapter.Contracts.ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(GuidDeviceObject);
            if (lesDevice != null)
                APEnvironment.LanrovelLesAdapter.ModifyActiveSelectableParameterSet(lesDevice, parSetNumber, displayText);
        }
    }
}
