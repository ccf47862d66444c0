/*
 * Common base for the nodes of the trend variable settings compare tree. It keeps the content
 * provider, a display string and the child list, and carries the list position used by the list
 * compare. Subclasses supply EqualsFlat and may replace Icon and GetString.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    #region abstract class TrendVarSettingsDiffNodeBase
    internal abstract class TrendVarSettingsDiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider,IDiffGenericListMemberNode
    {
        #region construction
        protected TrendVarSettingsDiffNodeBase(IDiffGenericContentProviderBase provider, String DisplayString)
        {
            // The assertion fires only in debug builds; a release build stores a null provider
            // without complaint.
            Debug.Assert(provider != null, "provider != null");
            _provider = provider;
            _string = DisplayString;
        }
        #endregion construction

        #region fields

        protected IDiffGenericContentProviderBase _provider;
        protected LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();
        protected string _string;
        #endregion fields

        #region IDiffGenericNode Members
        /// <summary>
        /// Returns the internal list itself rather than a copy, so changes made through it affect
        /// this node directly, just as AddChild does.
        /// </summary>
        public IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        public abstract bool EqualsFlat(IDiffGenericNode other);

        public virtual Icon Icon
        {
            get { return null; }
        }

        public virtual string GetString()
        {
            return _string;
        }

        internal void AddChild(IDiffGenericNode node)
        {
            // Null children are rejected only by a debug assertion.
            Debug.Assert(node != null, "node != null");
            _children.Add(node);
        }
        #endregion
        #region IDiffGenericNodeWithProvider Members
        public IDiffGenericContentProviderBase Provider
        {
            get { return _provider; }
        }
        #endregion
        #region IDiffGenericListMemberNode Members
        /// <summary>
        /// Stays -1 until a caller assigns a position through VirtualIndex.
        /// </summary>
        protected int _virtualIndex = -1;
        public int VirtualIndex
        {
            get
            {
                return _virtualIndex;
            }
            set
            {
                _virtualIndex = value;
            }
        }
        #endregion
    }
    #endregion abstract class TrendVarSettingsDiffNodeBase
}
