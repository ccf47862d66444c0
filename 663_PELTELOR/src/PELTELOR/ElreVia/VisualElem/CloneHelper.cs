using System;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// The deep copies the type nodes make of their children, types, attributes, counter nodes and values. Written from
    /// its callers (TypeNode, BasicTypeNode, TypeNodeTree, Utilities): a node, type, attribute set or value that can be
    /// cloned is cloned, any other value (a string, a number) is shared as it is immutable.
    /// </summary>
    internal static class CloneHelper
    {
        public static TypeNode CloneTypeNode(TypeNode typeNode)
        {
            return typeNode == null ? null : (TypeNode)typeNode.Clone();
        }

        public static ITypeNodeType CloneTypeNodeType(ITypeNodeType typeNodeType)
        {
            ICloneable cloneable = typeNodeType as ICloneable;
            return cloneable == null ? typeNodeType : (ITypeNodeType)cloneable.Clone();
        }

        public static TypeNodeAttributes CloneTypeNodeAttributes(TypeNodeAttributes attributes)
        {
            return attributes == null ? null : (TypeNodeAttributes)attributes.Clone();
        }

        public static IBasicTypeNode CloneBasicTypeNode(IBasicTypeNode basicTypeNode)
        {
            ICloneable cloneable = basicTypeNode as ICloneable;
            return cloneable == null ? basicTypeNode : (IBasicTypeNode)cloneable.Clone();
        }

        public static object CloneBasicTypeNodeValue(object value)
        {
            ICloneable cloneable = value as ICloneable;
            return cloneable == null || value is string ? value : cloneable.Clone();
        }
    }
}
