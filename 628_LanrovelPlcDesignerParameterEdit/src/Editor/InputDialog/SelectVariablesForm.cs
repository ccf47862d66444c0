using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog
{
    /// <summary>
    /// Asks for the variable of a function block or structure that a new parameter describes; OK
    /// stays off while the name is missing or already has a parameter.
    /// </summary>
    internal class SelectVariablesForm : Form
    {
        private readonly VariableInputCtrl variableInputCtrl = new VariableInputCtrl { Dock = DockStyle.Top };
        private readonly Button btOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Enabled = false };
        private readonly Button btCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };

        public SelectVariablesForm()
        {
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = btOk.Height };
            buttons.Controls.Add(btOk);
            buttons.Controls.Add(btCancel);
            Controls.Add(variableInputCtrl);
            Controls.Add(buttons);
            AcceptButton = btOk;
            CancelButton = btCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(400, variableInputCtrl.Height + buttons.Height);
            variableInputCtrl.InputError += OnInputChanged;
            variableInputCtrl.VariableInputChanged += OnInputChanged;
        }

        /// <summary>The variables of moFbOrStruct, except usedVariableNames, are offered.</summary>
        public void Init(IMetaObject moFbOrStruct, List<string> usedVariableNames)
        {
            Text = moFbOrStruct?.Name;
            variableInputCtrl.Init(moFbOrStruct, usedVariableNames, null);
        }

        /// <summary>The variable entered.</summary>
        public string Variable => variableInputCtrl.Variable;

        private void OnInputChanged(object sender, EventArgs e)
            => btOk.Enabled = !variableInputCtrl.HasError && !string.IsNullOrEmpty(variableInputCtrl.Variable);
    }
}
