/*
 * Reports HTML5 controls placed in visualizations reachable from a start visu, using the parent's
 * UsedInTargetVisu and UsedInWebVisu flags. Use in the target visu adds an error. Use in the web
 * visu adds a warning, unless overlay visu generation is switched on.
 */
namespace PELTELOR.ElreVia.VisualObject
{
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualElemRepository;

    /// <summary>
    /// IVisualConstraintChecker implementation for checking the use of html5 controls.
    /// </summary>
    internal class VisuHtml5ControlClientDependentConstraintChecker : VisuConsideringDifferentClientConstraintChecker
    {
        #region VisuClientDependentBaseConstraintChecker

        public override bool CheckOnlyElement()
        {
            return true;
        }

        /// <summary>
        /// Looks up the installed element by type name, and reports only HTML5 element
        /// identifications. An element used by both clients gets both messages.
        /// </summary>
        protected override void CheckBecauseNotSupported(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
        {
            IVisualElementIdentification element = APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName);
            if (element != null && (element is IHtml5VisualElementIdentification))
            {
                if (UsedInTargetVisu)
                {
                    string message = string.Format(Strings.Html5ControlNotUsableWarning, element.Name);
                    _errorHandler.AddError(VisualErrorSeverity.Error, message, GetSourcePosition(iElemIndexOrID, node));
                }
                if (UsedInWebVisu && !Utilities.GenerateOverlayVisu)
                {
                    string message = string.Format(Strings.Html5ControlNotUsableError, element.Name);
                    _errorHandler.AddError(VisualErrorSeverity.Warning, message, GetSourcePosition(iElemIndexOrID, node));
                }
            }
        }

        /// <summary>
        /// Required by the abstract base, whose Init stores the result; the Check inherited from
        /// the parent class does not consult it.
        /// </summary>
        protected override bool ConcreteFeatureSupported(IAvailableTargetConstraintsProvider7 provider)
        {
            return false; // By definition Html5 controls aren't supported by any device
        }

        #endregion
    }
}
