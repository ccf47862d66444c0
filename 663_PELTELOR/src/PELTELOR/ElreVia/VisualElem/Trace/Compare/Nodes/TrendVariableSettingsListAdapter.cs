/*
 * Connects the generic list modification algorithm to a packet's trend variable settings list. The
 * algorithm hands over list members and a resulting list. The adapter turns each
 * TrendVariableSettingsVariableParentNode into a new TrendVariableDisplayInfo and rebuilds the
 * diagram's VariableSettings from the result, in the given order.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    internal class TrendVariableSettingsListAdapter : IDiffGenericListModificationAdapter
    {

        #region construction
        public TrendVariableSettingsListAdapter(ITraceMgrPacket packet)
        {
            // The packet is stored without a check, and AssignListContent dereferences it, so it
            // must not be null.
            _packet = packet;
        }
        #endregion construction
        #region fields
        private readonly ITraceMgrPacket _packet;
        #endregion fields

        #region IDiffGenericListModificationAdapter Members

        public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
        {
            // The cast throws InvalidCastException unless the member is a
            // TrendVariableSettingsVariableParentNode.
            TrendVariableSettingsVariableParentNode choosenNode = (TrendVariableSettingsVariableParentNode)listMember;
            return GetItemFromNode(choosenNode);
        }

        public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
        {
            // Packets whose diagram lacks IDiagramSettings5 are left untouched, including their
            // existing list.
            IDiagramSettings5 diagramsetting = _packet.Appearance.Diagram as IDiagramSettings5;
            if (diagramsetting != null)
            {
                // The list is cleared first, so afterwards it holds exactly the entries of
                // resultingList in that order; a result of three assignments ends with three
                // items.
                diagramsetting.VariableSettings.Clear();
                foreach (IDiffGenericListModificationAssignmentBase assignment in resultingList)
                {
                    IDiffGenericListModificationAssignmentValue valueAssignment = assignment as IDiffGenericListModificationAssignmentValue;
                    IDiffGenericListModificationAssignmentListMember listMemberAssignment = assignment as IDiffGenericListModificationAssignmentListMember;

                    TrendVariableDisplayInfo taritem = null;

                    // A value assignment carries a ready TrendVariableDisplayInfo, while a list
                    // member assignment is converted from its node. Other assignment kinds are
                    // skipped and signal a failure only in debug builds.
                    if (valueAssignment != null)
                    {
                        taritem = valueAssignment.Value as TrendVariableDisplayInfo;
                    }
                    else if (listMemberAssignment != null)
                    {
                        TrendVariableSettingsVariableParentNode newNode = listMemberAssignment.ListMember as TrendVariableSettingsVariableParentNode;
                        taritem = GetItemFromNode(newNode);
                    }
                    else
                    {
                        Debug.Fail("Internal error");
                        continue;
                    }
                    Debug.Assert(taritem != null);
                    diagramsetting.VariableSettings.Add(taritem);
                }
            }
        }
        #endregion

        //Read information from nodes and save it to one item of type TrendVariableDisplayInfo
        private TrendVariableDisplayInfo GetItemFromNode(TrendVariableSettingsVariableParentNode node)
        {
            // The setting value is read from the first child of the node's first child, which must
            // be a TrendVariableSettingValueNode. For example, a node named Speed whose grandchild
            // holds 1 yields a new item with name Speed and setting 1.
            String stVariableName = node.Value.ToString();
            String stSettingValue = ((TrendVariableSettingValueNode)node.ChildNodes[0].ChildNodes[0]).Value.ToString();

            TrendVariableDisplayInfo item = new TrendVariableDisplayInfo(stVariableName, stSettingValue);
            return item;
        }

    }

}
