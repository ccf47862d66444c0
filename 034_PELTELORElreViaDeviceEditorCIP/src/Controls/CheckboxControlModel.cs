/*
 * A tree-table model with three columns (checkbox, name, bit position) and flat rows, one
 * CheckboxControlNode for each enum entry. AddParameterNode creates a row, sets it up and adds it
 * as a root, all between BeginUpdate and EndUpdate. Each node keeps its own cell values and tells
 * the model through RaiseChanged when its checkbox or name changes. Nodes never have children.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    internal class CheckboxControlModel : AbstractTreeTableModel
    {
        private readonly TreeTableView _view;

        public CheckboxControlModel(TreeTableView view)
        {
            _view = view;
            // Only the checkbox column is editable, and IsEditable decides that separately for
            // each node.
            UnderlyingModel.AddColumn("Bit", HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBoxWithReadOnly
                                                , CheckBoxTreeTableViewEditor.CheckBox, true);
            UnderlyingModel.AddColumn("Enumeration Value", HorizontalAlignment.Left, new LabelTreeTableViewRenderer(false)
                                                , TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn("Bitposition", HorizontalAlignment.Left, new LabelTreeTableViewRenderer(false)
                                     , TextBoxTreeTableViewEditor.TextBox, false);


        }
        /// <summary>
        /// A fixed entry ignores isCheckBox and takes its FixedValue. The bit position is stored as
        /// the text of EnumValue, which CalculateValue later parses back.
        /// </summary>
        public CheckboxControlNode AddParameterNode(EnumType Node, CheckboxControlModel model, Boolean isCheckBox, Boolean bIsReadOnly)
        {
            CheckboxControlNode childNode = null;
            try
            {
                // The finally block makes sure EndUpdate runs even if adding the row throws; the
                // exception still reaches SetForm.
                _view.BeginUpdate();
                childNode = new CheckboxControlNode(Node, model);
                if (Node.Fixed)
                {
                    isCheckBox = Node.FixedValue;
                }
                childNode.SetValue(0, isCheckBox);
                childNode.SetValue(2, Node.EnumValue.ToString());
                childNode.ReadOnly = bIsReadOnly;
                UnderlyingModel.AddRootNode(childNode);
            }
            finally
            {
                _view.EndUpdate();
            }
            return childNode;
        }
    };

    internal class CheckboxControlNode : ITreeTableNode
    {
        public const int COLUMN_BOX = 0;
        public const int COLUMN_NAME = 1;
        public const int COLUMN_BIT = 2;
        public EnumType EnumData { get; set; }
        String stName;
        public Boolean IsParameter
        {
            get { return (EnumData != null); }
        }
        Boolean isChecked = false;
        String stBit = "";
        private CheckboxControlModel _model;
        /// <summary>
        /// Nothing in this class adds to this list, so GetIndex returns -1 and GetChild returns
        /// null.
        /// </summary>
        private readonly ArrayList _children = new ArrayList();
        public CheckboxControlNode(EnumType Node, CheckboxControlModel model)
        {
            EnumData = Node;
            stName = Node.EnumString;
            _model = model;
        }
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_BOX:
                    return isChecked;
                case COLUMN_NAME:
                    return stName;
                case COLUMN_BIT:
                    return stBit;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }
        /// <summary>
        /// The casts throw on a value of the wrong type. Changes to the bit-position column are
        /// stored without raising a model change.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            bool bRaiseEvent = false;
            switch (nColumnIndex)
            {
                case COLUMN_BOX:
                    isChecked = (Boolean)value;
                    bRaiseEvent = true;
                    break;
                case COLUMN_NAME:
                    stName = (String)value;
                    bRaiseEvent = true;
                    break;
                case COLUMN_BIT:
                    stBit = (String)value;
                    bRaiseEvent = false;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
            if (bRaiseEvent)
                _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
        }
        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }
        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }
        public Boolean ReadOnly { get; set; }
        public ITreeTableNode GetChild(int nIndex)
        {
            return nIndex < _children.Count ?
                (ITreeTableNode)_children[nIndex]
                : null;
        }
        /// <summary>
        /// A fixed entry is never editable. Otherwise only the checkbox column is, and only while
        /// the row is not read-only.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (EnumData.Fixed)
            {
                return false;
            }
            if ((nColumnIndex == COLUMN_BOX) && (!ReadOnly))
                return true;
            return false;
        }
        /// <summary>
        /// Returns null, so every row sits at the root.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return null; }
        }
        public bool HasChildren
        {
            get { return false; }
        }
        public int ChildCount
        {
            get { return 0; }
        }
    };
}
