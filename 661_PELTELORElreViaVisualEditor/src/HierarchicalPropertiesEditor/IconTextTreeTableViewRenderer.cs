/*
 * Draws the icon-and-label cell of the Icon column and supplies its text, which also serves as
 * tooltip text. When the pointer is within the first 20 pixels of an Icon cell, the text is a
 * localized tooltip chosen by the property node's mapping type. Otherwise the text is "mapping
 * type: label", built from the cell data, whose image tag must hold a MappingType. The whole cell
 * counts as the editable area.
 */
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// One shared instance is created lazily for a model; a call with another model makes a new one.
    /// </summary>
    internal class IconTextTreeTableViewRenderer : IconLabelTreeTableViewRenderer, ITreeTableViewRenderer2
    {
        private static IconTextTreeTableViewRenderer _renderer;
        private readonly HierachicalPropertiesEditorModel _model;
        private IconTextTreeTableViewRenderer(HierachicalPropertiesEditorModel model) :base (false, true)
        {
            _model = model;
        }
        public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return node.GetBounds(nColumnIndex, CellBoundsPortion.Entire);
        }

        internal static ITreeTableViewRenderer CreateIconLabelCellRenderer(HierachicalPropertiesEditorModel model)
        {
            // The model is compared by reference. Switching models replaces the shared instance,
            // while a renderer obtained earlier keeps its old model.
            if (_renderer == null || _renderer._model != model)
                _renderer = new IconTextTreeTableViewRenderer(model);
            return _renderer;
        }
        
        public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            // NeedsTooltip depends on the current pointer position, so the same cell gives
            // different strings depending on where the mouse is.
            if (NeedsTooltip(node, nColumnIndex))
            {
                var propertyNode = node.View.GetModelNode(node) as PropertyNode;
                if (propertyNode != null)
                    switch (propertyNode.DataEntry.MappingType)
                    {
                        case MappingType.CreateNew:
                            return Strings.HierarchicalPropertiesMapCreateNew_Tooltip;
                        case MappingType.MapToExisting:
                            return Strings.HierarchicalPropertiesMapToExisting_Tooltip;
                        case MappingType.CreateNewVarInOut:
                            return Strings.HierarchicalPropertiesMapCreateNewVarInOut_Tooltip;
                        default:
                            return string.Empty;
                    }
            }

            var cellData = node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData;
            if (cellData != null)
            {
                // The image tag must hold a boxed MappingType, or the unboxing cast throws. For
                // example, tag CreateNew and label "x" give "CreateNew: x".
                var mappingType = (MappingType)cellData.Image.Tag;
                return string.Format("{0}: {1}", mappingType, cellData.Label);
            }
            return string.Empty;
        }

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            var logicalColumn = _model.GetLogicalColumn(nColumnIndex);
            if (logicalColumn == EditorColumns.Icon && MouseOverIcon(node, nColumnIndex))
            {
                return true;
            }
            return false;
        }

        private bool MouseOverIcon(TreeTableViewNode node, int nColumnIndex)
        {
            var iconBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Entire);
            // Only a 20 pixel strip at the left of the cell is tested. For example, a cell at X
            // 100 with width 200 is tested over X 100 to 119.
            iconBounds.Width = 20;
            return HierarchicalPropertiesEditorUtilities.MouseInTTVCell(node, iconBounds);
        }
    }
}
