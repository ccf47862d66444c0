/*
 * Holds an unnamed leaf value in the diff tree, for example a redirection target. Two nodes match
 * when the comparer finds their values equal. Writing back is handed to Context, which the owner
 * sets after construction. Without a Context, assignment does nothing.
 */
namespace PELTELOR.ElreVia.LibManEditor.GenericDiffNodes
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;

    [System.Diagnostics.DebuggerDisplay("{Value}")]
    public class SimpleValueDiffGenericNode<T> : IDiffGenericNode, IDiffGenericNodeWithSimpleValue
    {
        public SimpleValueDiffGenericNode(T value, IEqualityComparer<T> comparer)
        {
            Value = value;
            Comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));
        }

        /// <summary>
        /// Uses EqualityComparer&lt;T&gt;.Default, so strings compare by ordinal content.
        /// </summary>
        public SimpleValueDiffGenericNode(T value)
            : this(value, EqualityComparer<T>.Default)
        { }

        public ISimpleValueContext<T> Context { get; set; }

        public T Value { get; }

        public IEqualityComparer<T> Comparer { get; }

        public IList<IDiffGenericNode> ChildNodes => Array.Empty<IDiffGenericNode>();

        public Icon Icon => null;

        object IDiffGenericNodeWithSimpleValue.Value => Value;

        public bool EqualsFlat(IDiffGenericNode other) => other is SimpleValueDiffGenericNode<T> node && Comparer.Equals(node.Value, Value);

        public string GetString() => Value.ToString();

        public void AssignValue(IObject modifiableObject, object value)
        {
            // The value is cast to T before being passed on, so it must already be of that type.
            Context?.AssignValue(modifiableObject, (T)value);
        }
    }
}
