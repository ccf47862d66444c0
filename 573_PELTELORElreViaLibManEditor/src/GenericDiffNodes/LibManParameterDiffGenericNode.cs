/*
 * Represents one named parameter in a diff tree as a node with exactly one child, which holds the
 * parameter's expression value. Create builds the child with an expression equality comparer and
 * then sets the child's Context back to this node, so writes through the child reach AssignValue.
 * AssignValue passes the parameter name and new value to the parent list node. Nodes match at the
 * flat level by parameter name alone, and the values are compared through the child.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor.GenericDiffNodes {
    [DebuggerDisplay("{Parameter,nq}")]
    public class LibManParameterDiffGenericNode : IDiffGenericListMemberNodeWithParent, ISimpleValueContext<IExpression> {

        /// <summary>
        /// Stays -1 until something else assigns a position.
        /// </summary>
        public int VirtualIndex { get; set; } = -1;

        public readonly string Parameter;

        private readonly SimpleValueDiffGenericNode<IExpression>[] _children;

        private LibManParameterDiffGenericNode(string parameter, SimpleValueDiffGenericNode<IExpression> value) {
            this.Parameter = parameter;
            // The array always has a single element, and ChildNodes returns that same array.
            _children = new SimpleValueDiffGenericNode<IExpression>[1] { value };
        }

        public static LibManParameterDiffGenericNode Create(string parameter, IExpression value) {
            var valueNode = new SimpleValueDiffGenericNode<IExpression>(value, LibManObjectComparer.ExpressionEqualityComparer.Instance);
            var node = new LibManParameterDiffGenericNode(parameter, valueNode);
            // This is set after construction because the node and its child refer to each other,
            // so neither can be complete first.
            valueNode.Context = node;

            return node;
        }

        //  IDiffGenericListMemberNodeWithParent

        IDiffGenericListNode IDiffGenericListMemberNodeWithParent.Parent => Parent;
        public LibManParametersLibraryListDiffGenericNode Parent { get; set; }

        public SimpleValueDiffGenericNode<IExpression> ValueNode => _children[0];

        public IList<IDiffGenericNode> ChildNodes => _children;

        public Icon Icon => null;

        public bool EqualsFlat(IDiffGenericNode other) {

            // Only the name is compared, using ordinal string equality; a null or differently
            // typed node gives false.
            return ((other as LibManParameterDiffGenericNode) is LibManParameterDiffGenericNode
                && ((LibManParameterDiffGenericNode)other).Parameter == this.Parameter);
        }

        public string GetString() {

            return this.Parameter;
        }

        public void AssignValue(IObject modifiableObject, IExpression value) {

            // Parent must be set before this call, otherwise dereferencing it throws
            // NullReferenceException.
            Parent.AssignParameterValue(modifiableObject, Parameter, value);
        }
    }
}
