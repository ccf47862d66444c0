/*
 * Stores negotiated GCI limits and supported services in settable properties; the readiness and
 * block-support flags are recomputed from them on each read.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Simple container to store and share GCI-Info data.
/// </summary>
public class GciInfoContainer : IGciInfoContainer
{
	/// <summary>
	/// Any limit still at zero leaves the container uninitialized.
	/// </summary>
	public bool IsInitialized => SegmentSize > 0 && MaxReadItemsPerBlock > 0 && MaxWriteItemsPerBlock > 0;

	/// <summary>
	/// Block reads need more than one item per block and either block-read service.
	/// </summary>
	public bool IsReadBlockSupported => MaxReadItemsPerBlock > 1 && SupportedServices.HasAny(GciServiceId.ParameterReadBlock, GciServiceId.ParameterReadBlockVar);
	public bool IsWriteBlockSupported => MaxWriteItemsPerBlock > 1 && SupportedServices.HasAny(GciServiceId.ParameterWriteBlock, GciServiceId.ParameterWriteBlockVar);

	public int MaxReadItemsPerBlock { get; set; }
	
	public int MaxWriteItemsPerBlock { get; set; }
	
	public int SegmentSize { get; set; }

	public bool IsIdxDevice => SupportedServices.HasAny(GciServiceId.IsIdxDevice);

	public SupportedServicesResult SupportedServices { get; set; } = SupportedServicesResult.Empty;
}
