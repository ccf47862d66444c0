using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Controls;

namespace PELTELOR.ElreVia.PropertyView2.Renderers {

	/// <summary>
	/// The one and only renderer for the PropertyView.
	/// </summary>
	public class GenericPropertyViewRenderer : ITreeTableViewRenderer {
		/// <summary>
		/// An instance of GenericPropertyViewRenderer usable from other classes.
		/// </summary>
		public static GenericPropertyViewRenderer Control { get; } = new GenericPropertyViewRenderer();
		
		/// <summary>
		/// Draws the <see cref="PropertyView"/> cell at a specific node and column on a given <see cref="Graphics"/> context.
		/// </summary>
		/// <param name="node">The node which should be drawn.</param>
		/// <param name="nColumnIndex">The cells' column index.</param>
		/// <param name="g">The <see cref="Graphics"/> context on which the renderer should draw.</param>
		public void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g) {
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

			IPropertyViewItem propertyViewItem = (IPropertyViewItem)propertyNode.PropertyItem;
			// A null renderer from the lookup falls back to the culture-invariant label, so every
			// property node gets drawn.
			ITreeTableViewRenderer renderer = GetRendererFromPropertyItem(propertyViewItem, nColumnIndex) ?? LabelCultureInvariantTreeTableViewRenderer.NormalString;
			renderer.DrawCell(node, nColumnIndex, g);
		}

		/// <summary>
		/// Called by the <see cref="PropertyView"/> to determine the editable rectangle of a cell.
		/// </summary>
		/// <param name="node">The <see cref="ITreeTableViewNode"/> whose editing area is requested.</param>
		/// <param name="nColumnIndex">A zero-based index pointing the column at which the node is.</param>
		/// <param name="g">The <see cref="Graphics"/>-Context.</param>
		/// <returns>The bounding rectangle of the edit box; <see cref="Rectangle.Empty"/>, if the cell is not editable.</returns>
		public Rectangle GetEditableArea(ITreeTableViewNode node, int nColumnIndex, Graphics g) {
			// Throws for a null node, a node without a view or model node, or a model node that is
			// not an IPropertyNode.
			ITreeTableViewRenderer renderer = GetRendererFromTreeTableViewNode(node, nColumnIndex);
			Rectangle editableArea = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
			// Only a null renderer falls back to the node's own editable bounds; any renderer
			// decides the area itself.
			if (renderer == null) {
				return editableArea;
			} else {
				return renderer.GetEditableArea(node, nColumnIndex, g);
			}
		}

