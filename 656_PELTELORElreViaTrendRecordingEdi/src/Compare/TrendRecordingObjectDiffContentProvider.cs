/*
 * Supplies the generic compare viewer with two trees, one per side, each built from a trend
 * recording object read by project handle and GUID. Each tree combines three snippet providers
 * (packet, variables, file limit) with locally built nodes for the two scalar storage settings.
 * Accepted scalar differences go into a modifications table, while the snippet providers track
 * their own edits. Finish writes all of them into the left object, and only when committing with
 * pending changes. GetTree copies ParentViewer into the file-limit context at build time, so the
 * context does not see a viewer assigned later.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.TrendRecordingEditors.Compare {
    internal sealed class TrendRecordingObjectDiffContentProvider :
        IDiffGenericContentProvider, IFileLimitDiffGenericContentProvider, ITraceMgrPacketDiffGenericContentProvider {
        private readonly int _nLeftProjectHandle;
        private readonly int _nRightProjectHandle;
        private readonly Guid _leftObjectGuid;
        private readonly Guid _rightObjectGuid;
        /// <summary>
        /// Collects value changes accepted through AcceptSingle until Finish assigns them to the
        /// left object.
        /// </summary>
        private readonly IDiffGenericModificationsTable _modifications;
        private IDiffGenericViewer _parentViewer;
        /// <summary>
        /// Each snippet provider instance serves both sides' trees and Finish, so its dirty state
        /// spans the whole comparison.
        /// </summary>
        private IDiffGenericSnippetProvider _packetSnippetProvider;
        private IDiffGenericSnippetProvider _variableSnippetProvider;
        private IDiffGenericSnippetProvider _fileLimitSnippetProvider;

        internal TrendRecordingObjectDiffContentProvider(
            int nLeftProjectHandle, Guid leftObjectGuid,
            int nRightProjectHandle, Guid rightObjectGuid) {
            _nLeftProjectHandle = nLeftProjectHandle;
            _leftObjectGuid = leftObjectGuid;
            _nRightProjectHandle = nRightProjectHandle;
            _rightObjectGuid = rightObjectGuid;
            _modifications = APEnvironment.CreateDiffModificationsTable();
            _packetSnippetProvider = APEnvironment.CreateTraceMgrPacketDiffContentProvider();
            _variableSnippetProvider = APEnvironment.CreateTraceMgrVariableDiffContentProvider();
            _fileLimitSnippetProvider = APEnvironment.CreateFileLimitDiffContentProvider();
        }

        /// <summary>
        /// Prefers the left node of a pair and falls back to the right node when the left side is
        /// missing.
        /// </summary>
        private IDiffGenericNode GetFirstNode(IDiffGenericNodePair selection) {
            if (selection.Left == null)
                return selection.Right;
            return selection.Left;
        }

        public IDiffGenericViewer ParentViewer {
            get {
                return _parentViewer;
            }
            set {
                // Null is rejected with ArgumentNullException.
                if (value == null) {
                    throw new ArgumentNullException("ContainingViewer");
                }
                _parentViewer = value;
            }
        }

        public IDiffGenericNode GetLeftTree() {
            return GetTree(_nLeftProjectHandle, _leftObjectGuid);
        }

        public IDiffGenericNode GetRightTree() {
            return GetTree(_nRightProjectHandle, _rightObjectGuid);
        }

        public void Finish(bool commit) {
            // Returns early when cancelling, or when neither the table nor any snippet provider
            // has pending edits; below this point commit is always true.
            if (!commit || !IsDirty())
                return;

            IMetaObject leftMeta = null;
            try {
                // Only the left object is opened for modification, so accepted changes land there.
                leftMeta = APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);
                _fileLimitSnippetProvider.Finish(leftMeta.Object, commit);
                _packetSnippetProvider.Finish(leftMeta.Object, commit);
                _variableSnippetProvider.Finish(leftMeta.Object, commit);
                _modifications.AssignModifications(leftMeta.Object);
            } finally {
                if (leftMeta != null) {
                    APEnvironment.ObjectMgr.SetObject(leftMeta, commit, this);
                }
            }
        }

        /// <summary>
        /// A single change is accepted only where both sides have a node; a node present on one
        /// side only is refused.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection) {
            if (selection.Left is null || selection.Right is null)
                return false;
            return true;
        }

        public bool AcceptSingle(IDiffGenericNodePair selection) {
            if (selection.Left != null && selection.Right != null) {
                _modifications.AcceptValueModification(selection);
            }
            // Returns false in every case, including after a modification is recorded.
            return false;
        }

        public bool IsDirty() {
            return _modifications.IsDirty() ||
                   _fileLimitSnippetProvider.IsDirty() ||
                   _packetSnippetProvider.IsDirty() ||
                   _variableSnippetProvider.IsDirty();
        }

        private IDiffGenericNodePair GetParentNode(IDiffGenericNode node) {
            // These asserts fire only in debug builds; the parent pair comes from the viewer.
            Debug.Assert(node != null, "node != null");
            Debug.Assert(ParentViewer != null, "ParentViewer != null");
            return ParentViewer.GetParentNode(node);
        }

        private IDiffGenericNode GetTree(int projectHandle, Guid objectGuid) {
            // Direct cast, so an object that is not ITrendRecordingObject2 throws
            // InvalidCastException.
            ITrendRecordingObject2 trendRecordingObject2 = (ITrendRecordingObject2)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object;

            InvisibleRootDiffNode invisibleRoot = new InvisibleRootDiffNode();

            ITraceMgrPacketDiffGenericSnippetContext packetContext = APEnvironment.CreateTraceMgrPacketDiffGenericSnippetContext();
            packetContext.Packet = trendRecordingObject2.Packet;
            // Trigger, autostart and appearance settings are hidden from the packet comparison.
            packetContext.ShowTrigger = false;
            packetContext.ShowAutostart = false;
            packetContext.ShowAppearanceSettings = false;
            // Parent points back to this class, which implements the packet, file-limit and
            // content-provider interfaces that the snippet providers are handed.
            _packetSnippetProvider.Parent = this;
            invisibleRoot.AddChild(_packetSnippetProvider.GetTree(trendRecordingObject2, packetContext));

            ITraceMgrVariableDiffGenericSnippetContext variableContext = APEnvironment.CreateTraceMgrVariableDiffGenericSnippetContext();
            variableContext.SetVariables(trendRecordingObject2.Packet.Variables);
            _variableSnippetProvider.Parent = this;
            invisibleRoot.AddChild(_variableSnippetProvider.GetTree(trendRecordingObject2, variableContext));

            // Resulting tree: root, then the packet subtree, the variables subtree and a
            // trend-storage heading that holds the max-variables setting, the store interval and
            // the file-limit subtree.
            TitledDiffNode firstTitleNode = new TitledDiffNode(Strings.CompareTrendStorage_Text, null);
            invisibleRoot.AddChild(firstTitleNode);

            TitledDiffNode secondTitleNode = new TitledDiffNode(Strings.CompareMaxNumberOfVariables_Text, null);
            firstTitleNode.AddChild(secondTitleNode);
            // The value is boxed as byte here, which matches the unboxing cast in
            // EditableDiffNode.AssignValue; the interval below is boxed as uint.
            EditableDiffNode editableNode = new EditableDiffNode(trendRecordingObject2.MaxNumberOfVariables, ConfigurationEntry.MaxNumberOfVariables);
            secondTitleNode.AddChild(editableNode);

            secondTitleNode = new TitledDiffNode(Strings.CompareStoreEveryNMilliseconds_Text, null);
            firstTitleNode.AddChild(secondTitleNode);
            editableNode = new EditableDiffNode(trendRecordingObject2.StoreEveryNMilliseconds, ConfigurationEntry.StoreEveryNMilliseconds);
            secondTitleNode.AddChild(editableNode);

            IFileLimitDiffGenericSnippetContext fileLimitContext = APEnvironment.CreateFileLimitDiffGenericSnippetContext();
            fileLimitContext.FileLimit = trendRecordingObject2.Limit;
            fileLimitContext.ParentViewer = ParentViewer;
            _fileLimitSnippetProvider.Parent = this;
            firstTitleNode.AddChild(_fileLimitSnippetProvider.GetTree(trendRecordingObject2, fileLimitContext));

            return invisibleRoot;
        }

        /// <summary>
        /// Callbacks for the snippet providers; each casts directly and throws if the object is not
        /// a trend recording object.
        /// </summary>
        public IFileLimit GetFileLimit(IObject modifiableObject) {
            return ((ITrendRecordingObject2)modifiableObject).Limit;
        }

        public void SetFileLimit(IObject modifiableObject, IFileLimit fileLimit) {
            ((ITrendRecordingObject2)modifiableObject).Limit = fileLimit;
        }

        public ITraceMgrPacket GetPacket(IObject modifiableObject) {
            return ((ITrendRecordingObject2)modifiableObject).Packet;
        }
    }
}
