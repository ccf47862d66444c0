/*
 * Managers are initialized with the same IPresenterSession that resolves them through
 * GetManager<T>.
 */
using Lanrovel.Motion.Contracts.EditorFacade.Logging;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    public interface IManager {
        void Initialize(IPresenterSession session);
    }
}
