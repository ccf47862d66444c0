/*
 * Gives a type node's variable name: a null node gives an empty string, and VariableNameToGenerate
 * replaces Name only when DefinedInHierarchicalInterface is also set.
 */
using PELTELOR.ElreVia.VisualElem;

namespace VisuUtilities {
    public static class FrameInterfaceUtils {
        public static string GetVariableNameFromTypeNode(ITypeNode typeNode) {
            if (typeNode == null) {
                return string.Empty;
            }
            var stVariableName = typeNode.Name;
            if (typeNode.Attributes.HasAttribute("DefinedInHierarchicalInterface") && typeNode.Attributes.HasAttribute("VariableNameToGenerate")) {
                stVariableName = typeNode.Attributes.GetAttributeValue("VariableNameToGenerate");
            }
            return stVariableName;
        }
    }
}
