namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data
{
	/// <summary>
	/// Defines the interface of an number set array.
	/// </summary>
	public interface IArrayNumberSet : INumberSet
	{
		/// <summary>
		/// Creates the number from the given byte array.
		/// </summary>
		/// <param name="a">The number.</param>
		/// <returns>The new created number.</returns>
		INumber CreateNumber( byte[] a );
	}
}
