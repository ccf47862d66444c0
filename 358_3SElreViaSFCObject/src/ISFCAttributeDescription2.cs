using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// SFC Attribute Interface
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCAttributeDescription2 : ISFCAttributeDescription
	{
		/// <summary>
		/// Is the attribut displayed in Attribute Browser ?
		/// </summary>
		bool EditorVisibilityHint { get; set; }
    
	}	//ISFCAttributeDescription2
}	//namespace
