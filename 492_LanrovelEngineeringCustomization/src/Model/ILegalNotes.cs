namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Provides access to legal notes that are used in multiple programs.
	/// </summary>
	public interface ILegalNotes
	{
		/// <summary>
		/// Gets the entry information for the contract terms.
		/// </summary>
		ILegalNoteEntry ContractTerms { get; }

		/// <summary>
		/// Gets the entry information for the privacy policy.
		/// </summary>
		ILegalNoteEntry PrivacyPolicy { get; }

		/// <summary>
		/// Gets the entry information for the imprint.
		/// </summary>
		ILegalNoteEntry Imprint { get; }

		/// <summary>
		/// Gets the entry information for the cyber security information.
		/// </summary>
		ILegalNoteEntry CyberSecurityInformation { get; }

		/// <summary>
		/// Gets the entry information for the security text, that may be shown with the cyber security information.
		/// </summary>
		ILegalNoteEntry SecurityText { get; }

		/// <summary>
		/// Gets the entry information for the certificates.
		/// </summary>
		ILegalNoteEntry CertAdvisories { get; }
	}
}
