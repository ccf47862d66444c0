namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
	/// <summary>
	/// The rows of the IO-Link identification dialog: the identification objects of an IO-Link device (written from the
	/// dialog, its property nodes and DialogIdentificationObjects, where the three tags are the writable ones).
	/// </summary>
	internal enum IOLinkProperty
	{
		VendorName,
		VendorText,
		VendorID,
		DeviceID,
		ProductName,
		ProductID,
		ProductText,
		SerialNumber,
		HardwareRevision,
		FirmwareRevision,
		ApplicationSpecificTag,
		LocationTag,
		FunctionTag
	}
}
