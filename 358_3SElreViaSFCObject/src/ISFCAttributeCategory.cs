using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// SFC Attribute Category
	/// </summary>
	/// <remarks>	This interface is used to store the information of one
	/// Category of attribute description. The ISFCAttribute have to use the Id from the
	/// ISFCAttributeCategory, where the attribut description belongs
	/// </remarks>
	[ReleasedInterface()]
	public interface ISFCAttributeCategory : IGenericObject
	{
		/// <summary>
		/// Factory that created this description
		/// </summary>
		Guid Factory{get;set;}

		/// <summary>
		/// unique category id
		/// </summary>
		Guid Id{get;set;}
		
		/// <summary>
		/// GUID of parent category
		/// </summary>
		Guid ParentCategory{get;set;}

		/// <summary>
		/// Category identifier
		/// </summary>
		String Identifier{get;set;}
		
		/// <summary>
		/// Name for Output 
		/// </summary>
		String Title{get;set;}
		
		/// <summary>
		/// Description for Output
		/// </summary>
		String Description{get;set;}
	}	//ISFCAttributeCategory
}	//namespace
