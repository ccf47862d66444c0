namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Specifies the target type of an entry in the user interface.
	/// </summary>
	public enum EntryType
	{
		/// <summary>
		/// The entry is a file.
		/// </summary>
		File,

		/// <summary>
		/// The entry is a link.
		/// </summary>
		Link,
	}
}
