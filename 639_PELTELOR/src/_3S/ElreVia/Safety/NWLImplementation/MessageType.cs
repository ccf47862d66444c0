/*
 * Gives each message kind an explicit integer, from Information at 0 through CriticalError at 3,
 * with Assertion last at 4.
 */
using System.Diagnostics.CodeAnalysis;
#pragma warning disable 1591

namespace _3S.ElreVia.Safety.NWLImplementation
{
    public enum MessageType
    {
        Information  = 0,
        Warning      = 1,
        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        Error        = 2,
        CriticalError = 3,
        Assertion     = 4
    }
}
