namespace Lanrovel.Communication.Ld2.Service.Driver.Common.Config
{
    using System.Xml.Serialization;

    using Lanrovel.Communication.Ld2.Service.Contracts.Config;

    /// <summary>
    /// Abstract base class for common configuration of a driver service.
    /// </summary>
    public abstract class DriverCommonConfiguration : IDriverCommonConfiguration
    {
        /// <inheritdoc />
        [XmlAttribute("GciKeepAliveTimeout")]
        public int KeepAliveTimeout { get; set; }

        /// <inheritdoc />
        [XmlAttribute("GciKeepAliveCycle")]
        public int KeepAliveCycle { get; set; } = 4500;

        /// <inheritdoc />
        [XmlAttribute("BlacklistCycle")]
        public int ReconnectLoopTime { get; set; } = 5000;

        /// <inheritdoc />
        [XmlAttribute("UseGciKeepAlive")]
        public bool UseKeepAlive { get; set; }
    }
}
