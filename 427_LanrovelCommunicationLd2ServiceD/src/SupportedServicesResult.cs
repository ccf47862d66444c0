using System.Linq;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Provides enumeration and basic functions to handle supported services
/// </summary>
public class SupportedServicesResult
{
	/// <summary>
	/// Empty instance for default initialization
	/// </summary>
	public static readonly SupportedServicesResult Empty = new(null);

	/// <summary>
	/// Initialize with available services
	/// </summary>
	/// <param name="services">The services array</param>
	public SupportedServicesResult(GciServiceId[] services)
	{
		// A null array becomes an empty one, which is how Empty is built and why Services is never
		// null here.
		Services = services ?? [];
	}

	/// <summary>
	/// Gets if the services register is empty
	/// </summary>
	public bool IsEmpty => Services == null || Services.Length == 0;

	/// <summary>
	/// All contained services
	/// </summary>
	public GciServiceId[] Services { get; }

	/// <summary>
	/// Has all specific services
	/// </summary>
	/// <param name="services">The services</param>
	/// <returns>All contained services and the given</returns>
	public bool HasAll(params GciServiceId[] services) => Services.Intersect(services).Count() == services.Length;

	/// <summary>
	/// Has any specific services
	/// </summary>
	/// <param name="services">The services</param>
	/// <returns>Any of the contained services and the given</returns>
	public bool HasAny(params GciServiceId[] services) => Services.Intersect(services).Any();

	/// <summary>
	/// Reset or remove services
	/// </summary>
	/// <param name="services">The services</param>
	/// <returns>A copy of the instance with the removed services</returns>
	public SupportedServicesResult Reset(params GciServiceId[] services)
	{
		// Returns a new instance and leaves this one unchanged; removing a service that is absent
		// has no effect.
		var except = Services.Except(services).ToArray();
		return new SupportedServicesResult(except);
	}

	/// <summary>
	/// Set or append services to existing
	/// </summary>
	/// <param name="services">The services</param>
	/// <returns>A copy of the instance with the added services</returns>
	public SupportedServicesResult Set(params GciServiceId[] services)
	{
		// Duplicates are dropped and the result is sorted by service byte, e.g. {0xD3, 0x82} plus
		// {0x82} gives {0x82, 0xD3}.
		var orderBy = Services.Concat(services).Distinct().OrderBy(i => i).ToArray();
		return new SupportedServicesResult(orderBy);
	}

	/// <summary>
	/// With no services this yields "Services: " followed by nothing.
	/// </summary>
	public override string ToString() => string.Join(" ", "Services:", string.Join(", ", Services));
}
