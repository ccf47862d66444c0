namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription.Implementations
{
	/// <summary>
	/// <see cref="IParameterAssignmentDescription"/> implementation
	/// </summary>
	sealed internal class ParameterAssignmentDescription : NotificationActionAssignmentDescription, IParameterAssignmentDescription
	{
		/// <summary>
		/// Index of notification action parameter
		/// </summary>
		private int _iParameterIndex;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="iIndex">Index of alarm</param>
		/// <param name="iParameterIndex">Index of notification action parameter</param>
		internal ParameterAssignmentDescription(int iIndex, int iParameterIndex)
			: base(iIndex)
		{
			// Combined with the base alarm index, this identifies one parameter of one alarm's
			// notification action.
			_iParameterIndex = iParameterIndex;
		}

		/// <summary>
		/// Index of notification action parameter
		/// </summary>
		/// <value>index of notification action parameter</value>
		public int ParameterIndex
		{
			get { return _iParameterIndex; }
		}
	}
}
