/*
 * Builds a tree of labelled nodes for a diff view of GVL network-variable settings, where each
 * leaf holds a value and can hold a setter that writes the value back to a project object. The
 * abstract base owns the child list, enumerates it and offers Add overloads that wrap a label and
 * value into a leaf. Parent nodes only group children and match by label, while value leaves match
 * by label and original value. A diff view can call CanAcceptSingle and then AcceptSingle on a
 * leaf to switch its current value between its own original and the other side's, and AssignValue
 * to push the value through the setter. Guid values are wrapped in a subtype that carries the
 * show-only-if-different marker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLEditor
{
    /// <summary>
    /// Base for all nodes; TGvlObject is the object type written by the setters of leaves added
    /// through the non-interface overloads.
    /// </summary>
    internal abstract class AbstractGVLMetaDataNode<TGvlObject> : INetVarMetaDataNode, IDiffGenericNode, IDiffGenericNodeOpposeDespiteChanges, IEnumerable<INetVarMetaDataNode> where TGvlObject : class, IObject
    {
        internal readonly string Text;

        /// <summary>
        /// A null childNodes leaves the node without children; otherwise the elements are copied
        /// into ChildNodes, so later changes to the passed sequence are not seen.
        /// </summary>
        internal AbstractGVLMetaDataNode(string text, IEnumerable<INetVarMetaDataNode> childNodes = null)
        {
            Debug.Assert(!string.IsNullOrWhiteSpace(nameof(text)));
            Text = text;
            if (childNodes != null) ChildNodes.AddRange(childNodes);
        }

        public abstract string GetString();

        public abstract bool EqualsFlat(IDiffGenericNode other);

        public abstract bool CanAcceptSingle(INetVarMetaDataNode other);

        public abstract bool AcceptSingle(INetVarMetaDataNode other);


        /// <summary>
        /// Backs both the typed enumerator and the IDiffGenericNode view, and the Add overloads
        /// append to it in call order.
        /// </summary>
        internal readonly List<INetVarMetaDataNode> ChildNodes = new List<INetVarMetaDataNode>();
        public IEnumerator<INetVarMetaDataNode> GetEnumerator() => ChildNodes.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ChildNodes.GetEnumerator();

        /// <summary>
        /// Each read builds the view again from ChildNodes through ToReadonlyList, typed as
        /// IDiffGenericNode.
        /// </summary>
        IList<IDiffGenericNode> IDiffGenericNode.ChildNodes => ChildNodes.ToReadonlyList<IDiffGenericNode, INetVarMetaDataNode>();

        public Icon Icon => null;

        /// <summary>
        /// This overload gives a hidden leaf without a setter, so CanAcceptSingle on it returns
        /// false.
        /// </summary>
        public void Add(string stText, Guid value) => ChildNodes.Add(new HiddenGVLMetaDataNode<TGvlObject, Guid>(stText, value));

        public void Add(string text, Guid value, NetVarPropertySetter<TGvlObject, Guid> setter) => ChildNodes.Add(new HiddenGVLMetaDataNode<TGvlObject, Guid>(text, value, setter));

        /// <summary>
        /// Without a setter the leaf is display-only: CanAcceptSingle returns false and AssignValue
        /// does nothing.
        /// </summary>
        public void Add<TValue>(string stText, TValue value) => ChildNodes.Add(new GVLMetaDataNode<TGvlObject, TValue>(stText, value, null, null, false));

        public void Add<TValue>(string text, TValue value, NetVarPropertySetter<TGvlObject, TValue> setter) => ChildNodes.Add(new GVLMetaDataNode<TGvlObject, TValue>(text, value, setter));

        public void Add(INetVarMetaDataNode childNode) => ChildNodes.Add(childNode);
        /// <summary>
        /// The interface versions let the caller choose the container type for each leaf instead of
        /// using TGvlObject.
        /// </summary>
        void INetVarMetaDataNode.Add<TNetVarPropContainer, TValue>(string stName, TValue value, NetVarPropertySetter<TNetVarPropContainer, TValue> setter) => ChildNodes.Add(new GVLMetaDataNode<TNetVarPropContainer, TValue>(stName, value, setter));
        void INetVarMetaDataNode.Add<TNetVarPropContainer>(string stName, Guid value, NetVarPropertySetter<TNetVarPropContainer, Guid> setter) => ChildNodes.Add(new HiddenGVLMetaDataNode<TNetVarPropContainer, Guid>(stName, value, setter));


        /// <summary>
        /// Appends the network-variable subtree only when the helper returns a node, which it does
        /// not do when the accessor yields no properties.
        /// </summary>
        public void AddNetVarNodes<TNetVarPropContainer>(TNetVarPropContainer instance, NetVarPropertiesAccessor<TNetVarPropContainer> accessor) where TNetVarPropContainer : class, IObject
        {
            INetVarMetaDataNode node = NetVarPropertiesDiffViewerHelper.AddNetVarNodes(instance, accessor);
            if (node != null)
                ChildNodes.Add(node);
        }
    }

    internal class ParentGvlMetaDataNode<TGvlObject> : AbstractGVLMetaDataNode<TGvlObject> where TGvlObject : class, IObject
    {
        internal ParentGvlMetaDataNode(string text, IEnumerable<INetVarMetaDataNode> childNodes = null) : base(text, childNodes)
        {
        }

        public override string GetString() => Text;

        /// <summary>
        /// Parents match on exact type and label only, so two groups with the same label line up
        /// whatever their children are.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            var otherParentNode = other as ParentGvlMetaDataNode<TGvlObject>;
            return otherParentNode != null && otherParentNode.Text == Text;
        }

        /// <summary>
        /// Groups never take a value from the other side; only value leaves do.
        /// </summary>
        public override bool CanAcceptSingle(INetVarMetaDataNode other)
        {
            return false;
        }

        public override bool AcceptSingle(INetVarMetaDataNode other)
        {
            return false;
        }
    }

    internal class GVLMetaDataNode<TGvlObject, T> : AbstractGVLMetaDataNode<TGvlObject>, IDiffGenericNodeWithSimpleValue where TGvlObject : class, IObject
    {
        /// <summary>
        /// Starts equal to OriginalValue and changes only through AcceptSingle.
        /// </summary>
        internal T CurrentValue { get; private set; }
        internal readonly T OriginalValue;
        internal readonly NetVarPropertySetter<TGvlObject, T> Setter;
        /// <summary>
        /// Returned by AcceptSingle; it is true only when a caller passes true to the five-argument
        /// constructor.
        /// </summary>
        internal readonly bool IncludingChildren;

        /// <summary>
        /// The diff view sees the original value, not CurrentValue.
        /// </summary>
        object IDiffGenericNodeWithSimpleValue.Value => OriginalValue;

        internal GVLMetaDataNode(string text, T value, IEnumerable<INetVarMetaDataNode> childNodes = null, NetVarPropertySetter<TGvlObject, T> setter = null, bool bIncludingChildren = false) : base(text, childNodes)
        {
            CurrentValue = value;
            OriginalValue = value;
            Setter = setter;
            IncludingChildren = bIncludingChildren;
        }

        internal GVLMetaDataNode(string text, T value, NetVarPropertySetter<TGvlObject, T> setter) : this(text, value, null, setter)
        {
        }

        /// <summary>
        /// Matching uses OriginalValue, so accepting a change does not alter how leaves pair up.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            var otherGVLMetaDataNode = other as GVLMetaDataNode<TGvlObject, T>;
            return otherGVLMetaDataNode != null && otherGVLMetaDataNode.Text == Text && Equals(otherGVLMetaDataNode.OriginalValue, OriginalValue);
        }

        public override string GetString()
        {
            // A leaf, or a branch whose current value prints as non-empty text, shows label and
            // value through the format string, while a branch with a null or empty value shows
            // only its label. Example: a protocol leaf with value "" and parameter children shows
            // just its label.
            return ChildNodes.Count == 0 || (CurrentValue != null && !string.IsNullOrEmpty(CurrentValue.ToString())) ? string.Format(Strings.Node_KeyValueFormatString, Text, CurrentValue) : Text;
        }

        /// <summary>
        /// The value is cast to T, so a boxed value of another type throws InvalidCastException. An
        /// object that is not a TGvlObject reaches the setter as null.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            if (Setter != null)
            {
                var inst = modifiableObject as TGvlObject;
                var val = (T)value;
                Setter(inst, val);
            }
        }

        /// <summary>
        /// Acceptance needs a setter on this leaf and a leaf of the same container and value type
        /// on the other side whose original value differs.
        /// </summary>
        public override bool CanAcceptSingle(INetVarMetaDataNode other)
        {
            if (Setter == null)
                return false;
            var metaDataNode = other as GVLMetaDataNode<TGvlObject, T>;
            if (metaDataNode == null)
                return false;
            else
                return !Equals(metaDataNode.OriginalValue, OriginalValue);
        }

        /// <summary>
        /// Toggles the value: while unchanged it takes the other side's original, and otherwise it
        /// goes back to its own. Example: own value 10 and other 20 gives 20, and a second call
        /// gives 10 again. The setter is not checked here and nothing is written.
        /// </summary>
        public override bool AcceptSingle(INetVarMetaDataNode other)
        {
            var metaDataNode = other as GVLMetaDataNode<TGvlObject, T>;
            if (metaDataNode == null)
                return false;

            if (Equals(CurrentValue, OriginalValue))
                CurrentValue = metaDataNode.OriginalValue;
            else
                CurrentValue = OriginalValue;

            return IncludingChildren;
        }
    }


    /// <summary>
    /// Behaves like GVLMetaDataNode but carries the IDiffGenericNodeShowOnlyIfDifferent marker.
    /// </summary>
    internal class HiddenGVLMetaDataNode<TGvlObject, T> : GVLMetaDataNode<TGvlObject, T>, IDiffGenericNodeShowOnlyIfDifferent where TGvlObject : class, IObject
    {
        internal HiddenGVLMetaDataNode(string text, T value) : base(text, value)
        {
        }

        internal HiddenGVLMetaDataNode(string text, T value, NetVarPropertySetter<TGvlObject, T> setter) : base(text, value, setter)
        {
        }
    }
}
