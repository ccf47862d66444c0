/*
 * Supplies the table shown in the import/export dialog. It has one flat row per text list object,
 * with a checkbox label column and a path column. TextListsModel builds the rows and keeps the
 * sort order, storing the last sorted column in the options through OptionHelper. Each row is a
 * TextListNodeHelp whose first cell is a ColoredCheckboxIconLabelData wrapping the row's
 * selection. CheckboxIconLabelEditor toggles that selection when an edit is accepted.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    class TextListsModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Remembered between calls so that sorting the same column again flips the direction.
        /// </summary>
        private int _iLastSortedColumn;
        private bool _bLastSortedAscending;

        /// <summary>
        /// Loads the text lists ordered by name, all selected, then reapplies the stored sort
        /// column. Both fields start at 0 and false, so if the stored column is 0 the toggle makes
        /// it ascending, and any other valid column is also ascending.
        /// </summary>
        public TextListsModel()
        {
            UnderlyingModel.AddColumn(Strings.ImportExportDialog_Column_TextList, HorizontalAlignment.Left,
                CheckboxIconLabelRenderer.Singleton, new CheckboxIconLabelEditor(), true);
            UnderlyingModel.AddColumn(Strings.ImportExportDialog_Column_Path, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            IEnumerable<IMetaObjectStub> textListObjects = ObjectUtilities.FindAllTextListObjects().OrderBy(mos => mos.Name);
            foreach (IMetaObjectStub mosTextList in textListObjects)
            {
                TextListNodeHelp node = new TextListNodeHelp(this, mosTextList, true);
                UnderlyingModel.AddRootNode(node);
            }

            SortingChanged(OptionHelper.LastSortingColumnImportExportDialog);
        }

        /// <summary>
        /// Rebuilds every row with the given selection state. Setting the direction to false before
        /// sorting means the stored column always ends up ascending, whether or not it equals the
        /// last sorted column.
        /// </summary>
        internal void ReloadRootNodes(bool bSelected)
        {
            UnderlyingModel.ClearRootNodes();

            IEnumerable<IMetaObjectStub> textListObjects = ObjectUtilities.FindAllTextListObjects();
            foreach (IMetaObjectStub mosTextList in textListObjects)
            {
                TextListNodeHelp node = new TextListNodeHelp(this, mosTextList, bSelected);
                UnderlyingModel.AddRootNode(node);
            }

            _bLastSortedAscending = false;
            SortingChanged(OptionHelper.LastSortingColumnImportExportDialog);
        }

        /// <summary>
        /// A negative index leaves the order and the stored option unchanged. For example, sorting
        /// column 1 twice in a row gives ascending, then descending, and then a switch to column 0
        /// gives ascending again.
        /// </summary>
        internal void SortingChanged(int iColumnIndex)
        {
            if (0 <= iColumnIndex)
            {
                if (_iLastSortedColumn == iColumnIndex)
                    _bLastSortedAscending = !_bLastSortedAscending;
                else
                    _bLastSortedAscending = true;

                UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new TextListHelpColumnComparer(iColumnIndex, _bLastSortedAscending));
                _iLastSortedColumn = iColumnIndex;
                OptionHelper.LastSortingColumnImportExportDialog = iColumnIndex;
            }
        }
    }

    /// <summary>
    /// Leaf row for one text list stub: it has no children and no parent, and its name is copied
    /// from the stub once, in the constructor.
    /// </summary>
    internal class TextListNodeHelp : ITreeTableNode
    {
        private readonly IMetaObjectStub _mosTextList;
        private ColoredCheckboxIconLabelData _data;

        internal const int COL_TEXTLIST = 0;
        internal const int COL_TEXTLISTPATH = 1;

        public TextListNodeHelp(TextListsModel model, IMetaObjectStub mosTextList, bool bSelected)
        {
            if (model == null) throw new System.ArgumentNullException("model");
            if (mosTextList == null) throw new System.ArgumentNullException("mosTextList");

            _mosTextList = mosTextList;
            Name = mosTextList.Name;
            Selected = bSelected;
        }

        public IMetaObjectStub MosTextList
        {
            get { return _mosTextList; }
        }

        public string Name
        {
            get;
            set;
        }

        public bool Selected
        {
            get;
            set;
        }

        public CheckState CheckState
        {
            get;
            set;
        }

        public Icon Icon
        {
            get;
            set;
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new System.ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Column 0 gives a label data object that is created on first request and then reused, so
        /// its selection always writes through to this node. Column 1 computes the object's path on
        /// each call, and any other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == COL_TEXTLIST)
            {
                if (_data == null)
                    _data = new ColoredCheckboxIconLabelData(this);

                return _data;
            }
            else if (nColumnIndex == COL_TEXTLISTPATH)
            {
                return ObjectUtilities.GetPath(_mosTextList);
            }

            throw new System.ArgumentOutOfRangeException("nColumnIndex");
        }

        public bool HasChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Only the checkbox column is editable. SetValue ignores the edit result because
        /// AcceptEdit already changed Selected through the data object.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == COL_TEXTLIST;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.NotImplementedException("SwapChildren");
        }

        #endregion
    }

    /// <summary>
    /// Cell value for the first column. Its Text is fixed when it is created, while Selected reads
    /// and writes the owning node.
    /// </summary>
    class ColoredCheckboxIconLabelData
    {
        private readonly TextListNodeHelp _node;

        internal ColoredCheckboxIconLabelData(TextListNodeHelp node)
        {
            Text = node.Name;
            _node = node;
        }

        internal string Text
        {
            get;
            private set;
        }

        internal bool Selected
        {
            get { return _node.Selected; }
            set { _node.Selected = value; }
        }

        /// <summary>
        /// True for text list containers. GlobalTextList below tests the stub type against the
        /// global text list interface in the same way.
        /// </summary>
        internal bool TextListEnumeration
        {
            get { return typeof(ITextListObjectContainer).IsAssignableFrom(_node.MosTextList.ObjectType); }
        }

        internal bool GlobalTextList
        {
            get { return typeof(IGlobalTextListObject).IsAssignableFrom(_node.MosTextList.ObjectType); }
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public class CheckboxIconLabelEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Shared instance returned by CheckBox.
        /// </summary>
        static ITreeTableViewEditor s_checkBox = new CheckboxIconLabelEditor();

        public static ITreeTableViewEditor CheckBox
        {
            get { return s_checkBox; }
        }

        #region ITreeTableViewEditor Members

        /// <summary>
        /// Returns a text box sized to the cell with the cell value in Tag, and marks the edit as
        /// complete at once.
        /// </summary>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TextBox textbox = new TextBox();
            textbox.Bounds = new Rectangle(0, 0, node.Bounds.Width, node.Bounds.Height);
            textbox.Tag = node.CellValues[nColumnIndex];

            bEditComplete = true;
            return textbox;
        }

        /// <summary>
        /// Ignores the control's contents and flips the selection of the row's column-0 data, then
        /// returns that same data object.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ColoredCheckboxIconLabelData data = node.CellValues[0] as ColoredCheckboxIconLabelData;

            data.Selected = !data.Selected;
            return data;
        }

        /// <summary>
        /// Returns true for every node and column.
        /// </summary>
        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }

        #endregion
    }
}
