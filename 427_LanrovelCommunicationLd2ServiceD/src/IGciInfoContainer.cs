namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Read-only view of negotiated block sizes and services; the writable GciInfoContainer is what
/// gets shared between protocol instances.
/// </summary>
public interface IGciInfoContainer
{
	/// <summary>
	/// Data dependency
	/// </summary>
	bool IsInitialized { get; }

	/// <summary>
	/// Data dependency
	/// </summary>
	bool IsReadBlockSupported { get; }

	/// <summary>
	/// Data dependency
	/// </summary>
	bool IsWriteBlockSupported { get; }

	/// <summary>
	/// GCI-Protocol Data
	/// </summary>
	int MaxReadItemsPerBlock { get; }

	/// <summary>
	/// GCI-Protocol Data
	/// </summary>
	int MaxWriteItemsPerBlock { get; }

	/// <summary>
	/// GCI-Protocol Data
	/// </summary>
	int SegmentSize { get; }

	/// <summary>
	/// GCI-Protocol Data
	/// </summary>
	SupportedServicesResult SupportedServices { get; }

	/// <summary>
	/// Marked as Idx Device (gci24k support)
	/// </summary>
	bool IsIdxDevice { get; }
}
