using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	public class SafetyNVLEditorTableModel : AbstractTreeTableModel
	{
        
        private SafetyNVLReceiverEditor _editor;
        public IEditor Editor
        {
            get
            {
                return _editor;
            }
        }
        /// <summary>
        /// width of column 1 line=int
        /// </summary>
        int _cellWidthLine;
        /// <summary>
        /// width of column 2 scope=string
        /// </summary>
        int _cellWidthScope;
        /// <summary>
        /// width of column 5 type=string
        /// </summary>
        int _cellWidthType;
        /// <summary>
        /// width of column 7 onlinevalue=string
        /// </summary>
        int _cellWidthOnlineValue;
        /// <summary>
        /// width of column 8 in prepared mode=string
        /// </summary>
        int _cellWidthPreparedValue;
        /// <summary>
        /// width of column 3 name=string
        /// </summary>
        int _cellWidthName;
        /// <summary>
        /// width of column 6 comment
        /// </summary>
        int _cellWidthComment;
        /// <summary>
        /// width of column 4 name the receiver=string
        /// </summary>
        int _cellWidthRemoteName;


		public SafetyNVLEditorTableModel(SafetyNVLReceiverEditor editor)
		{
            _editor = editor;
            UnderlyingModel.AddColumn(StringsSafety.DeclHeaderLine, HorizontalAlignment.Left, new LineTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), false);
            UnderlyingModel.AddColumn(StringsSafety.DeclHeaderScope, HorizontalAlignment.Left, new CellTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), false);
            UnderlyingModel.AddColumn(StringsSafety.DeclHeaderName, HorizontalAlignment.Left, new CellTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), true); //names need to be editable
            UnderlyingModel.AddColumn(StringsSafety.DeclHeaderRemoteName, HorizontalAlignment.Left, new CellTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), false);
            UnderlyingModel.AddColumn(StringsSafety.DeclHeaderType, HorizontalAlignment.Left, new CellTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), false);
            UnderlyingModel.AddColumn(StringsSafety.DeclHeaderComment, HorizontalAlignment.Left, new CellTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), true);
            UnderlyingModel.AddColumn(StringsSafety.DeclHeaderValue, HorizontalAlignment.Left, new CellTreeTableViewRenderer(), new TextBoxTreeTableViewEditor(), false);
            UnderlyingModel.AddColumn(StringsSafety.DeclHeaderPrepVal, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor(), false);
        } // SafetyNVLEditorTableModel

		public void Refill(IDiffItem[] diff)
		{
            // Nothing is changed when the declaration has no table entries, which means the
            // existing rows stay as they are.
            List<ISafetyNVLReceiverTableEntry> entries = _editor.GetVarDeclToRead().TableEntries;
            if (entries != null)
            {
                if (diff == null)
                {//just refill all
                    UnderlyingModel.ClearRootNodes();
                    for (int i = 0; i < entries.Count; i++)
                    {
                        //normal refill of model without changes
                        UnderlyingModel.AddRootNode(new SafetyNVLEditorTableNode(entries[i], this, i + 1));
                    }
                }
                else
                {
                    // j follows the row position in the view and the entry list, while i steps
                    // through the diff items. The two differ once rows are inserted or removed.
                    int j = 0;
                    for (int i = 0; i < diff.Length; i++)
                    {
                        IDiffItem diffItem = diff[i];
                        DiffState state = diffItem.DiffState;
                        // Missing sides override the reported state. An item with only a left side
                        // is treated as an addition, and one with only a right side as a removal.
                        if (diffItem.RightItem == null && diffItem.LeftItem != null) state = DiffState.Add;
                        if (diffItem.LeftItem == null && diffItem.RightItem != null) state = DiffState.Remove;

                        switch (state)
                        {
                            case DiffState.Equal:
                            case DiffState.Modified:
							//only modified values changed so the declEntries can be replaced and the model is still alive

                                ISafetyNVLEditorTableNode node = _editor.TableView.GetModelNode(_editor.TableView.Nodes[j]) as ISafetyNVLEditorTableNode;
                                // This assumes that row j in the view and entries[j] refer to the
                                // same declaration once the earlier diff items have been applied.
                                // If node is null, this throws.
                                node.DeclarationEntry = entries[j];
							//necessary hack to be able to derive corrct TableModel from ModelNodes (otherwise node never changes)
                                RaiseChanged(new TreeTableModelEventArgs(null, 0, node));
                                break;
                            case DiffState.Add:
                                // The new row takes line number j + 1 straight away, and
                                // renumbering then shifts the rows below it.
                                UnderlyingModel.InsertRootNode(j, new SafetyNVLEditorTableNode(entries[j], this, j + 1));
                                ReEnumerateLineNumbers();
                                break;
                            case DiffState.Remove:
                                UnderlyingModel.RemoveRootNode(j);
                            //removing shifts the following nodes up, so the index is decremented to match the next node in the next check
                                j--;
                                ReEnumerateLineNumbers();
                                break;
                        }
                        j++;
                    }
                }
            }
        }
		/// <summary>
        /// Reenumerates all line numbers of the <see cref="SafetyNVLReceiverTableEntry"/> after insertation or removal
        /// </summary>
        private void ReEnumerateLineNumbers()
        {
            int count = _editor.TableView.Nodes.Count;
            for (int i = 0; i < count; i++)
            {
                ISafetyNVLEditorTableNode node = _editor.TableView.GetModelNode(_editor.TableView.Nodes[i]) as ISafetyNVLEditorTableNode;
                // Only the rows whose number actually changed raise a change event, which keeps
                // redraws limited to the rows that shifted.
                if (node != null && node.LineNumber != i + 1)
                {
                    node.LineNumber = i + 1;
                    RaiseChanged(new TreeTableModelEventArgs(null, 0, node));
                }
            }
        }

