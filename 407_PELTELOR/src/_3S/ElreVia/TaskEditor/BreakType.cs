namespace _3S.ElreVia.TaskEditor
{
	/// <summary>
	/// Kind of break.</summary>
	internal enum BreakType
	{
		/// <summary>
		/// Zero means no break.
		/// </summary>
		None = 0,
		ExitContinue = 1,
		Return = 2,
	}
}
