namespace PELTELOR.ElreVia.VisualStyles
{
	using System;

	/// <summary>
	/// The GUIDs for the menu commands in the idecommandbar file.
	/// </summary>
	static class CommandGuids
	{
		/// <summary>
		/// The GUID of the command category for the commands under "Tools" -> "Visualization..."
		/// </summary>
		public static readonly Guid InstallationCommandCategory = new Guid("{5D307819-752A-4ea4-BCAC-D96D23491133}");

		/// <summary>
		/// The GUID of the command category for the commands under "Edit" -> "Visualization"
		/// </summary>
		public static readonly Guid VisualCommandCategory = new Guid("{A1E02DE2-F18A-4EA4-B2DC-56537264BC62}");
	}
}
