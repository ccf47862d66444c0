namespace _3S.ElreVia.TaskEditor
{
	/// <summary>
	/// Kind of task parameters.</summary>
	internal enum ParameterType
	{
		/// <summary>
		/// Values mark which set of task parameters applies; zero is custom.
		/// </summary>
		CustomParameters = 0,
		EventParameters = 1,
		IntervalParameters = 2,
		ExternalEventParameters = 3,
		FreewheelingParameters = 4,
	}
}
