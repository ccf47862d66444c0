/*
 * A GCI link that sends its traffic through an injected ADS transport and adjusts block reads and
 * writes according to the services the current protocol reports. When the protocol says the device
 * is not of device index type, each parameter index is mirrored to 24575 minus the index before
 * the base class runs. The same mirror is applied to the returned results, so callers see their
 * own indices again. Block operations the protocol does not support are never attempted; the
 * result then carries a false support flag and a null inner result. The fingerprint is the
 * address's connection string.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.AdsEtherCat

{
    using Lanrovel.Communication.Ld2.Service.Contracts;
    using Lanrovel.Communication.Ld2.Service.Driver.AdsEtherCat.Resources;
    using Lanrovel.Communication.Ld2.Service.Driver.Common;
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Requests;
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
    using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
    using Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat;
    using Lanrovel.Logging.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// overrides base class for link
    /// </summary>
    public class AdsProxyLink : LinkUsingGci
    {
        #region Fields

        private readonly DriverAdsEtherCatConfiguration config;

        /// <summary>
        /// Its connection string doubles as the link fingerprint in ReadFingerprintAsync.
        /// </summary>
        private readonly AdsConnectionAddress address;

        /// <summary>
        /// Injected transport; the Transport override hands this same instance to the base link.
        /// </summary>
        public CustomAdsTransport customAdsTransportObject;

        /// <summary>
        /// Holds the last value read through IsKnownDevice and is overwritten on every get.
        /// </summary>
        private bool isKnownDevice = false;

        #endregion

        /// <summary>
        /// Creates a link that uses the given ADS transport and calls the base constructor.
        /// </summary>
        /// <param name="log">reference to device log</param>
        /// <param name="protocolFactory"></param>
        /// <param name="address"></param>
        /// <param name="configData"></param>
        /// <param name="customAdsTransportObject"></param>
        public AdsProxyLink(
            ILog log,
            IGciProtocolFactory protocolFactory,
            AdsConnectionAddress address,
            DriverAdsEtherCatConfiguration configData,
            CustomAdsTransport customAdsTransportObject)
            : base(
                log,
                protocolFactory,
                address,
                configData)
        {
            config = configData;

            this.address = address;
            this.customAdsTransportObject = customAdsTransportObject;
        }

        #region Properties
        /// <summary>
        /// All base-class traffic goes through the injected ADS transport rather than one built by
        /// the base link.
        /// </summary>
        protected override IDataTransport Transport => customAdsTransportObject;

        public event EventHandler<LinkChangedEventArgs> AdsConnectionChanged;

        public bool IsKnownDevice
        {
            get
            {
                // Asks the current protocol on each access instead of trusting the cached field,
                // so the answer follows whatever instance protocolGci holds now.
                this.isKnownDevice = (this.protocolGci.Value as ISupportedServices).IsKnownDevice;
                return this.isKnownDevice;
            }
        }
        #endregion

        protected override async Task<string> ReadFingerprintAsync()
        {
            string macId;
            // The span starts deferred at data level and is written once in finally, so the
            // fingerprint text is logged whether reading succeeded or not.
            var span = Log.Create(nameof(ReadFingerprintAsync)).DeferredLevel(LogLevel.Data).Text(this.ToString).StartSpan();
            macId = string.Empty;

            try
            {
                // If reading the connection string throws, the span is raised to error level and
                // an empty string is returned as the fingerprint.
                macId = this.address.ConnectionString;
            }
            catch (Exception ex)
            {
                span.Level(LogLevel.Error).Error(ex);
            }
            finally
            {
                span.Text(TextData.LinkAdsReadMac, macId).Write();
            }

            return macId;
        }

        public override async Task<ReadBlockResult> ReadParametersAsync(IEnumerable<DrvParameter> parameters)
        {

            var res = new ReadBlockSpecificResult();

            // A protocol that is null or not ISupportedServices compares as not true and takes the
            // unsupported branch.
            if ((protocolGci.Value as ISupportedServices)?.IsReadBlockSupported == true)
            {
                if ((protocolGci.Value as ISupportedServices)?.IsDeviceIndexType == false)
                {
                    // Mirror mapping: index 100 becomes 24475. The Select is lazy, so the mapping
                    // runs when the base class enumerates it. Indices above 24575 wrap under the
                    // ushort cast (30000 becomes 60111), and the reverse mapping still restores
                    // them.
                    parameters = parameters.Select(param => new DrvParameter(
                (ushort)(24575 - param.Index),
                param.SubIndex,
                param.DataType,
                param.ByteLength));
                }
                var result = await base.ReadParametersAsync(parameters).ConfigureAwait(false);
                res.IsBlockReadSupported = true;
                res.ReadBlockResultCustom = result;
            }
            else
            {
                // The unsupported path leaves no inner result, so callers must check
                // IsBlockReadSupported before using ReadBlockResultCustom.
                res.ReadBlockResultCustom = null;
                res.IsBlockReadSupported = false;
            }

            // The formula is its own inverse, so 24475 maps back to 100. Value and IsFromDevice
            // are carried over unchanged.
            if (res.ReadBlockResultCustom != null && (protocolGci.Value as ISupportedServices)?.IsDeviceIndexType == false)
            {
                var modifiedResult = res.ReadBlockResultCustom?.ReadResults.Select(res => new ReadSingleResult(new DrvParameter((ushort)(24575 - res.Parameter.Index),
                    res.Parameter.SubIndex,
                    res.Parameter.DataType,
                    res.Parameter.ByteLength),
                    res.Value,
                    res.IsFromDevice)).ToList();
                res.ReadBlockResultCustom = new ReadBlockResult(modifiedResult);

            }

            return res;
        }

        public override async Task<WriteBlockResult> WriteParametersAsync(
        ICollection<WriteSingleRequest> valuesPerParameter)
        {

            var res = new WriteBlockSpecificResult();

            if ((this.protocolGci.Value as ISupportedServices)?.IsWriteBlockSupported == true)
            {
                if ((this.protocolGci.Value as ISupportedServices)?.IsDeviceIndexType == false)
                {
                    // Unlike the read path, the requests are materialized with ToList because the
                    // parameter type is ICollection.
                    valuesPerParameter = valuesPerParameter.Select(param => new WriteSingleRequest(new DrvParameter(
                (ushort)(24575 - param.Parameter.Index),
                param.Parameter.SubIndex,
                param.Parameter.DataType,
                param.Parameter.ByteLength), param.Value)).ToList();
                }
                var result = await base.WriteParametersAsync(valuesPerParameter).ConfigureAwait(false);
                res.IsBlockWriteSupported = true;
                res.WriteBlockResultCustom = result;
            }
            else
            {
                // No write is attempted, and callers must check IsBlockWriteSupported before using
                // the null inner result.
                res.IsBlockWriteSupported = false;
                res.WriteBlockResultCustom = null;
            }

            // Restores caller indices on each write result, keeping only IsFromDevice alongside
            // the parameter.
            if (res.WriteBlockResultCustom != null && (this.protocolGci.Value as ISupportedServices)?.IsDeviceIndexType == false)
            {
                var modifiedResult = res.WriteBlockResultCustom.WriteResults.Select(res => new WriteSingleResult(new DrvParameter((ushort)(24575 - res.Parameter.Index),
                    res.Parameter.SubIndex,
                    res.Parameter.DataType,
                    res.Parameter.ByteLength),
                    res.IsFromDevice)).ToList();
                res.WriteBlockResultCustom = new WriteBlockResult(modifiedResult);
            }
            return res;
        }
    }
}
