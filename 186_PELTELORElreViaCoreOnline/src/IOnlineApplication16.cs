using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is an enhancement of the interface <see cref="IOnlineApplication">IOnlineApplication</see>
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication16 : IOnlineApplication15
	{
		/// <summary>
		/// Gets the name of IO variable, which is mapped to the requested direct address
		/// </summary>
		/// <param name="addressInfo">Direct address</param>
		/// <returns>Name of the resolved IO variable</returns>
		string FindIoVariableForDirectAddress(IAddressInfo addressInfo);
	}
}
