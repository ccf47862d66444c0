using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Enhances the <see cref="IGatewayParamDescription"/> by the possibility to specify a description read-only
	/// </summary>
	[ReleasedInterface()]
	public interface IGatewayParamDescription2 : IGatewayParamDescription
	{
		/// <summary>
		/// When true, the parameter is shown but cannot be edited. Because it has a setter, this
		/// flag can change at run time.
		/// </summary>
		bool ReadOnly { get; set; }	
	}
}
