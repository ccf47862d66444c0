/*
 * Provides a base for constraint checkers that report an element only when the target device lacks
 * a given feature and the checked visualization is reachable from the target visu's start visu.
 * The eight-argument Init stores the project, application and visu manager context and resets the
 * per-run flags. It then calls the two-argument Init, which asks the derived class whether the
 * device supports the feature. Check passes three gates in order: device support, the display
 * variants of the element's application, and membership in the start visu's call tree. Only when
 * all three pass is the abstract CheckBecauseNotSupported called. The last two gates are computed
 * once per Init and cached, so later elements reuse the first element's answer.
 */
namespace PELTELOR.ElreVia.VisualObject
{
    using System;
    using System.Diagnostics;
    using Core.Objects;
    using CodeGeneration;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualStyles;

    /// <summary>
    /// Derived classes supply the device-support test and the reporting step; this class decides
    /// when that reporting step runs.
    /// </summary>
    internal abstract class VisuClientDependentBaseConstraintChecker : BaseConstraintChecker, IVisualConstraintChecker3
    {
        #region Fields

        protected IVisualErrorHandler _errorHandler;
        protected IMetaObject _metaObject;
        protected int _nProjectHandle;
        protected Guid _gdApplication;
        protected Guid _gdVisuManager;

        /// <summary>
        /// Becomes true after the first DoFurtherChecksAfterBaseCheck call, and from then on
        /// _bDoMoreChecks is returned without querying display variants again.
        /// </summary>
        private bool _bFirstBaseCheckDone;
        private bool _bDoMoreChecks;
        /// <summary>
        /// The done flag and cached result for CheckIfElemInCallTreeFromStartVisu, used the same
        /// way as the pair above.
        /// </summary>
        private bool _bCalledByStartVisuCheckDone;
        private bool _bCalledByStartVisu;
        /// <summary>
        /// Taken from the VisualConstraintCheckerCache in the eight-argument Init; it supplies the
        /// start visu name and the usage checker for the call-tree test.
        /// </summary>
        protected InformationCachedPerCheckRun _cachedInfo;
        protected IVisualConstraintCheckerCache _constraintCheckerCache;
        protected IVisualizationStyle _optActiveStyle;

        #endregion

        #region abstract interface

        /// <summary>
        /// Should be implementes in concrete instantiable classes
        /// Allows derived classes to check if the concrete feature is supported by the ConcreteChecker
        /// (and so they don't need to include all those other backends they don't support themselves).
        /// </summary>
        /// <param name="provider">The provider to be checked</param>
        protected abstract bool ConcreteFeatureSupported(IAvailableTargetConstraintsProvider7 provider);

        /// <summary>
        /// Called by Check only after every gate has passed; implementations add their errors for
        /// the element here.
        /// </summary>
        protected abstract void CheckBecauseNotSupported(ITypeNode node, IVisualElem elem, int iElemIndexOrID);

        #endregion
        #region Init

        /// <summary>
        /// Passes project handle 0 and empty guids, so CheckIfElemInCallTreeFromStartVisu returns
        /// false and Check never reaches CheckBecauseNotSupported.
        /// </summary>
        public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler,
            IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject, IVisualizationStyle activeStyle)
        {
            Init(targetProviders, errorHandler, constraintCheckerCache, metaObject, activeStyle, 0, Guid.Empty, Guid.Empty);
        }

