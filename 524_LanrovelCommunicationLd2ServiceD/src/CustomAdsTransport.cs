namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat
{
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
    using Lanrovel.Logging.Contracts;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// This class will serve as a Transport for Drive
    /// </summary>
    public class CustomAdsTransport : IDataTransport, IDisposable
    {
        /// <summary>
        /// Transport Ads contract definition
        /// </summary>
        private readonly IDataTransport transportAdsEtherCat;

        /// <summary>
        /// The read parameter
        /// </summary>
        private const char ReadParameter = 'R';

        /// <summary>
        /// The write parameter
        /// </summary>
        private const char WriteParameter = 'W';

        /// <summary>
        /// The file operation
        /// </summary>
        private const char FileOperation = 'F';

        /// <summary>
        /// A value indicating whether object is disposed or not
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomAdsTransport"/> class.
        /// </summary>
        /// <param name="config">Ads Configuration</param>
        /// <param name="log">Lanrovel logger</param>
        /// <param name="connectionAddress">AdsConnectionAddress</param>
        public CustomAdsTransport(IAdsEtherCatConfiguration config, ILog log, AdsConnectionAddress connectionAddress)
        {
            this.transportAdsEtherCat = new TransportAdsEtherCat(config, log, connectionAddress);
            // Inner connection events are forwarded with the inner transport as sender, so
            // subscribers see that object rather than this wrapper.
            this.transportAdsEtherCat.ConnectionChanged += this.TransportAdsEtherCat_ConnectionChanged;
        }

        /// <summary>
        /// Gets a value indicating whether parameter 8585 is present or not
        /// </summary>
        public bool Parameter8585NotPresent
        {
            get
            {
                // Both this property and the State setter cast to TransportAdsEtherCat, which
                // holds because the constructor always creates that type.
                return ((TransportAdsEtherCat)this.transportAdsEtherCat).Parameter8585NotPresent;
            }
        }

        /// <summary>
        /// Get or Sets Connection State
        /// </summary>
        public ConnectionState State
        {
            get => this.transportAdsEtherCat.State;
            set => (this.transportAdsEtherCat as TransportAdsEtherCat).State = value;
        }

        /// <summary>
        /// the name of the event we are going to call if communication is broken or restored
        /// </summary>
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// Event is FIRED when the connection state of the inner transport is changed
        /// </summary>
        /// <param name="sender">Inner transport</param>
        /// <param name="e">ConnectionStateChangedEventArgs</param>
        private void TransportAdsEtherCat_ConnectionChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            this.ConnectionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Disconnects the Ads Client
        /// </summary>
        /// <returns>Task</returns>
        public async Task DisconnectAsync()
        {
            await this.transportAdsEtherCat.DisconnectAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Disposes the TransportAdsEtherCatClass
        /// </summary>
        public void Dispose()
        {
            // Guarded by isDisposed so repeated Dispose calls dispose the inner transport once;
            // the ConnectionChanged handler is not detached.
            if (!this.isDisposed)
            {
                this.transportAdsEtherCat?.Dispose();
                this.isDisposed = true;
            }
        }

        /// <summary>
        /// Receives the data from TransportAdsEtherCat object
        /// </summary>
        /// <param name="bufferSize">Buffer size</param>
        /// <param name="timeout">Time out</param>
        /// <returns>ReadFrameResult</returns>
        public async Task<ReadFrameResult> ReceiveFrameAsync(int bufferSize, int timeout)
        {
            return await this.transportAdsEtherCat.ReceiveFrameAsync(bufferSize, timeout).ConfigureAwait(false);
        }

        /// <summary>
        /// Transmits the command to TransportAdsEtherCat object
        /// </summary>
        /// <param name="data">Data as bytes</param>
        /// <param name="timeout">Timeour</param>
        /// <returns>WriteFrameResult</returns>
        public async Task<WriteFrameResult> TransmitFrameAsync(byte[] data, int timeout)
        {
            // Reads the first byte, so an empty array throws IndexOutOfRangeException; a null
            // array throws NullReferenceException.
            char firstChar = (char)data[0];

            // Frames already starting with 'R' or 'W' go out unchanged; anything else is treated
            // as a file operation and gets one leading 'F' byte. For example a 5-byte frame
            // starting 'X' becomes 6 bytes, 'F' followed by the original 5.
            if (firstChar != ReadParameter && firstChar != WriteParameter)
            {
                byte[] newData = new byte[data.Length + 1];
                newData[0] = (byte)FileOperation;
                Buffer.BlockCopy(data, 0, newData, 1, data.Length);
                data = newData;
            }

            return await this.transportAdsEtherCat.TransmitFrameAsync(data, timeout).ConfigureAwait(false);
        }

        /// <summary>
        /// TryConnect the Ads Client
        /// </summary>
        /// <returns>Task</returns>
        public async Task<bool> TryConnectAsync()
        {
            return await this.transportAdsEtherCat.TryConnectAsync().ConfigureAwait(false);
        }
    }
}
