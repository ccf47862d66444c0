/*
 * Base for a snapshot node that stands for one object of the source project until that object is
 * about to change. CreateBaseNode fetches the underlying node lazily and the result is cached.
 * MarkAsTaken drops that node and flags this one, after which BaseNode and the source's indexer
 * throw. Accessed records whether GetObject was ever called, and the source reports it in
 * ToString.
 */
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// shadow copy of the information from the source project node
    /// </summary>
    internal abstract class SnapShotNode<TDS, TNode> : IProjectSourceNode, IVirtualPSNode
        where TDS : SnapShotProjectSource<TDS, TNode> // CRTP
        where TNode : class
    {
        protected readonly Guid _guid;
        protected readonly TDS _projectSource;
        private TNode _baseNode;
        /// <summary>
        /// Set once GetObject has run; nothing here resets it.
        /// </summary>
        private bool _accessed;
        /// <summary>
        /// Once true it never returns to false, so a taken node stays unusable for reading.
        /// </summary>
        private bool _taken;

        internal abstract bool IsRootNode { get; }

        protected SnapShotNode(TDS projectSource, Guid guid)
        {
            _projectSource = projectSource;
            _guid = guid;
        }

        /// <summary>
        /// Every abstract member of the subclasses reads through here, so each of them throws once
        /// the node has been taken.
        /// </summary>
        protected TNode BaseNode
        {
            get
            {
                CheckForgotten();
                if (_baseNode == null)
                {
                    _baseNode = CreateBaseNode();
                }
                return _baseNode;
            }
        }

        internal void CheckForgotten()
        {
            if (_taken)
            {
                throw new InvalidOperationException("Outdated node in snapshot!");
            }
        }

        #region IPSNode Members -------------------------------------------------------------------------------------------

        public int SourceHandle
        {
            get
            {
                return _projectSource.SourceHandle;
            }
        }

        internal abstract TNode CreateBaseNode();

        public IObject GetObject()
        {
            CheckForgotten();
            _accessed = true;
            // The object is read from the source project and cloned, and the clone's MetaObject is
            // cleared, so the returned copy holds no link to the source meta object.
            IObject result = (IObject)APEnvironment.ObjectMgr.GetObjectToRead(SourceHandle, this._guid).Object.Clone();
            result.MetaObject = null;
            return result;
        }

        public bool Accessed { get { return _accessed; } }


        public virtual void MarkAsTaken()
        {
            // Clearing the cache releases the source node, and the flag makes later reads fail
            // instead of returning data that may have changed.
            _baseNode = null;
            _taken = true;
        }

        public bool WasTaken { get { return _taken; } }


        #endregion

        #region IVirtualPSNode Members ------------------------------------------------------------------------------------

        public Guid ObjectGuid
        {
            get
            {
                return _guid;
            }
        }

        public abstract IProjectSourceNode Parent
        {
            get;
        }

        public abstract Type[] EmbeddedObjectTypes
        {
            get;
        }

        public abstract Type ObjectType
        {
            get;
        }

        public abstract string Name
        {
            get;
        }

        public abstract System.Collections.Generic.IEnumerable<IVirtualPSNode> ChildNodes
        {
            get;
        }

        #endregion

        #region IProjectSourceNode Members --------------------------------------------------------------------------------

        public IProjectSource ProjectSource
        {
            get
            {
                return _projectSource;
            }
        }

        #endregion

        #region IPSNode Members -------------------------------------------------------------------------------------------

        public abstract IObjectProperty[] GetProperties();

        #endregion
    }
}
