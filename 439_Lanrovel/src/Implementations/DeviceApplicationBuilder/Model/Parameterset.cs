using ElviLia.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;

namespace Lanrovel.Implementations.DeviceApplicationBuilder.Model
{
    /// <summary>
    /// A parameter set: the LDA XML document that holds its values and device identification.
    /// </summary>
    internal class Parameterset : IParameterset
    {
        public Parameterset(LDAXml ldaXml, AddressType addressType)
        {
            LDAXml = ldaXml;
            AddressType = addressType;
        }

        /// <summary>
        /// The LDA XML document of the parameter set.
        /// </summary>
        public LDAXml LDAXml { get; }

        public AddressType AddressType { get; }

        public string DeviceEncodedType => LDAXml.Description?.Device?.LanrovelSoftwareIdentification?.EncodedType;

        public string DeviceVersion => LDAXml.Description?.Device?.LanrovelSoftwareIdentification?.Version;
    }
}
