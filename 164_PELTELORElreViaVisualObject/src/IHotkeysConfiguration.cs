using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHotkeysConfiguration
	{
		// the entry point to create ...Actions for various hotkeys
		IHotkeyActionFactory ActionFactory { get; }
		/// <summary>
		/// Hotkey ids come from the range set in Initialize.
		/// </summary>
		ICollection<IHotkeyInput> ConfiguredHotkeys { get; }

		/// <summary>
		/// Both methods return the input as it was added.
		/// </summary>
		IHotkeyInput AddHotkeyInput(IHotkeyInput input);
		IHotkeyInput InsertHotkeyAt(int iIndex, IHotkeyInput input);

		// New, compact way to access the IHotkeyFactory, creating some of the hotkey components and inserting it into the configuration in one step. 
		IHotkeyInput CreateHotkey(string stCanonicalKeyName, HotkeyModifiers modifiers, bool bReactToDown, IHotkeyAction inputAction, int iOptionalElementId);
		/// <summary>
		/// Sets an explicit id on a hotkey input.
		/// </summary>
		void SetHotkeyInputId(IHotkeyInput input, long lId);
		IHotkeyInput GetHotkey(long lId);
		string GetPositionText(long lId);
		void RemoveHotkeyInput(long lId);
		IHotkeyInput RemoveHotkeyAt(int iIndex);
		/// <summary>
		/// Call this before adding hotkeys. It sets the first id and the mask for the id range.
		/// </summary>
		void Initialize(long lIdsStart, long lIdRangeMask);

		long IdRangeMask { get; }
		/// <summary>
		/// nPosition and Length are passed by reference and updated, as in the text search of
		/// hierarchical properties.
		/// </summary>
		string GetContentString(ref long nPosition, ref int Length, bool bWord);
    }
}
