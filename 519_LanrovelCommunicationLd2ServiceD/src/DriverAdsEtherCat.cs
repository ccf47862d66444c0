/*
 * A driver that builds ADS EtherCAT connection addresses from slash-separated strings, passes its
 * configuration to the static AdsEtherCatClient settings, creates links for parsed addresses and
 * scans a router for devices. CreateLink refuses to build a link while the base Configuration is
 * null. Connection strings and scan paths share the IP and AMS Net Id positions but differ after
 * them: a connection string has a port at position 3 followed by credentials, while a scan path
 * has credentials at positions 3 and 4. A scan turns each non-empty port reported by the client
 * into a full address. ADS errors become a driver result instead of an exception.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.AdsEtherCat
{
    using Lanrovel.Common.Tools.Contracts.Timing;
    using Lanrovel.Communication.Ld2.Service.Contracts;
    using Lanrovel.Communication.Ld2.Service.Driver.AdsEtherCat.Resources;
    using Lanrovel.Communication.Ld2.Service.Driver.Common;
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
    using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
    using Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat;
    using Lanrovel.Logging.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using TwinCAT.Ads;
    using ADSToSoltanoErrorCodeConverter = Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat.ADSToSoltanoErrorCodeConverter;

    /// <summary>
    /// Implementation of Driver contract and DriverStatus contract
    /// </summary>
    public class DriverAdsEtherCat : DriverCommon<DriverAdsEtherCatConfiguration>
    {
        #region Fields

        /// <summary>
        /// Identifier and display name are handed unchanged to the base driver constructor.
        /// </summary>
        private const string ChannelGuid = "{EEC24E0F-4726-4215-8869-1C686AD3DEAE}";

        private const string LocalName = "EASY ADS EtherCAT";

        private readonly ILog log;

        private readonly IGciProtocolFactory protocolFactory;

        private DriverAdsEtherCatConfiguration? config;

        /// <summary>
        /// The position constants index into the array produced by splitting on Separator; position
        /// 0 holds the scheme part, for example "ADS:" from "ADS:/ip/netid/port/user/pw".
        /// </summary>
        private const char Separator = '/';

        private const int IpIndex = 1;

        private const int AmsNetIdIndex = 2;

        private const int PortIndex = 3;

        private const int UserNameIndex = 4;

        private const int PasswordIndex = 5;
        #endregion

        /// <summary>
        /// Creates a new ADS EtherCAT driver.
        /// </summary>
        /// <param name="log">reference to log</param>
        /// <param name="clocks"></param>
        /// <param name="protocolFactory"></param>
        public DriverAdsEtherCat(ILog log, IClockRepository clocks, IGciProtocolFactory protocolFactory)
            : base(log, clocks, ChannelGuid, LocalName)
        {
            this.log = log;
            this.protocolFactory = protocolFactory;
        }

        #region Methods

        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>Parses string with connection info and puts it into new object of connection address type.</summary>
        /// <param name="address">Address to parse.</param>
        /// <returns>Parsed connection address object.</returns>
        public override IConnectionAddress ParseConnectionAddress(string address)
        {
            var addressParts = address?.Split(Separator);
            var password = addressParts?.ElementAtOrDefault(PasswordIndex) ?? string.Empty;
            var userName = addressParts?.ElementAtOrDefault(UserNameIndex) ?? string.Empty;
            var port = addressParts?.ElementAtOrDefault(PortIndex) ?? string.Empty;
            var amsNetId = addressParts?.ElementAtOrDefault(AmsNetIdIndex) ?? string.Empty;
            var ipAddress = addressParts?.ElementAtOrDefault(IpIndex) ?? string.Empty;

            return new AdsConnectionAddress($"ADS:/{ipAddress}/{amsNetId}/{port}/") { UserName = userName, Password = password };
        }
        #endregion

        protected override void Configure(DriverAdsEtherCatConfiguration config)
        {
            this.config = config;

            // These setters are static calls on AdsEtherCatClient, so the values are held by the
            // client type rather than by this driver instance.
            AdsEtherCatClient.SetUdpPort(config.UdpRequestPort);
            AdsEtherCatClient.SetExternalPort(config.AdsRouterExternalPort);
            AdsEtherCatClient.SetLoopbackPort(config.LoopbackPort);
            AdsEtherCatClient.SetLog(this.log);
            AdsEtherCatClient.ConnectionTimeout = config.ConnectTimeout;

        }

        protected override ILink CreateLink(IConnectionAddress connection)
        {
            using (var span = Log.Create(nameof(CreateLink)).Level(LogLevel.Data).Text(this.ToString).Text(TextData.LogDriverAdsCreateLink, connection).StartSpan() as IDisposable)
            {
                // Only AdsConnectionAddress instances, such as those returned by
                // ParseConnectionAddress, are accepted; any other type throws ArgumentException.
                if (!(connection is AdsConnectionAddress address))
                    throw new ArgumentException("Type caste to AdsConnectionAddress failed.");

                if (Configuration == null)
                    throw new ArgumentNullException("Driver Common Configuration not set.");

                // The link is built from the base Configuration property, not from the field
                // stored by Configure.
                return new LinkAdsEtherCat(log, protocolFactory, address, Configuration);
            }
        }

        private async Task<List<AdsConnectionAddress>> ScanForEthDevices(
            string amsNetId,
            string ipAddress,
            string userName,
            string password)
        {

            var listOfAddress = await AdsEtherCatClient.StartScanDevices(amsNetId, ipAddress, userName, password).ConfigureAwait(false);
            var addresses = new List<AdsConnectionAddress>();

            // A null reply from the client is treated as no devices found, giving an empty list.
            if (listOfAddress == null)
                return addresses;

            // Each non-empty entry becomes the port segment; "851" with ip and netid gives
            // "ADS:/ip/netid/851/". The scan credentials are copied onto every address.
            addresses.AddRange(listOfAddress.Where(t => !string.IsNullOrEmpty(t)).Select((t) => new AdsConnectionAddress($"ADS:/{ipAddress}/{amsNetId}/{t}/") { UserName = userName, Password = password }).ToList());

            return addresses;

        }


        protected override async Task<DeviceScanResult> DoScanAsync(string scanPath = null)
        {
            // scanPath has the form "prefix/ip/netid/user/pw", with no port; fewer than five parts
            // throw before any network call is made.
            var address = scanPath.Split(Separator);
            var ipAddress = string.Empty;
            var amsNetId = string.Empty;
            var userName = string.Empty;
            var password = string.Empty;

            if (address.Length <= 4)
            {
                throw new ArgumentException("ipAddress, amsNetId, userName, and password are required for ADSRouter's operation.");
            }

            if (address.Length > 1) ipAddress = address[IpIndex];

            if (address.Length > 2) amsNetId = address[AmsNetIdIndex];

            // Literal positions 3 and 4 are used because scan paths have no port segment;
            // UserNameIndex and PasswordIndex would point one position further.
            if (address.Length > 3) userName = address[3];

            if (address.Length > 4) password = address[4];


            try
            {
                var listOfAddress = await this.ScanForEthDevices(amsNetId, ipAddress, userName, password).ConfigureAwait(false);
                return new DeviceScanResult(listOfAddress);
            }
            catch (AdsErrorException ex)
            {
                // Only AdsErrorException is converted: its error code is passed as text to the
                // converter and wrapped in a Generic-category result. Other exceptions propagate
                // to the caller.
                var errorCode = ADSToSoltanoErrorCodeConverter.AdsErrorCodeToSoltanoErrorConversion(ex.ErrorCode.ToString());
                var driverResult = new DriverResult(errorCode, SoltanoErrorCategory.Generic);
                return new DeviceScanResult(driverResult);
            }
        }
    }
}
