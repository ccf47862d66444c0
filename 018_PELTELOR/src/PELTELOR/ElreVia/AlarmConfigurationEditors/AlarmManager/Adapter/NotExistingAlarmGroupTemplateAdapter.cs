/*
 * Stands in for an alarm group template reference that cannot be resolved, with a fixed
 * not-existing name, no icon and no template object, so the editor can handle missing templates
 * through the same interface as resolved ones.
 */
using System.Drawing;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Adapter
{
    /// <summary>
    ///     AlarmGroupTemplateAdapter to represent none existing alarm group templates.
    /// </summary>
    internal sealed class NotExistingAlarmGroupTemplateAdapter : IAlarmGroupTemplateAdapter
    {

        #region properties
        /// <inheritdoc />
        public string Name
        {
            get
            {
                return Strings.NotExisting;
            }
        }

        /// <inheritdoc />
        public bool Available
        {
            get
            {
                // Fixed at false, unlike the default adapter, which rechecks the project on every
                // read.
                return false;
            }
        }

        /// <inheritdoc />
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <inheritdoc />
        public IAlarmGroupTemplateObject AlarmGroupTemplateObject { get { return null; } }
        #endregion
    }
}
