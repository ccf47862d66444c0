/*
 * Implements the project-manager service on the ProjectElement tree. It moves and removes nodes,
 * answers lookups, lazily creates typed data elements in per-key containers, and tracks modified
 * flags. Most public methods cast their interface arguments straight to ProjectElement or Project,
 * so they expect elements built by ObjectFactory. Most also reject null arguments with
 * ArgumentNullException after entering the trace. Tree changes made through this class keep Parent
 * links consistent and raise ProjectElementAdded or ProjectElementsRemoved. Modified state lives
 * on each DataContainer and is combined per element, or per subtree, by IsModified,
 * ResetIsModified and SetIsModified.
 */
using System;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;

using Unity;

using Lanrovel.Model.ProjectManager;
using Lanrovel.Implementations.ProjectManager.DataElements;
using Lanrovel.Implementations.ProjectManager.ProjectElements;
using System.Collections.Generic;

namespace Lanrovel.Implementations.ProjectManager
{
    [Component]
    public class ProjectManager : IComponent, IProjectManager
    {
        #region Dependencies

        /// <summary>
        /// Marked with Unity's Dependency attribute so it can be filled by property injection.
        /// </summary>
        [Dependency]
        public IObjectFactory ObjectFactory { get; set; }

        #endregion // Dependencies

        #region Private Members

        private readonly ITracing tracing;

        /// <summary>
        /// Backing field for CurrentProject; the setter raises CurrentProjectChanged.
        /// </summary>
        private IProject currentProject;

        #endregion // Private Members Membership

        #region Public Constructors Membership

        public ProjectManager()
        {
            tracing = SystemManager.GetTracing(this);
        }

        public void StartUp()
        {
            SystemManager.InjectServices(this);
        }

        public IProject CurrentProject
        {
            get { return currentProject; }
            set
            {
                currentProject = value;
                // Raised on every assignment, even when the same project is set again or the value
                // is null.
                if (CurrentProjectChanged != null)
                    CurrentProjectChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// includeChildren defaults to true, so by default a modified container anywhere in the
        /// subtree makes the result true.
        /// </summary>
        public bool IsModified(IProjectElement projectElement, bool includeChildren = true)
        {
            tracing.EnterService(projectElement, includeChildren);

            // Sanity checks
            if (projectElement == null)
                throw new ArgumentNullException(nameof(projectElement));

            // The direct cast throws InvalidCastException for an IProjectElement that is not a
            // ProjectElement.
            bool result = IsModifiedRecursive((ProjectElement) projectElement, includeChildren);
            
            tracing.LeaveService(result);
            return result;
        }

        /// <inherit/>
        public void ResetIsModified(IProjectElement projectElement, bool includeChildren = true)
        {
            tracing.EnterService(projectElement, includeChildren);

            // Sanity checks
            if (projectElement == null)
                throw new ArgumentNullException(nameof(projectElement));

            var element = (ProjectElement) projectElement;

            // Raises IsModifiedChanged once for each visited element, whether or not any flag was
            // set before.
            ResetIsModifiedRecursive(element, includeChildren);

            tracing.LeaveService();
        }

        /// <inherit/>
        public void SetIsModified(IProjectElement projectElement, IDataElement dataElement)
        {
            tracing.EnterService(projectElement, dataElement);

            // Sanity checks
            if (projectElement == null)
                throw new ArgumentNullException(nameof(projectElement));

            if (dataElement == null)
                throw new ArgumentNullException(nameof(dataElement));


            // Records whether any matching container went from unmodified to modified, so the
            // event fires only on a real change.
            bool modifiedChanged = false;

            // Go through element's data containers and set mach to modified
            foreach (DataContainer container in ((ProjectElement) projectElement).DataContainers)
            {
                // Matches by reference. If no container holds this data element, nothing changes
                // and no event is raised. For example, with two containers holding it, one already
                // modified, both end modified and the event fires once.
                if (container.DataElement == dataElement)
                {
                    if (!container.IsModified)
                        modifiedChanged = true;
                    container.IsModified = true;
                }
            }

            // Send event if our project element was modified
            if (modifiedChanged && IsModifiedChanged != null)
                IsModifiedChanged(this, new ProjectElementEventArgs(projectElement));

            tracing.LeaveService();
        }


        /// <inherit />
        public event EventHandler<ProjectElementEventArgs> IsModifiedChanged;
        #endregion // Public Properties

        #region Public  Methods

        public void Insert(IProjectElement parent, IProjectElement newProjectElement)
        {
            tracing.EnterService(parent, newProjectElement);

            // Sanity checks
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));
            if (newProjectElement == null)
                throw new ArgumentNullException(nameof(newProjectElement));

            // A move within the same parent removes and re-appends the element, so it ends up last
            // among its siblings.
            var element = (ProjectElement) newProjectElement;

            // Remove from old place if we already have a parent         
            ProjectElement oldParent = element.Parent;
            // ProjectElement.Remove leaves Parent as it was; the Insert below overwrites it with
            // the new parent.
            if (oldParent != null)
                oldParent.Remove(element);

            ((ProjectElement) parent).Insert(element);

            // Raised for moves as well as first inserts.
            if (ProjectElementAdded != null)
                ProjectElementAdded(this, new ProjectElementEventArgs(newProjectElement));

            tracing.LeaveService();
        }

