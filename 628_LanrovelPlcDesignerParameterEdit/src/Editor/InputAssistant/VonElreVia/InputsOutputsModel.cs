using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// The inputs and outputs of the selected item, as the dialog's documentation view shows them:
    /// name, type, the initial value where optional inputs exist, kind and comment, in the column
    /// order InputsOutputsNode gives.
    /// </summary>
    internal class InputsOutputsModel : DefaultTreeTableModel
    {
        public InputsOutputsModel(bool bHasOptionalInputs)
        {
            AddColumn(GetText("Name"), HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, null, false);
            AddColumn(GetText("Type"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
            if (bHasOptionalInputs)
                AddColumn(GetText("Initial"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
            AddColumn(GetText("KindOf"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
            AddColumn(GetText("Comment"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
        }

        public void AddNode(InputsOutputsNode node) => AddRootNode(node);

        private static string GetText(string name) => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), name);
    }
}
