using System.Drawing;

namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Defines a customization theme used in different kind of wizards.
	/// </summary>
	public interface IWizardTheme
	{
		/// <summary>
		/// Gets the wizard navigation back color.
		/// </summary>
		Color NavigationBackColor { get; }

		/// <summary>
		/// Gets the wizard navigation fore color.
		/// </summary>
		Color NavigationForeColor { get; }

		/// <summary>
		/// Gets the wizard navigation accent color.
		/// </summary>
		Color NavigationAccentColor { get; }
	}
}
