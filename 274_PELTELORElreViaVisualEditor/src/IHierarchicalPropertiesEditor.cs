using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region EventArgs

  /// <summary>
  /// The arguments for the <see cref="IHierarchicalPropertiesEditor.NodeModified"/> event.
  /// </summary>
  [ReleasedClassAttribute]
  public class HierarchicalPropertiesNodeModifiedEventArgs : EventArgs
  {
    /// <summary>
    /// Creates an instance of <see cref="HierarchicalPropertiesNodeModifiedEventArgs"/>.
    /// </summary>
    /// <param name="oldNode">The node prior to modification.</param>
    /// <param name="newNode">The modified node.</param>
    public HierarchicalPropertiesNodeModifiedEventArgs(IHierarchicalPropertiesNodeReference oldNode, IHierarchicalPropertiesNodeReference newNode)
    {
      // Both nodes are checked before either property is assigned, so a constructor that throws
      // never leaves a half-filled instance behind.
      if (oldNode == null)
      {
        // The parameter name passed here must match the constructor parameter so that tools and
        // callers can report which argument was null.
        throw new ArgumentNullException("oldNode", "The parameter oldNode must not be null.");
      }
      // The new node is held to the same non-null rule as the old one, so NodeModified handlers
      // can read both properties without null checks.
      if (newNode == null)
      {
        throw new ArgumentNullException("newNode", "The parameter newNode must not be null.");
      }

      // The properties have public setters, so the non-null rule holds only at construction; a
      // handler may still assign null later.
      this.OldNode = oldNode;
      this.NewNode = newNode;
    }

    /// <summary>
    /// Gets or sets the node prior to modification.
    /// </summary>
    public IHierarchicalPropertiesNodeReference OldNode { get; set; }

    /// <summary>
    /// Gets or sets the modified node.
    /// </summary>
    public IHierarchicalPropertiesNodeReference NewNode { get; set; }
  }

  /// <summary>
  /// The arguments for the <see cref="IHierarchicalPropertiesEditor.NodeAdded"/> event.
  /// </summary>
  [ReleasedClassAttribute]
  public class HierarchicalPropertiesNodeAddedEventArgs : EventArgs
  {
    /// <summary>
    /// Creates an instance of <see cref="HierarchicalPropertiesNodeAddedEventArgs"/>.
    /// </summary>
    /// <param name="addedNode">The added node.</param>
    public HierarchicalPropertiesNodeAddedEventArgs(IHierarchicalPropertiesNodeReference addedNode)
    {
      // A null added node is rejected here, so NodeAdded handlers always receive a node reference
      // at construction time.
      if (addedNode == null)
      {
        throw new ArgumentNullException("addedNode", "The parameter addedNode must not be null.");
      }
      // AddedNode keeps a public setter, so code that replaces it after construction is not
      // checked against null.
      this.AddedNode = addedNode;
    }

    /// <summary>
    /// Gets or sets the added node.
    /// </summary>
    public IHierarchicalPropertiesNodeReference AddedNode { get; set; }
  }

  /// <summary>
  /// The arguments for the <see cref="IHierarchicalPropertiesEditor.NodeRemoved"/> event.
  /// </summary>
  [ReleasedClassAttribute]
  public class HierarchicalPropertiesNodeRemovedEventArgs : EventArgs
  {
    /// <summary>
    /// Creates an instance of <see cref="HierarchicalPropertiesNodeRemovedEventArgs"/>.
    /// </summary>
    /// <param name="removedNode">The removed node.</param>
    public HierarchicalPropertiesNodeRemovedEventArgs(IHierarchicalPropertiesNodeReference removedNode)
    {
      // Rejects null for the same reason as the added-node arguments; NodeRemoved handlers can
      // rely on a reference being present.
      if (removedNode == null)
      {
        throw new ArgumentNullException("removedNode", "The parameter removedNode must not be null.");
      }
      // One node reference is stored even though the event may report several removed nodes.
      this.RemovedNode = removedNode;
    }

    /// <summary>
    /// Gets or sets the removed node.
    /// </summary>
    public IHierarchicalPropertiesNodeReference RemovedNode { get; set; }
  }

  #endregion

  #region IHierarchicalPropertiesEditor

  /// <summary>
  /// Defines a standard editor that displays entries in the form of a tree-like structure.
  /// </summary>
  [ReleasedInterface]
  public interface IHierarchicalPropertiesEditor
  {
    #region Methods

    /// <summary>
    /// Initializes the editor.
    /// </summary>
    /// <param name="hierarchicalPropertiesProvider">A <see cref="IHierarchicalPropertiesProvider"/> that provides the hierarchical 
    /// properties model that will be edited in the editor.</param>
    /// <param name="hierarchicalPropertiesEditorHost">The <see cref="IHierarchicalPropertiesEditorHost"/> that will host the editor.</param>
    /// <param name="editorMode">The mode that the editor will run in. E.g. this allows the editor to gracefully handle functionality
    /// that is not required for a sub editor.</param>
    void Initialize(IHierarchicalPropertiesProvider hierarchicalPropertiesProvider, IHierarchicalPropertiesEditorHost hierarchicalPropertiesEditorHost, HierarchicalPropertiesEditorMode editorMode);

    /// <summary>
    /// Reloads the data to be editor from the provider. It constructs the tree-like structure that's being edited on the fly
    /// and based on the instructions given by the provider.
    /// </summary>
    /// <remarks>Discards any unsaved changes made to the model.</remarks>
    void Reload();

    /// <summary>
    /// Gets the control that renders the visual representation of the editor.
    /// </summary>
    /// <returns>A <see cref="Control"/> that renders the visual representation of the editor.</returns>
    Control Control { get; }

    /// <summary>
    /// Selects an item in the editor.
    /// </summary>
    /// <param name="nPosition">Rendering position of an item in the tree like structure of the editor.</param>
    /// <param name="nLength">Specifies the amount of items to skip from <paramref name="nPosition"/>.</param>
    void Select(long nPosition, int nLength);

    /// <summary>
    /// Returns a boolean value that indicates whether the implementing control can execute the command specified.
    /// </summary>
    /// <param name="commandGuid">A <see cref="Guid"/> that identifies the command, must be one of <see cref="StandardCommands"/>.</param>
    /// <returns>True if the specified command can be executed, otherwise false.</returns>
    bool CanExecuteStandardCommand(Guid commandGuid);

    /// <summary>
    /// Executes the specified standard command.
    /// </summary>
    /// <param name="commandGuid">A <see cref="Guid"/> that identifies the command, must be one of <see cref="StandardCommands"/>.</param>
    void ExecuteStandardCommand(Guid commandGuid);

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets whether the editor is rendered in read-only mode or if it allows for editing its contents.
    /// </summary>
    bool ReadOnly { get; set; }

    #endregion

    #region Events
    /// <summary>
    /// Raised when a node of the tree-like structure was modified.
    /// </summary>
    /// <remarks>
    /// This event is only raised when no elements are actually added or removed from the underlying tree-like structure.
    /// Thus if the tree-like structure was only modified, i.e. a node value was changed, this event will be raised.
    /// </remarks>
    event EventHandler<HierarchicalPropertiesNodeModifiedEventArgs> NodeModified;

    /// <summary>
    /// Raised when a node of the tree-like structure was added.
    /// </summary>
    /// <remarks>
    /// This event is only raised when an element is actually added to the underlying tree-like structure.
    /// </remarks>
    event EventHandler<HierarchicalPropertiesNodeAddedEventArgs> NodeAdded;

    /// <summary>
    /// Raised when one or multiple nodes of the tree-like structure were removed.
    /// </summary>
    /// <remarks>
    /// This event is only raised when one or multiple elements are actually removed from the underlying tree-like structure.
    /// </remarks>
    event EventHandler<HierarchicalPropertiesNodeRemovedEventArgs> NodeRemoved;

    #endregion
  }

  #endregion
}
