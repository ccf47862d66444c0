using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// Container for SFC elements
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCContainer : ISFCElement
	{	
		/// <summary>
		/// Count of elements
		/// </summary>
		int Count{get;}
		/// <summary>
		/// Removes by reference, unlike Remove(int) which removes by position; Find returns the
		/// position of the same element.
		/// </summary>
		void Remove(ISFCElement sfcelem);
		/// <summary>
		/// Finds the element in container
		/// </summary>
		/// <param name="sfcelem">The element.</param>
		/// <returns>Element position.</returns>
		int Find(ISFCElement sfcelem);

		/// <summary>
		/// returns an element from position idx.
		/// </summary>
		/// <param name="idx">the idex.</param>
		/// <returns>an element</returns>
		ISFCElement Get(int idx);

		/// <summary>
		/// Removes an element from given postion
		/// </summary>
		/// <param name="idx">the index.</param>
		void Remove(int idx);
	} //ISFCContainer
}	//namespace
