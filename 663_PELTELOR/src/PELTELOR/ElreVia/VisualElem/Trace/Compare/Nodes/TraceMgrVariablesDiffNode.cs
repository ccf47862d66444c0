/*
 * Groups the trace variables in the comparison tree and applies list edits to them.
 * InsertAndDeleteFromList copies the packet's variables into a list and sorts all changed nodes by
 * virtual index. It then applies insertions in ascending order and deletions in descending order,
 * and finally writes the list back to the packet as a new array.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.VisualPaintCommands;

    #region Class: TraceMgrVariablesDiffNode
    internal sealed class TraceMgrVariablesDiffNode : TitledDiffNode, IDiffGenericListNode {
        private int _iElemId;

        internal TraceMgrVariablesDiffNode(int iElemId, IDiffGenericContentProviderBase provider)
            : base(provider, Strings.CompareTraceVariables_Text, null) {
                _iElemId = iElemId;
        }

        /// <summary>
        /// Every node in insertions and deletions must be a TraceMgrVariableDiffNode, or the casts
        /// below throw. If the packet cannot be obtained, nothing changes.
        /// </summary>
        public override void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions) {
            ITraceMgrPacket traceMgrPacket = GetPacketToModify(obj, _iElemId);
            if (traceMgrPacket != null) {
                //Erstmal alles in eine normale Liste importieren ...
                List<ITraceMgrVariable> listVariables = new List<ITraceMgrVariable>();
                // All edits work on this copy. The packet's Variables are replaced only when there
                // is at least one change.
                listVariables.AddRange(traceMgrPacket.Variables);

                //Lokal hoch-und runterzählen und auslesen, ob insert und delete statt finden
                List<TraceMgrVariableDiffNode> listChanges = new List<TraceMgrVariableDiffNode>();
                List<TraceMgrVariableDiffNode> listDeleteNodes = new List<TraceMgrVariableDiffNode>();

                bool bInserts = false;
                bool bDeletes = false;
                bool bInsertAscending = false;
                IEnumerator iEnumerator = insertions.GetEnumerator();
                while (iEnumerator.MoveNext()) {
                    bInserts = true;
                    // Any insertion makes the sort ascending. With deletions only, the list is
                    // sorted descending and is already in delete order.
                    bInsertAscending = true;
                    listChanges.Add((TraceMgrVariableDiffNode)iEnumerator.Current);
                }

                iEnumerator = deletions.GetEnumerator();
                while (iEnumerator.MoveNext()) {
                    bDeletes = true;
                    listChanges.Add((TraceMgrVariableDiffNode)iEnumerator.Current);
                    listDeleteNodes.Add((TraceMgrVariableDiffNode)iEnumerator.Current);
                }
                // With neither insertions nor deletions, the packet's Variables are left
                // untouched.
                if (bInserts || bDeletes) {
                    // The sorted list holds both insertions and deletions. Each loop below picks
                    // only its own kind of node from this combined list.
                    listChanges.Sort(new ListMemberNodeComparer(bInsertAscending));

                    //Inserts
                    if (bInserts) {
                        foreach (TraceMgrVariableDiffNode node in listChanges) {
                            // A node listed both as an insertion and as a deletion is only
                            // deleted.
                            if (listDeleteNodes.Contains(node)) {
                                continue;
                            }
                            // Ascending order lets each insertion land at its final index. For
                            // example, [A,B,C] with X at 1 and Y at 3 becomes [A,X,B,C] and then
                            // [A,X,B,Y,C]. An index at or past the end appends.
                            if (node.VirtualIndex >= listVariables.Count) {
                                listVariables.Add(node.Variable);
                            }
                            else {
                                listVariables.Insert(node.VirtualIndex, node.Variable);
                            }
                        }
                    }

                    //Deletes
                    if (bDeletes) {
                        // Deletions run from the highest virtual index down, so that a removal
                        // does not shift the indices still to be removed.
                        if (bInsertAscending) {
                            // The list was sorted ascending for the insertions, so reversing it
                            // gives descending indices.
                            listChanges.Reverse();
                        }
                        foreach (TraceMgrVariableDiffNode node in listChanges) {
                            if (!listDeleteNodes.Contains(node)) {
                                continue;
                            }
                            // VirtualIndex must lie within the list as it stands after the
                            // insertions.
                            listVariables.RemoveAt(node.VirtualIndex);
                        }
                    }

                    //Übetragen ...
                    traceMgrPacket.Variables = listVariables.ToArray();
                }
            }
        }
    }
    #endregion
}
