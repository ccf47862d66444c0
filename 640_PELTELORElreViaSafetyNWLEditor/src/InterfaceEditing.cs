/*
 * Declares enums used while editing box interfaces: pin attribute flags, how strictly an instance
 * is required, print fit methods and kinds of symbol info change.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	[Flags]
	public enum PinAttribute : short {
		None = 0,
		MainOutput = 1,
		En = 2,
		Eno = 4, // == PinAttribute.En << 1
		// The names the pins read.
		EN = En,
		ENO = Eno,
		Main = MainOutput
	}

	public enum Instance {
		NotRequired,
		CanBeEmpty,
		Required
	}

	public enum PrintFitMethod {
		/// <summary>
		/// Numbered 0 to 2 explicitly, so each member keeps its number as an Int32.
		/// </summary>
		Poster = 0,
		ShrinkToFit = 1,
		LineBreaking = 2
	}

	public enum SymbolInfoChange {
		NoChange,
		AttributeChange,
		NewLayoutChange
	}
}
