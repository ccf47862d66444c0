/*
 * Holds the Undo and Redo command guids that UndoRepoSupportService compares an incoming command
 * guid against.
 */
using System;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Presenter
{
	static class Guids
	{
		internal static readonly Guid EDIT_UNDO = new Guid(0x9ecCAF22, 0x3293, 0x4165, 0x94, 0x3E, 0x88, 0xC2, 0xC4, 0x0B, 0x4A, 0x58);
		internal static readonly Guid EDIT_REDO = new Guid(0x871B29A1, 0x9E9F, 0x47f9, 0xA5, 0xCE, 0xD5, 0x6C, 0x40, 0x97, 0x67, 0x43);
	}
}
