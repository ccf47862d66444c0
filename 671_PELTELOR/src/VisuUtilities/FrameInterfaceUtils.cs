using PELTELOR.ElreVia.VisualElem;

namespace VisuUtilities
{
    /// <summary>
    /// Utility methods for the frame interface
    /// </summary>
    public static class FrameInterfaceUtils
    {
        /// <summary>
        /// Determines the name of the given ITypeNode in a frame interface.
        /// If the type node has a "DefinedInHierarchicalInterface" attribute present and the "VariableNameToGenerate" is given,
        /// the value of this attribute will be returned instead of the name property of the type node.
        /// </summary>
        /// <param name="typeNode">the type node</param>
        /// <returns>the appropriate name of the given type node</returns>
        public static string GetVariableNameFromTypeNode(ITypeNode typeNode)
        {
            // Null gives an empty string instead of an exception.
            if (typeNode == null)
            {
                return string.Empty;
            }

            string rc = typeNode.Name;
            // Both attributes must be present. DefinedInHierarchicalInterface alone keeps the
            // node's own name.
            if (typeNode.Attributes.HasAttribute("DefinedInHierarchicalInterface") && typeNode.Attributes.HasAttribute("VariableNameToGenerate"))
            {
                rc = typeNode.Attributes.GetAttributeValue("VariableNameToGenerate");
            }
            return rc;
        }
    }
}
