/*
 * Provides two input-assistant text box editors for tree-table cells that differ only in where the
 * base editor's object guid and project handle come from. One takes them fixed in its constructor.
 * The other, a shared singleton, reads them from the nearest visualization node above the edited
 * node when editing begins and clears them on accept.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class InputAssistantTextBoxTreeTableViewEditorWithObjectId : InputAssistantTextBoxTreeTableViewEditorBase
    {
        private Guid _gdObject;
        private int _nProjectHandle;

        public InputAssistantTextBoxTreeTableViewEditorWithObjectId(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
        }

        protected override Guid ObjectGuid
        {
            get { return _gdObject; }
        }

        protected override int ProjectHandle
        {
            get { return _nProjectHandle; }
        }
    }

    public class InputAssistantTextBoxTreeTableViewEditorSearchObjectIdByParents : InputAssistantTextBoxTreeTableViewEditorBase
    {
        /// <summary>
        /// One shared instance, so its fields describe only the edit currently in progress.
        /// </summary>
        public static InputAssistantTextBoxTreeTableViewEditorSearchObjectIdByParents Singleton = new InputAssistantTextBoxTreeTableViewEditorSearchObjectIdByParents();

        private Guid _gdObject;
        private int _nProjectHandle;

        protected override Guid ObjectGuid
        {
            get { return _gdObject; }
        }

        protected override int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // Runs before the base call, so ObjectGuid and ProjectHandle already belong to this
            // node's visualization.
            DetermineObjectId(node);
            return base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
        }

        public override object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The fields are cleared before the base accept runs, so the base sees the empty guid
            // and -1.
            _gdObject = Guid.Empty;
            _nProjectHandle = -1;

            return base.AcceptEdit(node, control);
        }

        /// <summary>
        /// If the node is not an UpdateFrameParametersNodeBase or has no visualization ancestor,
        /// the fields keep their earlier values.
        /// </summary>
        private void DetermineObjectId(TreeTableViewNode node)
        {
            UpdateFrameParametersNodeBase nodeBase = node.View.GetModelNode(node) as UpdateFrameParametersNodeBase;
            if (nodeBase != null)
            {
                UpdateFrameParametersVisuNode visuNode = UpdateFrameUtils.FindParentVisualizationNode(nodeBase);
                if (visuNode != null)
                {
                    _gdObject = visuNode.ObjectGuid;
                    _nProjectHandle = visuNode.ProjectHandle;
                }
            }
        }
    }
}
