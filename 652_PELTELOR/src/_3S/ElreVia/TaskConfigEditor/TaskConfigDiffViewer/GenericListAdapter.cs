/*
 * Writes the result of a list merge back into an owner object. Each resulting entry becomes a
 * TElem, taken either from a literal value or from the object held by a DiffListObjectNode. The
 * whole array is then passed once to the modify delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskConfigDiffViewer
{
    class GenericListAdapter<TElem, TOwner> : IDiffGenericListModificationAdapter
    {
        private readonly TOwner _taskConfig;
        private readonly Action<TOwner, TElem[]> _modify;

        public GenericListAdapter(TOwner taskConfig, Action<TOwner, TElem[]> modify)
        {
            _taskConfig = taskConfig;
            _modify = modify;
        }

        /// <summary>
        /// Original list members must be DiffListObjectNode instances; their wrapped object is
        /// returned as the content.
        /// </summary>
        object IDiffGenericListModificationAdapter.MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
        {
            var l = listMember as DiffListObjectNode;
            Debug.Assert(l != null);
            return (TElem)l.Object;
        }

        void IDiffGenericListModificationAdapter.AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
        {
            var result = new LList<TElem>();
            // Output order follows the order of resultingList. An entry of any other assignment
            // kind triggers Debug.Fail and is left out of the result.
            foreach (var ass in resultingList)
            {
                //value
                var v = ass as IDiffGenericListModificationAssignmentValue;
                if (v != null)
                {
                    result.Add((TElem)v.Value);
                    continue;
                }

                //object
                var o = ass as IDiffGenericListModificationAssignmentListMember;
                if (o != null)
                {
                    var dlon = o.ListMember as DiffListObjectNode;
                    Debug.Assert(dlon != null);
                    result.Add((TElem)dlon.Object);
                    continue;
                }

                Debug.Fail("Internal error");
            }

            _modify(_taskConfig, result.ToArray());
        }
    }
}
