/*
 * Builds the tree node for one frame element of a visualization and gives it one child per
 * referenced visualization that can be found. It scans the frame's description tree for type nodes
 * carrying the "FrameReferences" attribute and collects their visualization nodes. Each referenced
 * name is looked up relative to the owning object's project and parent. The child type depends on
 * two things: whether the model lists that visualization as changed, and whether assigning was
 * requested. The result is an assign node, a changed-instance node or an unchanged-instance node.
 * A child constructor may throw the nothing-to-do exception, which drops only that child. This
 * node throws the exception itself when the model asks for it and no changed child remains.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls.Controls;



namespace PELTELOR.ElreVia.VisualEditor
{
    public class UpdateFrameParametersFrameNode : UpdateFrameParametersNodeBase
    {

        #region Construction
        public UpdateFrameParametersFrameNode(UpdateFrameParametersModel model, UpdateFrameParametersVisuNode visuParent,
            IVisualElem elemFrame, ObjectEntry owningObject, bool bAssignFrame)
            : base(model, visuParent)
        {
            if (elemFrame == null)
            {
                throw new ArgumentNullException("elemFrame");
            }
            if (!elemFrame.IsFrame)
            {
                throw new ArgumentException("No frame element", "elemFrame");
            }
            Debug.Assert(owningObject != null, "owningObject != null");
            Debug.Assert(elemFrame.FrameInformation != null);


            _frameElem = elemFrame;
            _bAssignFrame = bAssignFrame;
            // A stub of the owning object is kept so that later lookups can use its project handle
            // and parent object guid.
            _owningObject = APEnvironment.ObjectMgr.GetMetaObjectStub(owningObject.ProjectHandle, owningObject.ObjectGuid);
            FillChildren();
        }
        #endregion


        #region Offer infos to others
        
        #region Overrides
        internal override String NodeName
        {
            get { return _frameElem.InstanceName; }
        }

        public Guid ElementIdentification
        {
            get { return _frameElem.Identification; }
        }

        internal override Image NodeImage
        {
            get { return UpdateFrameImages.FrameImage; }
        }
        #endregion

        #endregion
        #region Implementation

        void FillChildren()
        {
            IVisualObjectSearchAlgorithms2 searchAlgorithm = APEnvironment.CreateVisualizationAlgorithmHelper();
            ITypeNode[] frameReferences = Utilities.FindTypeNodesByAttribute(_frameElem.DescriptionTree, "FrameReferences");
            Debug.Assert(frameReferences != null);
            IVisualizationNode[] visNodes = UpdateFrameUtils.FindAllVisualizationNodes(frameReferences);
            bool bHasVisuNodeNewerElemsToUpdate = false;
            // The index i is the position in visNodes and is passed to the child even when earlier
            // entries were skipped. For example, with three references where the second cannot be
            // found, the children get indices 0 and 2.
            for (int i = 0; i < visNodes.Length; i++)
            {
                IVisualizationNode2 visNode = visNodes[i] as IVisualizationNode2;
                if (visNode == null)
                {
                    // A reference that is not an IVisualizationNode2 aborts the whole frame node,
                    // because this exception is not caught here.
                    throw new NotSupportedException(Strings.UpdateFramesNotSupported);
                }
                String referencedVisu = visNode.ReferencedVisualization;
                int visuProjectHandle;
                Guid visuObjectGuid;
                // A reference whose visualization cannot be found is skipped and gets no child.
                if (FindVisualization(searchAlgorithm, referencedVisu, out visuProjectHandle, out visuObjectGuid))
                {
                    Debug.Assert(visuProjectHandle == _owningObject.ProjectHandle);
                    IVisualObject voVisu = (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(visuProjectHandle, visuObjectGuid).Object;
                    try
                    {
                        // If a child constructor throws the nothing-to-do exception, neither
                        // AddChild nor the flag assignment after it runs, so a dropped child never
                        // counts as an update.
                        if (IsChangedVisualization(visuProjectHandle, visuObjectGuid) && _bAssignFrame)
                        {
                            //Assign new frame parameters node
                            AddChild(new AssignFrameParametersVisuInstNode(Model, this, voVisu, visNode, i));
                            bHasVisuNodeNewerElemsToUpdate = true;
                        }
                        else if (IsChangedVisualization(visuProjectHandle, visuObjectGuid))
                        {
                            //Always add a visu instance node that has been changed.
                            AddChild(new UpdateFrameParametersVisuInstNode(Model, this, voVisu, visNode, i));
                            bHasVisuNodeNewerElemsToUpdate = true;
                        }
                        else
                        {
                            //Although the visularization object has not been changed, at least generate a node.
                            AddChild(new UpdateFrameParametersVisuInstNode(Model, this, voVisu));
                        }
                    }
                    catch (UpdateFrameParametersNothingToDoException)
                    {
                        //Nothing to do!
                    }
                }
            }

            // Unchanged instances never set the flag. A frame whose found references are all
            // unchanged therefore throws here when the model asks for it, and its unchanged
            // children are discarded with the whole node.
            if (Model.ThrowNothingTodoException && !bHasVisuNodeNewerElemsToUpdate)
            {
                throw new UpdateFrameParametersNothingToDoException();
            }
        }

        private bool FindVisualization(IVisualObjectSearchAlgorithms2 algorithm, string visu, out int projectHandle, out Guid objectGuid)
        {
            Debug.Assert(algorithm != null, "algorithm != null");
            // The search is scoped to the owning object's project handle and its parent object
            // guid.
            return algorithm.FindVisualization(visu, _owningObject.ProjectHandle, _owningObject.ParentObjectGuid, out projectHandle, out objectGuid);
        }

        private bool IsChangedVisualization(int iProjectHandle, Guid gdVisu)
        {
            // A null list means no filter was given, so every visualization counts as changed.
            // Otherwise an entry must match both the project handle and the object guid.
            var changedVisus = Model.ChangedVisualizations;
            if (changedVisus != null)
            {
                foreach (var elem in changedVisus)
                {
                    if (iProjectHandle == elem.ProjectHandle && gdVisu == elem.ObjectGuid)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        #endregion

        #region default fields
        private IVisualElem _frameElem;
        /// <summary>
        /// When false, changed visualizations get an update node instead of an assign node.
        /// </summary>
        private bool _bAssignFrame;
        private readonly IMetaObjectStub _owningObject;
        #endregion
    }
}
