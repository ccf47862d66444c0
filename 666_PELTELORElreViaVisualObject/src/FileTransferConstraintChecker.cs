/*
 * Tracks, for each checked visual object, whether any of its elements carries a file-transfer
 * input action while the visualization is used in a web visualization, and hands that result to
 * the shared checker cache. CheckBecauseNotSupported sets a flag on the first such action it
 * finds. CheckOfSingleVisualObjectCompleted reports the flag together with the object's GUID and
 * then clears it, so every object is judged on its own elements. After the last object has been
 * reported, UpdateObjectAfterLastCheck asks the cache to evaluate everything it has collected.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Constraint Checks whether VisualElems with FileTransfer are used more than once per Visualization
    /// </summary>
    internal class FileTransferConstraintChecker : VisuConsideringDifferentClientConstraintChecker,
        IVisualConstraintCheckerUpdateObject  , IVisualConstraintCheckerUpdateObject2
    {
        /// <summary>
        /// Set by CheckBecauseNotSupported and cleared only in CheckOfSingleVisualObjectCompleted,
        /// so it holds the result for the object currently being checked.
        /// </summary>
        bool _bElemWithFileTransferFound;
        #region Init

        public override bool CheckOnlyElement()
        {
            return true;
        }
        #endregion

        #region only relevant for web visualization

        protected override void CheckBecauseNotSupported(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
        {
            // Once one file-transfer action has been found for this object, further elements
            // cannot change the result.
            if (_bElemWithFileTransferFound)
            {
                return; //one is enough
            }
            if (!UsedInWebVisu)
            {
                return;
            }
            // An element without input events cannot hold a file-transfer action.
            if (elem.InputConfiguration.InputEvents == null)
            {
                return;
            }
            //comparison to Guid.Empty handles missing version compatibility
            if (_gdVisuManager == Guid.Empty)
            {
                return;
            }
            // Scans every action of every event and stops at the first one that is an
            // IInputActionFileTransfer.
            foreach (IInputEvent ipevent in elem.InputConfiguration.InputEvents)
            {
                foreach (IInputAction action in ipevent.Actions)
                {
                    if (action is IInputActionFileTransfer)
                    {
                        _bElemWithFileTransferFound = true;
                        return;
                    }
                }
            }
        }

        protected override bool ConcreteFeatureSupported(IAvailableTargetConstraintsProvider7 provider)
        {
            // Returns false whatever the provider.
            return false;
        }
        #endregion

        #region event handlers, callbacks

        public void UpdateObjectAfterLastCheck()
        {
            // If the cache does not implement IVisualConstraintCheckerCache8, the cast yields null
            // and the null-conditional call is skipped.
            IVisualConstraintCheckerCache8 cache = _constraintCheckerCache as IVisualConstraintCheckerCache8;
            cache?.CheckFileTransferVisusDict();
        }


        #endregion
        public void CheckOfSingleVisualObjectCompleted()
        {
            IVisualConstraintCheckerCache8 cache = _constraintCheckerCache as IVisualConstraintCheckerCache8;
            // The flag is reported whether it is true or false, so the cache receives an entry for
            // each completed object. Clearing it on the next line stops this object's result from
            // carrying over to the next one.
            cache?.AddVisuInfoToFileTransferDict(_bElemWithFileTransferFound, _metaObject.ObjectGuid);
            _bElemWithFileTransferFound = false;
        }
    }
}
