/*
 * A list node of the comparison tree whose children are the list members. To apply accepted
 * insertions and deletions, it obtains a list-modification algorithm from the environment and
 * hands it an adapter built for the object being modified. The owner-specific writing of the final
 * list stays in the delegate given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TaskConfigEditor.SystemEvents;


namespace PELTELOR.ElreVia.TaskConfigEditor.TaskConfigDiffViewer
{
    class DiffNodeList<TObject> : IDiffGenericListNode, IDiffGenericNode
    {
        private readonly string _label;

        readonly Utilities.LList<IDiffGenericNode> _children;
        private readonly Func<TObject, IDiffGenericListModificationAdapter> _adapterFunc;

        public DiffNodeList(string label, Func<TObject, IDiffGenericListModificationAdapter> adapterFunc)
        {
            _label = label;
            _children = new Utilities.LList<IDiffGenericNode>();
            _adapterFunc = adapterFunc;
        }

        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            IDiffGenericListModificationAlgorithm m = APEnvironment.CreateDiffGenericListModification();
            // The object is cast through object to TObject, so a modifiable object of another type
            // raises InvalidCastException here.
            IDiffGenericListModificationAdapter a = _adapterFunc((TObject)(object)obj);
            m.ExecuteListModifications(a, this, insertions, deletions);
        }

        public IList<IDiffGenericNode> ChildNodes
        {
            get
            {
                return _children;
            }
        }

        public bool EqualsFlat(IDiffGenericNode other)
        {
            // Two list nodes match only when they have the same TObject and the same caption.
            var l = other as DiffNodeList<TObject>;
            return l != null && l.GetString() == this.GetString();
        }

        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        public string GetString()
        {
            return _label;
        }

        internal void AddChild(IDiffGenericNode node)
        {
            _children.Add(node);
        }
    }
}