        public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler,
            IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject,
            IVisualizationStyle activeStyle, int nProjectHandle, Guid gdApplication, Guid gdVisuManager)
        {
            _metaObject = metaObject;
            _nProjectHandle = nProjectHandle;
            _gdApplication = gdApplication;
            _gdVisuManager = gdVisuManager;
            _errorHandler = errorHandler;
            _optActiveStyle = activeStyle;
            // Elements count as checkable by default, until a display variant of the first
            // resolved application rules them out.
            _bDoMoreChecks = true;
            _bFirstBaseCheckDone = false;
            _bCalledByStartVisuCheckDone = false;
            _bCalledByStartVisu = false;
            _constraintCheckerCache = constraintCheckerCache;
            // Dispatches to the most derived two-argument Init, so overrides can reset their own
            // state before feature support is evaluated here.
            Init(targetProviders, errorHandler);

            // The cache must be a VisualConstraintCheckerCache; any other implementation leaves
            // cache null, and reading CachedInfo then throws.
            var cache = constraintCheckerCache as VisualConstraintCheckerCache;
            Debug.Assert(cache != null, "vccc != null");
            _cachedInfo = cache.CachedInfo;
        }

        /// <summary>
        /// Stays false when no constraint provider is found, and Check then falls through to the
        /// other gates.
        /// </summary>
        private bool _concreteFeatureSupportedByDevice;

        public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
        {
            var targetConstraintProvider = FindTargetConstraintProvider(targetProviders);

            if (targetConstraintProvider != null)
            {
                _concreteFeatureSupportedByDevice = ConcreteFeatureSupported(targetConstraintProvider);
            }
        }

        #endregion

        #region Check

        /// <summary>
        /// Finds the application of the element's owning object. If that object has no parent, the
        /// project's single application is used; otherwise the application containing it is used.
        /// The display variants of that application decide the result. If the owner guid is empty
        /// or no application is found, the current value is returned (true right after Init).
        /// </summary>
        private bool DoFurtherChecksAfterBaseCheck(IVisualElem elem)
        {
            if (_bFirstBaseCheckDone)
            {
                return _bDoMoreChecks;
            }

            var visInfo = APEnvironment.CreateVisualInformationService();
            var gdAppOfSelectedElem = Guid.Empty;
            var owningObjectGuid = elem.OwningObjectGuid;
            if (owningObjectGuid != Guid.Empty)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, elem.OwningObjectGuid))
                {
                    gdAppOfSelectedElem =
                        APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, elem.OwningObjectGuid).ParentObjectGuid == Guid.Empty
                            ? Utilities.GetSingleApplicationGuid(_nProjectHandle)
                            : Utilities.GetApplicationGuid(_nProjectHandle, elem.OwningObjectGuid);
                }
                else
                {
                    _bDoMoreChecks = true;
                }
            }
            if (gdAppOfSelectedElem != Guid.Empty)
            {
                var edvOfSelectedElem = visInfo.GetCurrentDisplayVariants(_nProjectHandle, gdAppOfSelectedElem);
                // Example: variants Matrix|Target give false here; Web|Target passes both tests
                // and stays true; Web alone fails the next test and gives false.
                if (EDisplayVariant.Matrix == (edvOfSelectedElem & EDisplayVariant.Matrix))
                {
                    // Matrix display variant cannot support anything
                    _bDoMoreChecks = false;
                }
                if (EDisplayVariant.Web == (edvOfSelectedElem & EDisplayVariant.Web)
                    && EDisplayVariant.Target != (edvOfSelectedElem & EDisplayVariant.Target))
                {
                    _bDoMoreChecks = false;
                }
            }
            // Marked as done even when no application was resolved, so the first element's outcome
            // applies to every later element in this run.
            _bFirstBaseCheckDone = true;

            return _bDoMoreChecks;
        }

        /// <summary>
        /// Uses the configured application, not the element's application. It needs non-empty
        /// application and visu manager guids, and a Target display variant. It then asks whether
        /// the checked object (_metaObject) lies in the call tree of the target visu's start visu.
        /// Any failed condition leaves the cached result false.
        /// </summary>
        private bool CheckIfElemInCallTreeFromStartVisu()
        {
            if (_bCalledByStartVisuCheckDone)
            {
                return _bCalledByStartVisu;
            }

            if (! _gdApplication.Equals(Guid.Empty)
                && ! _gdVisuManager.Equals(Guid.Empty))
            {
                var edvOfSelectedElem = VisualModeUtilities.GetDisplayVariants(_nProjectHandle, _gdApplication);
                if (0 != (edvOfSelectedElem & EDisplayVariant.Target))
                {
                    Debug.Assert(_cachedInfo != null, "_cachedInfo != null");
                    string sTargetVisuName = _cachedInfo.TargetVisuStartVisuOrNull(_nProjectHandle, _gdVisuManager);
                    if (sTargetVisuName != null)
                    {
                        _bCalledByStartVisu = _cachedInfo.UsageChecker.IsInCallTreeOfStartVisu(sTargetVisuName,
                            _nProjectHandle, _gdApplication, _metaObject.ObjectGuid, _metaObject.ProjectHandle, false);
                    }
                }
            }
            _bCalledByStartVisuCheckDone = true;

            return _bCalledByStartVisu;
        }

        /// <summary>
        /// Returns false here; the HTML5 checker further down overrides it to return true.
        /// </summary>
        public override bool CheckOnlyElement()
        {
            return false;
        }


        /// <summary>
        /// Returns null when no visu manager guid is set, or when the object read is not an
        /// IVisualManagerObject2.
        /// </summary>
        protected IVisualManagerViewSettings GetVisualManagerViewSettings()
        {
            if (_gdVisuManager != Guid.Empty)
            {
                return (APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _gdVisuManager).Object as IVisualManagerObject2)
                    ?.ViewSettings;
            }
            return null;
        }

        /// <summary>
        /// The device test comes first because it needs no object lookups; the two cached gates
        /// follow in a fixed order.
        /// </summary>
        public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
        {
            if (_concreteFeatureSupportedByDevice)
            {
                return; // No further check needed
            }

            if ( ! DoFurtherChecksAfterBaseCheck(elem))
            {
                return;
            }

            if ( ! CheckIfElemInCallTreeFromStartVisu())
            {
                return; // Elements used in normal visus don't cause client specific features
            }

            CheckBecauseNotSupported(node, elem, iElemIndexOrID);
        }

        #endregion
    }
}
