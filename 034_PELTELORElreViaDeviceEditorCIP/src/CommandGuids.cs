namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	/// <summary>
	/// Fixed identifiers of the edit command meta objects; the values are matched by identity, so
	/// changing a GUID detaches the command it names.
	/// </summary>
	public static class CommandGuids
	{
		#region Meta Objects
		/// <summary>Guid der Edit-Undo-Command-Meta-Objekt </summary>
		public static readonly System.Guid GUID_EDITUNDO = new System.Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		/// <summary>Guid der Edit-Redo-Command-Meta-Objekt </summary>
		public static readonly System.Guid GUID_EDITREDO = new System.Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		/// <summary>Guid der Edit-Cut-Command-Meta-Objekt </summary>
		public static readonly System.Guid GUID_EDITCUT = new System.Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		/// <summary>Guid der Edit-Copy-Command-Meta-Objekt </summary>
		public static readonly System.Guid GUID_EDITCOPY = new System.Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		/// <summary>Guid der Edit-Paste-Command-Meta-Objekt </summary>
		public static readonly System.Guid GUID_EDITPASTE = new System.Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		/// <summary>Guid der Edit-Delete-Command-Meta-Objekt </summary>
		public static readonly System.Guid GUID_EDITDELETE = new System.Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		/// <summary>Guid der Edit-SelectAll-Command-Meta-Objekt </summary>
		public static readonly System.Guid GUID_EDITSELECTALL = new System.Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
		/// <summary>Guid der Edit-Menu-Meta-Objekt </summary>
		public static readonly System.Guid GUID_EDIT = new System.Guid("{DCD66321-0FBA-4EDB-A0AF-366E60171520}");
		#endregion
	}
}
