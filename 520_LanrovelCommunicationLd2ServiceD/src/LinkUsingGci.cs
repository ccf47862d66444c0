using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Lanrovel.Communication.Ld2.Service.Driver.Common.Resources;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Requests;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Common
{
    public abstract class LinkUsingGci : ILink
    {
        protected readonly ILog Log;
        protected readonly Lazy<IProtocol> protocolGci;
        private readonly DrvParameter readTestParameter;
        private string fingerprint;
        private FingerprintState fingerprintState;
        private bool isInitialized;

        protected LinkUsingGci(ILog log, IGciProtocolFactory protocolFactory, Ld2.Service.Contracts.IConnectionAddress address,
            IGciConfiguration config)
        {
            this.Address = address;
            this.fingerprintState = FingerprintState.FirstTime;
            this.Log = log;
            // Fixed test parameter read after a successful protocol init. Its result decides
            // whether the link counts as initialised.
            this.readTestParameter = new DrvParameter(4096, 0, SoltanoDataType.Ui2);
            // The protocol and the transport event subscription are created on first use of Value.
            // This defers access to the abstract Transport until the derived constructor has run.
            // Dispose relies on IsValueCreated to know whether there is anything to unsubscribe.
            this.protocolGci = new Lazy<IProtocol>(() =>
            {
                var p = protocolFactory.Create(config, this.Transport);
                this.Transport.ConnectionChanged += this.Transport_ConnectionChanged;
                return p;
            });
        }

        protected abstract IDataTransport Transport { get; }

        protected abstract Task<string> ReadFingerprintAsync();

        public event EventHandler<CommunicationOccurredEventArgs> CommunicationOccurred;

        public event EventHandler<LinkChangedEventArgs> ConnectionChanged;

        public Ld2.Service.Contracts.IConnectionAddress Address { get; }

        public IFileProtocol FileAccess => this.protocolGci.Value.FileAccess;

        public string Fingerprint
        {
            get => this.fingerprint;
            private set
            {
                // The state is decided before the new value is stored, so it compares the previous
                // fingerprint with the incoming one. On the first read the previous value is null,
                // which gives New. A later different value gives UpdateUserparameter and an
                // identical one gives Equal.
                if (string.IsNullOrEmpty(this.fingerprint))
                {
                    this.fingerprintState = FingerprintState.FirstTime;
                }
                else if (this.fingerprint == value)
                {
                    this.fingerprintState = FingerprintState.Unchanged;
                }
                else
                {
                    this.fingerprintState = FingerprintState.Changed;
                }

                this.fingerprint = value;
            }
        }

        public bool IsConnected { get; private set; }

        public async Task ConnectAsync()
        {
            var expr = this.Log.Create().DeferredLevel(LogLevel.Information)
                            .Text(this.ToString).Text(TextData.LinkTest1, this.Address, DateTime.UtcNow)
                            .StartSpan();
            try
            {
                //Get device fingerprint
                this.Fingerprint = await this.ReadFingerprintAsync().ConfigureAwait(false);

                //Init protocol
                var initResult = await this.protocolGci.Value.InitializeAsync(this.Fingerprint).ConfigureAwait(false);
                // Records the init result on the deferred log entry. The entry is written in the
                // finally block.
                expr.Set("InitResult", initResult);

                if (initResult == ProtocolInitResult.Initialized)
                {
                    // Read testdata to check if userparameters need migration
                    // OperationCodeNotSupported is also not an error, but no UserParameters
                    var readResult = await this.ReadParameterAsync(this.readTestParameter).ConfigureAwait(false);

                    // The test read doubles as a capability probe. A NotSupported answer still
                    // counts as initialised, because it only means the device has no user
                    // parameters. Any other failure leaves the link uninitialised, and the finally
                    // block then disconnects it.
                    this.isInitialized = readResult.Result.Success
                        || readResult.Result.ErrorClass == SoltanoErrorCategory.Device;
                }
                else
                {
                    // Any init result other than Connected or Error counts as initialised without
                    // the probe read. IsConnected still depends on the transport state afterwards.
                    this.isInitialized = initResult != ProtocolInitResult.Failed;
                }
            }
            catch (Exception e)
            {
                this.isInitialized = false;
                expr.Error(e);
            }
            finally
            {
                // Runs on success, failure and exception alike. A half-initialised link must not
                // leave the transport open, so the transport is closed whenever initialisation did
                // not succeed but the connection is still up.
                if (!this.isInitialized && this.Transport.State == ConnectionState.Connected)
                {
                    await this.Transport.DisconnectAsync().ConfigureAwait(false);
                }

                // Recomputes from isInitialized and the transport state. ConnectionChanged is
                // raised only if the value actually flipped.
                this.UpdateIsConnected();

                expr.Text(TextData.LinkTest2, this.IsConnected, this.Fingerprint, this.fingerprintState).Write();
            }
        }

        public void Dispose()
        {
            // Runs before the early return so subscribers get a final state change even if the
            // protocol was never created.
            this.isInitialized = false;
            this.UpdateIsConnected();

            if (!this.protocolGci.IsValueCreated)
            {
                return;
            }

            // Unsubscribes before disposing the protocol, so that disconnect notifications raised
            // during disposal no longer reach this link.
            this.Transport.ConnectionChanged -= this.Transport_ConnectionChanged;
            this.protocolGci.Value.Dispose();
        }

        /// <summary>
        /// Do KeepAlive task to keep connection alive to the device, if no data communication is done, to prevent connection closing by device
        /// </summary>
        /// <param name="duration">future time, while keep alive command is send to device</param>
        /// <returns></returns>
        public async Task DoKeepAliveAsync(TimeSpan duration)
        {
            try
            {
                await this.protocolGci.Value.SendKeepAliveAsync(duration).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                this.Log.Create().Level(LogLevel.Error).Text(this.ToString)
                    .Text(TextData.LinkRunningKeepAlive).Error(e).Write();

                // Keep-alive failures are logged and take the link offline but are not rethrown,
                // unlike read and write failures.
                await this.SetOfflineByExceptionAsync(e).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Read a single parameter from device (with permission check).
        /// </summary>
        /// <param name="p">Description of the Parameter to read.</param>
        /// <returns>Result of the operation, including the value (as byte array) of the parameter.</returns>
        /// <exception cref="ConnectionErrorDetectedException">Detected during NetworkStream read/write process.</exception>
        /// <exception cref="DriverException">Some problem in your use of the driver detected.</exception>
        /// <exception cref="SerializingReceiveTimeoutException">Timeout occurred while receive and process an answer (GCI header told us, that an answer is coming).</exception>
        public async Task<ReadSingleResult> ReadParameterAsync(DrvParameter p)
        {
            try
            {
                var res = await this.protocolGci.Value.ReadParameterAsync(p).ConfigureAwait(false);
                if (res.IsFromDevice)
                {
                    this.FireCommunicationOccurred();
                }

                if (res.Result.IsConnectionError)
                {
                    // Connection-level error codes take the link offline, but the result is still
                    // returned to the caller instead of throwing.
                    await this.SetOffline(string.Format(TextData.DriverCommonOfflineReasonReturnCode, res.Result.ErrorCode, "ReadParameterAsync")).ConfigureAwait(false);
                }

                return res;
            }
            catch (Exception e)
            {
                // Any exception takes the link offline first and is then rethrown unchanged to the
                // caller.
                await this.SetOfflineByExceptionAsync(e).ConfigureAwait(false);
                throw;
            }
        }

        /// <summary>
        /// Read a list of parameters from device (with permission check).
        /// </summary>
        /// <param name="parameters">List of requests with operationcode</param>
        /// <returns>Result of the operation, including the values (as byte array) for each parameter.</returns>
        /// <exception cref="ConnectionErrorDetectedException">Detected during NetworkStream read/write process.</exception>
        /// <exception cref="DriverException">Some problem in your use of the driver detected.</exception>
        /// <exception cref="SerializingReceiveTimeoutException">Timeout occurred while receive and process an answer (GCI header told us, that an answer is coming).</exception>
        public virtual async Task<ReadBlockResult> ReadParametersAsync(IEnumerable<DrvParameter> parameters)
        {
            try
            {
                // Materialised once so the enumerable is not enumerated again by the protocol.
                var paramList = parameters.ToList();
                var res = await protocolGci.Value.ReadParametersAsync(paramList).ConfigureAwait(false);
                // CommunicationOccurred is raised at most once per block, even when several
                // results came from the device.
                if (res.ReadResults.Any(r => r.IsFromDevice))
                {
                    this.FireCommunicationOccurred();
                }

                if (!res.ReadResults.Any(r => r.Result.IsConnectionError))
                {
                    return res;
                }

                // Only distinct connection error codes are joined into the offline reason. For
                // example, results with codes 5, 5 and 7 give "5,7".
                var codes = string.Join(",", res.ReadResults.Where(r => r.Result.IsConnectionError).Select(r => r.Result.ErrorCode).Distinct());
                await SetOffline(string.Format(TextData.DriverCommonOfflineReasonReturnCode, codes, nameof(ReadParametersAsync))).ConfigureAwait(false);

                return res;
            }
            catch (Exception e)
            {
                await SetOfflineByExceptionAsync(e).ConfigureAwait(false);
                throw;
            }
        }

        /// <summary>
        /// Returns information about the link.
        /// </summary>
        /// <returns>Link infos.</returns>
        public override string ToString() { return string.Format(TextData.ToStringLinkUsingGci, this.Address); }

        /// <summary>
        /// Writes a single parameter in device (with permission check).
        /// </summary>
        /// <param name="valuePerParameter">Single request including ModuleIndex, the operation code, SOLTANO address, value array and BCD flag</param>
        /// <returns></returns>
        /// <exception cref="ConnectionErrorDetectedException">Detected during NetworkStream read/write process.</exception>
        /// <exception cref="DriverException">Some problem in your use of the driver detected.</exception>
        /// <exception cref="SerializingReceiveTimeoutException">Timeout occurred while receive and process an answer (GCI header told us, that an answer is coming).</exception>
        public async Task<WriteSingleResult> WriteParameterAsync(WriteSingleRequest valuePerParameter)
        {
            try
            {
                var res = await this.protocolGci.Value.WriteParameterAsync(valuePerParameter).ConfigureAwait(false);
                if (res.IsFromDevice)
                {
                    this.FireCommunicationOccurred();
                }

                if (res.Result.IsConnectionError)
                {
                    await this.SetOffline(string.Format(TextData.DriverCommonOfflineReasonReturnCode, res.Result.ErrorCode, "WriteParameterAsync")).ConfigureAwait(false);
                }

                return res;
            }
            catch (Exception e)
            {
                await this.SetOfflineByExceptionAsync(e).ConfigureAwait(false);
                throw;
            }
        }

        /// <summary>
        /// Write a list of parameters in device. The operationcode is linked to the parameter.
        /// </summary>
        /// <param name="valuesPerParameter">List of requests with operationcode</param>
        /// <returns>Result of the operation, including the operation code and ModuleIndex.</returns>
        /// <exception cref="ConnectionErrorDetectedException">Detected during NetworkStream read/write process.</exception>
        /// <exception cref="DriverException">Some problem in your use of the driver detected.</exception>
        /// <exception cref="SerializingReceiveTimeoutException">Timeout occurred while receive and process an answer (GCI header told us, that an answer is coming).</exception>
        public virtual async Task<WriteBlockResult> WriteParametersAsync(ICollection<WriteSingleRequest> valuesPerParameter)
        {
            try
            {
                var res = await protocolGci.Value.WriteParametersAsync(valuesPerParameter).ConfigureAwait(false);
                if (res.WriteResults.Any(r => r.IsFromDevice))
                {
                    FireCommunicationOccurred();
                }

                if (!res.WriteResults.Any(r => r.Result.IsConnectionError))
                {
                    return res;
                }

                var errCodes = string.Join(",", res.WriteResults.Where(r => r.Result.IsConnectionError).Select(r => r.Result.ErrorCode).Distinct());
                await SetOffline(string.Format(TextData.DriverCommonOfflineReasonReturnCode, errCodes, nameof(WriteParametersAsync))).ConfigureAwait(false);

                return res;
            }
            catch (Exception e)
            {
                await SetOfflineByExceptionAsync(e).ConfigureAwait(false);
                throw;
            }
        }

        private void FireCommunicationOccurred()
        {
            // Raised synchronously on the calling thread.
            this.CommunicationOccurred?.Invoke(
                this,
                new CommunicationOccurredEventArgs(this));
        }

        private async Task SetOffline(string reason)
        {
            // Cleared before disconnecting. Transport events fired during DisconnectAsync then
            // already compute IsConnected as false.
            this.isInitialized = false;

            var expr = this.Log.Create().Level(LogLevel.Information).Text(this.ToString).Text(TextData.LinkSetOffline)
                            .Text(reason).StartSpan();
            await this.Transport.DisconnectAsync().ConfigureAwait(false);

            expr.Write();
            // Called explicitly after disconnecting, because the transport may not raise
            // ConnectionChanged for this disconnect.
            this.UpdateIsConnected();
        }

        /// <summary>
        /// The method parameter is filled by the compiler with the calling member's name for the
        /// offline reason.
        /// </summary>
        private Task SetOfflineByExceptionAsync(Exception ex, [CallerMemberName] string method = "")
        {
            this.Log.Create().Text(this.ToString).Error(ex).Write();

            return this.SetOffline(string.Format(TextData.DriverCommonOfflineReasonException, ex.GetType(), ex.GetFullMessage(), method));
        }

        private void Transport_ConnectionChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // Uses the state carried by the event rather than reading Transport.State again.
            this.UpdateIsConnected(e.StateOfConnection);
        }

        /// <summary>
        /// IsConnected requires both a completed initialisation and a connected transport. The
        /// event fires only on a change of that combined value.
        /// </summary>
        private void UpdateIsConnected()
        {
            var isConnected = this.isInitialized &&
                              this.Transport.State == ConnectionState.Connected;

            if (isConnected == this.IsConnected)
            {
                return;
            }

            this.IsConnected = isConnected;
            this.ConnectionChanged?.Invoke(
                this,
                new LinkChangedEventArgs(this, this.fingerprintState, isConnected));
        }

        /// <summary>
        /// Same rule as the parameterless overload, but it takes the state from a transport event.
        /// </summary>
        private void UpdateIsConnected(ConnectionState state)
        {
            var isConnected = this.isInitialized &&
                              state == ConnectionState.Connected;

            if (isConnected == this.IsConnected)
            {
                return;
            }

            this.IsConnected = isConnected;
            this.ConnectionChanged?.Invoke(
                this,
                new LinkChangedEventArgs(this, this.fingerprintState, isConnected));
        }
    }
}
