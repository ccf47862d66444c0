#region Using directives

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using System.Linq;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

#endregion

namespace PELTELOR.ElreVia.PropertyView.Editors
{
	/// <summary>
	/// A editor which can be associated with the nodes of a TreeTableView.
	/// The editor can be used to change the value associated with a specific cell.
	/// </summary>
	public class GenericPropertyViewEditor : ITreeTableViewEditor4, ITreeTableViewEditor3, ITreeTableViewEditor2, ITreeTableViewEditor
	{

		// 633's tree-table view calls editors with its interface node type.
		Control ITreeTableViewEditor.BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) { return BeginEdit((TreeTableViewNode)node, nColumnIndex, cImmediate, ref bEditComplete); }
		object ITreeTableViewEditor.AcceptEdit(ITreeTableViewNode node, Control control) { return AcceptEdit((TreeTableViewNode)node, control); }
		bool ITreeTableViewEditor.OneClickEdit(ITreeTableViewNode node, int nColumnIndex) { return OneClickEdit((TreeTableViewNode)node, nColumnIndex); }
		// Local members
		private static ITreeTableViewEditor _editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox;

        /// <summary>
        /// A single shared instance; the editor chosen in BeginEdit is kept in a static field that
        /// all cells share.
        /// </summary>
        private static GenericPropertyViewEditor _control = new GenericPropertyViewEditor();

        // Public properties

        public static GenericPropertyViewEditor Control
        {
            get { return _control; }
        }
        	#region ITreeTableViewEditor Members

	/// <summary>
	/// Starts the editing process for the currently associated node and value.
	/// </summary>
	/// <param name="node">The node on which editing is started</param>
	/// <param name="nColumnIndex">The zero based index of the column,
	/// for which an editor should be created.</param>
	/// <param name="cImmediate">The key pressed to start editing, '\0' otherwise</param>
	/// <param name="bEditComplete">Indicates that the editing process is already complete</param>
	/// <returns>A control that is used to edit the value</returns>
		public Control BeginEdit(
		TreeTableViewNode node,
		int nColumnIndex,
		char cImmediate,
		ref bool bEditComplete)
		{
			IPropertyViewItem propertyViewItem = GetPropertyItemFromNode(node);
			// The resolved editor is kept so AcceptEdit and the ITreeTableViewEditor2/3/4 members
			// forward to the same one.
			_editor = this.GetEditorFromPropertyItem(propertyViewItem);

			if (_editor == null)
			{
				_editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox;
			}
			return _editor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
		}

