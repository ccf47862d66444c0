using System;

namespace PELTELOR.ElreVia.VisualStyles
{
	//-------------------------------------------------------------------------------
	public static class Guids
	{
		public static readonly Guid EditUndo = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		public static readonly Guid EditRedo = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		public static readonly Guid EditCut	 = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		public static readonly Guid EditCopy = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		public static readonly Guid EditPaste = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		public static readonly Guid EditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		public static readonly Guid StyleCreateChildEntry = new Guid("{8745DA4E-1F85-49A4-925A-286458F7ACD1}");
		public static readonly Guid StyleCreateSiblingEntry = new Guid("{5630E871-17B0-4F5B-8798-C20E949C2585}");
		public static readonly Guid StyleMoveUp = new Guid("{536BECF2-EA64-40BD-9826-5DD7D68200D2}");
		public static readonly Guid StyleMoveDown = new Guid("{9F79831F-24E1-4C5C-8D4C-A404B3606F3C}");
		public static readonly Guid StylesSortOrder = new Guid("{417A33AA-6326-4269-AE2C-C0ECFC8E4076}");
		public static readonly Guid LocalizationAddLanguage = new Guid("{BFA67012-96BB-4FB9-8F26-BD3B80509EAE}");
		public static readonly Guid LocalizationRemoveLanguage = new Guid("{3474D485-F69E-4861-BCC2-347C8EE0EC89}");
        public static readonly Guid LocalizationRenameLanguage = new Guid("{063FF5B3-9AAC-4CFB-A619-24C360877F58}");
	}
	//-------------------------------------------------------------------------------
}
