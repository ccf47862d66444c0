/*
 * Editor for hotkey configurations. It is initialized with an editor and two providers, and it can
 * reload, raise ModificationDone, run standard commands and expose its Windows Forms control.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHotkeysConfigurationEditor
	{
		void Initialize(IEditor editor, IHotkeysConfigurationProvider hotkeysProvider, IAvailableHotkeysProvider availableHotkeys);
		void Reload();

		event EventHandler ModificationDone;

		bool CanExecuteStandardCommand(Guid commandGuid);
		void ExecuteStandardCommand(Guid commandGuid);

		Control Control { get; }
		
		// Needed for AID
		void Select(long nPosition, int nLength);
		/// <summary>
		/// Position and selection calls identify text by a long position plus an int length.
		/// </summary>
		int ComparePositions(long nPosition1, long nPosition2);
		void GetSelection(out long nPosition, out int nLength);
	}
}
