namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Provides customization SafetyParameterList.
	/// </summary>
	public interface ISafetyParameterList
	{
		/// <summary>
		/// Gets the default download password.
		/// </summary>
		string DefaultDownloadPassword { get; }

		/// <summary>
		/// Determines whether to use the customized formatting for printing.
		/// </summary>
		bool UsePrintHeader { get; }
	}
}
