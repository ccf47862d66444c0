/*
 * Defines address information that extends IAddressInfo with an integer offset.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LegacyOnlineManager
{
	[Core.Components.ReleasedInterface]
	public interface ICustomizedAdressInformation : IAddressInfo
	{	
		int Offset { get;}
	}
}
