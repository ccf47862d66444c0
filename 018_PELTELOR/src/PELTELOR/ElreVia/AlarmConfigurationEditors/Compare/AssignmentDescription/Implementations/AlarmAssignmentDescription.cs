namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription.Implementations
{
	/// <summary>
	/// Concrete instance of <see cref="IAlarmAssignmentDescription"/>
	/// </summary>
	internal class AlarmAssignmentDescription : IAlarmAssignmentDescription
	{
		/// <summary>
		/// Index of alarm
		/// </summary>
		private int _iIndex;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="iIndex">Index of alarm</param>
		internal AlarmAssignmentDescription(int iIndex)
		{
			// The index is the alarm's position in the group's alarm array, not its ID.
			_iIndex = iIndex;
		}

		#region IAlarmAssignmentDescription Members

		/// <summary>
		/// gets the index of the alarm
		/// </summary>
		/// <value>gets the index of the alarm.</value>
		public int Index
		{
			get
			{
				return _iIndex;
			}
		}

		#endregion
	}
}
