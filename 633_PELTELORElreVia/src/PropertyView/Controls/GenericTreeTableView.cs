/*
 * Chooses the renderer and editor for each property grid cell at draw and edit time, based on the
 * PropertyItem behind the view node. Both dispatchers walk from view node to model node to
 * PropertyNode to PropertyItem, throwing ArgumentException when a link is missing. They prefer a
 * factory set on the item, called with its Guid, and otherwise switch on PropertyType.
 * StringChoiceTreeTableViewEditor is a combo box editor over a fixed item list, which can wrap the
 * chosen string in apostrophes. The chosen renderer or editor is kept in a static field, shared by
 * every instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
	#region DefaultRenderer

	public class GenericTreeTableViewRenderer : ITreeTableViewRenderer
	{
		//default renderer set if no renderer could be found
		private static ITreeTableViewRenderer _renderer = LabelTreeTableViewRenderer.NormalString;

		private static GenericTreeTableViewRenderer _control = new GenericTreeTableViewRenderer();

		public static GenericTreeTableViewRenderer Control
		{
			get { return _control; }
		}

		#region ITreeTableViewRenderer Members

		/// <summary>
		/// Resolves the property item for the node, picks a renderer for the column and delegates
		/// the drawing to it.
		/// </summary>
		public void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if( node == null )
				throw new ArgumentNullException("node");

			ITreeTableView view = node.View;
			if( view == null )
				throw new ArgumentException("The node is not associated with a view.");

			ITreeTableNode modelNode = view.GetModelNode(node);
			if( modelNode == null )
				throw new ArgumentException("The node is not associated with a model node.");

			PropertyNode propertyNode = modelNode as PropertyNode;
			if( propertyNode == null )
				throw new ArgumentException("The model node is no property grid node.");

            IPropertyItem propertyItem = propertyNode.PropertyItem;

            _renderer = GetRendererFromPropertyItem(propertyItem, nColumnIndex);

			// A factory may return null, so the plain label renderer is used as the fallback.
			if( _renderer == null )
				_renderer = LabelTreeTableViewRenderer.NormalString;
			_renderer.DrawCell(node, nColumnIndex, g);
		}

        public Rectangle GetEditableArea(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
            if (node == null)
                throw new ArgumentNullException("node");

            // The whole label portion of the cell counts as editable, whatever the property type.
            return node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
        }
		/// <summary>
		/// Get the prefered Width of the columns.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="nColumnIndex">Index of the column in the columns-collection.</param>
		/// <param name="g">Graphics</param>
		/// <returns>The width.</returns>
        public int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // The width is fixed and ignores node and column; the delegated renderers are not
            // consulted.
            return 100;//defaultvalue
        }

        public string GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex)
        {
            // The chosen renderer is not asked, so callers of this method always get an empty
            // string.
            return "";//show nothing by default
        }

        #endregion

        #region Renderer for property item
        /// <summary>
        /// Column 0 always shows the name as a label, in category style for CATEGORY items. For
        /// example, a BOOL item without a factory gets the label renderer in column 0 and the
        /// CheckBox renderer in column 1.
        /// </summary>
        private ITreeTableViewRenderer GetRendererFromPropertyItem(IPropertyItem propertyItem, int nColumnIndex)
        {
            ITreeTableViewRenderer viewRenderer = null;

            if (nColumnIndex == 0)
            {
                if (propertyItem.Type == PropertyType.CATEGORY)
                {
                    viewRenderer = CategoryLabelTreeTableViewRenderer.CategoryString;
                }
                else
                {
                    viewRenderer = LabelTreeTableViewRenderer.NormalString;
                }
            }
            else
            {
                // A renderer factory takes precedence over the property type, even for BOOL or
                // COLOR. Its result may be null, which DrawCell handles.
                if (propertyItem.RendererFactory != null)
                {
                    viewRenderer = propertyItem.RendererFactory.CreateTreeTableViewRenderer(propertyItem.RendererGuid);
                }
                else
                {
                    switch (propertyItem.Type)
                    {
                        case PropertyType.BOOL:
                            {
                                viewRenderer = CheckBoxTreeTableViewRenderer.CheckBox;
                                break;
                            }
                        case PropertyType.CATEGORY:
                            {
                                viewRenderer = CategoryLabelTreeTableViewRenderer.CategoryString;
                                break;
                            }
                        case PropertyType.COLOR:
                            {
                                viewRenderer = ColorLabelTreeTableViewRenderer.ColorLabel;
                                break;
                            }
                        case PropertyType.FONT:
                            {
                                // for the moment we can't have more than one renderer
                                viewRenderer = ColorFontTreeTableViewRenderer.ColorLabel;
                                // FONT cells therefore must hold a ColorFont value, since that
                                // renderer casts the cell to it.
                                break;
                            }
                        case PropertyType.ENUM:
                            {
                                // A new renderer is built on every draw from the wrapper's list,
                                // so ENUM items need ObjectWrapper set.
                                viewRenderer = new FixedChoiceTreeTableViewRenderer(propertyItem.ObjectWrapper.ArrayListObject);
                                break;
                            }
                        case PropertyType.FILE:
                        default:
                            {
                                viewRenderer = LabelTreeTableViewRenderer.NormalString;
                                break;
                            }
                    }
                }
            }//end else (nColumnIndex == 0)

            return viewRenderer;
        }
        #endregion
    }

	#endregion

	#region DefaultEditor

	public class StringChoiceTreeTableViewEditor : ITreeTableViewEditor
	{
		/// <summary>
		/// Stays false when the single-argument constructor is used.
		/// </summary>
		private readonly bool _bSorted;
		private readonly ArrayList _items = new ArrayList();
		/// <summary>
		/// Maps each displayed string back to its original item. It is rebuilt by every BeginEdit,
		/// so AcceptEdit matches the most recent BeginEdit on this instance.
		/// </summary>
		private readonly Hashtable _htStringToItem = new Hashtable();
		/// <summary>
		/// When true, quotes are stripped from the shown value on entry and added back around the
		/// result on accept.
		/// </summary>
		private readonly bool _bResultWithApostrophe = true;

		public StringChoiceTreeTableViewEditor(ICollection items)
		{
			_items.AddRange(items);
		}

		public StringChoiceTreeTableViewEditor(ICollection items, bool bResultWithApostrophe, bool bSorted)
		{
			_items.AddRange(items);
			_bResultWithApostrophe = bResultWithApostrophe;
			_bSorted = bSorted;
		}

		public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, 
			char cImmediate, ref bool bEditComplete)
		{
			if( node == null )
				throw new ArgumentNullException("node");
			ITreeTableView view = node.View;
			if( view == null )
				throw new ArgumentException("The node is not associated with a view.");

			// The cell must hold a string. The first and last characters are removed without
			// checking what they are: "'Red'" becomes "Red", while "''" has length 2 and stays as
			// is.
			string stOldStringValue = (string)node.CellValues[nColumnIndex];
			if (stOldStringValue.Length>2 && _bResultWithApostrophe)
			{
				stOldStringValue = stOldStringValue.Substring(1, stOldStringValue.Length - 2);//remove ""
			}

			ComboBox control = new ComboBox();
			control.BackColor = view.BackColor;
			control.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
			control.DropDownStyle = ComboBoxStyle.DropDown;
			control.Font = view.Font;
			control.ForeColor = view.ForeColor;
			control.IntegralHeight = true;
			control.Sorted = _bSorted;

			// Hashtable.Add throws on a duplicate key, so the items must convert to distinct
			// strings.
			_htStringToItem.Clear();
			int nIndex = 0;
			int nCurrentIndex = 0;

			string currentItem = String.Empty;
			foreach( object item in _items )
			{
				string stStringValue = ConvertToString(item);
				// If several items match, the last one wins. With no match, index 0 is chosen in
				// the unsorted case.
				if (stStringValue.Equals(stOldStringValue))
				{
					nIndex = nCurrentIndex;
					currentItem = stStringValue;
				}

				control.Items.Add(stStringValue);
				_htStringToItem.Add(stStringValue, item);
				nCurrentIndex++;
			}

			if (_bSorted)
			{
				// A sorted combo reorders its entries, so the index counted in list order would
				// not line up. The match is therefore selected by its string value.
				control.SelectedItem = currentItem;
			}
			else
			{
				control.SelectedIndex = nIndex;
			}
			return control;
		}

		/// <summary>
		/// With a selection, returns either the quoted display string or the original item from the
		/// map. For example, picking "Red" gives "'Red'" when quoting is on, and the Red item
		/// itself when it is off. Typed text that matches no entry is returned as is, without
		/// quotes.
		/// </summary>
		public object AcceptEdit(ITreeTableViewNode node, Control control)
		{
			if( ((ComboBox)control).SelectedIndex >= 0 )
			{
				object selected = ((ComboBox)control).SelectedItem;
				object _selectedValue = _htStringToItem[selected];
				if (_bResultWithApostrophe)
				{
					return "'" + selected + "'";
				}
				else
				{
					return _selectedValue;
				}
			}
			else
			{
				// User-entered text.
				return ((ComboBox)control).Text;
			}
		}

		public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
        {
			return false;
		}

		/// <summary>
		/// Returns null for a null value or when no converter can produce a string.
		/// </summary>
		protected virtual String ConvertToString(Object value)
		{
			if( value != null )
			{
				TypeConverter converter = TypeDescriptor.GetConverter(value);
				if( converter != null && converter.CanConvertTo(typeof(String)) )
				{
					return converter.ConvertToString(value);
				}
			}
			return null;
		}
	}

	#region DefaultEditor

	public class GenericTreeTableViewEditor : ITreeTableViewEditor
	{
		/// <summary>
		/// Overwritten on each call. BeginEdit and AcceptEdit each resolve the editor again instead
		/// of relying on the value left here.
		/// </summary>
		private static ITreeTableViewEditor _editor = TextBoxTreeTableViewEditor.TextBox;
		private static GenericTreeTableViewEditor _control = new GenericTreeTableViewEditor();
		
		public static GenericTreeTableViewEditor Control
		{
			get { return _control; }
		}

		/// <summary>
		/// Resolves the property's editor and passes the whole edit start to it, falling back to
		/// the plain text box.
		/// </summary>
		public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex,	char cImmediate, ref bool bEditComplete)
		{
            IPropertyItem propertyItem = GetPropertyItemFromNode(node);
            _editor = GetEditorFromPropertyItem(propertyItem);

			if( _editor == null )
				_editor = TextBoxTreeTableViewEditor.TextBox;

			return _editor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
		}

		/// <summary>
		/// The editor is resolved again from the item. For ENUM this creates a new
		/// FixedChoiceTreeTableViewEditor, not the instance that began the edit.
		/// </summary>
		public object AcceptEdit(ITreeTableViewNode node, Control control)
		{
            IPropertyItem propertyItem = GetPropertyItemFromNode(node);
            _editor = GetEditorFromPropertyItem(propertyItem);

			if( _editor == null )
				_editor = TextBoxTreeTableViewEditor.TextBox;

			return _editor.AcceptEdit(node, control);
		}

		/// <summary>
		/// A factory editor decides for itself, with a null result falling back to the text box
		/// editor. Without a factory, only BOOL cells edit on one click.
		/// </summary>
		public virtual bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
        {
            IPropertyItem propertyItem = GetPropertyItemFromNode(node);

            // Check for a custom editor factory and create an editor with it if necessary.
			if (propertyItem.EditorFactory != null)
			{
                ITreeTableViewEditor viewEditor = propertyItem.EditorFactory.CreateTreeTableViewEditor(propertyItem.EditorGuid);
                if (viewEditor == null)
                    viewEditor = TextBoxTreeTableViewEditor.TextBox;
                return viewEditor.OneClickEdit(node, nColumnIndex);
			}

            if (propertyItem.Type == PropertyType.BOOL)
                return true;

			return false;
		}

		private IPropertyItem GetPropertyItemFromNode(ITreeTableViewNode node)
		{
            if (node == null)
                throw new ArgumentNullException("node");

            ITreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            ITreeTableNode modelNode = view.GetModelNode(node);
            if (modelNode == null)
                throw new ArgumentException("The node is not associated with a model node.");

            PropertyNode propertyNode = modelNode as PropertyNode;
            if (propertyNode == null)
                throw new ArgumentException("The model node is no property node.");

            return propertyNode.PropertyItem;
        }

        /// <summary>
        /// A factory takes precedence over the type and may return null, which the callers replace
        /// with the text box editor.
        /// </summary>
        private ITreeTableViewEditor GetEditorFromPropertyItem(IPropertyItem propertyItem)
        {
            ITreeTableViewEditor fontEditor = null;

            if (propertyItem.EditorFactory != null)
            {
                fontEditor = propertyItem.EditorFactory.CreateTreeTableViewEditor(propertyItem.EditorGuid);
            }
            else
            {
                switch (propertyItem.Type)
                {
                    case PropertyType.EXPRESSION:
                        {
                            fontEditor = ExpressionTextBoxTreeTableViewEditor.TextBox;
                            break;
                        }

                    case PropertyType.BOOL:
                        {
                            fontEditor = CheckBoxTreeTableViewEditor.CheckBox;
                            break;
                        }

                    case PropertyType.COLOR:
                        {
                            fontEditor = ColorTreeTableViewEditor.ColorEditor;
                            break;
                        }

                    case PropertyType.FONT:
                        {
                            fontEditor = ColorFontTreeTableViewEditor.ColorFontEditor;
                            break;
                        }

                    case PropertyType.ENUM:
                        {
                            fontEditor = new FixedChoiceTreeTableViewEditor(propertyItem.ObjectWrapper.ArrayListObject);
                            break;
                        }

                    // FILE and CATEGORY items are edited as plain text, the same as any unlisted
                    // type.
                    case PropertyType.FILE:
                    case PropertyType.CATEGORY:
                    default:
                        fontEditor = TextBoxTreeTableViewEditor.TextBox;
                        break;
                }
            }
            return fontEditor;
		}
	}

	#endregion
	#endregion
}
