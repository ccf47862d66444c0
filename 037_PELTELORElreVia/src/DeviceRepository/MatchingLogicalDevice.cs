using System.Xml;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// A MatchingLogicalDevice element of a description: the identification of the logical device
	/// it matches, or none where it names a local module.
	/// </summary>
	internal class MatchingLogicalDevice
	{
		internal DeviceIdentification DeviceIdentification { get; private set; }

		/// <summary>
		/// Reads the element the reader stands on and leaves the reader behind it.
		/// </summary>
		internal MatchingLogicalDevice(XmlReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return;
			}
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.Name == "DeviceIdentification")
				{
					DeviceIdentification = new DeviceIdentification(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();
		}
	}
}
