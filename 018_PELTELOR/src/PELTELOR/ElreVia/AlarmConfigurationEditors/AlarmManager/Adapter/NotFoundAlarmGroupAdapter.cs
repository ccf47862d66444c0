using System.Drawing;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Adapter
{
    /// <summary>
    ///     Alarm group edit adapter to represent none existing alarm group references.
    /// </summary>
    internal sealed class NotFoundAlarmGroupAdapter : IAlarmGroupAdapter
    {
        /// <inheritdoc/>
        public string Name
        {
            get
            {
                // Same text the default adapter falls back to when its group cannot be resolved,
                // so both cases look alike in the table.
                return Strings.NoFound_Text;
            }
        }

        /// <inheritdoc/>
        public bool Available
        {
            get
            {
                // Always false, so the editor treats a missing alarm group reference as
                // unavailable and shows no icon for it.
                return false;
            }
        }

        /// <inheritdoc/>
        public Icon Icon
        {
            get
            {
                return null;
            }
        }
    }
}
