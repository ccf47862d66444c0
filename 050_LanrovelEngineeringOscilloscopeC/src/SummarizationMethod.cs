namespace Lanrovel.Engineering.Oscilloscope.Contracts
{
	/// <summary>
	/// Defines the methods used to summarize a signal.
	/// </summary>
	public enum SummarizationMethod
	{
		/// <summary>
		/// The values are explicit, so the integer of each method stays fixed if members are
		/// reordered.
		/// </summary>
		DeltaY = 0,
		RootMeanSquare = 1
	}
}
