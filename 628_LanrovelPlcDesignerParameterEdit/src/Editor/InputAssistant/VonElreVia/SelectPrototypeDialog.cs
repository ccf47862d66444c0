/*
 * Lets the user pick one signature from a list: Initialize adds one line per signature in the
 * array's order, so list index and array index match, and SelectedSignature maps the selection
 * back through that index. Double-clicking a line or pressing OK closes the dialog with
 * DialogResult.OK, and Cancel or Escape closes it with DialogResult.Cancel.
 */
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// Asks which of several signatures of one name (from different libraries or namespaces) the
    /// input assistant inserts; each shows with the library it comes from.
    /// </summary>
    internal class SelectPrototypeDialog : Form
    {
        private readonly ListBox lbSignatures = new ListBox { Dock = DockStyle.Fill };
        private ISignature[] signatures = new ISignature[0];

        public SelectPrototypeDialog()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var btCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var btOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(btCancel);
            buttons.Controls.Add(btOk);
            Controls.Add(lbSignatures);
            Controls.Add(buttons);
            AcceptButton = btOk;
            CancelButton = btCancel;
            StartPosition = FormStartPosition.CenterParent;
            // Setting DialogResult on a modal form closes it, so a double-click acts like OK.
            lbSignatures.DoubleClick += (s, e) => { DialogResult = DialogResult.OK; };
        }

        public void Initialize(IPreCompileContext pcc, ISignature[] signatures, InputAssistantScope assistantScope)
        {
            this.signatures = signatures ?? new ISignature[0];
            lbSignatures.Items.Clear();
            foreach (ISignature signature in this.signatures)
            {
                string library = signature.LibraryPath;
                // Each line reads "OrgName (LibraryPath)", or just OrgName when the library path
                // is empty.
                lbSignatures.Items.Add(string.IsNullOrEmpty(library) ? signature.OrgName : signature.OrgName + " (" + library + ")");
            }
            // The first line is preselected so OK returns a signature without a click; an empty
            // array leaves no selection, and SelectedSignature is then null.
            if (lbSignatures.Items.Count > 0)
                lbSignatures.SelectedIndex = 0;
        }

        /// <summary>The signature chosen; null while none is.</summary>
        public ISignature SelectedSignature => lbSignatures.SelectedIndex >= 0 ? signatures[lbSignatures.SelectedIndex] : null;
    }
}
