/*
 * Routes PropertyView cell editing to a concrete editor chosen for each property item. BeginEdit
 * resolves the node to its IPropertyViewItem, picks an editor and stores it in the static _editor.
 * AcceptEdit and the ITreeTableViewEditor2 to 4 members then forward to that field, so they act on
 * the editor chosen by the latest BeginEdit across all instances. The selection order is as
 * follows. An item's EditorFactory is used unless some extension asks for a constant editor.
 * Otherwise the first editor an extension creates is used, or else a default chosen by
 * PropertyViewType. Every extension may then wrap the result.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Controls;

namespace PELTELOR.ElreVia.PropertyView2.Editors {

	/// <summary>
	/// One an only <see cref="ITreeTableViewEditor"/> for the PropertyView.
	/// </summary>
	public class GenericPropertyViewEditor : ITreeTableViewEditor4 {
		/// <summary>
		/// Static and shared by every instance; starts as the text box editor so forwarding members
		/// have a target before any BeginEdit.
		/// </summary>
		private static ITreeTableViewEditor _editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox;

		/// <summary>
		/// An instance of GenericPropertyViewEditor usable from other classes.
		/// </summary>
		public static GenericPropertyViewEditor Control { get; } = new GenericPropertyViewEditor();

		/// <summary>
		/// Sets up the in-place editor when a PropertyView cell is to be edited.
		/// </summary>
		/// <param name="node">The <see cref="ITreeTableViewNode"/> that is to be edited.</param>
		/// <param name="nColumnIndex">A zero-based index pointing to the column in which the cell resides.</param>
		/// <param name="cImmediate">Set it to '\0' if the event that caused the BeginEdit call is a mouse click.<para/>Set it to the character the in-place editor should be initialized to contain in any other case.</param>
		///
		///<returns>The <see cref="Control"/> that edits the value.</returns>
		public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) {
			// Throws if the node lacks a view, a model node or a property node.
			IPropertyViewItem propertyViewItem = GetPropertyItemFromNode(node);
			// If selection yields null, the plain text box editor is used instead.
			_editor = GetEditorFromPropertyItem(propertyViewItem);
			if (_editor == null) {
				_editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox;
			}

			return _editor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
		}


		/// <summary>
		/// Determines the editor to apply the changes on and reads the editor's value.
		/// </summary>
		/// <param name="node">The <see cref="ITreeTableViewNode"/> that was edited.</param>
		/// <param name="control">The <see cref="Control"/> which was used to edit the node.</param>
		/// <returns>Returns the edited value.</returns>
		public object AcceptEdit(ITreeTableViewNode node, Control control) {
			// Forwards to the editor picked by the latest BeginEdit; the else branch repeats that
			// selection when none is stored.
			if (_editor != null) {
				return _editor.AcceptEdit(node, control);
			} else {
				IPropertyViewItem propertyViewItem = GetPropertyItemFromNode(node);
				_editor = GetEditorFromPropertyItem(propertyViewItem);
				if (_editor == null) {
					_editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox;
				}

				return _editor.AcceptEdit(node, control);
			}
		}

		/// <summary>
		/// <see cref="ITreeTableViewEditor.OneClickEdit"/>
		/// </summary>
		public virtual bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex) {
			// Builds a fresh editor and leaves _editor unchanged.
			IPropertyViewItem propertyViewItem = GetPropertyItemFromNode(node);

			// Here a factory editor is used without the constant-editor check and without
			// extension wrapping.
			if (propertyViewItem.EditorFactory != null) {
				ITreeTableViewEditor editor = new GenericPropertyViewEditorWrapper(propertyViewItem.EditorFactory.CreatePropertyViewEditor(propertyViewItem.EditorGuid));
				return editor.OneClickEdit(node, nColumnIndex);
			} else {
				ITreeTableViewEditor editor = GetEditorFromPropertyItem(propertyViewItem);
				if (editor != null) {
					return editor.OneClickEdit(node, nColumnIndex);
				}
			}

			// Reached only when no editor was found; Boolean items then edit on one click.
			return propertyViewItem.Type == PropertyViewType.BOOL;
		}

		/// <summary>
		/// <see cref="ITreeTableViewEditor2.SetPositionOffset"/>.
		/// </summary>
		public void SetPositionOffset(long lPositionOffset, Control control) {
			(_editor as ITreeTableViewEditor2)?.SetPositionOffset(lPositionOffset, control);
		}

		/// <summary>
		/// <see cref="ITreeTableViewEditor2.GetPositionOffset"/>
		/// </summary>
		public long GetPositionOffset(Control control) {
			// Returns 0 when the current editor does not implement ITreeTableViewEditor2.
			return (_editor as ITreeTableViewEditor2)?.GetPositionOffset(control) ?? 0;
		}

		/// <summary>
		/// <see cref="ITreeTableViewEditor3.ImmediateUpdate"/>
		/// </summary>
		public bool ImmediateUpdate {
			// False when the current editor does not implement ITreeTableViewEditor3.
			get { return (_editor as ITreeTableViewEditor3)?.ImmediateUpdate ?? false; }
		}

		/// <summary>
		/// <see cref="ITreeTableViewEditor4.FromEndEdit"/>
		/// </summary>
		public bool FromEndEdit {
			get { return (_editor as ITreeTableViewEditor4)?.FromEndEdit ?? false; }
			// Setting is ignored when the current editor does not implement ITreeTableViewEditor4.
			set {
				ITreeTableViewEditor4 editor = _editor as ITreeTableViewEditor4;
				if (editor != null) {
					editor.FromEndEdit = value;
				}
			}
		}

		public object OldValue {
			// Returns boxed false when the editor lacks ITreeTableViewEditor4 or its OldValue is
			// null.
			get { return (_editor as ITreeTableViewEditor4)?.OldValue ?? false; }
		}

		private IPropertyViewItem GetPropertyItemFromNode(ITreeTableViewNode node) {
			if (node == null) {
				throw new ArgumentNullException(nameof(node));
			}

			ITreeTableView view = node.View;
			if (view == null) {
				throw new ArgumentException("The node is not associated with a view.");
			}

			ITreeTableNode modelNode = view.GetModelNode(node);
			if (modelNode == null) {
				throw new ArgumentException("The node is not associated with a model node.");
			}

			IPropertyNode propertyNode = modelNode as IPropertyNode;
			if (propertyNode == null) {
				throw new ArgumentException("The model node is no property node.");
			}

			// The cast throws if the property item is not an IPropertyViewItem.
			return (IPropertyViewItem)propertyNode.PropertyItem;
		}

		private ITreeTableViewEditor GetEditorFromPropertyItem(IPropertyViewItem propertyViewItem) {
			ITreeTableViewEditor editor = null;

			// True if any single extension asks for a constant editor for this item.
			bool useConstant = APEnvironment.PropertyView2Extensions.Any((IPropertyView2Extension extension) => extension.UseConstantTreeTableViewEditor(propertyViewItem));

			if (propertyViewItem.EditorFactory != null && !useConstant) {
				editor = new GenericPropertyViewEditorWrapper(propertyViewItem.EditorFactory.CreatePropertyViewEditor(propertyViewItem.EditorGuid));
			} else {
				// Extensions are asked in order, and the first non-null editor wins; with none,
				// the type default is used.
				editor = APEnvironment.PropertyView2Extensions.Select((IPropertyView2Extension extension) => extension.CreateTreeTableViewEditor(propertyViewItem)).OfType<ITreeTableViewEditor>().FirstOrDefault((e) => e != null)
					?? GetDefaultEditor(propertyViewItem);
			}

			// Each extension may replace the editor through the ref argument, so later extensions
			// wrap earlier wrappers. A null result is ignored and the previous editor is kept.
			foreach (IPropertyView2Extension extension in APEnvironment.PropertyView2Extensions) {
				ITreeTableViewEditor oldEditor = editor;
				extension.WrapTreeTableViewEditor(propertyViewItem, useConstant, ref oldEditor);
				if (oldEditor != null) {
					editor = oldEditor;
				}
			}

			return editor;
		}

		private static ITreeTableViewEditor GetDefaultEditor(IPropertyViewItem propertyViewItem) {
			ITreeTableViewEditor editor;
			switch (propertyViewItem.Type) {
			case PropertyViewType.EXPRESSION:
				editor = ExpressionTextBoxTreeTableViewEditor.TextBox;
				break;
			case PropertyViewType.BOOL:
				editor = CheckBoxTreeTableViewEditor.CheckBox;
				break;
			case PropertyViewType.COLOR:
				editor = GetColorEditor(propertyViewItem);
				break;
			case PropertyViewType.FONT:
				editor = ColorFontViewEditor.ColorFontEditor;
				break;
			case PropertyViewType.ENUM:
				ArrayList lst = null;
				// A localized choice list is preferred; the wrapper's plain list is the fallback.
				ILocalizablePropertyViewObjectWrapper localizableWrapper = propertyViewItem.ObjectWrapper as ILocalizablePropertyViewObjectWrapper;
				if (localizableWrapper != null) {
					lst = localizableWrapper.LocalizedArrayListObject;
				}
				if (lst == null) {
					lst = propertyViewItem.ObjectWrapper.ArrayListObject;
				}
				editor = new FixedChoiceTreeTableViewEditor(lst);
				break;
			case PropertyViewType.MULTILINESTRING:
				editor = MultiLineTextBoxTreeTableViewEditor.TextBox;
				break;
			case PropertyViewType.GRADIENTCOLOR:
				bool bUseTransparency = false;
				object objTag = propertyViewItem.Tag;
				// Transparency is enabled only when Tag is a boxed true; any other Tag leaves it
				// off.
				if (objTag is bool) {
					bool bTag = (bool)objTag;
					bUseTransparency = bTag;
				}
				editor = new GradientEditor(bUseTransparency);
				break;
			case PropertyViewType.INTVALUERANGE:
				// A Tag that is not a string is passed on as null.
				editor = new SetValueRangeTextBoxTreeTableViewEditor(propertyViewItem.Tag as string);
				break;
			case PropertyViewType.DROPDOWNEDITABLE: {
					// Tag has the form "max;regex". For example, "10;^a+$" gives 10 and "^a+$",
					// and "10" gives 10 and an empty pattern. Three or more parts leave 0 and
					// empty, and a non-numeric or out-of-range max makes Convert.ToInt16 throw.
					string[] tag = propertyViewItem.Tag.ToString().Split(new char[] { ';' });
					Int16 iMaxStrings = 0;
					string stRegEx = string.Empty;

					if (tag.Length == 1) {
						iMaxStrings = Convert.ToInt16(tag[0]);
					} else if (tag.Length == 2) {
						iMaxStrings = Convert.ToInt16(tag[0]);
						stRegEx = tag[1];
					}
					editor = new DropDownEditableTreeTableViewEditor(iMaxStrings, stRegEx);
				}
				break;
			case PropertyViewType.ENABLEDSTATE:
				// The unboxing cast needs Tag to be a boxed UInt32 and throws for any other type.
				editor = new OpacityValueTreeTableViewEditor((UInt32)propertyViewItem.Tag);
				break;


			default:
				editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox;
				break;
			}

			return editor;
		}
		private static ITreeTableViewEditor GetColorEditor(IPropertyViewItem propertyViewItem) {
			ITreeTableViewEditor editor;
			// A jagged object array in Tag selects the named-color editor; otherwise a Color[] in
			// Tag supplies the palette.
			object[][] namedColors = propertyViewItem.Tag as object[][];
			if (namedColors != null) {
				editor = new ColorTreeTableViewEditor(namedColors, true);
				((ColorTreeTableViewEditor)editor).CustomColors = OptionsHelper.GetColorEditorCustomColors(PropertyView2.OPTION_GUID);
			} else {
				// The palette is cleared first, so it stays null unless Tag holds a Color[].
				editor = new ColorTreeTableViewEditor(false, false, true);
				((ColorTreeTableViewEditor)editor).Colors = null;
				((ColorTreeTableViewEditor)editor).CustomColors = OptionsHelper.GetColorEditorCustomColors(PropertyView2.OPTION_GUID);
				Color[] colors = propertyViewItem.Tag as Color[];
				if (colors != null) {
					((ColorTreeTableViewEditor)editor).Colors = colors;
				}
			}

			return editor;
		}
	}
}
