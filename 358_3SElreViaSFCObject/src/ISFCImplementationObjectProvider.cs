using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.CompilerTypes;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// Provider for implementaion objects
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCImplementationObjectProvider
	{
		/// <summary>
		/// get the implementation object for an IObject instance
		/// </summary>
		/// <param name="obj">the object to determin the implementation object for</param>
		/// <returns>the implementation object or null if no implementation object is found</returns>
		ISFCImplementationObject GetSFCImplementationObject(IObject obj);
	}	//ISFCImplementationObjectProvider
}	//namespace
