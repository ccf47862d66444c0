/*
 * Merges the view-side and presenter-side session contracts into one object and adds Initialize,
 * which takes presenter, service and manager configuration strings and a logger.
 */
using System.Reflection;
using Lanrovel.Motion.Contracts.EditorFacade.Logging;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface ISession : IViewSession, IPresenterSession {
        [Obfuscation(Feature = "renaming", Exclude = true)]
        void Initialize(
            string presenterConfig,
            string serviceConfig,
            string managerConfig,
            ILogger logger
        );
    }
}
