/*
 * Base for drop handlers that add the dropped variable name to a trace-manager packet. Subclasses
 * decide which object is modified and where its packet is found. HandleDropped stores the editor
 * first, then creates an AddTraceMgrVariableAction only if a packet can be reached; otherwise it
 * returns null.
 */
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualEditor.DnD
{
    internal abstract class TraceMgrPacketElementDragDropHandler : IDragDropHandler
    {
        /// <summary>
        /// Assigned only in HandleDropped; FindElementById and subclass lookups rely on that call
        /// having happened first.
        /// </summary>
        protected VisualEditor _visualEditor = null;

        internal abstract IMetaObject GetObjectToModify(IVisualElem elem);
        internal abstract ITraceMgrPacket GetTraceMgrPacketToModify(IMetaObject moObjectToModify, IVisualElem elem);

        internal IVisualElem FindElementById(int iId)
        {
            return _visualEditor.FindElementById(iId);
        }

        public IUndoableAction HandleDropped(IEditorView editor, IVisualElem elem, string stVariable)
        {
            this._visualEditor = editor as VisualEditor;
            IUndoableAction action = null;
            // Passes a null object, so each subclass must be able to find the packet from the
            // element alone.
            if (this.GetTraceMgrPacketToModify(null, elem) != null)
            {
                action = new AddTraceMgrVariableAction(this, elem, stVariable);
            }
            return action;
        }
    }
}
