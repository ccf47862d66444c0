/*
 * Root node of the trend variable settings list in a compare tree. It always matches flat, leaving
 * differences to its children. It applies insertions and deletions by finding the packet behind
 * the compared object and running the environment's list modification algorithm with a
 * TrendVariableSettingsListAdapter for that packet.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    internal class TrendVariableSettingsListNode : TrendVarSettingsDiffNodeBase, IDiffGenericListNode
    {
        #region construction
        internal TrendVariableSettingsListNode(IDiffGenericContentProviderBase provider, String stDisplayString)
            : base(provider, stDisplayString)
        {
        }
        #endregion construction
        #region overridden operations

        /// <summary>
        /// Returns true for any other node, null included, so no flat difference is ever reported
        /// for the list root itself.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return true;
        }

        #endregion overridden operations

        #region IDiffGenericListNode Members

        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            // Obtain packet by calling a modification method of the parent provider via the snippet provider
            ITraceMgrPacket packet = null;
            IDiffGenericSnippetProvider genericSnippetProvider = _provider as IDiffGenericSnippetProvider;
            if (genericSnippetProvider != null)
            {
                ITraceMgrPacketDiffGenericContentProvider traceMgrParent = genericSnippetProvider.Parent as ITraceMgrPacketDiffGenericContentProvider;
                if (traceMgrParent != null)
                {
                    packet = traceMgrParent.GetPacket(obj);
                }
            }
            // The insertions and deletions are dropped without notice when the provider is not a
            // snippet provider, its parent is not a packet content provider, or no packet is
            // found.
            if (packet != null)
            {
                IDiffGenericListModificationAlgorithm listModificationAlgorithm = APEnvironment.CreateDiffGenericListModificationAlgorithm();

                TrendVariableSettingsListAdapter listModificationAdapter = new TrendVariableSettingsListAdapter(packet);
                // Writing the final list into the packet is left to the adapter created just
                // above.
                listModificationAlgorithm.ExecuteListModifications(listModificationAdapter, this, insertions, deletions);
            }
        }
        #endregion
    }
}
