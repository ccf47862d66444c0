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
			// The i500 identification's (132) name for a revision it does not know.
			None = Unknown,
			// The terminal configuration assistant's (502) name.
			V1_1 = OneDotOne,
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

		/// <summary>
		/// The revision as a directory name in the repository, e.g. "1.1".
		/// </summary>
		public string ProfileRevisionText => GetProfileRevisionText(Revision);

		/// <summary>
		/// "1.0" and "1.1"; an unknown revision gives "0.0".
		/// </summary>
		public static string GetProfileRevisionText(ProfileRevision revision)
		{
			switch (revision)
			{
				case ProfileRevision.OneDotZero: return "1.0";
				case ProfileRevision.OneDotOne: return "1.1";
				default: return "0.0";
			}
		}

		/// <summary>
		/// Vendor, device, revision and document version joined with '_', e.g. "888_4711_1.1_V1.0.2";
		/// usable as a file name.
		/// </summary>
		public string GetUniqueString()
		{
			return VendorId + "_" + DeviceId + "_" + ProfileRevisionText + "_" + DocumentVersion;
		}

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
