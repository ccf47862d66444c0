namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Provides security customization.
	/// </summary>
	public interface ISecurity
	{
		/// <summary>
		/// Gets a value indicating whether version 1 of general features is supported.
		/// </summary>
		bool SupportVersion1 { get; }
	}
}
