using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization.Contracts.Services
{
	/// <summary>
	/// Provides application customization.
	/// </summary>
	public interface ICustomization2 : ICustomization
	{
		/// <summary>
		/// Gets the legal notes that are used in multiple programs.
		/// </summary>
		ILegalNotes LegalNotes { get; }
	}
}
