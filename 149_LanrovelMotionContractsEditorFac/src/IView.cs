/*
 * View contract: Initialize receives an IViewSession, Session exposes a session, events are
 * registered and unregistered in a pair, show and hide are paired, and Refreshing is a settable
 * flag.
 */
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface IView {
        IViewSession Session { get; }

        string ViewName { get; }

        bool Refreshing { get; set; }

        void Initialize(IViewSession session);

        void RegisterEvents();

        void UnregisterEvents();

        void ShowView();

        void HideView();
    }
}
