using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Describes a parameter of a gateway driver.
	/// </summary>
	[ReleasedInterface()]
	public interface IGatewayParamDescription
	{
		/// <summary>
		/// Key of this parameter in the IGatewayParams indexer and in Ids.
		/// </summary>
		long Id { get; }
		String Name{ get; }
		String Description{get;}
		ParamType ParamType{get;}
		object Default{get;}
		/// <summary>
		/// Checks a value before it is stored for this parameter. It is expected to throw when the
		/// value is not valid.
		/// </summary>
		void Validate(object value);
	}
}
