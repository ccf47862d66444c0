/*
 * Shared base of the project-tree nodes, holding a generated GUID Id, a display name, a parent
 * link, a lock-guarded child list and data containers keyed by string. Children is handed out as a
 * snapshot, never the live list. Descendants and FindId walk depth-first in insertion order.
 * Callers such as ProjectManager.Insert must keep Parent and the child lists consistent.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Lanrovel.Engineering;
using Lanrovel.Implementations.ProjectManager.DataElements;

using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.ProjectManager.ProjectElements
{
    public abstract class ProjectElement : IProjectElement
    {
        #region Private Members

        /// <summary>
        /// Also the lock object for every access to the child list.
        /// </summary>
        private readonly List<ProjectElement> children = new List<ProjectElement>();

        /// <summary>
        /// Keyed by DataContainer.Key, so at most one container per key.
        /// </summary>
        private readonly Dictionary<string, DataContainer> dataContainers = new Dictionary<string, DataContainer>();
        #endregion // Private Members

        protected ProjectElement()
        {
            Id = Guid.NewGuid().ToString();
        }

        #region IProjecElement Membership

        public string Id { get; internal set; }

        public string DisplayName { get; set; }

        #endregion // IProjecElement Membership

        public ProjectElement Parent { get; set; }

        public ReadOnlyCollection<ProjectElement> Children
        {
            get
            {
                // Copies under the lock, so callers can iterate while other threads insert or
                // remove.
                lock (children)
                    return new ReadOnlyCollection<ProjectElement>(children.ToArray());
            }
        }

        /// <summary>
        /// Sets Parent before adding but does not detach the child from a previous parent;
        /// ProjectManager.Insert does that first.
        /// </summary>
        public void Insert(ProjectElement newChild)
        {
            newChild.Parent = this;
            lock (children)
                children.Add(newChild);
        }

        public void Remove(ProjectElement child)
        {
            lock (children)
                children.Remove(child);
        }

        /// <summary>
        ///   All descendants, collected recursively
        /// </summary>
        public ReadOnlyCollection<ProjectElement> Descendants
        {
            get
            {
                // Collect descendants
                var descendants = new List<ProjectElement>();
                // The lock is held while recursing into each child's own lock, so locks are taken
                // parent before child. For A with children B then C, where B has child D, the
                // result is B, D, C.
                lock (children)
                {
                    foreach (ProjectElement child in children)
                    {
                        descendants.Add(child);
                        descendants.AddRange(child.Descendants);
                    }
                }
                return new ReadOnlyCollection<ProjectElement>(descendants);
            }
        }

        public ProjectElement FindId(string id)
        {
            // Depth-first pre-order search that includes this element itself; the first match
            // wins.
            if (Id == id)
                return this;

            foreach (ProjectElement child in Children)
            {
                // Recurse search
                ProjectElement result = child.FindId(id);
                if (result != null)
                    return result;
            }
            return null;
        }

        public IProjectElement FindName(string name)
        {
            // Direct children only, compared ordinally and case-sensitively; null if none matches.
            foreach (ProjectElement child in Children)
            {
                if (string.Equals(child.DisplayName, name))
                    return child;
            }
            return null;
        }

        #region Data containers Membership

        /// <inherit/>
        public Dictionary<string, DataContainer> DataContainerDictionary
        {
            get { return dataContainers; }
        }

        /// <inherit/>
        public IEnumerable<DataContainer> DataContainers
        {
            get { return dataContainers.Values; }
        }

        public DataContainer GetDataContainer(string key)
        {
            DataContainer container;
            // A missing key yields null instead of throwing; a null key still throws from the
            // dictionary.
            if (!dataContainers.TryGetValue(key, out container))
                container = null;

            return container;
        }

        /// <inherit/>
        public void InsertDataContainer(DataContainer dataContainer)
        {
            // Dictionary.Add throws if a container with the same key is already present.
            dataContainers.Add(dataContainer.Key, dataContainer);
        }

        /// <inherit/>
        public void RemoveDataContainer(string key)
        {
            // A missing key is ignored.
            dataContainers.Remove(key);
        }
        #endregion // Data containers Membership

        #region Internal Membership

        internal FileInfo File { get; set;  }

        #endregion // Internal Membership
    }
}
