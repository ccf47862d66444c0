/*
 * Base for the library browser's tree nodes. Each node keeps its children in a list, answers the
 * tree table's read-only node queries and searches its own subtree. FindNode walks depth-first,
 * tests the node itself before its children, and stops at the first match. GetAffectedNodes walks
 * in the same order but yields every node whose Uses check returns true. Subclasses supply the
 * matching tests, the ordering, the icon and the cell value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
    abstract class AbstractLibraryNode : ITreeTableNode
    {
        /// <summary>
        /// Receives the notices sent by RaiseChanged; the constructor rejects null, so it is always
        /// set.
        /// </summary>
        protected LibraryBrowserModel _model;
        /// <summary>
        /// May be null for a node with no parent, in which case RaiseChanged reports index -1.
        /// </summary>
        protected ITreeTableNode _parent;

        abstract internal bool Represents(LibManObject.IManagedLibrary library);

        abstract internal bool Represents(string stTitle, string stVersion);

        abstract internal bool Uses(X509Certificate2 cert);
        abstract internal void InvalidateIcon();

        /// <summary>
        /// LibraryBrowserComparer calls this with the other node, and the sign of the result orders
        /// siblings when the model sorts.
        /// </summary>
        abstract internal int Compare(object y);

        abstract internal Icon Icon
        {
            get;
        }

        public abstract object GetValue(int nColumnIndex);

        /// <summary>
        /// The field initializer creates an empty list, so ChildCount and HasChildren work before
        /// any child is added.
        /// </summary>
        protected LList<ITreeTableNode> _childNodes = new LList<ITreeTableNode>();

        protected AbstractLibraryNode(LibraryBrowserModel model, ITreeTableNode parent)
        {
            _model = model ?? throw new ArgumentNullException("model");
            _parent = parent;
        }

        /// <summary>
        /// Looks up childNode's position among the children of this node's parent and passes that
        /// parent, the index and the node to the model. When this node has no parent, the index
        /// stays -1.
        /// </summary>
        protected void RaiseChanged(AbstractLibraryNode childNode)
        {
            int index = -1;
            if (null != Parent)
            {
                index = Parent.GetIndex(childNode);
            }

            _model.RaiseChanged(new TreeTableModelEventArgs(Parent, index, childNode));
        }


        /// <summary>
        /// Returns this node when it represents the library, otherwise the first match found in
        /// child order, or null when there is none. Children that are not AbstractLibraryNode are
        /// skipped.
        /// </summary>
        internal AbstractLibraryNode FindNode(LibManObject.IManagedLibrary library)
        {
            if (Represents(library))
            {
                return this;
            }

            AbstractLibraryNode foundOrNull = null;
            if (null != _childNodes)
            {
                int iChildCount = _childNodes.Count;
                bool bWasFound = false;
                // The bWasFound check ends the loop at the first child subtree that reports a
                // match, so later children are not searched.
                for (int i = 0; i < iChildCount && !bWasFound; i++)
                {
                    AbstractLibraryNode childOrNull = _childNodes[i] as AbstractLibraryNode;
                    if (null != childOrNull)
                    {
                        foundOrNull = childOrNull.FindNode(library);
                        bWasFound = (null != foundOrNull);
                    }
                }
            }

            return foundOrNull;
        }

        /// <summary>
        /// Same depth-first search as the library overload, but it matches on title and version
        /// strings.
        /// </summary>
        internal AbstractLibraryNode FindNode(string stTitle, string stVersion)
        {
            if (Represents(stTitle, stVersion))
            {
                return this;
            }

            AbstractLibraryNode foundOrNull = null;
            if (null != _childNodes)
            {
                int iChildCount = _childNodes.Count;
                bool bWasFound = false;
                for (int i = 0; i < iChildCount && !bWasFound; i++)
                {
                    AbstractLibraryNode childOrNull = _childNodes[i] as AbstractLibraryNode;
                    if (null != childOrNull)
                    {
                        foundOrNull = childOrNull.FindNode(stTitle, stVersion);
                        bWasFound = (null != foundOrNull);
                    }
                }
            }

            return foundOrNull;
        }

        /// <summary>
        /// Lazy, so nothing is tested until the sequence is enumerated; this node is yielded before
        /// any of its descendants.
        /// </summary>
        internal IEnumerable<AbstractLibraryNode> GetAffectedNodes(X509Certificate2 cert)
        {
            if (this.Uses(cert))
            {
                yield return this;
            }

            if (_childNodes != null)
            {
                // dig into subnodes
                int iChildCount = _childNodes.Count;
                for (int i = 0; i < iChildCount; i++)
                {
                    IEnumerable<AbstractLibraryNode> list = (_childNodes[i] as AbstractLibraryNode).GetAffectedNodes(cert);
                    foreach (AbstractLibraryNode node in list)
                    {
                        yield return node;
                    }
                }
            }
        }


        /// <summary>
        /// The base returns null; subclasses that stand for a single library override it.
        /// </summary>
        internal virtual LibManObject.IManagedLibrary ReferencedLibrary
        {
            get
            {
                return null;
            }
        }



        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return _childNodes.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _childNodes[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _childNodes.IndexOf(node);
        }

        public bool HasChildren
        {
            get { return _childNodes.Count > 0; }
        }

        /// <summary>
        /// Every column is read-only, which is why SetValue throws.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Swaps two entries in place; both indexes must be valid for the child list.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            ITreeTableNode temp = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = temp;
        }

        #endregion
    }
}
