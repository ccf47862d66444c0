using Iodd.Abstractions;
using System.Globalization;
using System.Xml;

namespace Iodd.ApplicationConfiguration
{
	/// <summary>
	/// The device an application configuration is made for: vendor, device and IO-Link revision,
	/// plus the configuration's release date.
	/// </summary>
	public class CfgIdentifier
	{
		public CfgIdentifier(uint vendorId, uint deviceId, IoddIdentifier.ProfileRevision revision, string releaseDate)
		{
			VendorId = vendorId;
			DeviceId = deviceId;
			Revision = revision;
			ReleaseDate = releaseDate;
		}

		public uint VendorId { get; }
		public uint DeviceId { get; }
		public IoddIdentifier.ProfileRevision Revision { get; }
		public string ReleaseDate { get; }

		/// <summary>
		/// Vendor, device and revision must match; the document version of the IODD does not count.
		/// </summary>
		public bool FitsToIodd(IoddIdentifier ioddIdentifier)
		{
			return ioddIdentifier != null && ioddIdentifier.VendorId == VendorId && ioddIdentifier.DeviceId == DeviceId && ioddIdentifier.Revision == Revision;
		}

		internal static void Write(CfgIdentifier cfgIdentifier, XmlDocument cfgXmlDocument, XmlElement parentElement)
		{
			if (cfgIdentifier == null)
				return;

			XmlElement xmlElement = cfgXmlDocument.CreateElement(ApplicationConfiguration.ConstIoLinkDevice);
			parentElement.AppendChild(xmlElement);
			xmlElement.SetAttribute(ApplicationConfiguration.ConstVendorId, cfgIdentifier.VendorId.ToString(CultureInfo.InvariantCulture));
			xmlElement.SetAttribute(ApplicationConfiguration.ConstDeviceId, cfgIdentifier.DeviceId.ToString(CultureInfo.InvariantCulture));
			xmlElement.SetAttribute(ApplicationConfiguration.ConstProfileRevision, cfgIdentifier.Revision == IoddIdentifier.ProfileRevision.OneDotOne ? "1.1" : "1.0");
		}
	}
}
