/*
 * Exposes an alarm group's name, availability and icon for display.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager
{
	public interface IAlarmGroupAdapter
	{
		string Name { get; }
		bool Available { get;}
		Icon Icon { get;}
	}
}
