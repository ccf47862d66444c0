namespace PELTELOR.ElreVia.PropertyView.Controls
{
    using System;

    using PELTELOR.ElreVia.PropertyView2;

    /// <summary>
    /// Defines the property node of a <see cref="ITreeTableModel"/> which creates
    /// the model hierarchy.
    /// </summary>
    public interface IPropertyNode
    {
        #region PropertyItem Access

        /// <summary>
        /// Gets or sets the <see cref="IPropertyItem"/> of this node.
        /// </summary>
        /// <value>Null if this node is connected to no <see cref="IPropertyItem"/>.</value>
        IPropertyItem PropertyItem { get; set; }

        #endregion

        #region Child Property Node Access

        /// <summary>
        /// Removes all childs under this <see cref="IPropertyNode"/> from the hierarchy.
        /// </summary>
        void RemoveAllChilds();

        /// <summary>
        /// Adds an property node to the childs of this <see cref="IPropertyNode"/>.
        /// </summary>
        /// <param name="node">The property node to be added.</param>
        void AppendChild(IPropertyNode node);

        /// <summary>
        /// Gets an property node by its name long this <see cref="IPropertyNode"/>.
        /// </summary>
        /// <param name="stName">Name of the child <see cref="IPropertyNode"/>.</param>
        /// <returns>Null if no child with the specified name was found.</returns>
        IPropertyNode GetChild(string stName);

        #endregion

        #region Parent Property Node Access

        /// <summary>
        /// Gets or sets the parent of this node.
        /// </summary>
        /// <value>The parent <see cref="IPropertyNode"/>.</value>
        IPropertyNode ParentNode { get; set; }

        /// <summary>
        /// Gets the index of this child in the child hierarchy of the parent.
        /// </summary>
        /// <value><c>-1</c> if this node has no parent, the index otherwise.</value>
        int Index { get; }

        /// <summary>
        /// Gets the number of childs of this <see cref="IPropertyNode"/>.
        /// </summary>
        /// <value>The number of child <see cref="IPropertyNode"/>.</value>
        int ChildCount { get; }

        #endregion
    }

    /// <summary>
    /// Adds an identifier string that is explicitly not the fully qualified name. The value stored
    /// for the topmost node is IPropertyNode6.UniqueId, not this Id.
    /// </summary>
    public interface IPropertyNode2 : IPropertyNode
    {
        /// <summary>
        /// Gets or sets the id-string of this <see cref="IPropertyNode2"/> in a global environment.
        /// Id is not the full qualified name.
        /// </summary>
        string Id { get; set; }
    }

    /// <summary>
    /// Adds an integer sort key for ordering a node's children. What the numbers mean is up to the
    /// implementation.
    /// </summary>
    public interface IPropertyNode3 : IPropertyNode2
    {
        /// <summary>
        /// Gets or sets the sort flag (used by <see cref="IPropertyNode"/> to sort contained childs.
        /// </summary>
        int SortFlag { get; set; }
    }

    /// <summary>
    /// Adds a second integer flag whose meaning is left to the implementation.
    /// </summary>
    public interface IPropertyNode4 : IPropertyNode3
    {
        /// <summary>
        /// Gets or sets the additional flag.
        /// </summary>
        int AdditionalFlag { get; set; }
    }

    /// <summary>
    /// Extends the <see cref="IPropertyNode4"/> by an event handler which is raised when the property dialog is closed.
    /// </summary>
    public interface IPropertyNode5 : IPropertyNode4
    {
        /// <summary>
        /// Is invoked when the property dialog <see cref="IPropertyDialog"/> is closed.
        /// </summary>
        void OnDialogClosed();
    }

    /// <summary>
    /// UniqueId is the value IPropertyModelProvider4 stores and returns for the topmost node. It
    /// should stay the same for the same node while the model is rebuilt under one persistence key.
    /// </summary>
    public interface IPropertyNode6 : IPropertyNode5
    {
        /// <summary>
        /// Gets or sets the unique identifier of this <see cref="IPropertyNode6"/>.
        /// </summary>
        string UniqueId { get; set; }
    }
}
