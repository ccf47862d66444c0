/*
 * Decides whether a block (a node present on only one side of an alarm configuration diff) can be
 * accepted, and accepts it. Both public methods take the first non-null side of the selected pair
 * and read the provider that node carries. If that provider is another block-accepting provider,
 * the call is handed to it; if it is this instance, the call is handled here. Here only
 * InstanceAlarmVariableDiffNode blocks qualify: a right-only node is inserted into the left list
 * and a left-only node is deleted from it, both through the inherited _modifications and
 * _leftListNode.
 */
using PELTELOR.ElreVia.ProjectCompare;
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider
{
    class AlarmConfigurationDiffContentProvider : AlarmConfigurationDiffContentProviderBase,
        IDiffGenericContentProviderBlockAccept
    {
        internal AlarmConfigurationDiffContentProvider(IObjectProvider leftProvider, IObjectProvider rightProvider)
            : base(leftProvider, rightProvider)
        { }

        #region IDiffGenericContentProviderBlockAccept members

        /// <summary>
        /// Returns false when both sides are null or when the node carries no block-accepting
        /// provider. Otherwise the answer comes from DoCanAcceptBlock or from the node's own
        /// provider, so nodes owned by another provider are judged by that provider.
        /// </summary>
        public bool CanAcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            if ((selection.Left == null) && (selection.Right == null))
            {
                return false;
            }

            // Left is preferred, so for a right-only pair the right node supplies the provider.
            var nodeForProvider = (selection.Left ?? selection.Right) as IDiffGenericNodeWithProvider;
            if (nodeForProvider != null)
            {
                var providerForNode = nodeForProvider.Provider as IDiffGenericContentProviderBlockAccept;
                if (providerForNode != null)
                {
                    if (providerForNode == this)
                    {
                        return DoCanAcceptBlock(selection);
                    }
                    else
                    {
                        return providerForNode.CanAcceptBlock(selection);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Routes exactly like CanAcceptBlock. An empty sequence means no provider took the block
        /// and nothing was changed.
        /// </summary>
        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            if ((selection.Left == null) && (selection.Right == null))
            {
                return Enumerable.Empty<KeyValuePair<IDiffGenericNodePair, bool>>();
            }

            var nodeForProvider = (selection.Left ?? selection.Right) as IDiffGenericNodeWithProvider;
            if (nodeForProvider != null)
            {
                var providerForNode = nodeForProvider.Provider as IDiffGenericContentProviderBlockAccept;
                if (providerForNode != null)
                {
                    if (providerForNode == this)
                    {
                        return DoAcceptBlock(selection);
                    }
                    else
                    {
                        return providerForNode.AcceptBlock(selection);
                    }
                }
            }

            return Enumerable.Empty<KeyValuePair<IDiffGenericNodePair, bool>>();
        }

        #endregion

        #region Private functions

        /// <summary>
        /// A pair with both sides set is a change rather than a block and yields false. Example:
        /// Left null and Right an InstanceAlarmVariableDiffNode gives true; the same node on the
        /// left with Right null also gives true.
        /// </summary>
        private bool DoCanAcceptBlock(IDiffGenericNodePair singleSelection)
        {
            System.Diagnostics.Debug.Assert(singleSelection != null, "singleSelection != null");

            if ((singleSelection.Left == null) && (singleSelection.Right == null))
                return false;

            if (singleSelection.Left == null)
                return CanInsertBlock(singleSelection.Right);
            else
                return (singleSelection.Right == null && CanDeleteBlock(singleSelection.Left));
        }
        private bool CanInsertBlock(IDiffGenericNode nodeRight)
        {
            System.Diagnostics.Debug.Assert(nodeRight != null, "nodeRight != null");

            if (nodeRight is InstanceAlarmVariableDiffNode)
                return (true);
            else
                return (false);
        }
        private bool CanDeleteBlock(IDiffGenericNode nodeLeft)
        {
            System.Diagnostics.Debug.Assert(nodeLeft != null, "nodeLeft != null");

            if (nodeLeft is InstanceAlarmVariableDiffNode)
                return (true);
            else
                return (false);
        }


        /// <summary>
        /// Because this is an iterator, the insert or delete runs only when the caller enumerates
        /// the result, so a caller that never iterates changes nothing. The one pair reported
        /// carries true even when both sides are set and neither branch ran.
        /// </summary>
        private IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> DoAcceptBlock(IDiffGenericNodePair singleSelection)
        {
            System.Diagnostics.Debug.Assert(singleSelection != null, "singleSelection != null");

            if (singleSelection.Left == null)
                InsertBlock(singleSelection.Right);
            else if (singleSelection.Right == null)
                DeleteBlock(singleSelection.Left);

            yield return new KeyValuePair<IDiffGenericNodePair, bool>(singleSelection, true);
        }
        /// <summary>
        /// Adds the right-only node to the left-side list held by the base class; the cast gives
        /// null for a node that is not a list member.
        /// </summary>
        private void InsertBlock(IDiffGenericNode nodeRight)
        {
            var targetList = nodeRight as IDiffGenericListMemberNode;
            _modifications.AcceptInsertionToList(_leftListNode, targetList);
        }
        /// <summary>
        /// Removes the left-only node from the same left-side list through the shared modification
        /// object.
        /// </summary>
        private void DeleteBlock(IDiffGenericNode nodeToDelete)
        {
            var nodeToBeRemoved = nodeToDelete as IDiffGenericListMemberNode;
            _modifications.AcceptDeletionFromList(_leftListNode, nodeToBeRemoved);
        }

        #endregion

    }
}
