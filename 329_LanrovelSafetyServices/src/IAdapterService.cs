/*
 * Contract for a service that carries a settable adapter controller; IDeviceCommunication extends
 * it.
 */
using Lanrovel.Safety.Integration.Adapters;

namespace Lanrovel.Safety.Services;

public interface IAdapterService
{
	IAdapterController AdapterController { get; set; }
}
