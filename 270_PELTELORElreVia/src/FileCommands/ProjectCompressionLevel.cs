namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>Compression level for projects</summary>
	public enum ProjectCompressionLevel
	{
		/// <summary>
		/// Explicit values keep each level's number fixed if members are reordered.
		/// </summary>
		Least=0,
		Medium=1,
		Most=2
	}
}
