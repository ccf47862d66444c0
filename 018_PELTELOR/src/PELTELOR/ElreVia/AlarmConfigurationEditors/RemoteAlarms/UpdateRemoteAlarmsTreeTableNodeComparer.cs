using System.Collections;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
	/// <summary>
	/// Comparer for <see cref="AlarmClassTreeTableNode"/> and for <see cref="AlarmGroupTreeTableNode"/>.
	/// </summary>
	internal class UpdateRemoteAlarmsTreeTableNodeComparer: IComparer
	{
		#region [public] IComparer implementation

		/// <summary>
		/// Compares alarm class with alarm group nodes. The alarm class will be always "smaller" than the alarm group.
		/// Nodes of the same kind are compared by name, ignoring case.
		/// </summary>
		/// <param name="x">First object to compare.</param>
		/// <param name="y">Second object to compare.</param>
		/// <returns>A negative value, zero or a positive value, depending on which object is "smaller" than the other one.</returns>
		public int Compare(object x, object y)
		{
			// Alarm classes always sort before alarm groups, whatever their names.
			if (x is AlarmClassTreeTableNode && y is AlarmGroupTreeTableNode)
			{
				return -1;
			}
			if (x is AlarmGroupTreeTableNode && y is AlarmClassTreeTableNode)
			{
				return 1;
			}

			// Any object that is not an AbstractUpdateRemoteAlarmsTreeTableNode makes the cast
			// throw InvalidCastException.
			var comparedX = (AbstractUpdateRemoteAlarmsTreeTableNode)x;
			var comparedY = (AbstractUpdateRemoteAlarmsTreeTableNode)y;
			// Same-kind nodes are ordered by name, ignoring case, using the current culture.
			return string.Compare(comparedX.Name, comparedY.Name, true);
		}

		#endregion
	}
}
