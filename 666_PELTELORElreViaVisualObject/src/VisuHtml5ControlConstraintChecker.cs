/*
 * Collects the names of HTML5 control types used across all elements of a check run and hands them
 * to the cache afterwards. Check records each distinct type name whose installed element is an
 * HTML5 identification. UpdateObjectAfterLastCheck runs after the last element: it copies the
 * names into an IVisualConstraintCheckerCache7 and empties the set. Only the eight-argument Init
 * stores the cache; the five-argument Init stores nothing.
 */
namespace PELTELOR.ElreVia.VisualObject
{
    using System.Collections;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualElemRepository;
    using PELTELOR.ElreVia.VisualStyles;

    /// <summary>
    /// IVisualConstraintChecker implementation for checking the use of html5 controls.
    /// </summary>
    internal class VisuHtml5ControlConstraintChecker : BaseConstraintChecker, IVisualConstraintChecker3, IVisualConstraintCheckerUpdateObject
    {
        #region fields

        /// <summary>
        /// The caching information.
        /// </summary>
        /// <c>constraintCheckerCache</c>.
        private IVisualConstraintCheckerCache _constraintCheckerCache;

        /// <summary>
        /// The html 5 controls.
        /// </summary>
        private Hashtable _htHtml5Controls;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VisuHtml5ControlConstraintChecker"/> class.
        /// </summary>
        public VisuHtml5ControlConstraintChecker()
        {
            // Used as a set: the keys are element type names and the values are null.
            _htHtml5Controls = new Hashtable();
        }

        #endregion

        #region interface implementations: BaseConstraintChecker

        /// <summary>
        /// The ContainsKey test keeps Hashtable.Add from throwing on a second element of the same
        /// type. For example, three elements of two HTML5 types leave two keys.
        /// </summary>
        public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
        {
            IVisualElementIdentification element = APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName);
            if (element != null && (element is IHtml5VisualElementIdentification)
                && !_htHtml5Controls.ContainsKey(elem.TypeName))
            {
                _htHtml5Controls.Add(elem.TypeName, null);
            }
        }

        public override bool CheckOnlyElement()
        {
            return true;
        }

        public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
        {
            // nothing to be done here
        }

        #endregion

        #region IVisualConstraintChecker3

        public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler /*not used anymore*/,
            IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject, IVisualizationStyle activeStyle)
        {
            // do nothing, initialized in Init below
        }

        public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler/*not used anymore*/,
            IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject,
            IVisualizationStyle activeStyle, int nProjectHandle, System.Guid gdApplication, System.Guid gdVisuManager)
        {
            _constraintCheckerCache = constraintCheckerCache;
        }

        #endregion

        #region IVisualConstraintCheckerUpdateObject

        /// <summary>
        /// Returns without publishing when no cache was stored, or when the cache does not
        /// implement IVisualConstraintCheckerCache7.
        /// </summary>
        public void UpdateObjectAfterLastCheck()
        {
            IVisualConstraintCheckerCache7 cache = _constraintCheckerCache as IVisualConstraintCheckerCache7;
            if (cache == null)
            {
                return; // Caller doesn't want the information
            }

            System.Collections.Generic.List<ISingleHtml5ControlInfo> lOverallStandardElements = new System.Collections.Generic.List<ISingleHtml5ControlInfo>();

            foreach (string sHtmlElement in _htHtml5Controls.Keys)
            {
                lOverallStandardElements.Add(new SingleHtml5ControlInfo(sHtmlElement));
            }

            // When no HTML5 controls were found, the cache is left unchanged rather than cleared.
            if (lOverallStandardElements != null && lOverallStandardElements.Count > 0)
            {
                cache.ClearUsedFontAndRangesInfos();

                foreach (ISingleHtml5ControlInfo info in lOverallStandardElements)
                {
                    cache.AddToUsedHtml5Controls(info);
                }
            }

            // clear auch hier nicht unbedingt nötig (aber zur Sicherheit)
            _htHtml5Controls.Clear();
        }

        #endregion
    }
}
