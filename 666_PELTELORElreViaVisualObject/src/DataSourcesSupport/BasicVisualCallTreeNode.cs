/*
 * Maintains a named node in a tree of visual calls, with its children kept in insertion order and
 * a reference back to its parent. The downward passes (Update, CountFrameData, FillDeclarations,
 * FillImplementation) recurse into the children in that order. A derived node overrides these
 * passes to do its own work and then calls the base to continue the walk. UpdateReplacementPath
 * goes the other way: it hands its ref strings to the parent so that ancestors can rewrite them.
 * AddNode sets the parent links, RemoveNode clears them, and CreatePath follows them to build a
 * dotted name.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.VisualObject.DataSourcesSupport;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;          // LanguageModelHelper

namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
    class BasicVisualCallTreeNode : IVisualCallTreeNode
    {
        internal string _stName;
        /// <summary>
        /// Holds IVisualCallTreeNode instances in the order they were added, and the passes visit
        /// them in this order.
        /// </summary>
        internal ArrayList _childs;
        internal IVisualCallTreeNode _parent;
        public BasicVisualCallTreeNode(string stName)
        {
            this._childs = new ArrayList();
            this._stName = stName;
        }

        /// <summary>
        /// Walks the parent links up to the root and puts each ancestor's name in front with a dot.
        /// For example, a node "Frame" under "Page" under "Main" yields "Main.Page.Frame". A node
        /// with no parent yields just its own name.
        /// </summary>
        protected string CreatePath()
        {
            string path = Name;
            for (IVisualCallTreeNode current = Parent; current != null; current = current.Parent)
            {
                path = current.Name + "." + path;
            }

            return path;
        }

        #region IVisualCallTreeNode Members
        public string Name
        {
            get
            {
                return _stName;
            }
        }

        public int ChildCount
        {
            get
            {
                return _childs.Count;
            }
        }

        public IVisualCallTreeNode GetChild(int nIndex)
        {
            // An index at or past ChildCount yields null instead of an exception.
            if (ChildCount > nIndex)
            {
                return (IVisualCallTreeNode)_childs[nIndex];
            }

            return null;
        }

        public IVisualCallTreeNode Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        public void AddNode(IVisualCallTreeNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // Setting the back reference before adding lets the child's CreatePath and
            // UpdateReplacementPath reach this node.
            node.Parent = this;
            _childs.Add(node);
        }

        public void RemoveNode(IVisualCallTreeNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            node.Parent = null;
            _childs.Remove(node);
        }

        /// <summary>
        /// Returns a new array of the children in insertion order, so changes to the array do not
        /// change the tree.
        /// </summary>
        public IVisualCallTreeNode[] GetNodes()
        {
            IVisualCallTreeNode[] nodes = new IVisualCallTreeNode[_childs.Count];
            _childs.CopyTo(nodes);

            return nodes;
        }

        public void RemoveAllNodes()
        {
            if (_childs != null)
            {
                _childs.Clear();
            }
        }

        public virtual void Update(IEnumerable<IDataSourceObject> dataSourceObjects)
        {

            foreach (IVisualCallTreeNode node in _childs)
            {
                node.Update(dataSourceObjects);
            }
        }
        #endregion
    

        /// <summary>
        /// Rewrites nothing itself. It passes the ref strings to the parent so that any ancestor
        /// overriding this method can rewrite them, and the chain ends at a node with no parent.
        /// </summary>
        public virtual void UpdateReplacementPath(ref string stVisu, ref string stName, ref string stReplacement)
        {
            // parent node is a geometry node or visual node
            if (_parent != null)
            {
                _parent.UpdateReplacementPath(ref stVisu, ref stName, ref stReplacement);
            }
        }

        /// <summary>
        /// The counters are passed by reference, so each child continues numbering from where the
        /// previous node stopped.
        /// </summary>
        public virtual void CountFrameData(ref int nFrameData, ref int nReplacementInfo)
        {
            foreach (IVisualCallTreeNode node in _childs)
            {
                node.CountFrameData(ref nFrameData, ref nReplacementInfo);
            }
        }

        public virtual void FillDeclarations(List<VarInfo> variables, LanguageModelHelper lmHelp, Dictionary<string, VarInfo> itemName2Var)
        {
            Debug.Assert(variables != null, "variables != null");
            Debug.Assert(lmHelp != null, "lmHelp != null");

            foreach (IVisualCallTreeNode node in _childs)
            {
                node.FillDeclarations(variables, lmHelp, itemName2Var);
            }
        }


        public virtual void FillImplementation(ISequenceStatement2 result, LanguageModelHelper lmHelp, Dictionary<string, VarInfo> itemName2Var)
        {
            Debug.Assert(result != null, "result != null");
            Debug.Assert(lmHelp != null, "lmHelp != null");
            foreach (IVisualCallTreeNode node in _childs)
            {
                node.FillImplementation(result, lmHelp, itemName2Var);
            }
        }
    }
}
