/*
 * Extends the client-dependent base checker to consider both target and web clients, and replaces
 * the base Check with its own. On the first element after Init it stores the display variants of
 * that element's application. It then tests whether the checked object is in the call tree of the
 * target start visu (when the Target variant is set) and of the web start visu (when Web is set).
 * The two results are exposed as UsedInTargetVisu and UsedInWebVisu. Check skips the base
 * device-support and display-variant gates and calls CheckBecauseNotSupported whenever either flag
 * is true.
 */
namespace PELTELOR.ElreVia.VisualObject
{
    using System;
    using System.Diagnostics;
    using Core.Objects;
    using PELTELOR.ElreVia.VisualElem;

    /// <summary>
    /// A VisuClientDependentBaseConstraintChecker also looking in which visu the element is used
    /// and signalling different client targets.
    /// </summary>
    internal abstract class VisuConsideringDifferentClientConstraintChecker : VisuClientDependentBaseConstraintChecker
    {
        #region Internals

        /// <summary>
        /// True once the checked object is found in the call tree of the target visu's start visu;
        /// derived checkers read it to choose what to report.
        /// </summary>
        internal bool UsedInTargetVisu { get; private set; }

        internal bool UsedInWebVisu { get; private set; }

        #endregion
        #region Fields

        /// <summary>
        /// Separate from the base class's private fields with the same names; these are reset in
        /// the Init override below.
        /// </summary>
        private bool _bFirstBaseCheckDone;
        /// <summary>
        /// The display variants of the first resolved application; 0 when none is found, so neither
        /// client test runs.
        /// </summary>
        private EDisplayVariant _eSet;
        private bool _bCalledByStartVisuCheckDone;

        #endregion

        #region Init

        /// <summary>
        /// The base eight-argument Init reaches this override by virtual dispatch, so every check
        /// run starts with cleared flags.
        /// </summary>
        public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
        {
            _eSet = 0;
            UsedInTargetVisu = false;
            UsedInWebVisu = false;
            _bFirstBaseCheckDone = false;
            _bCalledByStartVisuCheckDone = false;

            base.Init(targetProviders, errorHandler);
        }

        #endregion

        #region Check

        public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
        {
            // Must run first, because the call-tree test reads _eSet.
            GetDisplayVariants(elem);

            if ( ! CheckIfElemInCallTreeFromStartVisu())
            {
                return; // Elements used in normal visus don't cause client specific features
            }

            CheckBecauseNotSupported(node, elem, iElemIndexOrID);
        }

        private void GetDisplayVariants(IVisualElem elem)
        {
            if (_bFirstBaseCheckDone)
            {
                return;
            }

            _eSet = 0;

            var visInfo = APEnvironment.CreateVisualInformationService();
            var gdAppOfSelectedElem = Guid.Empty;

            // The owning object must exist in the project; otherwise _eSet stays 0.
            if (elem.OwningObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, elem.OwningObjectGuid))
            {
                if (APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, elem.OwningObjectGuid).ParentObjectGuid == Guid.Empty)
                {
                    gdAppOfSelectedElem = Utilities.GetSingleApplicationGuid(_nProjectHandle);
                }
                else
                {
                    gdAppOfSelectedElem = Utilities.GetApplicationGuid(_nProjectHandle, elem.OwningObjectGuid);
                }
            }

            if (gdAppOfSelectedElem != Guid.Empty)
            {
                _eSet = visInfo.GetCurrentDisplayVariants(_nProjectHandle, gdAppOfSelectedElem);
            }
            _bFirstBaseCheckDone = true;
        }

        /// <summary>
        /// Returns the cached OR of both flags on later calls. Example: variants Target|Web, with
        /// the object only under the target start visu, give UsedInTargetVisu true, UsedInWebVisu
        /// false, and a result of true.
        /// </summary>
        private bool CheckIfElemInCallTreeFromStartVisu()
        {
            if (_bCalledByStartVisuCheckDone)
            {
                return UsedInTargetVisu || UsedInWebVisu;
            }

            if (! _gdApplication.Equals(Guid.Empty)
                && ! _gdVisuManager.Equals(Guid.Empty))
            {
                if (0 != (_eSet & EDisplayVariant.Target))
                {
                    Debug.Assert(_cachedInfo != null, "_cachedInfo != null");
                    string sTargetVisuName = _cachedInfo.TargetVisuStartVisuOrNull(_nProjectHandle, _gdVisuManager);
                    if (sTargetVisuName != null)
                    {
                        UsedInTargetVisu = _cachedInfo.UsageChecker.IsInCallTreeOfStartVisu(sTargetVisuName,
                            _nProjectHandle, _gdApplication, _metaObject.ObjectGuid, _metaObject.ProjectHandle, false);
                    }
                }
                if (0 != (_eSet & EDisplayVariant.Web))
                {
                    Debug.Assert(_cachedInfo != null, "_cachedInfo != null");
                    string sWebVisuName = _cachedInfo.WebVisuStartVisuOrNull(_nProjectHandle, _gdVisuManager);
                    if (sWebVisuName != null)
                    {
                        UsedInWebVisu = _cachedInfo.UsageChecker.IsInCallTreeOfStartVisu(sWebVisuName,
                            _nProjectHandle, _gdApplication, _metaObject.ObjectGuid, _metaObject.ProjectHandle, false);
                    }
                }
            }
            _bCalledByStartVisuCheckDone = true;

            return UsedInTargetVisu || UsedInWebVisu;
        }

        #endregion
    }
}
