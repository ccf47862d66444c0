using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// SFC Attribute Interface
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCAttributeDescription3 : ISFCAttributeDescription2
		{
		/// <summary>
		/// Read-/Writeflag to set allow multi lines in Attribute Browser
		/// </summary>
		bool MultiLineEdit { get; set; } 
	}	//ISFCAttributeDescription3
}	//namespace
