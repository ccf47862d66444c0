    /*
     * Keeps an ordered list of tree table nodes and reports every change through four events:
     * Replaced, Inserted, Removed and Cleared. Each public change first checks IsReadOnly, then
     * edits the backing ArrayList, and only then raises the matching event. Its arguments carry
     * the affected positions and nodes; range operations raise one event holding arrays. A
     * collection is owned by a node, by a view or by neither, depending on the constructor used.
     * OwningView resolves through the owning node when no view was given. The selected-node
     * subclass is read-only to outside callers and is filled internally without raising events.
     */
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.PropertyView.Controls;
    using PELTELOR.ElreVia.PropertyView2;
    using PELTELOR.ElreVia.Utilities;

    namespace PELTELOR.ElreVia.PropertyView.Collections
    {
        public class TreeTableViewNodeCollection : IList, IEnumerable<TreeTableViewNode>
        {
            /// <summary>
            /// At most one of these two owners is set, since each constructor assigns only one of
            /// them.
            /// </summary>
            private TreeTableViewNode _owningNode;
            private TreeTableView _owningView;
            /// <summary>
            /// Event handlers are stored in these delegates through the event accessors and invoked
            /// with sender and arguments packed into an object array.
            /// </summary>
            private WeakMulticastDelegate _ehReplaced;
            private WeakMulticastDelegate _ehInserted;
            private WeakMulticastDelegate _ehRemoved;
            private WeakMulticastDelegate _ehCleared;
            
            /// <summary>
            /// Protected so a subclass can add items directly, skipping the read-only check and the
            /// events.
            /// </summary>
            protected ArrayList _list = new ArrayList();
            
            #region Construction

            public TreeTableViewNodeCollection()
            {
            }
            
            internal TreeTableViewNodeCollection(TreeTableViewNode owningNode)
            {
                _owningNode = owningNode;
            }

            internal TreeTableViewNodeCollection(TreeTableView owningView)
            {
                _owningView = owningView;
            }

            #endregion
            
            #region Public Members
            public virtual int Count
            {
                get
                {
                    return _list.Count;
                }
            }

            public virtual TreeTableViewNode this[int nIndex]
            {
                get
                {
                    return (TreeTableViewNode)_list[nIndex];
                }
                set
                {
                    if (IsReadOnly)
                        throw new NotSupportedException("The collection is read-only.");

                    // Reads the old node before overwriting so the Replaced arguments carry both
                    // the new and the replaced node.
                    TreeTableViewNode treeTableViewNode = this[nIndex];
                    _list[nIndex] = value;
                    OnReplaced(new TreeTableViewNodeCollectionEventArgs(nIndex, value, treeTableViewNode));
                }
            }

            public virtual bool Contains(TreeTableViewNode node)
            {
                return _list.Contains(node);
            }
            
            public virtual int IndexOf(TreeTableViewNode node)
            {
                return _list.IndexOf(node);
            }
            
            public virtual void CopyTo(Array dest, int nIndex)
            {
                _list.CopyTo(dest, nIndex);
            }
            
            public virtual IEnumerator GetEnumerator()
            {
                return _list.GetEnumerator();
            }
            
            public virtual int Add(TreeTableViewNode node)
            {
                if (IsReadOnly)
                    throw new NotSupportedException("The collection is read-only.");

                // The index reported is the one ArrayList.Add returns, which is the count before
                // the add.
                int i = _list.Add(node);
                OnInserted(new TreeTableViewNodeCollectionEventArgs(i, node));
                return i;
            }

            public virtual void AddRange(TreeTableViewNode[] nodes)
            {
                if (IsReadOnly)
                    throw new NotSupportedException("The collection is read-only.");

                // A null array is ignored. Each node goes through Add, so every node raises its
                // own Inserted event.
                if (nodes != null)
                {
                    foreach (TreeTableViewNode node in nodes)
                        Add(node);
                }
            }

            public virtual void Insert(int nIndex, TreeTableViewNode node)
            {
                if (IsReadOnly)
                    throw new NotSupportedException("The collection is read-only.");

                _list.Insert(nIndex, node);
                OnInserted(new TreeTableViewNodeCollectionEventArgs(nIndex, node));
            }
            
            public virtual void InsertRange(int nIndex, IEnumerable<TreeTableViewNode> nodes)
            {
                if (IsReadOnly)
                    throw new NotSupportedException("The collection is read-only.");

                List<TreeTableViewNode> insertedNodes = new List<TreeTableViewNode>(); 
                List<int> insertedIndex = new List<int>();

                // Nodes go to consecutive positions: inserting three nodes at 2 places them at 2,
                // 3 and 4. One Inserted event then lists all of them, and it is raised even when
                // nodes is empty.
                foreach (TreeTableViewNode node in nodes)
                {
                    insertedNodes.Add(node);
                    insertedIndex.Add(nIndex);
                    _list.Insert(nIndex++, node);
                }
                
                OnInserted(new TreeTableViewNodeCollectionEventArgs(insertedIndex.ToArray(), insertedNodes.ToArray()));
            }
            
            public virtual void Remove(TreeTableViewNode node)
            {
                if (IsReadOnly)
                    throw new NotSupportedException("The collection is read-only.");

                // IndexOf gives -1 for a node not in the list, which the private Remove ignores,
                // so nothing is removed and no event fires.
                Remove(IndexOf(node), node);
            }

            public virtual void RemoveAt(int nIndex)
            {
                if (IsReadOnly)
                    throw new NotSupportedException("The collection is read-only.");

                // The indexer throws for an out-of-range index before anything is removed.
                Remove(nIndex, this[nIndex]);
            }
            
            private void Remove(int nIndex, TreeTableViewNode node)
            {
                // A negative index means nothing to remove and raises no event.
                if (nIndex >= 0)
                {
                    _list.RemoveAt(nIndex);
                    OnRemoved(new TreeTableViewNodeCollectionEventArgs(nIndex, node));
                }
            }

            /// <summary>
            /// Both bounds are inclusive, and a range that is reversed or outside the list is
            /// silently ignored with no event.
            /// </summary>
            public virtual void RemoveRange(int nIndexStart, int nIndexEnd)
            {
                if (IsReadOnly)
                    throw new NotSupportedException("The collection is read-only.");

                if (nIndexStart >= 0 && nIndexStart <= nIndexEnd && nIndexEnd < _list.Count)
                {
                    // Inclusive count: removing 1 through 3 gives 1 + 3 - 1 = 3 items at indices
                    // 1, 2 and 3.
                    int nCount = 1 + nIndexEnd - nIndexStart;
                    int[] anItemIndices = new int[nCount];
                    TreeTableViewNode[] aItems = new TreeTableViewNode[nCount];

                    int nCurrent = 0;
                    for (int i = nIndexStart; i <= nIndexEnd; ++i)
                    {
                        // Nodes are captured before RemoveRange so the Removed event can still
                        // report them.
                        aItems[nCurrent] = this[i];
                        anItemIndices[nCurrent] = i;
                        ++nCurrent;
                    }

                    _list.RemoveRange(nIndexStart, nCount);

                    OnRemoved(new TreeTableViewNodeCollectionEventArgs(anItemIndices, aItems));
                }
            }
            
            public virtual void Clear()
            {
                if (IsReadOnly)
                    throw new NotSupportedException("The collection is read-only.");
                
                int[] anItemIndices = new int[_list.Count];
                TreeTableViewNode[] aItems = new TreeTableViewNode[_list.Count];
                
                // The nodes are copied out before clearing so the Cleared event still lists what
                // was removed; the event fires even when the list was already empty.
                _list.CopyTo(aItems);
                TreeTableViewNodeCollectionEventArgs e = new TreeTableViewNodeCollectionEventArgs(anItemIndices, aItems); 
                _list.Clear();
                
                OnCleared(e);
            }
            
            private void OnCleared(TreeTableViewNodeCollectionEventArgs e)
            {
                if ((_ehCleared != null))
                {
                    _ehCleared.Invoke(new System.Object[]{this, e});
                }
            }

            /// <summary>
            /// Every public change checks this first and throws NotSupportedException when it is
            /// true; subclasses override it.
            /// </summary>
            public virtual bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }
            
            public virtual bool IsSynchronized
            {
                get
                {
                    return false;
                }
            }
            
            public virtual object SyncRoot
            {
                get
                {
                    return null;
                }
            }
            
            public virtual bool IsFixedSize
            {
                get
                {
                    return false;
                }
            }

            public event TreeTableViewNodeCollectionEventHandler Replaced
            {
                add
                {
                    // Handlers are added with CombineUnique and taken away with Remove on the
                    // matching delegate field, the same pattern for all four events.
                    _ehReplaced = WeakMulticastDelegate.CombineUnique(_ehReplaced, value);
                }
                remove
                {
                    _ehReplaced = WeakMulticastDelegate.Remove(_ehReplaced, value);
                }
            }
            
            public event TreeTableViewNodeCollectionEventHandler Inserted
            {
                add
                {
                    _ehInserted = WeakMulticastDelegate.CombineUnique(_ehInserted, value);
                }
                remove
                {
                    _ehInserted = WeakMulticastDelegate.Remove(_ehInserted, value);
                }
            }

            public event TreeTableViewNodeCollectionEventHandler Removed
            {
                add
                {
                    _ehRemoved = WeakMulticastDelegate.CombineUnique(_ehRemoved, value);
                }
                remove
                {
                    _ehRemoved = WeakMulticastDelegate.Remove(_ehRemoved, value);
                }
            }
            
            public event TreeTableViewNodeCollectionEventHandler Cleared
            {
                add
                {
                    _ehCleared = WeakMulticastDelegate.CombineUnique(_ehCleared, value);
                }
                remove
                {
                    _ehCleared = WeakMulticastDelegate.Remove(_ehCleared, value);
                }
            }
            #endregion
            
            #region Protected Members

            protected virtual void OnReplaced(TreeTableViewNodeCollectionEventArgs e)
            {
                if ((_ehReplaced != null))
                {
                    _ehReplaced.Invoke(new System.Object[]{this, e});
                }
            }

            protected virtual void OnInserted(TreeTableViewNodeCollectionEventArgs e)
            {
                if ((_ehInserted != null))
                {
                    _ehInserted.Invoke(new System.Object[]{this, e});
                }
            }
            
            protected virtual void OnRemoved(TreeTableViewNodeCollectionEventArgs e)
            {
                if ((_ehRemoved != null))
                {
                    _ehRemoved.Invoke(new System.Object[]{this, e});
                }
            }

            #endregion
            
            #region Internal Members

            /// <summary>
            /// Resolves the view directly when the collection was built for a view, otherwise
            /// through the owning node's View. It is null for a collection built with the public
            /// constructor.
            /// </summary>
            internal ITreeTableView OwningView
            {
                get
                {
                    if (_owningView != null)
                        return _owningView;
                    else if (_owningNode != null)
                        return _owningNode.View;
                    else
                        return null;
                }
            }

            internal TreeTableViewNode OwningNode
            {
                get
                {
                    return _owningNode;
                }
            }

            #endregion

            #region IList Members

            /// <summary>
            /// The explicit IList members cast and forward to the typed versions. An object that is
            /// not a node throws InvalidCastException, while null passes the cast.
            /// </summary>
            int IList.Add(object obj)
            {
                return Add((TreeTableViewNode) obj);
            }

            bool IList.Contains(object obj)
            {
                return Contains((TreeTableViewNode) obj);
            }

            int IList.IndexOf(object obj)
            {
                return IndexOf((TreeTableViewNode) obj);
            }

            void IList.Insert(int nIndex, object obj)
            {
                Insert(nIndex, (TreeTableViewNode) obj);
            }

            void IList.Remove(object obj)
            {
                Remove((TreeTableViewNode) obj);
            }

            object IList.this[int nIndex]
            {
                get
                {
                    return this[nIndex];
                }
                set
                {
                    this[nIndex] = (TreeTableViewNode) value;
                }
            }

            #endregion
            
            #region IEnumerator<TreeTableViewNode> Members

            /// <summary>
            /// Enumerates the live list, so changing the collection during a foreach makes the
            /// ArrayList enumerator throw InvalidOperationException.
            /// </summary>
            IEnumerator<TreeTableViewNode> IEnumerable<TreeTableViewNode>.GetEnumerator()
            {
                foreach (TreeTableViewNode node in _list)
                    yield return node;
            }

            #endregion
        }
        
        /// <summary>
        /// Its selection cannot be changed by outside callers because IsReadOnly is true, but the
        /// owning code fills it through AddSelection.
        /// </summary>
        public class SelectedTreeTableViewNodeCollection : TreeTableViewNodeCollection
        {
            #region Internal Members

            internal void AddSelection(TreeTableViewNode node)
            {
                // Writes straight to the backing list, so it bypasses the read-only check and
                // raises no Inserted event.
                _list.Add(node);
            }

            #endregion

            #region Public Members
            public override bool IsReadOnly
            {
                get
                {
                    return true;
                }
            }
            #endregion
        }
    }
