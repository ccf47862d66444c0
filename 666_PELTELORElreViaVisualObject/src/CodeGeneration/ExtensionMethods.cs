using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal static class ExtensionMethods
    {
        internal static  void AddSequenceStatement(this ISequenceStatement seqStmt, ISequenceStatement seqStmtToAdd)
        {
            foreach (IStatement stmnt in seqStmtToAdd.Statements)
            {
                seqStmt.AddStatement(stmnt);
            }
        }

        // sets the value of a child type node that has a specific attribute
        internal static void SetValueByTypeNodeAttribute(this IVisualElem elem, string stAttribute, object value)
        {
            var tns = elem?.DescriptionTree?.TypeNodes;
            // A null element, tree or node list leaves everything unchanged.
            if (tns == null) return;
            foreach (var tn in tns)
            {
                IBasicTypeNode btn;
                // A node that carries the attribute but is not a basic node is treated like a miss
                // and its children are searched instead.
                if (!tn.Attributes.HasAttribute(stAttribute) || (btn = tn as IBasicTypeNode) == null) // otherwise set the value of the root node (e.g. input.RenderingEventMask)
                {
                    if ((btn = FindChildNodeByAttribute(tn, stAttribute) as IBasicTypeNode) == null) // set the value of a child node in tn (e.g. input.Value.Valule)
                        continue;
                }

                btn.Value = value;
                // Only the first matching top-level node is set; later nodes with the same
                // attribute keep their values.
                break;
            }
        }

        internal static object FindValueByAttribute(this ITypeNode tn, string stAttribute)
        {
            // When the node itself has the attribute but is not a basic node, null is returned
            // without searching its children.
            if (tn.Attributes.HasAttribute(stAttribute))
                return (tn as IBasicTypeNode)?.Value;
            return FindChildNodeValueByAttribute(tn, stAttribute);
        }

        // Returns the value of the child type node that has a specific attribute or null if no node is present with this attribute
        private static object FindChildNodeValueByAttribute(this ITypeNode tn, string stAttribute)
        {
            return (FindChildNodeByAttribute(tn, stAttribute) as IBasicTypeNode)?.Value;
        }

        // Returns the child type node that has a specific attribute or null if no node is present with this attribute
        private static ITypeNode FindChildNodeByAttribute(this ITypeNode tn, string stAttribute)
        {
            // Depth-first search: each child's whole subtree is searched before its next sibling,
            // so the first match in that order wins, not the shallowest.
            foreach (ITypeNode itn in tn)
            {
                if (itn.Attributes.HasAttribute(stAttribute))
                    return itn;
                ITypeNode res = FindChildNodeByAttribute(itn, stAttribute);
                if (res != null)
                    return res;
            }
            return null;
        }
    }
}
