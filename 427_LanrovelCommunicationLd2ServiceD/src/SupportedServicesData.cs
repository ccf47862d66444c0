using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// SupportedServicesData
/// </summary>
public readonly struct SupportedServicesData
{
	/// <summary>
	/// Initialize with data array
	/// </summary>
	/// <param name="suppSvc">Supported service data</param>
	public SupportedServicesData(IEnumerable<uint> suppSvc)
	{
		// Copies into a new array, so later changes to the source sequence do not affect it; a
		// null argument throws.
		SuppSvc = suppSvc.ToArray();
	}

	/// <summary>
	/// Array of contained supported services
	/// </summary>
	public uint[] SuppSvc { get; }
}
