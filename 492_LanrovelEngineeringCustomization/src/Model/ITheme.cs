namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Defines a customization theme used in different kind of programs.
	/// </summary>
	public interface ITheme
	{
		/// <summary>
		/// Gets the wizard theme.
		/// </summary>
		IWizardTheme WizardTheme { get; }
	}
}
