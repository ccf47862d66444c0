using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// Creation of attributes and atribut descriptions. 
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCAttributeFactory : ISFCLocalizer
	{
		/// <summary>
		/// Create all supported attribute categories with guid, parentguid, id und caption supported by the factory
		/// </summary>
		/// <returns>Array of unfilled descriptions for supported categories</returns>
		ISFCAttributeCategory[] CreateCategories();

		/// <summary>
		/// Creates all supported attribute descriptions with guid, parentguid, id und caption supported by the factory
		/// </summary>
		/// <returns>Array of unfilled descriptions for supported attributes</returns>
		ISFCAttributeDescription[] CreateAttributeDescriptions();

		/// <summary>
		/// Create alle attributes for type attribute.
		/// </summary>
		/// <param name="type">The type to create attributes for. Must be supported by the attribute
		/// factory.</param>
		/// <returns>The attributes for the requested type.</returns>
		ISFCAttribute[] CreateAttributes(Type type);
	}	//ISFCAttributeFactory
}	//namespace
