/*
 * Exposes an alarm class to the alarm group tables as a name, an availability flag and a
 * System.Drawing icon.
 */
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels
{
    public interface IAlarmClassAdapter
    {
        string Name
        {
            get;
        }

        bool Available
        {
            get;
        }

        Icon Icon
        {
            get;
        }
    }
}
