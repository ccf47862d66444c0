namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
	/// <summary>
	/// Defines the meaning of the numbers for matching
	/// </summary>
	internal enum FullTextSearchMatchType
	{
		/// <summary>
		/// Only found in the comment, no match regarding the title
		/// </summary>
		Comment,

		/// <summary>
		/// Match of part of the title
		/// </summary>
		Partial,

		/// <summary>
		/// Full match of all parts of the title. Only a necessary but not sufficient condition for result/settings comparison
		/// </summary>
		Exact
	}
}
