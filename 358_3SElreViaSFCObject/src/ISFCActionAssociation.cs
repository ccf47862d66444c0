using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// Action in SFC
	/// </summary>
	/// <remarks>	This interface retrieves attributes to handle an action in SFC</remarks>
	[ReleasedInterface()]
	public interface ISFCActionAssociation : ISFCElement
	{
		/// <summary>
		/// 	Qualifier
		/// </summary>
		/// <remarks>Try use instaed SFCAttribute.Value != null</remarks>
		ISFCAttribute Qualifier { get; }
	}	//ISFCActionAssociation
}	//namespace
