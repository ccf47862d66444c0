using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.CompilerTypes;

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
