using PELTELOR.ElreVia.Core.Components;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Defines methods to handle a node representing a dynamic array
    /// </summary>
    [ReleasedInterface]
    public interface IDynamicArrayNode : ITypeNode, IEnumerable
    {
        /// <summary>
        /// Gets or sets the counter node.
        /// </summary>
        /// <value>The counter node.</value>
        IBasicTypeNode CounterNode
        {
            // The counter node is kept apart from the element nodes, so changing the child count
            // through the methods below is a separate step from setting this node.
            get;
            set;
        }

        /// <summary>
        /// Adds one child.
        /// </summary>
        void AddChild();

        /// <summary>
        /// Adds n children.
        /// </summary>
        /// <param name="iCount">The i count.</param>
        void AddChildren(int iCount);

        /// <summary>
        /// Removes a child.
        /// </summary>
        /// <param name="iNumber">The number of the child to remove.</param>
        void RemoveChild(int iNumber);
      
    }
}
