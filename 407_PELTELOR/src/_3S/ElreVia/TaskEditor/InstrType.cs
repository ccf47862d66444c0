namespace _3S.ElreVia.TaskEditor
{
	/// <summary>
	/// Kind of instrumentation.</summary>
	internal enum InstrType
	{
		/// <summary>
		/// Zero means no instrumentation.
		/// </summary>
		None = 0,
		Timing = 1,
		Coverage = 2,
	}
}
