/*
 * Extends the base constraint checker with an active visualization style, a meta object and a
 * checker cache. The five-argument Init stores these in protected fields for derived classes, then
 * passes the target providers and error handler on to the two-argument Init.
 */
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Visu constraint checker.
    /// </summary>
    internal abstract class StyleBaseConstraintChecker : BaseConstraintChecker, IVisualConstraintChecker2
    {
        protected IVisualizationStyle _style;
        protected PELTELOR.ElreVia.Core.Objects.IMetaObject _metaObject;
        protected IVisualConstraintCheckerCache _constraintCheckerCache;

        public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler, IVisualConstraintCheckerCache constraintCheckerCache, PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject, IVisualizationStyle activeStyle)
        {
            _style = activeStyle;
            _metaObject = metaObject;
            _constraintCheckerCache = constraintCheckerCache;

            // The three fields are already assigned by the time this call runs.
            Init(targetProviders, errorHandler);
        }

        protected StyleBaseConstraintChecker()
        { }
    }
}
