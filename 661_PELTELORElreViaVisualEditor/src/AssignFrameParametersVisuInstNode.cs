/*
 * Builds the tree node for one visualization instance inside a frame when frame parameters are
 * being assigned rather than updated. The constructor validates its inputs and stores them. It
 * then creates exactly one child: a variable node over a duplicate of the instance's visualization
 * node that holds the recent children. Unlike the update variant, it adds no node for the previous
 * interface and copies no values from old to new.
 */
using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class AssignFrameParametersVisuInstNode : UpdateFrameParametersNodeBase
    {
        #region Construction
        public AssignFrameParametersVisuInstNode(UpdateFrameParametersModel model, UpdateFrameParametersFrameNode frameParent,
            IVisualObject voInstance, IVisualizationNode2 visNode, int iInstIndex)
            : base(model, frameParent)
        {
            if (voInstance == null)
            {
                throw new ArgumentNullException("voInstance");
            }
            if (visNode == null)
            {
                throw new ArgumentNullException("visNode");
            }

            _vo = voInstance;
            _visNode = visNode;
            _iVisuIndex = iInstIndex;
            // Children are built during construction, so the model, the instance and the
            // visualization node must be stored before this call.
            FillChildren();
        }

        #endregion

        #region Implementation
        void FillChildren()
        {
            UpdateFrameParametersVariableNode newVars;
            AddNewInterfaceNodes(out newVars);
        }

        void AddNewInterfaceNodes(out UpdateFrameParametersVariableNode newVars)
        {
            IVisualizationNode2 newVisNode;

            // A version-4 node gets a duplicate scoped to a project and an owning object. The
            // owning object is the search context's object, or the instance's parent object when
            // the context's object guid is empty.
            if (_visNode is IVisualizationNode4)
            {
                Guid owningObject = Model.SearchContext.ObjectGuid;
                if (owningObject == Guid.Empty)
                {
                    owningObject = _vo.MetaObject.ParentObjectGuid;
                }
                newVisNode = ((IVisualizationNode4)_visNode).GetDuplicateWithRecentChildren(Model.SearchContext.ProjectHandle,
                                                                                            owningObject);
            }
            else
            {
                newVisNode = _visNode.GetDuplicateWithRecentChildren();
            }
            // Replaces the stored node with the duplicate, so VisualizationNode returns the
            // duplicate once construction has finished.
            _visNode = newVisNode;

            newVars = new UpdateFrameParametersVariableNode(Model, this, newVisNode, true, true);

            AddChild(newVars);
        }

        #endregion

        #region Overrides
        internal override String NodeName
        {
            get { return APEnvironment.ObjectMgr.GetFullName(_vo.MetaObject.ProjectHandle, _vo.MetaObject.ObjectGuid); }
        }
        #endregion

        #region Offer private infos to others
        public int VisuInstanceIndexInFrame
        {
            get { return _iVisuIndex; }
        }

        public IVisualizationNode2 VisualizationNode
        {
            get { return _visNode; }
        }
        #endregion

        #region Field variables
        private IVisualObject _vo;
        private IVisualizationNode2 _visNode;
        /// <summary>
        /// Position of this instance among the parent frame's visualization references, as passed
        /// in by the frame node.
        /// </summary>
        private int _iVisuIndex;
        #endregion
    }
}
