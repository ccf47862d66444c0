/*
 * Declares a tree of layout formations, each with child elements, a bounding box, input and output
 * points, an auxiliary formation and a move by x and y.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;

	public interface IFormation {
		/// <summary>
		/// Silences the analysis rule against properties that return arrays, since Elements returns
		/// one.
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		IFormation[] Elements { get; }
		void AddElement(IFormation formation);
		void InsertElement(IFormation formation, Int32 index);
		void RemoveElement(Int32 index);
		Rectangle BoundingBox { get; }
		Point Input { get; set; }
		Point Output { get; set; }
		/// <summary>
		/// Auxiliary has the same type as the children, so it can hold a whole subtree of its own.
		/// </summary>
		IFormation Auxiliary { get; set; }
		void Move(Int32 x, Int32 y);
	}
}
