/*
 * Holds a validation outcome together with the view session and view service it belongs to. The
 * result is fixed at construction, and the two view objects are visible only inside this assembly.
 */
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.View;

namespace Lanrovel.Motion.Implementations.EditorFacade.Data
{
    /// <summary>
    /// validation handle
    /// </summary>
    public class ValidationHandle : IValidationHandle
    {
        private readonly IViewService viewService;
        private readonly IViewSession viewSession;
        internal IViewService ViewService => viewService;
        internal IViewSession ViewSession => viewSession;
        /// <summary>
        /// Internal, so only this assembly creates handles; the arguments are stored as given.
        /// </summary>
        internal ValidationHandle(
             bool validationResult,
             IViewSession viewSession,
             IViewService viewService)
        {
            this.viewSession = viewSession;
            this.viewService = viewService;
            this.ValidationResult = validationResult;
        }

        /// <inheritdoc/>
        public bool ValidationResult
        {
            get;
        }
    }
}