        public void Remove(IProjectElement projectElement)
        {
            tracing.EnterService(projectElement);

            // Sanity checks
            if (projectElement == null)
                throw new ArgumentNullException(nameof(projectElement));

            // try/finally makes LeaveService run on the early returns too.
            try
            {
                var element = projectElement as ProjectElement;
                // An element of another type, or one without a parent such as a root project, is
                // ignored silently and raises no event.
                if (element == null)
                    return;

                if (element.Parent == null)
                    return;

                element.Parent.Remove(element);

                // The single-element overload reports through the same batch event, wrapping the
                // one element.
                if (ProjectElementsRemoved != null)
                    ProjectElementsRemoved(this, new ProjectElementsEventArgs(projectElement));
            }
            finally
            {
                tracing.LeaveService();
            }
        }

        public void Remove(IEnumerable<IProjectElement> projectElements)
        {
            tracing.EnterService(projectElements);

            // Sanity checks
            if (projectElements == null)
                throw new ArgumentNullException(nameof(projectElements));


            // Materializing the input lets its count be checked and enumerates it only once,
            // before the tree is changed.
            List<IProjectElement> remove = projectElements.ToList();
            if (remove.Count == 0)
            {
                // This early return is outside the try, so it closes the trace itself.
                tracing.LeaveService();
                return;
            }


            var removed = new List<IProjectElement>();

            try
            {
                foreach (IProjectElement removeElement in remove)
                {
                    // Sanity checks
                    var element = removeElement as ProjectElement;
                    // Skipped elements are left out of the list passed to the event.
                    if (element == null || element.Parent == null)
                        continue;

                    element.Parent.Remove(element);
                    removed.Add(element);
                }

                // One event covers the whole batch. It is raised whenever the input was non-empty,
                // even if every element was skipped.
                if (ProjectElementsRemoved != null)
                    ProjectElementsRemoved(this, new ProjectElementsEventArgs(removed));
            }
            finally
            {
                tracing.LeaveService();
            }
        }

        public event EventHandler CurrentProjectChanged;
        public event EventHandler<ProjectElementEventArgs> ProjectElementAdded;
        public event EventHandler<ProjectElementsEventArgs> ProjectElementsRemoved;


        /// <inherit/>
        public string GetDisplayName(IProjectElement projectElement)
        {
            tracing.EnterService(projectElement);

            // Sanity checks
            if (projectElement == null)
                throw new ArgumentNullException(nameof(projectElement));

            // Get display name
            string displayName = ((ProjectElement) projectElement).DisplayName;

            tracing.LeaveService(displayName);
            return displayName;
        }

