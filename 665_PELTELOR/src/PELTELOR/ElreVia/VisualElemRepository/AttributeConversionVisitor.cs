/*
 * Walks a type node tree once and, if some node carries UseDefaultToggleTapVariable while no
 * visited node carries ComplexInputs, adds NoDefaultToggleTapVariable to that node. Each visit
 * method first checks the node's attributes and then visits its children, so the checks cover
 * every node reached from the root. Two fields carry the result of the walk into the conversion
 * step, so convert must run Accept before convertAttributesIfNecessary. When several nodes carry
 * UseDefaultToggleTapVariable, the field is overwritten each time, so only the last one visited
 * gets the new attribute.
 */
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class AttributeConversionVisitor : ITypeNodeVisitor
    {
        private ITypeNodeTree _tnt;
        /// <summary>
        /// Becomes true as soon as any visited node has ComplexInputs, and that alone blocks the
        /// conversion.
        /// </summary>
        private bool _attributeFound;
        /// <summary>
        /// Last visited node carrying UseDefaultToggleTapVariable; it stays null when no node has
        /// it, and then nothing is converted.
        /// </summary>
        private ITypeNode _nodeWithUseDefaultToggleTapVariableAttribute;

        internal AttributeConversionVisitor(ITypeNodeTree tnt)
        {
            _tnt = tnt;
            _attributeFound = false;
        }

        /// <summary>
        /// The traversal has to finish first, because the ComplexInputs node may be visited after
        /// the UseDefaultToggleTapVariable node.
        /// </summary>
        internal void convert()
        {
            _tnt.Accept(this);
            convertAttributesIfNecessary();
        }

        private void convertAttributesIfNecessary()
        {
            //if there is an UseDefaultToggleTapVariable-Attribut in the typenodetree but no ComplexInputs-Attribut
            //the NoDefaultToggleTapVariable-Attribut has to be added to that node
            if ((_nodeWithUseDefaultToggleTapVariableAttribute != null) && (!_attributeFound))
            {
                // Only attribute sets that implement ITypeNodeAttributes4 can be extended; for any
                // other set the conversion does nothing and reports nothing.
                ITypeNodeAttributes4 attr4 = _nodeWithUseDefaultToggleTapVariableAttribute.Attributes as ITypeNodeAttributes4;
                if (attr4 != null)
                {
                    // The attribute is added as a flag with an empty value.
                    attr4.AddAttribute("NoDefaultToggleTapVariable", string.Empty);
                }
            }
        }

        private void AcceptChildren(ITypeNode node)
        {
            // Children are enumerated untyped and cast to ITypeNode, so a child of another type
            // raises InvalidCastException.
            foreach (var n in node)
            {
                ((ITypeNode)n).Accept(this);
            }
        }

        public void visit(IPointerTypeNode node)
        {
            CheckForSearchedAttributes(node);
            AcceptChildren(node);
        }

        public void visit(IDynamicArrayNode node)
        {
            CheckForSearchedAttributes(node);
            AcceptChildren(node);
        }

        public void visit(IVisualizationNode node)
        {
            CheckForSearchedAttributes(node);
            AcceptChildren(node);
        }

        /// <summary>
        /// Basic type nodes are treated as leaves: their children, if any, are not visited.
        /// </summary>
        public void visit(IBasicTypeNode node)
        {
            CheckForSearchedAttributes(node);
        }

        public void visit(IArrayTypeNode node)
        {
            CheckForSearchedAttributes(node);
            AcceptChildren(node);
        }

        public void visit(IStructuredTypeNode node)
        {
            CheckForSearchedAttributes(node);
            AcceptChildren(node);
        }

        private void CheckForSearchedAttributes(ITypeNode n)
        {
            checkforUseDefaultToggleTapVariableAttribute(n);
            checkforComplexInputsAttribute(n);
        }

        private void checkforUseDefaultToggleTapVariableAttribute(ITypeNode n)
        {
            if (n.Attributes.HasAttribute("UseDefaultToggleTapVariable"))
            {
                _nodeWithUseDefaultToggleTapVariableAttribute = n;
            }
        }

        private void checkforComplexInputsAttribute(ITypeNode n)
        {
            if (n.Attributes.HasAttribute("ComplexInputs"))
            {
                _attributeFound = true;
            }
        }
    }
}
