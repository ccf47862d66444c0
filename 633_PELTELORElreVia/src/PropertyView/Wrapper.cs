/*
 * Adapters that let property-view objects be used where the base tree-table property code expects
 * its own interfaces. The two object-wrapper adapters forward every member to the wrapped
 * IPropertyViewObjectWrapper, and the second also forwards the allowed-value check.
 * PropertyViewItem picks between them when its ObjectWrapper is set. The editor adapter turns each
 * tree-table edit call into a PropertyViewNodeDescription of the cell and hands it to the wrapped
 * IPropertyViewEditor. It forwards position offsets only when that editor supports them.
 */
#region

using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

#endregion

namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>
    /// Keeps no values of its own; each read and write goes to the wrapped object, so both sides
    /// see the same data.
    /// </summary>
    public class GenericPropertyViewToObjectWrapper : IPropertyObjectWrapper
    {
        private readonly IPropertyViewObjectWrapper _wrapper;

        public GenericPropertyViewToObjectWrapper(IPropertyViewObjectWrapper wrapper)
        {
            _wrapper = wrapper;
        }

        public object StandardObject
        {
            get
            {
                return _wrapper.StandardObject;
            }
            set
            {
                _wrapper.StandardObject = value;
            }
        }

        public ArrayList ArrayListObject
        {
            get
            {
                return _wrapper.ArrayListObject;
            }
            set
            {
                _wrapper.ArrayListObject = value;
            }
        }

        public object ConvertToStandardObject(ArrayList arrayObject)
        {
            return _wrapper.ConvertToStandardObject(arrayObject);
        }

        public ArrayList ConvertToArrayObject(object standardObject)
        {
            return _wrapper.ConvertToArrayObject(standardObject);
        }
    }

    public class GenericPropertyViewToObjectWrapper2 : GenericPropertyViewToObjectWrapper, IPropertyObjectWrapper2
    {
        private readonly IPropertyViewObjectWrapper2 _wrapper2;

        /// <summary>
        /// The same wrapper is passed to the base, so the standard members and the allowed-value
        /// check reach one object.
        /// </summary>
        public GenericPropertyViewToObjectWrapper2(IPropertyViewObjectWrapper2 wrapper) : base(wrapper)
        {
            _wrapper2 = wrapper;
        }

        public bool IsAllowedValueObject(object value)
        {
            return _wrapper2.IsAllowedValueObject(value);
        }
    }

    public class GenericPropertyViewEditorWrapper : ITreeTableViewEditor2
    {

		// 633's tree-table view calls editors with its interface node type.
		Control ITreeTableViewEditor.BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) { return BeginEdit((TreeTableViewNode)node, nColumnIndex, cImmediate, ref bEditComplete); }
		/// <summary>
		/// As in the renderer wrapper, these casts throw InvalidCastException for nodes that are
		/// not TreeTableViewNode.
		/// </summary>
		object ITreeTableViewEditor.AcceptEdit(ITreeTableViewNode node, Control control) { return AcceptEdit((TreeTableViewNode)node, control); }
		bool ITreeTableViewEditor.OneClickEdit(ITreeTableViewNode node, int nColumnIndex) { return OneClickEdit((TreeTableViewNode)node, nColumnIndex); }
        private readonly IPropertyViewEditor _editor;

        public GenericPropertyViewEditorWrapper(IPropertyViewEditor editor)
        {
            _editor = editor;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // A new description is built per call, so the editor sees the cell's current value and
            // the view's current styling.
            IPropertyViewNodeDescription description = new PropertyViewNodeDescription(node, nColumnIndex);
            return _editor.BeginEdit(description, nColumnIndex, cImmediate, ref bEditComplete);
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // AcceptEdit receives no column index, so the description is always for column 1, the
            // value column in PropertyViewModel's layout.
            IPropertyViewNodeDescription description = new PropertyViewNodeDescription(node, 1);
            return _editor.AcceptEdit(description, control);
        }

        /// <summary>
        /// Virtual so a subclass can change the one-click decision; by default the wrapped editor
        /// decides.
        /// </summary>
        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            IPropertyViewNodeDescription description = new PropertyViewNodeDescription(node, nColumnIndex);
            return _editor.OneClickEdit(description, nColumnIndex);
        }

        #region ITreeTableViewEditor2 Member

        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            // For editors without IPropertyViewEditor2, the offset is silently ignored.
            if (_editor is IPropertyViewEditor2)
                ((IPropertyViewEditor2)_editor).SetPositionOffset(lPositionOffset, control);
        }

        public long GetPositionOffset(Control control)
        {
            // Editors without IPropertyViewEditor2 report an offset of 0.
            return _editor is IPropertyViewEditor2 ? ((IPropertyViewEditor2)_editor).GetPositionOffset(control) : 0;
        }

        #endregion
    }

}
