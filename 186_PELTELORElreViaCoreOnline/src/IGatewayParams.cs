using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Represents one gateway parameter instance.
	/// </summary>
	[ReleasedInterface()]
	public interface IGatewayParams : IGenericObject
	{
		/// <summary>
		/// Gets or sets the value for a parameter, using the Id from IGatewayParamDescription as
		/// the key.
		/// </summary>
		object this[long lParamId]{get;set;}

		long[] Ids{get;}
		/// <summary>
		/// Compares two sets of parameter values. It is separate from object.Equals, which it
		/// overloads rather than overrides.
		/// </summary>
		bool Equals(IGatewayParams gwparams);
	}
}
