/*
 * Picks and delegates to a per-cell renderer for property rows whose model nodes are PropertyNode
 * instances. Each call maps the view node to its model node and then to its property item.
 * GetRendererFromPropertyItem then chooses a label renderer for column 0. For other columns it
 * chooses, in order, an item-supplied factory, the first renderer an extension offers, a default
 * based on the item's type, or a plain label. Every property view extension may then wrap the
 * chosen renderer. Nothing is cached, so a change in the item's type or access shows up on the
 * next call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.ComponentModel;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.PropertyView.Renderers
{
    public class GenericPropertyViewRenderer : ITreeTableViewRenderer
    {

		// 633's tree-table view calls renderers with its interface node type.
		void ITreeTableViewRenderer.DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g) { DrawCell((TreeTableViewNode)node, nColumnIndex, g); }
		/// <summary>
		/// These explicit interface members cast to TreeTableViewNode, so any other implementation
		/// of the node interface throws InvalidCastException here.
		/// </summary>
		Rectangle ITreeTableViewRenderer.GetEditableArea(ITreeTableViewNode node, int nColumnIndex, Graphics g) { return GetEditableArea((TreeTableViewNode)node, nColumnIndex, g); }
		int ITreeTableViewRenderer.GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g) { return GetPreferredWidth((TreeTableViewNode)node, nColumnIndex, g); }
		string ITreeTableViewRenderer.GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex) { return GetStringRepresentation((TreeTableViewNode)node, nColumnIndex); }
        /// <summary>
        /// Shared instance exposed through Control.
        /// </summary>
        private static GenericPropertyViewRenderer _control = new GenericPropertyViewRenderer();

        public static GenericPropertyViewRenderer Control
        {
            get { return _control; }
        }

        /// <summary>
        /// Follows the same chain as GetRendererFromTreeTableViewNode from view node to view, model
        /// node and PropertyNode, throwing at the first missing link, and then lets the chosen
        /// renderer draw the cell, with the plain culture-invariant label kept as a fallback.
        /// </summary>
        public void DrawCell(TreeTableViewNode node,
            int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new System.ArgumentNullException("node");
            TreeTableView view = node.ViewImpl;
            if (view == null)
                throw new System.ArgumentException("The node is not associated with a view.");
            ITreeTableNode modelNode = view.GetModelNode(node);
            if (modelNode == null)
                throw new System.ArgumentException("The node is not associated with a model node.");
            PropertyNode propNode = modelNode as PropertyNode;
            if (propNode == null)
                throw new System.ArgumentException("The model node is no property node.");
            IPropertyViewItem propertyViewItem = (IPropertyViewItem)propNode.PropertyItem;
            ITreeTableViewRenderer renderer =
                GetRendererFromPropertyItem(propertyViewItem, nColumnIndex);
            if (renderer == null)
            {
                renderer = LabelCultureInvariantTreeTableViewRenderer.NormalString;
            }
            renderer.DrawCell(node, nColumnIndex, g);
        }

        /// <summary>
        /// The cell label bounds are computed first but are returned only when no renderer is
        /// found; otherwise the chosen renderer decides the area.
        /// </summary>
        public Rectangle GetEditableArea(TreeTableViewNode node,
            int nColumnIndex, Graphics g)
        {
            ITreeTableViewRenderer renderer = GetRendererFromTreeTableViewNode(node, nColumnIndex);
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
            if (renderer == null)
            {
                return bounds;
            }
            return renderer.GetEditableArea(node, nColumnIndex, g);
        }

        /// <summary>
        /// Returns the chosen renderer's width, or 100 when no renderer is found.
        /// </summary>
        public int GetPreferredWidth(TreeTableViewNode node,
            int nColumnIndex, Graphics g)
        {
            ITreeTableViewRenderer renderer = GetRendererFromTreeTableViewNode(node, nColumnIndex);
            if (renderer == null)
            {
                return 100;
            }
            return renderer.GetPreferredWidth(node, nColumnIndex, g);
        }

        public string GetStringRepresentation(TreeTableViewNode node,
            int nColumnIndex)
        {
            // Returns the chosen renderer's text, or the empty string when no renderer is found.
            ITreeTableViewRenderer renderer = GetRendererFromTreeTableViewNode(node, nColumnIndex);
            if (renderer == null)
            {
                return "";
            }
            return renderer.GetStringRepresentation(node, nColumnIndex);
        }

        /// <summary>
        /// Checks each step from the view node to the view, the model node and the PropertyNode,
        /// throwing ArgumentNullException or ArgumentException at the first missing one. The cast
        /// of PropertyItem to IPropertyViewItem throws InvalidCastException for other item types.
        /// </summary>
        private ITreeTableViewRenderer GetRendererFromTreeTableViewNode(TreeTableViewNode node,
            int nColumnIndex)
        {
            if (node == null)
                throw new System.ArgumentNullException("node");
            TreeTableView view = node.ViewImpl;
            if (view == null)
                throw new System.ArgumentException("The node is not associated with a view.");
            ITreeTableNode modelNode = view.GetModelNode(node);
            if (modelNode == null)
                throw new System.ArgumentException("The node is not associated with a model node.");
            PropertyNode propNode = modelNode as PropertyNode;
            if (propNode == null)
                throw new System.ArgumentException("The model node is no property node.");
            IPropertyViewItem propertyViewItem = (IPropertyViewItem)propNode.PropertyItem;

            return GetRendererFromPropertyItem(propertyViewItem, nColumnIndex);
        }

        /// <summary>
        /// Column 0 gets the category or the plain label renderer from the item type alone, without
        /// asking any factory or extension; every other column goes through the longer lookup
        /// below. In both cases the result is then passed through the extension wrapping loop.
        /// </summary>
        private ITreeTableViewRenderer GetRendererFromPropertyItem(IPropertyViewItem propertyViewItem, int nColumnIndex)
        {
            ITreeTableViewRenderer renderer = null;
            if (nColumnIndex == 0)
            {
                if (propertyViewItem.Type == PropertyViewType.CATEGORY)
                {
                    renderer = CategoryLabelTreeTableViewRenderer.CategoryString;
                }
                else
                {
                    renderer = LabelCultureInvariantTreeTableViewRenderer.NormalString;
                }
            }
            else
            {
                if (propertyViewItem.RendererFactory != null)
                {
                    // The factory is called with the item's RendererGuid, and a new wrapper is
                    // built on each call.
                    renderer = new GenericPropertyViewRendererWrapper(
                        propertyViewItem.RendererFactory.CreatePropertyViewRenderer(propertyViewItem.RendererGuid));
                }
                else
                {
                    // Asks the extensions in order, dropping null results and objects that are not
                    // ITreeTableViewRenderer, and keeps the first that remains. Because the query
                    // is lazy, extensions after the first match are not asked.
                    renderer = (from object r in (from IPropertyViewExtension extension in APEnvironment.PropertyViewExtensions
                                                  select (object)extension.CreateTreeTableViewRenderer(propertyViewItem))
                                where r != null
                                select r).OfType<ITreeTableViewRenderer>().FirstOrDefault();

                    if (renderer == null)
                    {
                        switch (propertyViewItem.Type)
                        {
                            // CBimage and TextEdit
                            case PropertyViewType.STRING:
                            case PropertyViewType.MULTILINESTRING:
                            case PropertyViewType.PASSWORD:
                            case PropertyViewType.IMAGEANDTEXTEDIT:
                            case PropertyViewType.VARIABLENAME:
                            case PropertyViewType.FILE:
                            case PropertyViewType.MULTISELECT:
                            case PropertyViewType.OCTETSTRING:
                                // Items with READ_ACCESS get LabelEnabledStateRenderer(false), and
                                // items with any other access value get it with true.
                                if(propertyViewItem.Access == PropertyViewAccess.READ_ACCESS)
                                    renderer = new LabelEnabledStateRenderer(false);
                                else
                                    renderer = new LabelEnabledStateRenderer(true);
                                break;
                            case PropertyViewType.CATEGORY:
                                renderer = CategoryLabelTreeTableViewRenderer.CategoryString;
                                break;
                            case PropertyViewType.BOOL:
                                renderer = CheckBoxTreeTableViewRenderer.CheckBox;
                                break;
                            case PropertyViewType.COLOR:
                                renderer = ColorLabelTreeTableViewRenderer.ColorLabel;
                                break;
                            case PropertyViewType.FONT:
                                renderer = ColorFontViewRenderer.ColorLabel;
                                break;
                            case PropertyViewType.ENUM:
                                // Uses the localized choice list when the object wrapper supports
                                // localization and returns a non-null list; otherwise it uses the
                                // wrapper's plain list.
                                ArrayList data = null;
                                ILocalizablePropertyViewObjectWrapper locWrapper =
                                    propertyViewItem.ObjectWrapper as ILocalizablePropertyViewObjectWrapper;
                                if (locWrapper != null)
                                {
                                    data = locWrapper.LocalizedArrayListObject;
                                }
                                if (data == null)
                                {
                                    data = propertyViewItem.ObjectWrapper.ArrayListObject;
                                }
                                renderer = new FixedChoiceTreeTableViewRenderer(data);
                                break;
                            case PropertyViewType.MULTILINELABEL:
                                renderer = new MultiLineLabelTreeTableViewRenderer(false);
                                break;
                            case PropertyViewType.GRADIENTCOLOR:
                                renderer = GradientViewRenderer.GradientLabel;
                                break;
                            case PropertyViewType.DROPDOWNEDITABLE:
                                // Tag holds a limit, optionally followed by a list after a ';'.
                                // "5" gives limit 5 and an empty list, and "5;a" gives limit 5 and
                                // list "a". Three or more parts leave the limit at 0 and the list
                                // empty, and a non-numeric or empty limit makes Convert.ToInt16
                                // throw FormatException.
                                string[] mruString = propertyViewItem.Tag.ToString().Split(';');
                                short mruLimit = 0;
                                string mruList = String.Empty;
                                if (mruString.Length == 1)
                                {
                                    mruLimit = Convert.ToInt16(mruString[0]);
                                }
                                else if (mruString.Length == 2)
                                {
                                    mruLimit = Convert.ToInt16(mruString[0]);
                                    mruList = mruString[1];
                                }
                                renderer = new DropDownEditableTreeTableViewRenderer(false, mruLimit, mruList);
                                break;
                        }
                    }
                    // A type the switch does not handle, or one that produced no renderer, gets
                    // the plain culture-invariant label.
                    if (renderer == null)
                    {
                        renderer = LabelCultureInvariantTreeTableViewRenderer.NormalString;
                    }
                }
            }

            //ask the extension for a wrapper for the renderer to boost its capabilities
            foreach (IPropertyViewExtension extension in APEnvironment.PropertyViewExtensions)
            {
                // Each extension receives the current renderer by ref and may replace it. The
                // replacement is kept only if it is a non-null ITreeTableViewRenderer, so no
                // extension can clear the renderer, and later extensions wrap what earlier ones
                // produced.
                object tmp = renderer;
                extension.WrapTreeTableViewRenderer(propertyViewItem, ref tmp);
                ITreeTableViewRenderer tmpRenderer = tmp as ITreeTableViewRenderer;
                if (tmpRenderer != null)
                {
                    renderer = tmpRenderer;
                }
            }

            return renderer;
        }
    }
}
