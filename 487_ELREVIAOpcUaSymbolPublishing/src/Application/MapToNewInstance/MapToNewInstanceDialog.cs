// Written from its caller (OpcUaInstanceCreator; the dialog is in no part): picks one of the
// function blocks mapped to the information model and the name of the new instance, checked to be
// unique in the publishing object; the block chosen last is chosen again the next time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;

namespace ELREVIA.OpcUaSymbolPublishing.Application.MapToNewInstance
{
    internal class MapToNewInstanceDialog : Form
    {
        /// <summary>
        /// Static, so it lasts across dialogs for the life of the process. It holds the
        /// Choice.TextOf text of the last block accepted and is looked up in the list when the
        /// dialog opens again.
        /// </summary>
        private static string s_stLastChoice;

        /// <summary>
        /// Suggests the first instance name and checks the typed name when OK is pressed.
        /// </summary>
        private readonly IOpcUaInstanceNameUniquenessAssurer _uniquenessAssurer;
        private readonly ListBox _lbFunctionBlocks = new ListBox { Dock = DockStyle.Fill };
        private readonly TextBox _tbInstanceName = new TextBox { Dock = DockStyle.Bottom };
        private readonly ErrorProvider _errorProvider = new ErrorProvider();

        private MapToNewInstanceDialog(IOpcUaInstanceNameUniquenessAssurer uniquenessAssurer, IList<MappedFunctionBlockSearchResult> results)
        {
            _uniquenessAssurer = uniquenessAssurer;
            Text = Strings.AddNewSymbolAction_Description;
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            // Cancel closes the form through its DialogResult alone. OK has no DialogResult, so
            // the form stays open until Accept sets DialogResult.OK after its checks pass.
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var btnOk = new Button { Text = "OK" };
            btnOk.Click += (sender, e) => Accept();
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);
            Controls.Add(_lbFunctionBlocks);
            Controls.Add(_tbInstanceName);
            Controls.Add(buttons);
            // Enter runs Accept and Escape cancels.
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            // Each result is wrapped in a Choice, so the list shows TextOf through ToString and
            // keeps the result.
            _lbFunctionBlocks.Items.AddRange(results.Select(r => (object)new Choice(r)).ToArray());
            // IndexOf returns -1 when the last choice is absent or none has been stored yet, and
            // Max turns that into 0, the first item. For example, with items "A" and "Lib.B" and
            // "Lib.B" stored, index 1 is selected.
            _lbFunctionBlocks.SelectedIndex = Math.Max(0, results.Select(Choice.TextOf).ToList().IndexOf(s_stLastChoice));
            _tbInstanceName.Text = uniquenessAssurer.GetUniqueName(false);
        }

        /// <summary>
        /// Null when no item is selected.
        /// </summary>
        private MappedFunctionBlockSearchResult Selected => (_lbFunctionBlocks.SelectedItem as Choice)?.Result;

        private void Accept()
        {
            if (Selected == null)
            {
                return;
            }
            // On a name that is not unique, the error text appears beside the text box and the
            // dialog stays open.
            if (!_uniquenessAssurer.IsInstanceNameUnique(_tbInstanceName.Text, out string stErrMsg))
            {
                _errorProvider.SetError(_tbInstanceName, stErrMsg);
                return;
            }
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }

        /// <summary>Shows the dialog; on OK answers the function block and the instance name chosen, and keeps the choice for the next time.</summary>
        internal static DialogResult ShowDialogAndStoreState(IWin32Window owner, IOpcUaInstanceNameUniquenessAssurer uniquenessAssurer,
            IEnumerable<MappedFunctionBlockSearchResult> results, out MappedFunctionBlockSearchResult selected, out string stNewInstanceName)
        {
            using (var dialog = new MapToNewInstanceDialog(uniquenessAssurer, results.ToList()))
            {
                DialogResult result = dialog.ShowDialog(owner);
                // Both outputs are read before the using block disposes the form. Both are null
                // unless OK was pressed.
                selected = result == DialogResult.OK ? dialog.Selected : null;
                stNewInstanceName = result == DialogResult.OK ? dialog._tbInstanceName.Text : null;
                if (selected != null)
                {
                    // The choice is remembered only when OK returned a selection.
                    s_stLastChoice = Choice.TextOf(selected);
                }
                return result;
            }
        }

        private class Choice
        {
            internal Choice(MappedFunctionBlockSearchResult result) { Result = result; }

            internal MappedFunctionBlockSearchResult Result { get; }

            /// <summary>
            /// A non-empty Namespace is prefixed with a dot, so "Lib" and "FB_X" give "Lib.FB_X";
            /// otherwise the text is just the POU name.
            /// </summary>
            internal static string TextOf(MappedFunctionBlockSearchResult result) =>
                string.IsNullOrEmpty(result.Namespace) ? result.IecPrecompileSignatureId.POUName : result.Namespace + "." + result.IecPrecompileSignatureId.POUName;

            public override string ToString() => TextOf(Result);
        }
    }
}
