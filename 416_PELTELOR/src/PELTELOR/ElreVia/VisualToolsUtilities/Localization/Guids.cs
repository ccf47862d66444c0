/*
 * Fixed GUID constants: one for each edit command (undo, redo, cut, copy, paste, delete) and one
 * for each localization language command (add, remove, rename). They are kept in one internal
 * static class so code in this assembly can refer to them by name. Being static readonly, each
 * value is parsed once, when the class is first used.
 */
using System;


namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
	internal static class Guids
	{
		//----- EditCommands ---------------------------
		public static readonly Guid EditUndo = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		public static readonly Guid EditRedo = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		public static readonly Guid EditCut = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		public static readonly Guid EditCopy = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		public static readonly Guid EditPaste = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		public static readonly Guid EditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

        
        //---- localization ------------------------------
        public static readonly Guid LocalizationAddLanguage = new Guid("{BFA67012-96BB-4FB9-8F26-BD3B80509EAE}");
        public static readonly Guid LocalizationRemoveLanguage = new Guid("{3474D485-F69E-4861-BCC2-347C8EE0EC89}");
        public static readonly Guid LocalizationRenameLanguage = new Guid("{063FF5B3-9AAC-4CFB-A619-24C360877F58}");
	}
}
