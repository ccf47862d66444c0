/*
 * Holds a hierarchical properties node as an untyped object; the public setter accepts any object
 * in its place.
 */
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public class HierarchicalPropertiesNodeReference : IHierarchicalPropertiesNodeReference
    {
        internal HierarchicalPropertiesNodeReference(IHierarchicalPropertiesNodeBase nodeReference)
        {
            NodeReference = nodeReference;
        }

        public object NodeReference { get; set; }
    }
}
