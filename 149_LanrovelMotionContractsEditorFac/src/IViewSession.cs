/*
 * View-side session that resolves presenters by type through GetPresenter<T>, constrained to
 * IPresenter, and exposes a number set and a logger. ISession combines it with IPresenterSession,
 * which declares members with the same signatures, so one implementing member can satisfy both.
 */
using System.Reflection;
using Lanrovel.Motion.Contracts.EditorFacade.Logging;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
    public interface IViewSession {
        [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true)]
        T GetPresenter<T>() where T : IPresenter;

        [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true)]
        object NumberSet { get; }

        [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true)]
        ILogger Logger { get; }
    }
}
