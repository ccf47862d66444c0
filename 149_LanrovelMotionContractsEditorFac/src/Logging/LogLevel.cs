/*
 * Values 0 to 6 match NLog's level ordinals, which NLogger's conversion relies on; Warning is an
 * alias of Warn.
 */
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade.Logging {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
    public enum LogLevel {
        Trace = 0,
        Debug = 1,
        Info = 2,
        Warn = 3,
        Warning = Warn,
        Error = 4,
        Fatal = 5,
        Off = 6
    }
}
