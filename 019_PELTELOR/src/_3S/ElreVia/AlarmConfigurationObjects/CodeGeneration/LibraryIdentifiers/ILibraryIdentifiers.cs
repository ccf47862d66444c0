/*
 * Lists, as get-only string properties, the library identifiers that alarm code generation refers
 * to, from alarm state and observation types to storage rows, latch variables, placeholder info
 * and the global, sync and online-change globals.
 */
using System.Linq;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.LibraryIdentifiers
{
    /// <summary>
    /// Set of library identifiers, from which an implementation as struct or class can be created
    /// </summary>
    public interface ILibraryIdentifiers
    {
        /// <summary>
        /// Each member has only a getter, so callers can read the names but cannot set them through
        /// this interface.
        /// </summary>
        string AlarmState
        {
            get;
        }

        string ExpressionObservationType
        {
            get;
        }

        string ChangeObservationType
        {
            get;
        }

        string ValueTypeBundle
        {
            get;
        }

        string AlarmStorageRow
        {
            get;
        }

        string LatchVariable
        {
            get;
        }

        string PlaceholderInfo
        {
            get;
        }

        string AlarmGlobals
        {
            get;
        }

        string AlarmSyncGlobals
        {
            get;
        }

        string AlarmOnlineChangeGlobals
        {
            get;
        }

        string AlarmAPIObservationType
        {
            get;
        }
    }
}
