/*
 * Declares an ordered, enumerable group of box pins that belongs to one box id. Pins are reached
 * by index or by name, added, removed, or moved into another group, and the group reports its
 * collapse state, its overall width and height, and bounding boxes for its names and for the whole
 * group.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;
	using System.Collections;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;

	internal interface IPinGroup : IEnumerable
	{
		Int64 IdBox { get; set; }

		/// <summary>
		/// The indexer takes an Int32 position, which pairs with the arrays returned by AllPins,
		/// InputPins and OutputPins.
		/// </summary>
		AbstractPin this[Int32 i] { get; }

		void AddPin(AbstractPin pin);
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		AbstractPin[] AllPins { get; }
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		InputPin[] InputPins { get; }
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		OutputPin[] OutputPins { get; }
		/// <summary>
		/// HasPin and RemovePin each come in two overloads, one by pin name and one by pin object.
		/// </summary>
		Boolean HasPin(String stName);
		Boolean HasPin(AbstractPin pin);
		Int32 TotalHeight { get; }
		Int32 TotalWidth { get; }
		AbstractPin GetPin(String stPinName);
		/// <summary>
		/// Returns a Boolean, so callers can tell whether a pin was removed.
		/// </summary>
		Boolean RemovePin(AbstractPin pin);
		Boolean RemovePin(String stPinName);
		void Move(AbstractPin pin, IPinGroup toGroup);
		/// <summary>
		/// This overload adds a flag on deletion in the target group beyond the two-argument form.
		/// </summary>
		void Move(AbstractPin pin, IPinGroup toGroup, Boolean bDeleteInToGroup);

		GroupState State { get; }

		Rectangle BoundingBoxNames { get; }
		Rectangle BoundingBoxOverall { get; }
		String Name { get; }
	}
}
