/*
 * Walks an element's description tree and collects the values the element assigns to frame
 * parameters. Arrays, pointers, dynamic arrays, visualization nodes and ordinary structures only
 * recurse into their children. Basic nodes and hierarchical font structures add entries to
 * Parameters, keyed by their HierarchicalNodeId attribute or otherwise by their name.
 * HasHierarchicalIdAttribute reports whether any keyed node carried that attribute;
 * FrameParameterPlaceholderResolver uses it to pick the matching key kind in the visualization's
 * interface.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;
using VisuUtilities;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Determines the frame parameters in an ITypeNode visitor implementation:
    /// Traverses the type node recursive.
    /// </summary>
    internal class FrameParametersCollectorVisitor : ITypeNodeVisitor
    {
        private readonly Dictionary<string, object> _assignments;
        private bool _hasHierarchicalIdAttribute;

        public FrameParametersCollectorVisitor()
        {
            _assignments = new Dictionary<string, object>();
        }

        public Dictionary<string, object> Parameters => _assignments;

        public bool HasHierarchicalIdAttribute
        {
            get => _hasHierarchicalIdAttribute;
            // Once true, the value stays true; later nodes without the attribute cannot reset it.
            private set
            {
                if (!_hasHierarchicalIdAttribute)
                    _hasHierarchicalIdAttribute = value;
            }
        }

        private void TraverseChilds(ITypeNode typeNode)
        {
            int childCount = typeNode.ChildCount;
            // Children are visited in index order, and every child dispatches back to the matching
            // visit overload.
            for (int i = 0; i < childCount; i++)
            {
                ITypeNode child = typeNode.GetChild(i);
                child.Accept(this);
            }
        }

        #region visitors
        public void visit(IArrayTypeNode node)
        {
            TraverseChilds(node);
        }

        public void visit(IPointerTypeNode node)
        {
            TraverseChilds(node);
        }

        public void visit(IStructuredTypeNode node)
        {
            // A font category node defined in the hierarchical interface is recorded as a whole
            // and its children are not visited; its key falls back to the parent's name.
            if (node.Attributes.HasAttribute("IsHierarchicalCategoryNode") &&
                node.Attributes.HasAttribute("DefinedInHierarchicalInterface") &&
                node.Type.Name == "VisuStructFont")
            {
                string hierarchicalId = GetHierarchicalNodeIdAttribute(node, node.Parent.Name);
                // The dialog will call us multiple times if a font has been selected. In the last call this will be the complete assignment
                if (node.Parent is IStructuredTypeNodeHasValue containerNode)
                {
                    if (containerNode.Value is IConstantWithOptionalExpression2 constantWithOptionalExpression2)
                    {
                        // A font given as a non-empty expression is stored as that expression text
                        // instead of a font structure.
                        if (constantWithOptionalExpression2.UsingType == ConstantWithOptionalExpressionType.Expression && !string.IsNullOrWhiteSpace(constantWithOptionalExpression2.Expression))
                        {
                            _assignments[hierarchicalId] = constantWithOptionalExpression2.Expression;
                            return;
                        }
                    }
                }
                // The indexer overwrites any earlier entry with the same key, so the last visit of
                // a font wins.
                _assignments[hierarchicalId] = new FontParameterStructure(node, APEnvironment.CreateFontDescription, false);
            }
            else
            {
                TraverseChilds(node);
            }
        }

        public void visit(IBasicTypeNode node)
        {
            // Basic nodes that are not IBasicTypeNode2 contribute nothing.
            if (!(node is IBasicTypeNode2 basicTypeNode2))
                return;

            // then: make sure the node defines a value or is a frame parameter
            if (!basicTypeNode2.HasFlag(BasicTypeNodeFlags.ShallBeExplicitlyAssignedInFrame) && !basicTypeNode2.HasFlag(BasicTypeNodeFlags.IgnoreExplicitlyAssignedInFrame) &&
                !basicTypeNode2.HasFlag(BasicTypeNodeFlags.HasDefaultValue) && !node.Attributes.HasAttribute("DefinedInHierarchicalInterface"))
            {
                // Reached when the node is neither marked for frame assignment nor has a default
                // value or a hierarchical definition.
                return;
            }

            string hierarchicalId = GetHierarchicalNodeIdAttribute(node, node.Name);

            // without a valid value we are not interested at all - this way we avoid assignments that have no impact
            bool hasNoValue = basicTypeNode2.Value == null || (basicTypeNode2.Value is string stringValue && string.IsNullOrEmpty(stringValue));
            bool hasTextEditor = node.Attributes.HasAttribute("Html5ControlEditorType") && node.Attributes.GetAttributeValue("Html5ControlEditorType") == "EditorType.Text";
            // The first value seen for a key wins; an empty or null value is kept only for nodes
            // that use a text editor.
            if ((hasNoValue && !hasTextEditor) || _assignments.ContainsKey(hierarchicalId))
                return;

            // A constant-mode value is unwrapped to its constant before conversion.
            object definedValue = DeriveEffectiveValue(basicTypeNode2);
            VisitBasicTypeNodeValue(basicTypeNode2, hierarchicalId, definedValue);
        }

        private void VisitBasicTypeNodeValue(IBasicTypeNode2 basicTypeNode2, string hierarchicalNodeId, object value)
        {
            // named style color
            if (value is INamedStyleColor namedStyleColor)
            {
                // Named style colours are stored as the unsigned ARGB of their original colour.
                int argb = namedStyleColor.OriginalColor.ToArgb();
                _assignments.Add(hierarchicalNodeId, (uint)argb);
                return;
            }

            // A value whose text starts with "16#" is parsed as hexadecimal after the prefix, for
            // example "16#FF" gives 255 as a long.
            if (value?.ToString()?.StartsWith("16#") ?? false)
            {
                // Reads the derived value, which is the one carrying the prefix.
                string intRepresentation = value.ToString().Substring(3);
                _assignments.Add(hierarchicalNodeId, long.Parse(intRepresentation, System.Globalization.NumberStyles.HexNumber));
                return;
            }

            // An expression-mode value is stored as its expression text.
            if (value is IConstantWithOptionalExpression2 constantWithOptionalExpression2 &&
                constantWithOptionalExpression2.UsingType == ConstantWithOptionalExpressionType.Expression)
            {
                _assignments.Add(hierarchicalNodeId, constantWithOptionalExpression2.Expression);
                return;
            }

            if (basicTypeNode2.Attributes.HasAttribute("EditorType") && basicTypeNode2.Attributes.GetAttributeValue("EditorType") == "ImageConstantOrVariable")
            {
                // Image editor values are stored with their surrounding quotes removed, or as an
                // empty string.
                _assignments.Add(hierarchicalNodeId, DetermineValueOfImageConstantOrVariable(value as string));
                return;
            }
            // Any other value is stored as it is, including null for text editor nodes.
            _assignments.Add(hierarchicalNodeId, value);
        }

        private object DeriveEffectiveValue(IBasicTypeNode2 node)
        {
            if (node.Value is IConstantWithOptionalExpression2 constantValue && constantValue.UsingType == ConstantWithOptionalExpressionType.Constant)
            {
                return constantValue.Constant;
            }
            return node.Value;
        }

        public void visit(IDynamicArrayNode node)
        {
            TraverseChilds(node);
        }

        public void visit(IVisualizationNode node)
        {
            TraverseChilds(node);
        }
        #endregion

        // constant image names are given in single quotes -> remove them
        private object DetermineValueOfImageConstantOrVariable(string value)
        {
            // Example: "'Logo'" gives "Logo", while an unquoted variable name or an empty value
            // gives an empty string; Trim removes every leading and trailing quote.
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            if (value.StartsWith("'") && value.EndsWith("'"))
            {
                return value.Trim('\'');
            }

            return string.Empty;
        }

        private string GetHierarchicalNodeIdAttribute(ITypeNode typeNode, string fallbackValue)
        {
            bool hasAttr = typeNode.Attributes.HasAttribute("HierarchicalNodeId");

            // Every keyed node updates the flag, but only a node that has the attribute can set
            // it, because of the latching setter.
            HasHierarchicalIdAttribute = hasAttr;
            if (hasAttr)
                return typeNode.Attributes.GetAttributeValue("HierarchicalNodeId");

            return fallbackValue;
        }
    }
}
