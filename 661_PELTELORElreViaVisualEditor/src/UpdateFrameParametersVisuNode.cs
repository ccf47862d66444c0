/*
 * Builds a top-level tree node for one visualization object and for those of its frame elements
 * named by the given identifications. The constructor requires a visualization object and a
 * non-empty list of element identifications. It indexes all elements of the visualization by
 * identification and creates a frame node for each listed id with assigning turned off. A frame
 * whose construction throws the nothing-to-do exception is dropped. When the model asks for it and
 * no frame remains, this node throws that exception itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class UpdateFrameParametersVisuNode : UpdateFrameParametersNodeBase
    {
        private IMetaObject _moVisu;
        private Guid[] _referencingElemIds;

        #region Construction
        /// <summary>
        /// Passes a null parent, which makes this a top-level node whose index is resolved through
        /// the model's sentinel.
        /// </summary>
        public UpdateFrameParametersVisuNode(UpdateFrameParametersModel model, IMetaObject moVis, Guid[] refElemIds)
            : base(model, null)
        {
            if (moVis == null)
            {
                throw new ArgumentNullException("moVis");
            }
            if (!(moVis.Object is IVisualObject))
            {
                throw new ArgumentException("moVis");
            }
            if (refElemIds == null)
            {
                throw new ArgumentNullException("refElemIndices");
            }
            if (refElemIds.Length == 0)
            {
                throw new ArgumentException("Useless visualizationnode must not be added", "refElemIndices");

            }

            _moVisu = moVis;
            _referencingElemIds = refElemIds;
            FillChildren();
        }
        #endregion

        #region Overrides
        internal override String NodeName
        {
            get { return APEnvironment.ObjectMgr.GetFullName(_moVisu.ProjectHandle, _moVisu.ObjectGuid); }
        }

        internal override Image NodeImage
        {
            get { return UpdateFrameImages.VisuImage; }
        }
        #endregion

        #region Other
        
        public int ProjectHandle
        {
            get { return _moVisu.ProjectHandle; }
        }
        public Guid ObjectGuid
        {
            get { return _moVisu.ObjectGuid; }
        }

        #endregion
        #region Implementation
        void FillChildren()
        {
            //Create Dictionary<Guid, IVisualElem>
            var dictIdentificationToElem = new Dictionary<Guid, IVisualElem>();
            foreach (IVisualElem elem in Utilities.GetElementListFlatIfPossible((IVisualObject)_moVisu.Object))
            {
                // Dictionary.Add throws ArgumentException if two elements share an identification.
                dictIdentificationToElem.Add(elem.Identification, elem);
            }

            var owningObject = new ObjectEntry(_moVisu);
            foreach (var refId in _referencingElemIds)
            {
                // The indexer throws KeyNotFoundException for an id with no matching element, and
                // that exception is not caught here.
                IVisualElem elemFrame = dictIdentificationToElem[refId];
                try
                {
                    // Assigning is off here, so a changed visualization gets an update node rather
                    // than an assign node.
                    AddChild(new UpdateFrameParametersFrameNode(Model, this, elemFrame, owningObject, false));
                }
                catch (UpdateFrameParametersNothingToDoException)
                {
                    //Nothing to do!
                }
            }

            if (Model.ThrowNothingTodoException && this.ChildCount == 0)
            {
                throw new UpdateFrameParametersNothingToDoException();
            }
        }
        #endregion
    }
}
