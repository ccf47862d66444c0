/*
 * Pairs a managed symbol library with a settable selection flag.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface ISymbolLibraryInfo
	{
		IManagedLibrary SymbolLibrary { get; }
		Boolean Selected { get; set; }
	}
}
