namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
	/// <summary>
	/// The special interface for FFT calculation strategies, that in addition to the base interface
	/// require initialization phase
	/// </summary>
	internal interface IFastFftCalculationStrategy: IFftCalculationStrategy
	{
		/// <summary>
		/// Initializes calculations of the strategy.
		/// </summary>
		/// <param name="size">
		/// Size of buffer to calculate.
		/// </param>
		void Initialize(int size);
	}
}
