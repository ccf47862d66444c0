/*
 * Holds fixed identifiers for six edit commands (undo, redo, delete, cut, copy and paste), created
 * once as static readonly values so that every reader gets the same Guid for each command.
 */
using System;

namespace PELTELOR.ElreVia.UnitConversionEditor
{
	internal abstract class Guids
	{
		public static readonly Guid EditUndo = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		public static readonly Guid EditRedo = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		public static readonly Guid EditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		public static readonly Guid EditCut = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		public static readonly Guid EditCopy = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		public static readonly Guid EditPaste = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
	}
}
