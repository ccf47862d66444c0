/*
 * Compares a dynamic array as one whole value when its size or its referenced visualizations
 * differ between the two sides, instead of element by element. PropertyDiffNode creates it and
 * passes itself in as the reference. The node takes over that node's children and keeps the
 * property's tag as its value. When the visual element has frame information, the value is wrapped
 * together with that element. AssignValue finds the matching element on a target visual object by
 * the reference's ID and resizes the target array to the source's child count. It then writes
 * every basic-typed leaf value into the target by its complete path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Implements the simple-value interfaces, so the node exposes Value and AssignValue as a
    /// single unit.
    /// </summary>
    internal sealed class DynamicArrayDiffNode : VisualDiffNodeBase, IDiffVisualNodeWithSimpleValue, _3S.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue, _3S.ElreVia.ProjectCompare.IDiffGenericNodeOpposeDespiteChanges
    {
        /// <summary>
        /// The property node this one stands in for: it supplies the ID used to find the target
        /// element, the property view node whose tag is the value, and the children adopted in the
        /// constructor.
        /// </summary>
        private readonly PropertyDiffNode _reference;
        private readonly _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable _modificationsTable;
        private IVisualElem _visualElem;
        /// <summary>
        /// Holds either the raw tag or a ValueAndElement that wraps it; AssignValue accepts and
        /// unwraps both forms.
        /// </summary>
        private object _value;
        private string _string;

        internal DynamicArrayDiffNode(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable modificationsTable, PropertyDiffNode reference, string @string, IVisualElem visualElem)
            : base(provider)
        {
            _reference = reference;
            _modificationsTable = modificationsTable;

            _value = _reference.PropertyViewNode.Item.Tag;
            _string = @string;

            _visualElem = visualElem;
            // With frame information, the source element travels with the value so that
            // AssignValue can copy its contained visualizations onto the target frame.
            if (_visualElem.FrameInformation != null)
            {
                _value = new ValueAndElement(_value, _visualElem);
            }
            // The reference node's subtree is re-added here, so this node shows the same children
            // as the property it replaces.
            foreach (_3S.ElreVia.ProjectCompare.IDiffGenericNode node in _reference.ChildNodes)
            {
                AddChild(node);
            }
        }

        /// <summary>
        /// Depth-first collection: a basic-type node is a leaf and adds itself, and any other node
        /// recurses over its children in index order. For example, a struct {int a; struct b {bool
        /// c}} yields [a, c].
        /// </summary>
        private void GetAllBasicTypeNodes(ITypeNode parent, ref List<IBasicTypeNode> basicTypeNodes)
        {
            if (parent is IBasicTypeNode)
            {
                basicTypeNodes.Add(parent as IBasicTypeNode);
            }
            else
            {
                for (int i = 0; i < parent.ChildCount; i++)
                {
                    GetAllBasicTypeNodes(parent.GetChild(i), ref basicTypeNodes);
                }
            }
        }

        /// <summary>
        /// Forwards to the three-argument overload with bUseGivenValue set to true.
        /// </summary>
        public void AssignValue(Core.Objects.IObject modifiableObject, object value)
        {
            AssignValue(modifiableObject, value, true);
        }

        public object Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Reports unequal against every node, so two array nodes are never matched as flat-equal.
        /// </summary>
        public override bool EqualsFlat(_3S.ElreVia.ProjectCompare.IDiffGenericNode other_)
        {
            return false;
        }

        public override string GetString()
        {
            return _string;
        }

        public void AssignValue(Core.Objects.IObject modifiableObject, object valueIn, bool bUseGivenValue)
        {
            // The target must be a visual object, because the element lookup goes through its
            // VisualElemList.
            PELTELOR.ElreVia.VisualObject.IVisualObject vo = modifiableObject as PELTELOR.ElreVia.VisualObject.IVisualObject;
            Debug.Assert(vo != null, "vo != null");

            ValueAndElement valueAndElement = valueIn as ValueAndElement;
            object value = valueIn;
            if (valueAndElement != null)
            {
                value = valueAndElement.Value;
            }

            // The target element is matched by the reference's numeric ID, not by its name.
            VisualElem.IVisualElem element = Utilities.FindElementById(_reference.ID, vo.VisualElemList);
            IDynamicArrayNode dan = null;
            // Accepts the same two shapes PropertyDiffNode recognises: the array itself, or a
            // two-member struct whose first member is the array.
            if (value != null && value is IDynamicArrayNode)
            {
                dan = value as IDynamicArrayNode;
            }
            else if (value != null && value is IStructuredTypeNode)
            {
                IStructuredTypeNode stn = value as IStructuredTypeNode;
                if (stn.ChildCount == 2 && stn.GetChild(0) is IDynamicArrayNode)
                {
                    dan = stn.GetChild(0) as IDynamicArrayNode;
                }
            }

            // Drops the last path segment to reach the member that owns the array; for example
            // "A.B.C" becomes "A.B".
            string pathInVisualization = dan.CompletePath;
            pathInVisualization = pathInVisualization.Remove(pathInVisualization.LastIndexOf('.'));
            IVisualElemMember member = element.GetVisualElemMember(pathInVisualization);
            // If direct lookup fails, a member provider is asked again, passing true and the
            // parent struct of the reference's tag.
            if (member == null)
            {
                if (element is IVisualElemMemberProvider)
                {
                    //find member by tag
                    ITypeNode tagNode = _reference.PropertyViewNode.Item.Tag as ITypeNode;
                    if (tagNode != null && tagNode.Parent is IStructuredTypeNode)
                    {
                        member = (element as IVisualElemMemberProvider).GetVisualElemMember(pathInVisualization, true, tagNode.Parent);
                    }
                }
            }
            Debug.Assert(member != null);

            // Frame elements on the target first take over the contained visualizations of the
            // element carried with the value.
            if (element.FrameInformation != null && element.FrameInformation is IVisualFrameInfo5 && valueAndElement != null)
            {
                (element.FrameInformation as IVisualFrameInfo5).OnlySetContainedVisualizations(valueAndElement.Element.FrameInformation.ContainedVisualizations);
            }
            ITypeNode tn = null;
            if (member != null && member.Value != null && member.Value is ITypeNode)
            {
                tn = (ITypeNode)member.Value;
            }
            Debug.Assert(tn != null);

            // The owning member's type node holds the array as its first child, which matches the
            // struct shape accepted above.
            IDynamicArrayNode targetDan = tn.GetChild(0) as IDynamicArrayNode;

            // add or remove nodes from targetDan until we have the same count of children as on the left side
            if (targetDan.ChildCount < dan.ChildCount)
            {
                while (targetDan.ChildCount < dan.ChildCount)
                {
                    targetDan.AddChildren(1);
                }
            }
            else
            {
                while (targetDan.ChildCount > dan.ChildCount)
                {
                    targetDan.RemoveChild(targetDan.ChildCount - 1);
                }
            }

            // copy relevant values to right side
            for (int i = 0; i < dan.ChildCount; i++)
            {
                ITypeNode visuStructTypeNode = dan.GetChild(i);
                List<IBasicTypeNode> basicTypeNodes = new List<IBasicTypeNode>();
                GetAllBasicTypeNodes(visuStructTypeNode, ref basicTypeNodes);
                foreach (IBasicTypeNode basicTypeNode in basicTypeNodes)
                {
                    string stPath = basicTypeNode.CompletePath;
                    IVisualElemMember newMember = element.GetVisualElemMember(stPath);
                    if (newMember != null)
                    {
                        newMember.Value = basicTypeNode.Value;
                    }
                    else if (element is IVisualElemMemberProvider)
                    {
                        newMember = (element as IVisualElemMemberProvider).GetVisualElemMember(stPath, true, basicTypeNode.Value);
                    }
                }
            }
        }
    }
}
