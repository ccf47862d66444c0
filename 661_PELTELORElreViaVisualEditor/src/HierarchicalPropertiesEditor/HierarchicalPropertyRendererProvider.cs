/*
 * Picks the renderer for a cell of the hierarchical properties tree table view. The choice depends
 * on the kind of model node behind the view node and, for property nodes, on the logical column.
 * The view resolves the node, which is then tested as a category root, property, standard property
 * and description node in that order; anything else gets a plain label. Property nodes split
 * further by column: value cells by mapping type and editor type, type and component cells by a
 * fixed-width dropdown, and icon and text cells by editor mode or text-list availability. Some
 * results are shared instances, others are built on each call.
 */
using System;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    internal class HierarchicalPropertyRendererProvider
    {
        private readonly HierachicalPropertiesEditorModel _model;

        public HierarchicalPropertyRendererProvider(HierachicalPropertiesEditorModel model)
        {
            _model = model;
        }

        public ITreeTableViewRenderer GetRenderer(TreeTableViewNode node, int nColumnIndex)
        {
            // Check if we have the nodes and columns to work on if not we need to throw exceptions
            if (node == null)
                throw new ArgumentNullException("node", "node is null");

            // Without a view the model node cannot be looked up, so this is checked before
            // GetModelNode.
            if (node.View == null)
                throw new ArgumentException("The node is not associated with a view", "node");

            var nodeModel = node.View.GetModelNode(node);

            // The first successful cast wins, so the order of these tests decides the renderer for
            // any model node that matches more than one type.
            var categoryNode = nodeModel as CategoryRootNode;
            if (categoryNode != null)
                return GetRendererFromCategoryRootNode(categoryNode);

            var propertyNode = nodeModel as PropertyNode;
            if (propertyNode != null)
                return GetRendererFromPropertyNode(propertyNode, nColumnIndex);

            var standardPropNode = nodeModel as StandardPropertyNode;
            if (standardPropNode != null)
                return GetStandardPropertyColumnRenderer(nColumnIndex, standardPropNode);

            var descriptionNode = nodeModel as DescriptionNode;
            if (descriptionNode != null)
                return DescriptionNodeTreeTableViewRenderer.GetSingletonRenderer(_model);

            return LabelTreeTableViewRenderer.NormalString;
        }

        private ITreeTableViewRenderer GetRendererFromCategoryRootNode(CategoryRootNode categoryNode)
        {
            return RootNodeTreeTableViewRenderer.CreateRootNodeRenderer(_model, categoryNode.TextId);
        }

        private ITreeTableViewRenderer GetRendererFromPropertyNode(PropertyNode propertyNode, int nColumnIndex)
        {
            // The physical column index is turned into a logical column, so the choice follows
            // what the column holds, not where it sits.
            EditorColumns modelColumnType = _model.GetLogicalColumn(nColumnIndex);
            switch (modelColumnType)
            {
                case EditorColumns.Value:
                    return GetValueColumnRenderer(propertyNode);

                case EditorColumns.Type:
                case EditorColumns.Component:
                    return GetPropertyTypeColumnRenderer(nColumnIndex);

                case EditorColumns.Icon:
                    // In Standard mode the icon cell gets the shared icon-label renderer bound to
                    // this model. Any other mode shows the cell with the WithReadOnly label
                    // variant.
                    if (_model.EditorMode == HierarchicalPropertiesEditorMode.Standard)
                        return IconTextTreeTableViewRenderer.CreateIconLabelCellRenderer(_model);
                    return LabelTreeTableViewRenderer.NormalStringWithReadOnly;

                case EditorColumns.Id:
                    return LabelTreeTableViewRenderer.NormalStringWithReadOnly;

                case EditorColumns.TextInternal:
                    // When the text ID can be loaded from the project's text list, the
                    // WithReadOnly label is used; otherwise the plain NormalString label is used.
                    if (HierarchicalPropertiesEditorUtilities.CanLoadTextFromTextList(_model.ProjectHandle, propertyNode.DataEntry.TextId))
                        return LabelTreeTableViewRenderer.NormalStringWithReadOnly;
                    else
                    {
                        return LabelTreeTableViewRenderer.NormalString;
                    }

                default:
                    return LabelTreeTableViewRenderer.NormalString;
            }
        }

        /// <summary>
        /// Only column 0 gets a display name; other columns get a renderer with an empty name. The
        /// lookup tries a standard frame property node found by the node text first, then two fixed
        /// property names mapped to localized strings. When none match, the name stays empty.
        /// </summary>
        private ITreeTableViewRenderer GetStandardPropertyColumnRenderer(int nColumnIndex, StandardPropertyNode pn)
        {
            string stSelectedNode = string.Empty;
            if (nColumnIndex == 0)
            {
                ILocalizedPropertiesHelper2 localizedPropertiesHelper = APEnvironment.CreateLocalizedPropertiesHelper();
                string strDomain;
                ITypeNode framePropertyNode = HierarchicalStandardPropertiesUtils.FindStandardFramePropertyNode(pn.Text, out strDomain, false);
                if (framePropertyNode != null)
                    stSelectedNode = localizedPropertiesHelper.GetNameFromVisibleNode(framePropertyNode);
                else
                    if (pn.Text == "m_pInputHandler")
                        stSelectedNode = localizedPropertiesHelper.InputConfiguration;
                    else
                        if (pn.Text == "ForwardInputs")
                            stSelectedNode = localizedPropertiesHelper.ForwardInputs;
            }
            return new StandardPropertyTreeTableViewRenderer(stSelectedNode);
        }

        private ITreeTableViewRenderer GetPropertyTypeColumnRenderer(int nColumnIndex)
        {
            // A new renderer is built on each call. Its choices come from the logical column and
            // the editor mode, and its width is fixed at 160.
            return new FixedWidthFixedChoiceTreeTableViewRenderer(
                HierarchicalPropertiesEditorUtilities.GetDropdownValuesForTTV(
                    _model.GetLogicalColumn(nColumnIndex), _model.EditorMode),
                160);
        }

        private ITreeTableViewRenderer GetValueColumnRenderer(PropertyNode propertyNode)
        {
            // Only CreateNew mappings get editor-specific renderers. Any other mapping, or an
            // editor type not listed, falls back to the WithReadOnly label.
            if (propertyNode.DataEntry.MappingType == MappingType.CreateNew)
            {
                switch (propertyNode.DataEntry.GenericValue.EditorType)
                {
                    case EditorType.Color:
                        return ColorLabelTreeTableViewRenderer.ColorLabel;
                    case EditorType.Font:
                        return GetFontEditorRenderer();
                    case EditorType.BooleanCheckbox:
                        return CheckBoxStringTreeTableViewRenderer.Renderer;
                    case EditorType.Text:
                        return LabelTreeTableViewRenderer.NormalString;
                }
            }

            return LabelTreeTableViewRenderer.NormalStringWithReadOnly;
        }

        private ITreeTableViewRenderer GetFontEditorRenderer()
        {
            // The shared font renderer's style is reset on every call. It is derived for the
            // project and object only when the project exists in the object manager and is found
            // by handle; otherwise it is cleared to null. Because the instance is shared, the most
            // recent call decides the style that every font cell uses to resolve names.
            if (APEnvironment.ObjectMgr.ExistsProject(_model.ProjectHandle)&&(APEnvironment.Engine.Projects.GetProjectByHandle(_model.ProjectHandle) != null))
            {
                string resolvedVisuClassName = null;
                VisuFontRenderer.ColorFontRenderer.SetStyle(
                    APEnvironment.CreateStyleUtilities().DeriveStyle(_model.ProjectHandle,
                        _model.ObjectGuid,
                        out resolvedVisuClassName));
            }
            else
                VisuFontRenderer.ColorFontRenderer.SetStyle(null);

            return VisuFontRenderer.ColorFontRenderer;
        }
    }
}