		/// <summary>
		/// Completes the editing process.
		/// </summary>
		/// <param name="node">The node whose value should be changed</param>
		/// <param name="control">The control that is used to edit the value</param>
		/// <returns>The modified value.</returns>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// AcceptEdit reuses the editor from BeginEdit, which built the control. It resolves
			// anew only if no editor was kept.
			if (_editor != null)
			{
				return _editor.AcceptEdit(node, control);
			}
			IPropertyViewItem propertyViewItem = GetPropertyItemFromNode(node);
			_editor = this.GetEditorFromPropertyItem(propertyViewItem);
			if (_editor == null)
			{
				_editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox;
			}
			return _editor.AcceptEdit(node, control);
		}

		/// <summary>
		/// Determines whether the value should be edited with one click
		/// </summary>
		/// <param name="node">The node in whose cell the left mouse button was clicked</param>
		/// <param name="nColumnIndex">The zero based index of the column,
		/// for which an editor should be created.</param>
		/// <returns>TRUE if the value should be edited with one click, FALSE otherwise</returns>
		public virtual bool OneClickEdit(
			TreeTableViewNode node,
			int nColumnIndex)
		{
			IPropertyViewItem propertyViewItem = GetPropertyItemFromNode(node);
			ITreeTableViewEditor editor = null;

			// Unlike GetEditorFromPropertyItem, this branch ignores extension overrides and
			// extension wrapping.
			if (propertyViewItem.EditorFactory != null)
			{
				editor = new GenericPropertyViewEditorWrapper(propertyViewItem.EditorFactory.CreatePropertyViewEditor(propertyViewItem.EditorGuid));
				return editor.OneClickEdit(node, nColumnIndex);
			}
			// Get editor from propertyItem
			editor = GetEditorFromPropertyItem(propertyViewItem);
			if (editor != null)
			{
				return editor.OneClickEdit(node, nColumnIndex);
			}
			// Reached only when no editor was resolved; flag properties then toggle with one
			// click.
			return propertyViewItem.Type == PropertyViewType.FLAG;
		}

			#endregion

		#region ITreeTableViewEditor2 Members

		/// <summary>
		/// Sets the caret position
		/// </summary>
		/// <param name="lPositionOffset">The caret position</param>
		/// <param name="control">The edit control of the TreeTableView</param>
		public void SetPositionOffset(
			long lPositionOffset,
			Control control)
		{
			ITreeTableViewEditor2 editor2 = _editor as ITreeTableViewEditor2;
			if (editor2 != null)
			{
				editor2.SetPositionOffset(lPositionOffset, control);
			}
		}

		/// <summary>
		/// Gets the caret position
		/// </summary>
		/// <param name="control">The edit control of the TreeTableView</param>
		/// <returns>The caret position</returns>
		public long GetPositionOffset(Control control)
		{
			ITreeTableViewEditor2 editor2 = _editor as ITreeTableViewEditor2;
			if (editor2 != null)
			{
				return editor2.GetPositionOffset(control);
			}
			return 0;
		}

		#endregion

		#region ITreeTableViewEditor3 Members

		/// <summary>
		/// The editor will update the bound value immediately as the value
		/// has changed and not only at the end of the editing process.
		/// </summary>
		public bool ImmediateUpdate
		{
			get
			{
				ITreeTableViewEditor3 editor3 = _editor as ITreeTableViewEditor3;
				if (editor3 != null)
				{
					return editor3.ImmediateUpdate;
				}
				return false;
			}
		}

		#endregion

		#region ITreeTableViewEditor4 Members

		/// <summary>
		/// Gets or sets if editor start from end edit
		/// </summary>
		public bool FromEndEdit
		{
			get
			{
				ITreeTableViewEditor4 editor4 = _editor as ITreeTableViewEditor4;
				if (editor4 != null)
				{
					return editor4.FromEndEdit;
				}
				return false;
			}
			set
			{
				ITreeTableViewEditor4 editor4 = _editor as ITreeTableViewEditor4;
				if (editor4 != null)
				{
					editor4.FromEndEdit = value;
				}
			}
		}

		/// <summary>
		/// Gets the old value of the current editor
		/// </summary>
		public object OldValue
		{
			get
			{
				ITreeTableViewEditor4 editor4 = _editor as ITreeTableViewEditor4;
				if (editor4 != null)
				{
					// A null old value is reported as false, the same as having no
					// ITreeTableViewEditor4.
					return editor4.OldValue ?? false;
				}
				return false;
			}
		}
		#endregion
		private IPropertyViewItem GetPropertyItemFromNode(TreeTableViewNode node)
		{
		    if (node == null)
		    {
		        throw new ArgumentNullException("node");
		    }
		    var view = node.View;
		    if (view == null)
		    {
		        throw new ArgumentException("The node is not associated with a view.");
		    }
		    var model = view.GetModelNode(node);
		    if (model == null)
		    {
		        throw new ArgumentException("The node is not associated with a model node.");
		    }
		    var node2 = model as PropertyNode;
		    if (node2 == null)
		    {
		        throw new ArgumentException("The model node is no property node.");
		    }
		    // Every step throws rather than returning null, so callers can use the item without
		    // checking.
		    return (IPropertyViewItem)node2.PropertyItem;
		}
		private ITreeTableViewEditor GetEditorFromPropertyItem(IPropertyViewItem propertyViewItem)
		{
			ITreeTableViewEditor editor = null;
            // If any extension asks for a constant editor, the item's own editor factory is
            // skipped.
            bool bOverrideEditor = APEnvironment.PropertyViewExtensions.Any(extension => extension.UseConstantTreeTableViewEditor(propertyViewItem));
            if (propertyViewItem.EditorFactory != null && !bOverrideEditor)
            {
                editor = new GenericPropertyViewEditorWrapper(propertyViewItem.EditorFactory.CreatePropertyViewEditor(propertyViewItem.EditorGuid));
            }
            else
            {
                // The first extension to return a non-null editor wins, in enumeration order.
                editor = APEnvironment.PropertyViewExtensions.Select(extension => extension.CreateTreeTableViewEditor(propertyViewItem)).OfType<ITreeTableViewEditor>().FirstOrDefault(e => e != null);

                if (editor == null)
                {
                    switch (propertyViewItem.Type)
                    {
                        case PropertyViewType.EXPRESSION:
                            editor = ExpressionTextBoxTreeTableViewEditor.TextBox;
                            break;
                        case PropertyViewType.FLAG:
                            editor = CheckBoxTreeTableViewEditor.CheckBox;
                            break;
                        case PropertyViewType.COLORARRAY:
                            // A jagged object array in Tag selects the grouped colour table;
                            // otherwise a Color[] may give a flat list.
                            Object[][] colors = propertyViewItem.Tag as Object[][];
                            if (colors != null)
                            {
                                editor = new ColorTreeTableViewEditor(colors, true);
                                (editor as ColorTreeTableViewEditor).CustomColors = OptionsHelper.GetColorEditorCustomColors(PropertyView.OPTION_GUID);
                            }
                            else
                            {
                                editor = new ColorTreeTableViewEditor(false, false, true);
                                (editor as ColorTreeTableViewEditor).Colors = null;
                                (editor as ColorTreeTableViewEditor).CustomColors = OptionsHelper.GetColorEditorCustomColors(PropertyView.OPTION_GUID);
                                var values = propertyViewItem.Tag as Color[];
                                if (values != null)
                                {
                                    (editor as ColorTreeTableViewEditor).Colors = values;
                                }
                            }
                            break;
                        case PropertyViewType.FONT:
                            editor = ColorFontViewEditor.ColorFontEditor;
                            break;
                        case PropertyViewType.PROPERTYOBJECT:
                            ArrayList arlist = null;
                            ILocalizablePropertyViewObjectWrapper loObjWrapper = propertyViewItem.ObjectWrapper as ILocalizablePropertyViewObjectWrapper;
                            if (loObjWrapper != null)
                            {
                                arlist = loObjWrapper.LocalizedArrayListObject;
                            }
                            // If there is no localized list, the plain list is used.
                            if (arlist == null)
                            {
                                arlist = propertyViewItem.ObjectWrapper.ArrayListObject;
                            }
                            editor = new FixedChoiceTreeTableViewEditor(arlist);
                            break;

                        case PropertyViewType.MULTILINESTRING:
                            editor = MultiLineTextBoxTreeTableViewEditor.TextBox;
                            break;
                        case PropertyViewType.GRADIENTCOLOR:
                            {
                                bool bUseBrightness = false;
                                // A missing or non-bool Tag means the gradient editor is built
                                // without brightness.
                                if (propertyViewItem.Tag is Boolean)
                                {
                                    bUseBrightness = (bool)propertyViewItem.Tag;
                                }

                                editor = new GradientEditor(bUseBrightness);
                            }
                            break;
                        case PropertyViewType.PRESETVALUE:
                            editor = new SetValueRangeTextBoxTreeTableViewEditor(propertyViewItem.Tag as String);
                            break;
                        case PropertyViewType.DROPDOWNEDITABLE:
                            // Tag must be non-null, or ToString throws. "5" gives 5 items and no
                            // command, "5;" gives 5 and an empty command, and "5;cmd" gives 5 and
                            // "cmd". Three or more parts keep 0 items.
                            String[] itemParams = propertyViewItem.Tag.ToString().Split(';');
                            short itemCount = 0;
                            String showWindowCommand = String.Empty;
                            // if only one ';' the format is 'numberOfItems;'
                            // if non of ';' the format is 'numberOfItems'
                            // in all other cases the format is 'numberOfItems;showWindowCommand'
                            if (itemParams.Length == 1)
                            {
                                itemCount = Convert.ToInt16(itemParams[0]);
                            }
                            else if (itemParams.Length == 2)
                            {
                                itemCount = Convert.ToInt16(itemParams[0]);
                                showWindowCommand = itemParams[1];
                            }
                            editor = new DropDownEditableTreeTableViewEditor(itemCount, showWindowCommand);
                            break;
                        
						case PropertyViewType.TRANSPARENCYVALUE:
                            // Tag must be a boxed uint; any other type throws
                            // InvalidCastException.
                            editor = new OpacityValueTreeTableViewEditor((uint)(propertyViewItem.Tag));
                            break;
            
            			case PropertyViewType.POINT:
                        case PropertyViewType.PERCENT:
                        case PropertyViewType.COORDINATE:
                        case PropertyViewType.BOOL:
                        case PropertyViewType.STRING:
                        default:
                            editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox;
                            break;
                    }
                }
            }

            // Every extension may wrap the editor in turn, so wrappers stack in enumeration order.
            // A result that is not an editor is ignored.
            foreach (IPropertyViewExtension extension in APEnvironment.PropertyViewExtensions)
            {
                object newObject = editor;
                extension.WrapTreeTableViewEditor(propertyViewItem, bOverrideEditor, ref newObject);
                var newEditor = newObject as ITreeTableViewEditor;
                if (newEditor != null)
                {
                    editor = newEditor;
                }
            }
			return editor;
		}
	}
}
