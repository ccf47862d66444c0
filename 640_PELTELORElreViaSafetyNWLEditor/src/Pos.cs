/*
 * Declares positions as combinable bit flags, and a separate plain enum for where something sits
 * in a box.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;
	using System.Diagnostics.CodeAnalysis;

	[Flags]
	public enum Pos {
		None = 0,
		Left = 1,
		Right = 2,
		Up = 4,
		Down = 8,
		Begin = 16,
		[SuppressMessage("AP.Naming", "AvoidReservedWords")]
		End = 32,
		Inside = 64,
		// The names the safety NWL editor (640) reads.
		Middle = 1 << 20,
	}

	/// <summary>
	/// Not a flags enum: None is 0, then Input 1, Output 2, Instance 3.
	/// </summary>
	public enum PositionInBox
	{
		None = 0,
		Input,
		Output,
		Instance
	}
}
