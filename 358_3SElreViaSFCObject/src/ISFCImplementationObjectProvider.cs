using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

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
