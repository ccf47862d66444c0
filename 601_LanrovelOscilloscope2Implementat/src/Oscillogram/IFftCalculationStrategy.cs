namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
	/// <summary>
	/// The base inetrface for fft calculations strategy
	/// </summary>
	internal interface IFftCalculationStrategy
	{
		/// <summary>
		/// Performs a FFT.
		/// </summary>
		/// <param name="data">Data to transform.</param>
		/// <param name="forward">if set to <c>true</c> [forward].</param>
		void FFT(double[] data, bool forward);

		/// <summary>
		/// Performs a real FFT
		/// </summary>
		/// <param name="data">Data to transform.</param>
		/// <param name="forward">if set to <c>true</c> [forward].</param>
		void RealFFT(double[] data, bool forward);
    }
}