        /// <inherit/>
        public void SetDisplayName(IProjectElement projectElement, string displayName)
        {
            tracing.EnterService(projectElement, displayName);

            // Sanity checks
            if (projectElement == null)
                throw new ArgumentNullException(nameof(projectElement));
            // A null name is rejected; any other string is stored as given.
            if (displayName == null)
                throw new ArgumentNullException(nameof(displayName));

            // Set name
            ((ProjectElement) projectElement).DisplayName = displayName;

            tracing.LeaveService();
        }

        /// <inherit/>
        public IProject GetProject(IProjectElement projectElement)
        {
            // Uses an as cast, so an argument that is not a ProjectElement yields a null project
            // rather than an exception.
            tracing.EnterService(projectElement);

            // Sanity checks
            if (projectElement == null)
                throw new ArgumentNullException(nameof(projectElement));

            // Get our project
            IProject result = GetProjectRecursive(projectElement as ProjectElement);

            tracing.LeaveService(result);
            return result;
        }

        /// <inherit/>
        public IProjectElement GetParent(IProjectElement projectElement)
        {
            tracing.EnterService(projectElement);

            // Sanity checks
            if (projectElement == null)
                throw new ArgumentNullException(nameof(projectElement));

            // Get parent
            IProjectElement parent = ((ProjectElement) projectElement).Parent;

            // Null for an element with no parent, such as a project root.
            tracing.LeaveService(parent);
            return parent;
        }

        public ReadOnlyCollection<IProjectElement> GetElements(IProjectElement parent)
        {
            tracing.EnterService(parent);

            // Sanity checks
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));

            // Get children
            ProjectElement element = (ProjectElement) parent;

            var elements = new List<IProjectElement>();
            // Copies from the Children snapshot into a new list, so the returned collection does
            // not follow later tree changes.
            foreach (ProjectElement child in element.Children)
                elements.Add(child);

