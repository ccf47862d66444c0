/*
 * Lets a caller attach a bool callback to a command within a view, detach it by the same
 * command-name and view-name pair that CommandViewPair models, and execute a command with an
 * object array of parameters.
 */
using System;
using System.Reflection;

namespace Lanrovel.Motion.Contracts.Session {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
    public interface ITool {
        void AddCommandStateHandler(
            string commandName,
            string viewName,
            Action<bool> action
        );

        void RemoveCommandStateHandler(
            string commandName,
            string viewName
        );

        void ExecuteCommand(
            string commandName,
            string viewName,
            object[] parameters
        );
    }
}
