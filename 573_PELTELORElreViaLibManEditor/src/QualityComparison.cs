namespace PELTELOR.ElreVia.LibManEditor
{
	// Values define preferred order of replacements
	internal enum QualityComparison
	{
		/// <summary>
		/// Reordering these members changes the preferred order of replacements.
		/// </summary>
		Different,
		Better,
		Worse,
		Equal
	}
}
