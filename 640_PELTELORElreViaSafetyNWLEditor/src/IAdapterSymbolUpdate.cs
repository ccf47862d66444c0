/*
 * Declares one check that decides whether symbol updates are skipped for the selected control,
 * given whether a language model update is running.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	using PELTELOR.ElreVia.Controls.Controls;

	public interface IAdapterSymbolUpdate
	{
		Boolean SkipUpdateSymbolsForCurrentSelection(GfxEdControl currentSelectedControl, Boolean bDuringLMUpdate);
	}
}
