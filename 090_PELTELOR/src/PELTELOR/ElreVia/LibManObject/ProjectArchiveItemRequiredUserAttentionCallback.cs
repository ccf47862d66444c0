namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using PELTELOR.ElreVia.Core.Components;
	#endregion
	
	/// <summary>
	/// Pendant to MessageInfoCategorySource with porper function, simply connected to the project archiver
	/// </summary>
	[ReleasedDelegate]
	public delegate string ProjectArchiveItemRequiredUserAttentionCallback(string displayName, string fileName, bool selected, bool saveArchive, out bool handled);
}
