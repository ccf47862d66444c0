/*
 * Holds device options that XmlSerializer reads and writes: the segment size mode and the
 * supported-services flag become attributes of the root element, and Services becomes a list of
 * Service elements.
 */
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci
{
	[XmlRoot("AdvancedDeviceOptionsGci")]
	[Serializable]
	public class AdvancedDeviceOptionsGci
	{
        [XmlAttribute("SegmentSizeKind")]
        public SegmentSizeMode SegmentSizeKind { get; set; }

        [XmlArray("Services")]
        [XmlArrayItem("Service")]
        public List<GciServiceId> Services { get; set; }

        [XmlAttribute("SupportsReadingOfSupportedServices")]
        public bool SupportsReadingOfSupportedServices { get; set; }
    }
}
