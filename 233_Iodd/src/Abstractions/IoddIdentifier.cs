namespace Iodd.Abstractions
{
	/// <summary>
	/// Identifies one device description: vendor, device, IO-Link revision and document version.
	/// Two identifiers with the same values are equal.
	/// </summary>
	public class IoddIdentifier
	{
		public enum ProfileRevision
		{
			Unknown,
			OneDotZero,
			OneDotOne,
		}

		public IoddIdentifier(uint vendorId, uint deviceId, ProfileRevision revision, string documentVersion)
		{
			VendorId = vendorId;
			DeviceId = deviceId;
			Revision = revision;
			DocumentVersion = documentVersion;
		}

		public uint VendorId { get; }
		public uint DeviceId { get; }
		public ProfileRevision Revision { get; }
		public string DocumentVersion { get; }

		public override bool Equals(object obj)
		{
			return obj is IoddIdentifier other && other.VendorId == VendorId && other.DeviceId == DeviceId
				&& other.Revision == Revision && other.DocumentVersion == DocumentVersion;
		}

		public override int GetHashCode()
		{
			return (int)(VendorId * 397 ^ DeviceId) ^ (int)Revision;
		}
	}
}
