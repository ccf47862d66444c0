namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription.Implementations
{
	/// <summary>
	/// <see cref="INotificationActionAssignmentDescription"/> implementation
	/// </summary>
	internal class NotificationActionAssignmentDescription : INotificationActionAssignmentDescription
	{
		/// <summary>
		/// Alarm index
		/// </summary>
		private int _iIndex;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="iIndex">Alarm index</param>
		internal NotificationActionAssignmentDescription(int iIndex)
		{
			// Stored separately from AlarmAssignmentDescription, so these two hierarchies do not
			// share a base type.
			_iIndex = iIndex;
		}

		/// <summary>
		/// gets the alarm index
		/// </summary>
		/// <value>gets the alarm index.</value>
		public int Index
		{
			get
			{
				return _iIndex;
			}
		}
	}
}
