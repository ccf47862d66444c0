using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// Revision 2 of SFCImplementationObject
	/// </summary>
	/// <remarks>This interface adds SFCImplementationObject Properties "CalcActiveTransOnly".
	/// </remarks>
	[ReleasedInterface()]
	public interface ISFCImplementationObject2 : ISFCImplementationObject
	{
		/// <summary>
		/// Returns calculate active transitions flag from properties. (Defaults to false)
		/// </summary>
		Boolean CalcActiveTransOnly{get;}
	}	//ISFCImplementationObject2
}	//namespace
