/*
 * Shared identifiers for the ladder editor: format names for drag-and-drop and clipboard data,
 * each with a separate _NW variant, and fixed GUIDs for edit and navigation commands.
 */
using System;

namespace PELTELOR.ELREVIA.LadderEditor.Util
{
	internal static class Constants
	{
    /// <summary>
    /// The code that writes a data object and the code that reads it must use the same format name,
    /// so changing a value breaks exchange of data placed under the old name.
    /// </summary>
    public const string LD_DRAG_DROP_DATA = "LD_DragDropData";
    public const string LD_DRAG_DROP_DATA_NW = "LD_NW_DragDropData_NW";
    public const string LD_CLIPBOARD_DATA = "LD_ClipBoardData";
    public const string LD_CLIPBOARD_DATA_NW = "LD_ClipBoardData_NW";

    /// <summary>
    /// Guid cannot be a C# const, so these are static readonly and built once when the class is
    /// initialized.
    /// </summary>
    static public readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
    static public readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
    static public readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
    static public readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
    static public readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
    static public readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
    static public readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

    static public readonly Guid GUID_GOTODEFINITIONCOMMAND = new Guid("{D19A9182-FC62-4EA5-BD01-CAD58E092281}");
    static public readonly Guid GUID_GOTOINSTANCECOMMAND = new Guid("{017B821E-E365-4BB6-9585-E45BA4D33DBA}");
  }
}
