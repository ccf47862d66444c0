using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// Segment interface.
	/// </summary>
	/// <remarks>
	/// Main SFC element is a segement of SFC Elements:
	/// <code>{Transition}, {Step, {Transition, {Step}}}</code>
	/// <br></br>Sequence of elements has to be kept.
	/// <br></br><br></br><b>Attributes</b>
	/// <br></br>A segment of action associations has no attributes and must be used inside steps.
	/// </remarks>
	[ReleasedInterface()]
	public interface ISFCSegment : ISFCContainer
	{
		/// <summary>
		/// Returns the ISFCSegmentElement
		/// </summary>
		/// <param name="idx">Index of element</param>
		/// <returns>The element</returns>
		ISFCSegmentElement GetElement(Int32 idx);

		/// <summary>
		/// Inserts an ISFCElement in a container
		/// </summary>
		/// <param name="idx">the index were to insert</param>
		/// <param name="elem">the ISFCElement to insert</param>
		void InsertElement(int idx, ISFCSegmentElement elem);
		
		/// <summary>
		/// Appends an ISFCelement at the end of the container.
		/// </summary>
		/// <param name="elem">the ISFCElement to append.</param>
		void AppendElement(ISFCSegmentElement elem);
		
		/// <summary>
		/// Removes an ISFCElement from a container
		/// </summary>
		/// <param name="idx">the index to remove</param>
		void RemoveElement(int idx);

		/// <summary>
		/// Returns the count of SFC elements in a segement
		/// </summary>
		int ElementCount{get;}
	} //ISFCSegment
}	//namespace
