/*
 * Holds watchdog setting keys as static fields on an abstract class with a protected constructor,
 * so callers read them through the type, not through an instance.
 */
#region Using

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Xml.XPath;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
#endregion

namespace PELTELOR.ElreVia.TaskConfig
{
	#region Description of TaskConfigConstants
    /// <summary>
    /// Defines the string constants from TargetSettings
    /// </summary>
	[ReleasedClass]
    abstract public class TaskConfigConstants
    {
        #region Constructor
        /// <summary>
        /// Constructs the class.
        /// </summary>
        protected TaskConfigConstants()
        {
        }
		#endregion

        /// <summary>
        /// These are static readonly rather than const, so other assemblies read the value at run
        /// time instead of compiling it in.
        /// </summary>
        public static readonly string TCC_WATCHDOGENABLED = "watchdog-enabled";
        public static readonly string TCC_DEFAULTWATCHDOGTIME = "default-watchdog-time";
        public static readonly string TCC_DEFAULTWATCHDOGSENSITIVITY = "default-watchdog-sensitivity";  
    }
    #endregion
}
