/*
 * Declares the service that holds the current project and manages its tree of project elements. It
 * inserts, removes and renames elements and queries parents and children. It tracks which elements
 * are modified. It stores the data elements attached to each element. Events report a change of
 * current project, added and removed elements, and changes to the modified state.
 */
namespace Lanrovel.Engineering.ProjectManager.Contracts.Services
{
  using System;
  using System.Collections.Generic;
  using Lanrovel.Model.ProjectManager;

  [Service]
  public interface IProjectManager
  {
    // Project
    IProject CurrentProject { get; set; }

    /// <summary>
    /// includeChildren is true unless the caller passes false.
    /// </summary>
    bool IsModified(IProjectElement projectElement, bool includeChildren = true);

    void ResetIsModified(IProjectElement projectElement, bool includeChildren = true);

    /// <summary>
    /// PersistableDataElement.SetIsModified calls this with its owning element and itself.
    /// </summary>
    void SetIsModified(IProjectElement projectElement, IDataElement dataElement);

    event EventHandler<ProjectElementEventArgs> IsModifiedChanged;

    /// <summary>
    /// Inserts a project element to the list of children.
    /// </summary>
    void Insert(IProjectElement parent, IProjectElement newProjectElement);

    void Remove(IProjectElement projectElement);

    /// <summary>
    /// Removes several elements at once; ProjectElementsRemoved carries a collection of elements.
    /// </summary>
    void Remove(IEnumerable<IProjectElement> projectElements);

    event EventHandler CurrentProjectChanged;

    event EventHandler<ProjectElementEventArgs> ProjectElementAdded;

    event EventHandler<ProjectElementsEventArgs> ProjectElementsRemoved;

    void SetDisplayName(IProjectElement projectElement, string displayName);

    IProject GetProject(IProjectElement projectElement);

    IProjectElement GetParent(IProjectElement projectElement);

    // Children
    ReadOnlyCollection<IProjectElement> GetElements(IProjectElement parent);

    /// <summary>
    /// recursive is required here; GetElements has no such flag.
    /// </summary>
    ReadOnlyCollection<TElementType> GetElementsByType<TElementType>(IProjectElement parent, bool recursive) where TElementType : IProjectElement;

    TElementType GetElementByName<TElementType>(IProjectElement parent, string name) where TElementType : IProjectElement;

    /// <summary>
    /// Looks up an element by its id within the given project.
    /// </summary>
    IProjectElement GetElement(IProject project, string id);

    // Data elements
    TDataType GetDataElement<TDataType>(IProjectElement projectElement) where TDataType : class, IDataElement, new();

    /// <summary>
    /// Takes a key in addition to the type; RemoveDataElement uses the same kind of key.
    /// </summary>
    TDataType GetDataElement<TDataType>(IProjectElement projectElement, string key) where TDataType : class, IDataElement, new();

    IDataElement RemoveDataElement(IProjectElement projectElement, string key);
  }
}