            tracing.LeaveService(elements);
            return new ReadOnlyCollection<IProjectElement>(elements);
        }

        /// <inherit/>
        public ReadOnlyCollection<TElementType> GetElementsByType<TElementType>(IProjectElement parent, bool recursive)
            where TElementType : IProjectElement
        {
            tracing.EnterService(parent, recursive, typeof (TElementType));

            // Sanity checks
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));

            ProjectElement element = (ProjectElement) parent;

            var elements = new List<TElementType>();
            // Recursive mode walks Descendants in depth-first pre-order, otherwise only direct
            // children; the parent itself is never included.
            foreach (IProjectElement child in (recursive ? element.Descendants : element.Children))
            {
                if (child is TElementType)
                    elements.Add((TElementType) child);
            }

            tracing.LeaveService(elements);
            return new ReadOnlyCollection<TElementType>(elements);
        }

        public TElementType GetElementByName<TElementType>(IProjectElement parent, string name)
            where TElementType : IProjectElement
        {
            tracing.EnterService(parent, name);

            // Sanity checks
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));

            if (name == null)
                throw new ArgumentNullException(nameof(name));

            // Find element by name
            TElementType element = (TElementType) (object) ((ProjectElement) parent).FindName(name);

            // Null when no direct child has the name. A matching child of another type makes the
            // cast above throw.
            tracing.LeaveService(element);
            return element;
        }

        /// <inherit/>
        public IProjectElement GetElement(IProject project, string id)
        {
            tracing.EnterService(project, id);

            // Sanity checks
            if (project == null)
                throw new ArgumentNullException(nameof(project));

            if (id == null)
                throw new ArgumentNullException(nameof(id));

            // Find element by ID
            ProjectElement element = ((Project) project).FindId(id);

            // Null when neither the project nor any of its descendants has this Id; FindId
            // searches depth-first.
            tracing.LeaveService(element);
            return element;
        }

        public TDataType GetDataElement<TDataType>(IProjectElement projectElement)
            where TDataType : class, IDataElement, new()
        {
            tracing.EnterService(projectElement, typeof (TDataType));

            // Sanity checks
            if (projectElement == null)
                throw new ArgumentNullException(nameof(projectElement));

            // The type's simple name is the key. For example, a class named Settings maps to key
            // Settings, so two types with the same simple name in different namespaces share one
            // container.
            TDataType result = GetDataElement<TDataType>(projectElement, typeof(TDataType).Name);
            
            tracing.LeaveService(result);
            return result;
        }

        public TDataType GetDataElement<TDataType>(IProjectElement projectElement, string key) where TDataType : class, IDataElement, new()
        {
            tracing.EnterService(projectElement, key, typeof(TDataType));

            // Sanity checks
            if (projectElement == null)
                throw new ArgumentNullException(nameof(projectElement));
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            // Look in data containers if we have the wanted data element
            var element = (ProjectElement) projectElement;
            DataContainer container = element.GetDataContainer(key);

            // Create new data container if we haven't found one 
            if (container == null)
            {
                tracing.Debug("Creating new DataContainer ...");

                // A fresh container has version 0.0 and no raw data. The insert cannot collide
                // because the key was just found absent.
                container = new DataContainer(key);
                element.InsertDataContainer(container);
            }

            // Create a new data element if we have a data container but no matching data element
            var dataElement = container.DataElement as TDataType;
            // A new element is built when the container has none yet, as after the deserialization
            // constructor, or when it holds one of a different type, which is then replaced. For
            // example, asking for type A and then type B under the same key leaves the container
            // holding a new B.
            if (dataElement == null)
            {
                tracing.Debug("Creating new DataElement {0} ...", typeof(TDataType));

                dataElement = new TDataType();
                // The data element is given its owning project element before the container is
                // linked to it.
                dataElement.Initialize(projectElement);
                container.Initialize(dataElement);
            }

            tracing.LeaveService(dataElement);
            return dataElement;
        }

        public IDataElement RemoveDataElement(IProjectElement projectElement, string key)
        {
            tracing.EnterService(projectElement, key);

            // Sanity checks
            if (projectElement == null)
                throw new ArgumentNullException(nameof(projectElement));
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            // Remove and save result
            var element = (ProjectElement) projectElement;
            DataContainer container = element.GetDataContainer(key);
            if (container == null)
            {
                tracing.LeaveService(null);
                return null;
            }

            // Null if the container was never linked to a data element; the container is removed
            // either way.
            IDataElement result = container.DataElement;
            element.RemoveDataContainer(key);

            tracing.LeaveService(result);
            return result;
        }
        #endregion // Public Methods

        #region Private Methods

        /// <summary>
        /// Walks Parent links upward and returns the first element that implements IProject, which
        /// may be the starting element. Returns null when the chain ends without one.
        /// </summary>
        private static IProject GetProjectRecursive(ProjectElement projectElement)
        {
            if (projectElement == null)
                return null;

            var project = projectElement as IProject;
            if (project != null)
                return project;

            return GetProjectRecursive(projectElement.Parent);
        }

        /// <summary>
        /// Returns true at the first modified container, checking the element's own containers
        /// before its children, depth-first.
        /// </summary>
        private static bool IsModifiedRecursive(ProjectElement projectElement, bool includeChildren)
        {
            // Check if current element is modified
            foreach (DataContainer container in projectElement.DataContainers)
            {
                if (container.IsModified)
                    return true;
            }

            // Also check children if requested
            if (includeChildren)
            {
                foreach (ProjectElement child in projectElement.Children)
                {
                    // Children are always checked with true, so a true flag covers the whole
                    // subtree.
                    if (IsModifiedRecursive(child, true))
                        return true;
                }
            }

            return false;
        }

        private void ResetIsModifiedRecursive(ProjectElement projectElement, bool includeChildren)
        {
            // Reset modified flag
            foreach (DataContainer container in projectElement.DataContainers)
                container.IsModified = false;

            // Raised before descending, so handlers see a parent reported before its children.
            if (IsModifiedChanged != null)
                IsModifiedChanged(this, new ProjectElementEventArgs(projectElement));

            // Also reset children if requested
            if (includeChildren)
            {
                foreach (ProjectElement child in projectElement.Children)
                    ResetIsModifiedRecursive(child, true);
            }
        }

        #endregion
    }
}
