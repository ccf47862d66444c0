using System;

namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Represents a legal note entry that is used in multiple programs.
	/// </summary>
	/// <remarks>
	/// The linked HTML, HTML or PDF file needs to have contracts terms for at least EN and DE, better also for ES and FR or GR.
	/// If language is unknown, EN should be assumed.
	/// </remarks>
	public interface ILegalNoteEntry
	{
		/// <summary>
		/// Gets the type of the target specified by <see cref="EnResource"/> and <see cref="DeResource"/>.
		/// </summary>
		EntryType Type { get; }

		/// <summary>
		/// Gets the resource ID either pointing to the file name or the URL that should be shown for the English language.
		/// </summary>
		string EnResource { get; }

		/// <summary>
		///  Gets the resource ID either pointing to the file name or the URL that should be shown for the German language.
		/// </summary>
		string DeResource { get; }
	}
}
