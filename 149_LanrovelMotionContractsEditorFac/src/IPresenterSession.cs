/*
 * Gives presenters access to session-wide services, managers, number sets, a logger and the
 * current user permission. Lookups are generic, with T constrained to IService or IManager.
 * NumberSet and GetNumberSetByName return plain object, so callers cast the result.
 */
using System.Reflection;
using Lanrovel.Motion.Contracts.EditorFacade.Logging;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    public interface IPresenterSession {
        [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true)]
        T GetService<T>() where T : IService;

        [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true)]
        T GetManager<T>() where T : IManager;

        [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true)]
        object NumberSet { get; }

        [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true)]
        object GetNumberSetByName(string factoryName);

        [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true)]
        ILogger Logger { get; }

        /// <summary>
        /// Permission also holds FabExpert and Administrator, so this can carry values that
        /// PermissionConverter rejects.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true)]
        Permission UserPermission { get; set; }

        /// <summary>
        /// UserPermissionChangedEventArgs has a settable Permission, so any handler can change the
        /// value that later handlers see.
        /// </summary>
        event System.EventHandler<UserPermissionChangedEventArgs> UserPermissionChanged;
    }
}