#region save and restore column width
		/// <summary>
        /// stores the width of the model for later restore
        /// </summary>
        public void SaveColumnWidths()
        {
            //saves last width for cancel/apply if not empty
            if (_editor != null && _editor.TableView != null)
            {
                // The indexes follow the AddColumn order in the constructor: 0 line, 1 scope, 2
                // name, 3 remote name, 4 type, 5 comment, 6 value, 7 prepared value. Adding or
                // reordering columns means updating these indexes and the ones in
                // RestoreColumnWidths.
                _cellWidthLine = _editor.TableView.Columns[0].Width;
                _cellWidthScope = _editor.TableView.Columns[1].Width;
                _cellWidthType = _editor.TableView.Columns[4].Width;
                _cellWidthOnlineValue = _editor.TableView.Columns[6].Width;
                _cellWidthPreparedValue = _editor.TableView.Columns[7].Width;
                _cellWidthName = _editor.TableView.Columns[2].Width;
                _cellWidthComment = _editor.TableView.Columns[5].Width;
                _cellWidthRemoteName = _editor.TableView.Columns[3].Width;
            }
        }
        /// <summary>
        /// restores the width of the model
        /// </summary>
        public void RestoreColumnWidths()
        {
            //restores last saved width if not empty
            if (_editor != null && _editor.TableView != null)
            {
                // If SaveColumnWidths has not been called, all the widths are 0 and restoring them
                // collapses every column.
                _editor.TableView.Columns[0].Width = _cellWidthLine;
                _editor.TableView.Columns[1].Width = _cellWidthScope;
                _editor.TableView.Columns[4].Width = _cellWidthType;
                _editor.TableView.Columns[6].Width = _cellWidthOnlineValue;
                _editor.TableView.Columns[7].Width = _cellWidthPreparedValue;
                _editor.TableView.Columns[2].Width = _cellWidthName;
                _editor.TableView.Columns[5].Width = _cellWidthComment;
                _editor.TableView.Columns[3].Width = _cellWidthRemoteName;
            }
        }
#endregion save and restore column width
    }
}
