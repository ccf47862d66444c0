/*
 * Lists meta object stubs by name, one level deep, in a single-column tree table. MMInstanceModel
 * adds its one name column when constructed, and AddNode wraps each stub in an MMInstanceNode that
 * becomes a root node. Each node reports no children and no parent, and cannot be edited.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using System.Drawing;

namespace AlleTro
{
    public class MMInstanceModel : AbstractTreeTableModel
    {
        List<TaskObjectWrapper> _mmList = new List<TaskObjectWrapper>();
        /// <summary>
        /// GetValue compares column indexes with this value; the constructor adds only one column,
        /// so 0 selects it.
        /// </summary>
        public static int NAME_COLUMN_IDX = 0;

        internal MMInstanceModel()
        {
            UnderlyingModel.AddColumn(Properties.Resources.ColumnName, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, true);
        }


        /// <summary>
        /// Each call adds a new root node, so adding the same stub twice lists it twice.
        /// </summary>
        internal void AddNode(IMetaObjectStub mos)
        {
            if (null == mos) throw new ArgumentNullException("mos == null");

            UnderlyingModel.AddRootNode(new MMInstanceNode(mos, this));
        }

    }

    public class MMInstanceNode : ITreeTableNode
    {
        IMetaObjectStub _mos;
        MMInstanceModel _model;
        public MMInstanceNode(IMetaObjectStub mos, MMInstanceModel model)
        {
            if (null == mos) throw new ArgumentNullException("mos == null");
            if (null == model) throw new ArgumentNullException("model == null");

            _mos = mos;
            _model = model;
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// ChildCount is always 0, so any call here throws.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new System.InvalidOperationException("No child objects!");
        }

        public int GetIndex(ITreeTableNode node)
        {
            throw new System.InvalidOperationException("No child objects!");
        }

        internal string Name { get { return _mos.Name;} }

        /// <summary>
        /// Only the name column yields data: a folder icon plus the stub's current name, read on
        /// each call; any other index gives null.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == MMInstanceModel.NAME_COLUMN_IDX)
            {
                return new IconLabelTreeTableViewCellData(Bitmap.FromHicon(Properties.Resources.FolderSmall.Handle), _mos.Name);
            }

            return null;
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// IsEditable returns false for every column, and this throws if called anyway.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new System.InvalidOperationException("Not editable!");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.InvalidOperationException("No child objects!");
        }
        #endregion
    }
}
