namespace Lanrovel.Communication.Ld2.Service.Driver.AdsEtherCat
{
    using Lanrovel.Communication.Ld2.Service.Driver.Common.Config;
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
    using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
    using Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat;
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Driver's configuration class.
    /// </summary>
    [Serializable]
    [XmlRoot("Config")]
    public class DriverAdsEtherCatConfiguration : DriverCommonConfiguration, IGciConfiguration, ICommunicationConfiguration, IAdsEtherCatConfiguration

    {
        /// <summary>
        /// Driver's connect timeout (in milliseconds).
        /// </summary>
        [XmlAttribute("ConnectTimeout")]
        public int ConnectTimeout { get; set; } = 4000;

        /// <summary>
        /// Driver's disconnect timeout (in milliseconds).
        /// </summary>
        [XmlAttribute("DisconnectTimeout")]
        public int DisconnectTimeout { get; set; } = 4000;

        /// <summary>
        /// Driver's GCI mode timeout (in milliseconds).
        /// </summary>
        [XmlAttribute("IdentificationReadTimeout")]
        public int GciIdentificationReadTimeout { get; set; } = 1000;

        /// <summary>
        /// Driver's GCI mode response time (in milliseconds).
        /// </summary>
        [XmlAttribute("IdentificationWaitTimeout")]
        public int GciIdentificationWaitTimeout { get; set; } = 500;

        /// <summary>
        /// Timeout for waiting in the GCI queue, in milliseconds.
        /// </summary>
        [XmlAttribute("QueueTimeoutGCI")]
        public int GciQueueWaitTimeout { get; set; } = 3000;

        /// <summary>
        /// Driver's receive timeout (in milliseconds).
        /// </summary>
        [XmlAttribute("RxTimeout")]
        public int ReceiveTimeout { get; set; } = 1000;

        /// <summary>
        /// Driver's re-ceive timeout for GCI commands(in milliseconds).
        /// </summary>
        [XmlAttribute("RxTimeoutGCI")]
        public int ReceiveTimeoutGci { get; set; } = 10000;

        /// <summary>
        /// Driver's transmit timeout (in milliseconds).
        /// </summary>
        [XmlAttribute("TxTimeout")]
        public int TransmitTimeout { get; set; } = 1000;

        /// <summary>
        /// This value is passed to AdsEtherCatClient.SetExternalPort in Configure and is not
        /// serialized as an XML attribute.
        /// </summary>
        public uint AdsRouterExternalPort { get; set; } = 48898;

        /// <summary>
        /// These two ports are get-only with no setter, so they keep these defaults and are not set
        /// from configuration.
        /// </summary>
        public int LoopbackPort { get; } = 48802;

        public int UdpRequestPort { get; } = 48899;

    }
}