		/// <summary>
		/// Returns the preferred width of the auto column if its cell is drawn with this renderer.
		/// </summary>
		/// <param name="node">The <see cref="ITreeTableViewNode"/> that is to be drawn.</param>
		/// <param name="nColumnIndex">A zero-based index pointing the column of the cell to draw.</param>
		/// <param name="g">The <see cref="Graphics"/> on which the renderer should draw.</param>
		/// <returns>The width to be used for the auto column if its cell is drawn with this renderer.</returns>
		public int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g) {
			ITreeTableViewRenderer renderer = GetRendererFromTreeTableViewNode(node, nColumnIndex);
			if (renderer == null) {
				// Without a renderer the auto column gets a fixed width of 100.
				return 100;
			}
			return renderer.GetPreferredWidth(node, nColumnIndex, g);
		}

		public string GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex) {
			ITreeTableViewRenderer renderer = GetRendererFromTreeTableViewNode(node, nColumnIndex);
			if (renderer == null) {
				return "";
			}
			return renderer.GetStringRepresentation(node, nColumnIndex);
		}

		private ITreeTableViewRenderer GetRendererFromTreeTableViewNode(ITreeTableViewNode node, int nColumnIndex) {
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

			IPropertyViewItem propertyViewItem = (IPropertyViewItem)propertyNode.PropertyItem;
			return GetRendererFromPropertyItem(propertyViewItem, nColumnIndex);
		}

		/// <summary>
		/// Column 0 always shows the label; other columns use the item's factory, then the first
		/// extension that returns a renderer, then the type default.
		/// </summary>
		private ITreeTableViewRenderer GetRendererFromPropertyItem(IPropertyViewItem propertyViewItem, int nColumnIndex) {
			ITreeTableViewRenderer ret = null;

			if (nColumnIndex == 0) {
				if (propertyViewItem.Type == PropertyViewType.CATEGORY) {
					ret = CategoryLabelTreeTableViewRenderer.CategoryString;
				} else {
					ret = LabelCultureInvariantTreeTableViewRenderer.NormalString;
				}
			} else if (propertyViewItem.RendererFactory != null) {
				ret = new GenericPropertyViewRendererWrapper(propertyViewItem.RendererFactory.CreatePropertyViewRenderer(propertyViewItem.RendererGuid));
			} else {
				// Extensions are asked in order and the first non-null renderer wins; the default
				// is built only if none answers.
				ret = APEnvironment.PropertyView2Extensions.Select((IPropertyView2Extension extension) => extension.CreateTreeTableViewRenderer(propertyViewItem)).OfType<ITreeTableViewRenderer>().FirstOrDefault((r) => r != null)
					?? GetDefaultRenderer(propertyViewItem);
			}

			// Every extension may wrap the chosen renderer, even in column 0; a null left in the
			// ref argument keeps the previous renderer, so wrappers stack in extension order.
			foreach (IPropertyView2Extension extension in APEnvironment.PropertyView2Extensions) {
				ITreeTableViewRenderer oldRenderer = ret;
				extension.WrapTreeTableViewRenderer(propertyViewItem, ref oldRenderer);
				if (oldRenderer != null) {
					ret = oldRenderer;
				}
			}

			return ret;
		}

		/// <summary>
		/// Types without a case, and the read-only, expression, value range and assistance types,
		/// fall through to the culture-invariant label.
		/// </summary>
		private static ITreeTableViewRenderer GetDefaultRenderer(IPropertyViewItem propertyViewItem) {
			ITreeTableViewRenderer renderer = null;

			switch (propertyViewItem.Type) {
			case PropertyViewType.BOOL:
				renderer = CheckBoxTreeTableViewRenderer.CheckBox;
				break;

			case PropertyViewType.CATEGORY:
				renderer = CategoryLabelTreeTableViewRenderer.CategoryString;
				break;

			case PropertyViewType.COLOR:
				renderer = ColorLabelTreeTableViewRenderer.ColorLabel;
				break;

			case PropertyViewType.FONT:
				renderer = ColorFontViewRenderer.ColorLabel;
				break;

			case PropertyViewType.ENUM:
				ArrayList lst = null;
				// Localized choices take precedence; the plain list is used when the wrapper is
				// not localizable or returns null.
				ILocalizablePropertyViewObjectWrapper localizableWrapper = propertyViewItem.ObjectWrapper as ILocalizablePropertyViewObjectWrapper;
				if (localizableWrapper != null) {
					lst = localizableWrapper.LocalizedArrayListObject;
				}
				if (lst == null) {
					lst = propertyViewItem.ObjectWrapper.ArrayListObject;
				}
				renderer = new FixedChoiceTreeTableViewRenderer(lst);
				break;

			case PropertyViewType.MULTILINESTRING:
				renderer = new MultiLineLabelTreeTableViewRenderer(false);
				break;

			case PropertyViewType.GRADIENTCOLOR:
				renderer = GradientViewRenderer.GradientLabel;
				break;

			case PropertyViewType.READONLY:
				break;

			case PropertyViewType.EXPRESSION:
				break;

			case PropertyViewType.EXPRESSIONLIST:
				break;

			case PropertyViewType.INTVALUERANGE:
				break;

			case PropertyViewType.VALUEASSISTANCE:
				break;

			case PropertyViewType.VALUERANGEASSISTANCE:
				break;
			case PropertyViewType.DROPDOWNEDITABLE: {
					// The tag reads "max" or "max;regex". Any other number of parts leaves the
					// limit at 0 and the pattern empty; a non-numeric or out-of-range count makes
					// Convert.ToInt16 throw.
					string[] stTag = propertyViewItem.Tag.ToString().Split(new char[] { ';' });
					Int16 iMaxStrings = 0;
					string stRegEx = string.Empty;

					if (stTag.Length == 1) {
						iMaxStrings = Convert.ToInt16(stTag[0]);
					} else if (stTag.Length == 2) {
						iMaxStrings = Convert.ToInt16(stTag[0]);
						stRegEx = stTag[1];
					}
					renderer = new DropDownEditableTreeTableViewRenderer(false, iMaxStrings, stRegEx);
				}
				break;
			case PropertyViewType.ENABLEDSTATE:
				// Read access gets a renderer built with false, all other access levels one built
				// with true.
				if (propertyViewItem.Access == PropertyViewAccess.READ_ACCESS) {
					renderer = new LabelEnabledStateRenderer(false);
				} else {
					renderer = new LabelEnabledStateRenderer(true);
				}
				break;
			}

			if (renderer == null) {
				renderer = LabelCultureInvariantTreeTableViewRenderer.NormalString;
			}
			return renderer;
		}
	}
}
