namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription.Implementations
{
	/// <summary>
	/// <see cref="ILatchVariableAssignmentDescription"/> implementation
	/// </summary>
	sealed internal class LatchVariableAssignmentDescription : AlarmAssignmentDescription, ILatchVariableAssignmentDescription
	{
		/// <summary>
		/// Index of additional alarm latch variable (>= 3)
		/// </summary>
		private int _iWhichLatchVariable;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="iIndex">Alarm index</param>
		/// <param name="iWhichLatchVariable">Index of additional alarm latch variable (>= 3)</param>
		internal LatchVariableAssignmentDescription(int iIndex, int iWhichLatchVariable)
			: base(iIndex)
		{ 
			// The alarm index is kept by the base class, so this description also serves where an
			// alarm description is expected.
			_iWhichLatchVariable = iWhichLatchVariable;
		}

		/// <summary>
		/// Index of additional alarm latch variable (>= 3)
		/// </summary>
		/// <value>Index of additional alarm latch variable (>= 3)</value>
		public int WhichLatchVariable
		{
			get { return _iWhichLatchVariable; }
		}
	}
}
