/*
 * Holds a labelled leaf value in the diff tree, such as one attribute flag or an item's namespace.
 * Its setter delegate writes the value back. The delegate receives the modifiable object, this
 * node's Parent and the value, so Parent must be set before AssignValue is called. Nodes match
 * only when both the name and the value are equal. A changed value therefore shows as a
 * non-matching node rather than as a difference inside it.
 */
namespace PELTELOR.ElreVia.LibManEditor.GenericDiffNodes
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;

    [System.Diagnostics.DebuggerDisplay("{GetString(),nq}")]
    public class NamedSimpleValueDiffGenericNode<TParent, T> : IDiffGenericNode, IDiffGenericNodeWithSimpleValue
    {
        public NamedSimpleValueDiffGenericNode(string name, T value, IEqualityComparer<T> equalityComparer, Action<IObject, TParent, T> setter)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Value = value;
            // Value equality uses this comparer. The shorter constructor passes
            // EqualityComparer<T>.Default.
            EqualityComparer = equalityComparer ?? throw new ArgumentNullException(nameof(equalityComparer));
            Setter = setter ?? throw new ArgumentNullException(nameof(setter));
        }

        public NamedSimpleValueDiffGenericNode(string name, T value, Action<IObject, TParent, T> setter)
            : this(name, value, EqualityComparer<T>.Default, setter)
        { }

        public Action<IObject, TParent, T> Setter { get; }

        public IEqualityComparer<T> EqualityComparer { get; }

        public string Name { get; }

        public T Value { get; }

        public TParent Parent { get; set; }

        public IList<IDiffGenericNode> ChildNodes => Array.Empty<IDiffGenericNode>();

        public Icon Icon => null;

        object IDiffGenericNodeWithSimpleValue.Value => Value;

        public bool EqualsFlat(IDiffGenericNode other) => other is NamedSimpleValueDiffGenericNode<TParent, T> node && node.Name == Name && EqualityComparer.Equals(node.Value, Value);

        /// <summary>
        /// For example, name "X" with value true renders as "X: True".
        /// </summary>
        public string GetString() => $@"{Name}: {Value}";

        public void AssignValue(IObject modifiableObject, object value)
        {
            // The incoming value must be a T, because it is unboxed or cast directly.
            Setter(modifiableObject, Parent, (T)value);
        }
    }
}
