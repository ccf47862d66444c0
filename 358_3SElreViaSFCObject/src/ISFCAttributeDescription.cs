using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// SFC Attribute
	/// </summary>
	/// <remarks>	This interface is used to store the information of one
	/// Attribute description for the possible ISFCAttribtes in all SFC elements.
	/// In the one IGenericObject the Id are used as the unique identifier for each attribut. And
	/// has to be unique.
	/// </remarks>
	[ReleasedInterface()]
	public interface ISFCAttributeDescription : IGenericObject
	{
		/// <summary>
		/// Factory that created this description
		/// </summary>
		Guid Factory{get;set;}

		/// <summary>
		/// unique attribute id
		/// </summary>
		Guid Id{get;set;}
		
		/// <summary>
		/// GUID of parent category
		/// </summary>
		Guid ParentCategory{get;set;}

		/// <summary>
		/// unique attribute identifier
		/// </summary>
		String Identifier{get;set;}
		
		/// <summary>
		/// Name for Output
		/// <br></br>Should correspond to plcopenattribute.id from PLCOpenXMLPlugIn.ests to enable PLCOpen transfer
		/// </summary>
		String Title{get;set;}
		
		/// <summary>
		/// Description for Output
		/// </summary>
		String Description{get;set;}
		
		/// <summary>
		/// Readonlyflag to disable editing in tleditor
		/// </summary>
		Boolean ReadOnly{get;set;}

		/// <summary>
		/// Hiddenflag to prefent the attribute to be shown in TLEditor
		/// </summary>
		Boolean Hidden{get;set;}
	}	//ISFCAttributeDescription
}	//namespace
