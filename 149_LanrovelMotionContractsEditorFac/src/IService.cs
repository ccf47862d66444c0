namespace Lanrovel.Motion.Contracts.EditorFacade {
    /// <summary>
    /// A service that a presenter session hands out by type (IPresenterSession.GetService).
    /// </summary>
    public interface IService {
    }
}
