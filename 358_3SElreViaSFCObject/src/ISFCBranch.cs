using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// SFC branch interface
	/// </summary>
	/// <remarks>	ISFCBranch is used to manage a branch in SFC using simultaneous or selective branches.
	/// <br></br>Also used for jump targets "<b>labels.</b>"</remarks>
	[ReleasedInterface()]
	public interface ISFCBranch : ISFCSegmentElement, ISFCContainer
	{
		/// <summary>
		/// Flag to use simultaneously branches
		/// </summary>
		/// <value>false -> AND ; true -> OR</value>
		bool Parallel{get;set;}
		/// <summary>
		/// Returns the ISFCSegment from container position
		/// </summary>
		/// <param name="idx">index</param>
		/// <returns>the segment</returns>
		ISFCSegment GetSegment(Int32 idx);
		
		/// <summary>
		/// Inserts an ISFCSegment in a container
		/// </summary>
		/// <param name="idx">the index were to insert</param>
		/// <param name="segment">the ISFCSegment to insert</param>
		void InsertSegment(int idx, ISFCSegment segment);
		
		/// <summary>
		/// Appends an ISFCSegment at the end of the container.
		/// </summary>
		/// <param name="segment">the ISFCSegment to append.</param>
		void AppendSegment(ISFCSegment segment);
		
		/// <summary>
		/// Removes an ISFCSegment from a container
		/// </summary>
		/// <param name="idx">the index to remove</param>
		void RemoveSegment(int idx);
		
		/// <summary>
		/// Count of ISFCSegments
		/// </summary>
		int SegmentCount{get;}
	}	//ISFCBranch
}	//namespace
