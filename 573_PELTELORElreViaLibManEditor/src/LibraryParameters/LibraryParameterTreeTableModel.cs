/*
 * Table model for the library parameter dialog. It defines the six columns and keeps the
 * application and pool root nodes under its Sentinel. Queries such as edited lists, export,
 * lookups and library enumeration are sent to each RootTreeTableNode in root order and their
 * results are joined. After every change event it rescans the tree and reports to the controller
 * whether anything is left to apply.
 */
namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export;
    using PELTELOR.ElreVia.Utilities;
    using System.Drawing;
    using System.Windows.Forms;

    public class LibraryParameterTreeTableModel : AbstractTreeTableModel
    {
        private readonly LibraryParameterController _controller;

        /// <summary>
        /// The column order fixes the COLIDX constants used by the nodes. Only the current-value
        /// column can be edited, and only when bEditable; in read-only mode the reset column shows
        /// the disabled icon instead.
        /// </summary>
        internal LibraryParameterTreeTableModel(LibraryParameterController controller, bool bEditable)
        {
            _controller = controller;

            this.UnderlyingModel.AddColumn(Strings.ColumnName, HorizontalAlignment.Left,
                IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.ColumnType, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(bEditable ? Strings.ColumnParamValueEditable : Strings.ColumnParamValueNotEditable,
                HorizontalAlignment.Left, EditedValueIndicatingTreeTableViewRenderer.Instance, new EditableComboBoxTreeTableViewEditor(), bEditable);
            this.UnderlyingModel.AddColumn(Strings.ColumnParamValueDefault, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.ColumnParamValueReset, HorizontalAlignment.Center,
                new CenteredIconDisplayingTreeTableViewRenderer(bEditable ? Icons.Reset : Bitmap.FromHicon(Icons.ResetDisabled.Handle)),
                TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.ColumnComment, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);

            IsEditable = bEditable;
        }

        /// <summary>
        /// Adds a top-level node; its Parent stays null because AddChild is not used.
        /// </summary>
        internal void AddNode(AbstractTreeTableNode libNode)
        {
            UnderlyingModel.AddRootNode(libNode);
        }

        internal bool IsEditable { get; private set; }

        /// <summary>
        /// Yields lazily and skips any Sentinel child that is not an AbstractTreeTableNode.
        /// </summary>
        internal IEnumerable<AbstractTreeTableNode> GetRootNodes()
        {
            for (int i = 0, iChildCount = this.Sentinel.ChildCount; i < iChildCount; i++)
            {
                AbstractTreeTableNode curNode = this.Sentinel.GetChild(i) as AbstractTreeTableNode;
                if (curNode is not null)
                    yield return curNode;
            }
        }

        /// <summary>
        /// Only RootTreeTableNode roots contribute; any other root trips the assertion in debug
        /// builds and is skipped.
        /// </summary>
        internal IEnumerable<LibraryWithParameterList> GetEditedParameterLists()
        {
            LList<LibraryWithParameterList> editedParamList = new LList<LibraryWithParameterList>();
            for (int i = 0, iChildCount = this.Sentinel.ChildCount; i < iChildCount; i++)
            {
                RootTreeTableNode rootNode = this.Sentinel.GetChild(i) as RootTreeTableNode;
                if (rootNode is not null)
                    editedParamList.AddRange(rootNode.GetEditedParameterLists());
                else
                    System.Diagnostics.Debug.Assert(false, "Root node is not of expected type");
            }
            return editedParamList;
        }

        /// <summary>
        /// Stops at the first root that reports pending changes; with no roots it returns false.
        /// </summary>
        private bool HasChangesToApply()
        {
            for (int i = 0, iChildCount = this.Sentinel.ChildCount; i < iChildCount; i++)
            {
                AbstractTreeTableNode child = this.Sentinel.GetChild(i) as AbstractTreeTableNode;
                if (child is not null && child.HasChangesToApply())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The base event goes out first so the view updates, and then the whole tree is scanned
        /// again, so the cost of each event grows with the tree size.
        /// </summary>
        public override void RaiseChanged(TreeTableModelEventArgs e)
        {
            base.RaiseChanged(e);

            bool bHaveChangesToApply = HasChangesToApply();
            _controller.TableModelChanged(bHaveChangesToApply);
        }

        /// <summary>
        /// Entries follow root order, so application libraries come before pool libraries.
        /// </summary>
        internal IEnumerable<LibraryParameterExport> Export()
        {
            LList<LibraryParameterExport> exportParameter = new LList<LibraryParameterExport>();
            for (int i = 0, iChildCount = this.Sentinel.ChildCount; i < iChildCount; i++)
            {
                RootTreeTableNode rootNode = this.Sentinel.GetChild(i) as RootTreeTableNode;
                if (rootNode is not null)
                    exportParameter.AddRange(rootNode.Export());
            }
            return exportParameter;
        }

        /// <summary>
        /// Returns the first match in root order, so the application root wins when both roots
        /// contain a match; returns null when neither does.
        /// </summary>
        internal ParameterListTreeTableNode FindParameterList(string stVersionFreeDisplayName, string stParameterList)
        {
            for (int i = 0, iChildCount = this.Sentinel.ChildCount; i < iChildCount; i++)
            {
                RootTreeTableNode rootNode = this.Sentinel.GetChild(i) as RootTreeTableNode;
                if (rootNode is not null)
                {
                    var plNode = rootNode.FindParameterList(stVersionFreeDisplayName, stParameterList);
                    if (plNode is not null)
                        return plNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the roots in order and returns null when no root holds a parameter list.
        /// </summary>
        internal ParameterListTreeTableNode FindFirstParameterList()
        {
            for (int i = 0, iChildCount = this.Sentinel.ChildCount; i < iChildCount; i++)
            {
                RootTreeTableNode rootNode = this.Sentinel.GetChild(i) as RootTreeTableNode;
                if (rootNode is not null)
                {
                    ParameterListTreeTableNode plNode = rootNode.FindFirstParameterList();
                    if (plNode is not null)
                        return plNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects library nodes across all RootTreeTableNode roots into a new list.
        /// </summary>
        internal IEnumerable<LibraryTreeTableNode> GetAllLibraryTreeTableNodes()
        {
            List<LibraryTreeTableNode> lstLibraries = new List<LibraryTreeTableNode>();
            for (int i = 0, iChildCount = this.Sentinel.ChildCount; i < iChildCount; i++)
            {
                RootTreeTableNode rootNode = this.Sentinel.GetChild(i) as RootTreeTableNode;
                if (rootNode is not null)
                    lstLibraries.AddRange(rootNode.GetAllLibraryTreeTableNodes());
            }
            return lstLibraries;
        }
    }
}
