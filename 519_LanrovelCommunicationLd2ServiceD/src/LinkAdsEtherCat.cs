using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.AdsEtherCat.Resources;
using Lanrovel.Communication.Ld2.Service.Driver.Common;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Requests;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat;
using Lanrovel.Common.Tools;
using Lanrovel.Logging.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Lanrovel.Communication.Ld2.Service.Driver.AdsEtherCat
{
    /// <summary>
    /// Class LinkAdsEtherCat.
    /// Implements the <see cref="Contracts.ILink" />
    /// </summary>
    /// <seealso cref="Contracts.ILink" />
    public class LinkAdsEtherCat : ILink
    {
        /// <summary>
        /// Holds a default parameter to check access to devices.
        /// </summary>
        private readonly DrvParameter readTestParameter = new DrvParameter(4096, 0, SoltanoDataType.Byte);

        protected readonly ILog Log;
        
        private bool isInitialized;
        private ILink adsProxyLinkObject;

        private AdsProtocol adsProtocolObject;

        private CustomAdsTransport customAdsTransport;

        private FingerprintState fingerprintState = FingerprintState.NotFingerprintable;

        private string fingerprint;

        private readonly DriverAdsEtherCatConfiguration config;

        private bool isConnected;

        private Func<bool> getIsConnected = null;
        

        public LinkAdsEtherCat(ILog log, IGciProtocolFactory protocolFactory, AdsConnectionAddress address, DriverAdsEtherCatConfiguration config)
        {
            this.Address = address;
            Log = log;
            this.config = config;

            this.customAdsTransport = new CustomAdsTransport(this.config, log, address);

            this.adsProxyLinkObject = new AdsProxyLink(log, protocolFactory, address, this.config, this.customAdsTransport);

            //Cannot wait for finishing the AdsProtocol.InitializeAsync(), because the ILink instance is needed to initialize the file transfer instance
            //see DriverAdsEtherCat.DoCreateAndInitLinkObject
            this.adsProtocolObject = new AdsProtocol(this.customAdsTransport, log, this.config);

            this.FileAccess = adsProxyLinkObject.FileAccess;
            

            Log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.LogInstanceCreated).Write();
        }

        /// <summary>
        /// for propagating the ConnectionChanged code ...
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="LinkChangedEventArgs"/> instance containing the event data.</param>
        private void LinkAdsEtherCat_ConnectionChanged(object sender, LinkChangedEventArgs e)
        {
            Log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.LinkAdsEtherCatConnectionChangedInvoked).Write();

            this.ConnectionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Gets the address.
        /// </summary>
        public IConnectionAddress Address
        {
            get;
        }

        public bool Parameter8585NotPresent { get; set; }

        public IFileProtocol FileAccess { get; set; }

        /// <summary>
        /// Gets the fingerprint. Setting it updates the fingerprint state.
        /// </summary>
        public string Fingerprint
        {
            get { return fingerprint; }
            private set
            {
                // The state compares the old stored value with the new one. A first assignment,
                // when nothing is stored yet, gives NotFingerprintable. After that, assigning "A"
                // over "A" gives Unchanged and "B" over "A" gives Changed.
                if (string.IsNullOrEmpty(fingerprint))
                {
                    fingerprintState = FingerprintState.NotFingerprintable;
                }
                else
                {
                    fingerprintState = fingerprint == value ? FingerprintState.Unchanged : FingerprintState.Changed;
                }
                fingerprint = value;
            }
        }

        /// <summary>
        /// Gets the transport.
        /// </summary>
        protected IDataTransport Transport => customAdsTransport;

        public event EventHandler<CommunicationOccurredEventArgs> CommunicationOccurred;

        public event EventHandler<LinkChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// Configures the link, prior usage.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task ConnectAsync()
        {
            var expr = Log.Create().DeferredLevel(LogLevel.Info).Text(ToString)
                .Text(TextData.LinkTest1, this.Address, DateTime.UtcNow)
                .StartSpan();

            isInitialized = true;
            // The proxy is only tried while the flag is still false. A flag set by the caller
            // before connecting skips the proxy and goes straight to the direct protocol.
            if (!this.Parameter8585NotPresent)
            {
                await this.adsProxyLinkObject.ConnectAsync().ConfigureAwait(false); //The device checks the client OS and decides which fingerprintword to use (ADS = 8584 or UDP = 8585)

                // After the proxy connect, switch to the direct protocol when the transport
                // reports that 8585 is missing or the proxy does not know the device. Once set,
                // this flag also makes later block reads and writes bypass the proxy.
                this.Parameter8585NotPresent = this.customAdsTransport.Parameter8585NotPresent || !(this.adsProxyLinkObject as AdsProxyLink).IsKnownDevice;
                this.Fingerprint = this.adsProxyLinkObject.Fingerprint;
            }


            // Direct protocol path: the proxy is dropped and a new transport and protocol are
            // built for this link alone.
            if (this.Parameter8585NotPresent)
            {
                // On this path IsConnected reports the cached field, which only UpdateIsConnected
                // changes.
                this.getIsConnected = () => isConnected;

                // Cleared so that IsConnected stays false until the initialization result below
                // decides.
                this.isInitialized = false;
                if (this.adsProxyLinkObject != null)
                {
                    Log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.AdsProxyLinkObjectDispose).Write();
                    ((IDisposable)this.adsProxyLinkObject).Dispose();
                    this.adsProxyLinkObject = null;
                }

                // A new transport replaces the one from the constructor, which was handed to the
                // proxy that has just been disposed.
                this.customAdsTransport = new CustomAdsTransport(this.config, this.Log, this.Address as AdsConnectionAddress); //create a fresh customAdsTransport instance

                this.adsProtocolObject = new AdsProtocol(this.customAdsTransport, this.Log, this.config);
                // The fingerprint is only set on the proxy path, so it can still be null here when
                // the proxy was skipped.
                var result = await this.adsProtocolObject.InitializeAsync(this.Fingerprint).ConfigureAwait(false);

                expr.Set("InitResult", result);

                if (result == ProtocolInitResult.Failed) //"idle" from ads means the PC is not paired
                {
                    //Checking the internet connection not necessary, if we are here.

                    var readResult = await this.ReadParameterAsync(this.readTestParameter).ConfigureAwait(false);
                    // An Error init result is confirmed with a test read. A successful read counts
                    // as initialized, and so does an error of the Availability category.
                    this.isInitialized = readResult.Result.Success || (readResult.Result.ErrorClass == SoltanoErrorCategory.Availability); 
                }
                else
                {
                    // Every init result other than Error or Unknown counts as initialized.
                    this.isInitialized = (result != ProtocolInitResult.Failed);
                }

                //Disconnect if we have not been initialized
                if (!this.isInitialized && this.Transport.State == ConnectionState.Connected)
                {
                    await this.Transport.DisconnectAsync().ConfigureAwait(continueOnCapturedContext: false);
                }

                // Only the direct path listens to transport events; the proxy path forwards the
                // proxy's own event instead.
                this.customAdsTransport.ConnectionChanged += Transport_ConnectionChanged;

                this.UpdateIsConnected();
            }
            else
            {                
                // On the proxy path, connection state and its changes come entirely from the
                // proxy.
                this.adsProxyLinkObject.ConnectionChanged += this.LinkAdsEtherCat_ConnectionChanged;
                this.getIsConnected = () => this.adsProxyLinkObject.IsConnected;
            }

            expr.Text(TextData.LinkTest2, IsConnected, this.Fingerprint, fingerprintState).Write();
        }

        public void Dispose()
        {
            // Unhooks both possible event sources and disposes the protocol, then recomputes the
            // connection state and raises the change if it differs.
            Log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.LogDisposing).Write();

            (adsProxyLinkObject as IDisposable)?.Dispose();

            if (adsProxyLinkObject != null)
                adsProxyLinkObject.ConnectionChanged -= LinkAdsEtherCat_ConnectionChanged;

            this.customAdsTransport.ConnectionChanged -= this.Transport_ConnectionChanged;

            this.adsProtocolObject?.Dispose();

            this.UpdateIsConnected();
        }

        private void Transport_ConnectionChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            Log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.ConnectionChanged).Write();

            this.UpdateIsConnected();
        }

        /// <summary>
        /// Sends a keep-alive cycle. This method waits until the keep-alive life time is reached.
        /// </summary>
        /// <param name="maxDuration">The maximum duration.
        /// TimeSpan.Zero means: wait until client closes.
        /// The value may be restricted by the configuration option.</param>
        /// <returns>Task.</returns>
        public async Task DoKeepAliveAsync(TimeSpan maxDuration)
        {
            try
            {
                // Keep-alive failures are logged and take the link offline but are not rethrown,
                // unlike reads and writes.
                await this.adsProtocolObject.SendKeepAliveAsync(maxDuration).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Create().Level(LogLevel.Warning).Text(ToString).Text(TextData.LinkRunningKeepAlive).Error(ex).Write();
                await this.SetOfflineByExceptionAsync(ex).ConfigureAwait(false);
            }
        }       

        public async Task<ReadSingleResult> ReadParameterAsync(DrvParameter parameter)
        {
            try
            {
                var res = await this.adsProtocolObject.ReadParameterAsync(parameter).ConfigureAwait(false);

                // The event is raised only when the answer actually came from the device.
                if (res.IsFromDevice)
                    this.FireCommunicationOccurred();

                // A connection error in the result takes the link offline even though no exception
                // was thrown.
                if (res.Result.IsConnectionError)
                {
                    await this.SetOffline(string.Format(TextData.DriverCommonOfflineReasonReturnCode, res.Result.ErrorCode, nameof(ReadParameterAsync))).ConfigureAwait(false);
                }
                return res;
            }
            catch (Exception e)
            {
                Log.Create().Level(LogLevel.Warning).Text(this.ToString())
                    .Text(TextData.ExceptionWhileReadingParameter, parameter.Index, parameter.SubIndex, parameter.DataType)
                    .Error(e)
                    .Write();
                await this.SetOfflineByExceptionAsync(e).ConfigureAwait(false);
                // The link is offline before the exception reaches the caller.
                throw;
            }
        }

        /// <inheritdoc />
        public async Task<ReadBlockResult> ReadParametersAsync(IEnumerable<DrvParameter> parameters)
        {
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));

            // The parameters are materialised once, so a lazy sequence is not enumerated again by
            // the grouping below.
            var paramList = parameters as DrvParameter[] ?? parameters.ToArray();

            try
            {
                // Types that fit into a block go to the block transfer unless their index is
                // 15990. Everything else, plus a lone block item, is read singly.
                this.GroupByBlockTransfer(paramList, 
                    p => p.DataType.FitsIntoBlock() && p.Index != 15990, 
                    out List<DrvParameter> parametersForBlock, out List<DrvParameter> parametersForSingle);

                List<ReadSingleResult> readResults = new List<ReadSingleResult>();
                
                if (!Parameter8585NotPresent)
                {
                    // If there are parameters marked for single read then execute single reads before block read
                    // A single read with undetermined return code is used inside of the block read to check if the link is valid but this
                    // closes the connection. So this sequence provides proper handling when client also wants to get the link status value
                    // inside of a block read.
                    readResults.AddRange(await Task.WhenAll(parametersForSingle.Select(ReadParameterAsync)).ConfigureAwait(false));

                    // Only block items reach the proxy here; single items were read above.
                    var result = await this.adsProxyLinkObject.ReadParametersAsync(parametersForBlock).ConfigureAwait(false);

                    if (result is ReadBlockSpecificResult blockResult)
                    {
                        if (blockResult.ReadBlockResultCustom != null)
                        {
                            // Entries without a value are read again one at a time and placed
                            // before the entries that have values, so the result order can differ
                            // from the request order.
                            readResults.AddRange(
                                blockResult.ReadBlockResultCustom.ReadResults.Where(res =>
                                    res.Value == null).Select(async res => await this.ReadParameterAsync(res.Parameter)).Select(task => task.Result)
                                .Concat(blockResult.ReadBlockResultCustom.ReadResults.Where(res =>
                                    res.Value != null)));
                        }
                        else if (blockResult?.ReadBlockResultCustom == null && 
                                 blockResult?.IsBlockReadSupported == false)
                        {
                            //load paramters separately due to device and gateway is to old
                            readResults.AddRange(await Task.WhenAll(parametersForBlock.Select(ReadParameterAsync)).ConfigureAwait(false));
                        }
                    }
                }
                else
                {                    
                    // The direct protocol gets the full ungrouped list and returns at once,
                    // skipping the event and offline checks below.
                    ReadBlockResult result = await this.adsProtocolObject.ReadParametersAsync(paramList).ConfigureAwait(false);

                    return result;
                }
                
                // The event is raised only when every result came from the device.
                if (readResults.All(res => res.IsFromDevice))
                    this.FireCommunicationOccurred();

                // The link goes offline only when every result is a connection error; a mix of
                // good and failed results keeps it online. The distinct codes are joined into the
                // reason, so codes 5, 5 and 7 give "5,7".
                if (readResults.Any() && readResults.All(res => res.Result.IsConnectionError))
                {
                    var msg = string.Join(",", readResults.Where(res => res.Result.IsConnectionError).Select(res => res.Result.ErrorCode).Distinct());
                    await this.SetOffline(string.Format(TextData.DriverCommonOfflineReasonReturnCode, msg, nameof(ReadParametersAsync))).ConfigureAwait(false);
                }

                return new ReadBlockResult(readResults);
            }
            catch (Exception ex)
            {
                Log.Create().Level(LogLevel.Warning).Text(this.ToString()).Text(TextData.ExceptionOccured).Error(ex).Write();
                await this.SetOfflineByExceptionAsync(ex).ConfigureAwait(false);
                throw;
            }
        }

        /// <summary>
        /// Groups the by block transfer.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="paramList">Parameters to be grouped.</param>
        /// <param name="isBlock">Predicate to detect if a parameter is a "block" item."</param>
        /// <param name="parametersForBlock">The parameters for block.</param>
        /// <param name="parametersForSingle">The parameters for single.</param>
        private void GroupByBlockTransfer<T>(IEnumerable<T> paramList, Predicate<T> isBlock,
            out List<T> parametersForBlock, out List<T> parametersForSingle)
        {
            // Items are split by the predicate's true or false key. A key with no items is missing
            // from the dictionary, so an empty list is used for it.
            var parameterDictionary = paramList
                .GroupBy(i => isBlock(i))
                .Select(g => new { useBlock = g.Key, parameterList = g.ToList() })
                .ToDictionary(i => i.useBlock, i => i.parameterList);

            parametersForBlock = parameterDictionary.TryGetValue(true, out var paramsForBlock) ? paramsForBlock : new List<T>();
            parametersForSingle = parameterDictionary.TryGetValue(false, out var paramsForSingle) ? paramsForSingle : new List<T>();

            //For single element block transfer is unnecessary overhead
            if (parametersForBlock.Count == 1)
            {
                parametersForSingle.Add(parametersForBlock.Single());
                parametersForBlock.Clear();
            }
        }

        /// <summary>
        /// Writes a parameter synchronously.
        /// </summary>
        /// <param name="valuePerParameter">The parameter with its value to be written.</param>
        /// <returns>Task.</returns>
        public async Task<WriteSingleResult> WriteParameterAsync(WriteSingleRequest valuePerParameter)
        {
            try
            {
                var res = await this.adsProtocolObject.WriteParameterAsync(valuePerParameter).ConfigureAwait(false);
                if (res.IsFromDevice)
                    this.FireCommunicationOccurred();

                if (res.Result.IsConnectionError)
                {
                    await this.SetOffline(string.Format(TextData.DriverCommonOfflineReasonReturnCode, res.Result.ErrorCode, nameof(WriteParameterAsync))).ConfigureAwait(false);
                }

                return res;
            }
            catch (Exception ex)
            {
                Log.Create().Level(LogLevel.Warning).Text(this.ToString)
                    .Text(TextData.ExceptionWhileWritingParameter, valuePerParameter.Parameter.Index, valuePerParameter.Parameter.SubIndex, valuePerParameter.Value)
                    .Write();
                await this.SetOfflineByExceptionAsync(ex).ConfigureAwait(false);
                throw;
            }
        }      

        /// <inheritdoc />
        public async Task<WriteBlockResult> WriteParametersAsync(ICollection<WriteSingleRequest> valuesPerParameters)
        {
            // Grouping and ordering follow the same rules as ReadParametersAsync.
            this.GroupByBlockTransfer(valuesPerParameters.ToList(), 
                p => p.Parameter.DataType.FitsIntoBlock() && p.Parameter.Index != 15990, 
                out List<WriteSingleRequest> parametersForBlock, out List<WriteSingleRequest> parametersForSingle);

            var writeResults = new List<WriteSingleResult>();

            if (!this.Parameter8585NotPresent)
            {
                // If there are parameters marked for single write then execute single writes before block write
                // This is necessary if single write should be forced for specific parameters. E.g. if any parameter has to be not buffered but present
                // in the device flash memory before the following write operations are done = KillDeviceAndResetPendingParameters
                writeResults.AddRange(await Task.WhenAll(parametersForSingle.Select(WriteParameterAsync)).ConfigureAwait(false));

                // Only block items reach the proxy; a failure in a single write above has already
                // taken the link offline inside WriteParameterAsync.
                var result = await this.adsProxyLinkObject.WriteParametersAsync(parametersForBlock).ConfigureAwait(false);

                if (result is WriteBlockSpecificResult blockResult)
                {
                    if (blockResult?.WriteBlockResultCustom != null)
                    {
                        // Results from the proxy are appended after the single-write results.
                        writeResults.AddRange(blockResult.WriteBlockResultCustom.WriteResults);
                    }
                    else if (blockResult?.WriteBlockResultCustom == null &&
                             blockResult?.IsBlockWriteSupported == false)
                    {
                        //load paramters separately due to device and gateway is to old
                        writeResults.AddRange(
                            await Task.WhenAll(parametersForBlock.Select(WriteParameterAsync))
                                .ConfigureAwait(false));
                    }
                }
            }
            else
            {
                // The direct protocol receives the original collection, not the grouped lists.
                var result = await this.adsProtocolObject.WriteParametersAsync(valuesPerParameters).ConfigureAwait(false);

                return result;
            }

            return new WriteBlockResult(writeResults);
        }

        /// <summary>
        /// Updates the is connected.
        /// </summary>
        private void UpdateIsConnected()
        {
            // Connected means both initialized and an open transport; either one being false
            // reports disconnected.
            var isConnected = this.isInitialized && 
                              this.Transport.State == ConnectionState.Connected;
            

            // ConnectionChanged is raised only when the reported value actually changes.
            if (this.IsConnected != isConnected)
            {
                this.isConnected = isConnected;

                Log.Create().Level(LogLevel.Info).Text(ToString)
                    .Text(TextData.IsConnectedStateChanged, this.isConnected)
                    .Write();

                // Listeners receive the fingerprint state from the last connect along with the new
                // connection value.
                this.ConnectionChanged?.Invoke(this, new LinkChangedEventArgs(this, this.fingerprintState, isConnected));
            }
        }

        /// <summary>
        /// Fires the communication occurred.
        /// </summary>
        private void FireCommunicationOccurred()
        {
            this.CommunicationOccurred?.Invoke(this, new CommunicationOccurredEventArgs(this));
        }

        /// <summary>
        /// Gets the is connected.
        /// </summary>
        /// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
        public bool IsConnected
        {
            // Before ConnectAsync has chosen a path, no getter is set and the link reports false.
            get { return getIsConnected?.Invoke() ?? false; }
            set { isConnected = value; }
        }

        /// <summary>
        /// Sets the LinkAdsEtherCat into the disconnected state forever. 
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <param name="method">The method.</param>
        /// <returns>Task.</returns>
        private Task SetOfflineByExceptionAsync(Exception ex, [CallerMemberName] string method = "")
        {
            Log.Create().Text(this.ToString).Error(ex).Write();

            // before the end of execution, set the state to offline ...
            return this.SetOffline(string.Format(TextData.DriverCommonOfflineReasonException, ex.GetType(), ex.GetFullMessage(), method));
        }

        /// <summary>
        /// Sets the LinkAdsEtherCat into the disconnected state forever. 
        /// </summary>
        /// <param name="reason">The reason.</param>
        /// <returns>Task.</returns>
        private async Task SetOffline(string reason)
        {
            isInitialized = false;  //so the protocol cannot operate on the transport object when the link is disconnected
            var expr = Log.Create().Level(LogLevel.Info).Text(ToString).Text(TextData.LinkSetOffline).Text(reason).StartSpan();

            // The transport is disconnected whatever its current state.
            await this.Transport.DisconnectAsync().ConfigureAwait(false);

            expr.Write();

            // Called here as well as from the transport event, so the state and event update even
            // if the transport raises no change.
            UpdateIsConnected();
        }
    }
}
