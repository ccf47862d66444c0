using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using IHierarchicalPropertyNode = PELTELOR.ElreVia.VisualObject.IHierarchicalPropertyNode;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Necessary methodes to put an IHierarchicalPropertiesNodeBase in a DefaultTreeTableModel
    /// </summary>
    public static class HierarchicalPropertiesEditorModelUtilitites
    {
        /// <summary>
        /// creates an hierarchical node depending on the object the node inherits from
        /// </summary>
        /// <param name="hierachicalPropertiesEditorModel"></param>
        /// <param name="hierarchicalPropertiesNode">the IHierarchicalPropertiesNodeBase from the function block)</param>
        /// <returns>the new created HierarchicalEditorNodeBase object</returns>
        /// <remarks></remarks>
        public static HierarchicalEditorNodeBase CreateHierarchicalEditorNode(
            HierachicalPropertiesEditorModel hierachicalPropertiesEditorModel,
            IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
        {
            // Checks run in order, so a node implementing several interfaces takes the first
            // match. Unknown kinds return null.
            if (hierarchicalPropertiesNode is IHierarchicalRootNode)
            {
                return new CategoryRootNode(hierachicalPropertiesEditorModel, hierarchicalPropertiesNode);
            }

            if (hierarchicalPropertiesNode is IHierarchicalPropertyNode)
            {
                return new PropertyNode(hierachicalPropertiesEditorModel, hierarchicalPropertiesNode);
            }

            if (hierarchicalPropertiesNode is IHierarchicalStandardPropertyNode)
            {
                return new StandardPropertyNode(hierachicalPropertiesEditorModel, hierarchicalPropertiesNode);
            }

            if (hierarchicalPropertiesNode is IHierarchicalDescriptionNode)
            {
                return new DescriptionNode(hierachicalPropertiesEditorModel, hierarchicalPropertiesNode);
            }

            return null;
        }

        /// <summary>
        /// Fills the tree table model with the entries of the given hierarchical properties
        /// </summary>
        /// <param name="hierachicalPropertiesEditorModel"></param>
        /// <param name="defaultTreeTableModel">The model to be filled.
        ///     It is not allowed to be null</param>
        /// <param name="hierarchicalProperties">The hierarchical properties providing the entries.
        ///     If null, the model is left empty</param>
        public static void FillModelWithHierarchicalProperties(
            HierachicalPropertiesEditorModel hierachicalPropertiesEditorModel,
            DefaultTreeTableModel defaultTreeTableModel,
            IHierarchicalProperties hierarchicalProperties)
        {
            
            // The model is always cleared, so a null source or an empty entry list leaves it
            // empty.
            defaultTreeTableModel.ClearRootNodes();

            IEnumerable<IHierarchicalPropertiesNodeBase> entries = hierarchicalProperties == null ? null : hierarchicalProperties.Entries;
            if (entries == null)
                entries = Enumerable.Empty<IHierarchicalPropertiesNodeBase>();

            foreach (IHierarchicalPropertiesNodeBase node in entries)
            {
                if (node is IHierarchicalRootNode)
                {
                    defaultTreeTableModel.AddRootNode(new CategoryRootNode(hierachicalPropertiesEditorModel, node));
                    continue;
                }

                if (node is IHierarchicalPropertyNode)
                {
                    defaultTreeTableModel.AddRootNode(new PropertyNode(hierachicalPropertiesEditorModel, node));
                    continue;
                }

                if (node is IHierarchicalStandardPropertyNode)
                {
                    defaultTreeTableModel.AddRootNode(new StandardPropertyNode(hierachicalPropertiesEditorModel, node));
                    continue;
                }

                if (node is IHierarchicalDescriptionNode)
                {
                    // Description nodes are inserted at the front, so they appear above all other
                    // entries. When there are several, the last one in entry order ends up first.
                    defaultTreeTableModel.InsertRootNode(0, new DescriptionNode(hierachicalPropertiesEditorModel, node));
                }
            }
        }
    }
}
