/*
 * Exchanges GCI request and reply telegrams with a device through one raw item on the connection's
 * channel: each request is written to that item and the reply is read back from the same item. The
 * channel, the item and the maximum packet size are resolved lazily and cached. The packet size is
 * found by sending a GCI request for the device's maximum segment size, so computing it already
 * depends on the item. SendGciMessage only reports success when the reply matches its request, and
 * Dispose removes the item from the channel and clears the cached size.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Model;

namespace Lanrovel.Implementations.Communication.Gci 
{
    /// <summary>
    /// Represents a connection to a device using either the GCI protocol 
    /// or an extended form of the CAN-Protocol.
    /// </summary>
    internal class GciConnection : IGciConnection, IDisposable
    {
        readonly ICommunication communication;
        readonly IConnection connection;
        readonly ITracing tracing;

        /// <summary>
        /// Packet size used when the device's segment size cannot be obtained.
        /// </summary>
        internal const uint DefaultSegmentSize = 1024;
        /// <summary>
        /// Added to the reported segment size to form the packet size unless GetPacketSize sets
        /// hasCanProtocolGatewayEssentials; a reported 1000 then gives 1028.
        /// </summary>
        internal const uint HeaderSize = 28;

        /// <summary>
        /// Code and subcode of the raw item definition that carries the GCI telegrams.
        /// </summary>
        const int ItemCode = 15990;
        const int ItemSubCode = 0;

        public const string Key = "GciConnection";

        /// <summary>
        /// Initializes a new instance of the <see cref="GciConnection"/> class.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="connection">The connection.</param>
        public GciConnection(ICommunication communication, IConnection connection)
        {
            this.communication = communication;
            this.connection = connection;

            this.tracing = SystemManager.GetTracing(this);
        }

        IChannel channel;
        IChannel Channel
        {
            get
            {
                // Cached on first access, so a later change to the connection's Channel is not
                // picked up by this instance.
                if (this.channel == null)
                {
                    this.channel = this.connection.Channel;
                }

                return this.channel;
            }
        }

        IItem item;
        IItem Item
        {
            get
            {
                // If creating or adding the item fails, the error is only traced: item stays null,
                // callers receive null, and the next access tries again.
                if (this.item == null)
                {
                    var result = this.communication.CreateItemDefinitionByCode(connection, ItemCode, ItemSubCode, ItemDataType.Raw, 0);

                    if (!result.HasError)
                    {
                        var gciItemDefinition = result.ResultObject;
                        gciItemDefinition.IsActive = false;

                        var result2 = this.communication.AddItem(this.Channel, gciItemDefinition);

                        if (!result2.HasError)
                        {
                            item = result2.ResultObject;
                        }
                        else
                        {
                            this.tracing.Error("Could not add gci item: {0}", result2.ErrorObject);
                        }
                    }
                    else
                    {
                        this.tracing.Error("Could not create gci item: {0}", result.ErrorObject);
                    }
                }

                return this.item;
            }
        }

        /// <summary>
        /// Sends an io link gci request.
        /// </summary>
        /// <param name="request">The write request.</param>
        /// <returns>True if the request could be sent; Otherwise false.</returns>
        public bool SendRequest(byte[] request)
        {
            this.tracing.EnterMethod(request);
            // Any error in the write result becomes false; if the item could not be created, the
            // null Item is passed to Write as it is.
            var success = !this.communication.Write(this.Channel, this.Item, request).HasError;
            this.tracing.LeaveMethod(success);
            return success;
        }

        /// <summary>
        /// When write is an asynchronous call, reads the response of the 
        /// previous request.
        /// </summary>
        /// <returns>byte[]</returns>
        public byte[] ReadResponse()
        {
            this.tracing.EnterMethod();
            byte[] response;

            // Reads the same item the request was written to; a read error and a result object
            // that is not a byte array both produce null.
            var readResult = this.communication.Read(this.Channel, this.Item);
            if (readResult.HasError)
            {
                response = null;
            }
            else
            {
                response = readResult.ResultObject as byte[];                
            }

            this.tracing.LeaveMethod(response);
            return response;
        }

        uint packageSize;

        /// <summary>
        /// Gets the maximum packet size for GCI telegrams.
        /// </summary>
        public uint PackageSize
        {
            get
            {
                // Zero marks the size as unknown, so it is computed on first read and cached until
                // Close resets it to zero.
                if (this.packageSize == 0)
                {
                    this.packageSize = this.GetPacketSize();
                }

                return this.packageSize;
            }
        }

        /// <summary>
        /// Starts from DefaultSegmentSize and replaces it only when the segment size request
        /// succeeds; item code 200 is read as a string, and a value starting with "E94" in any case
        /// sets the flag that makes the reported segment size the packet size unchanged.
        /// </summary>
        private uint GetPacketSize()
        {
            uint packageSize = DefaultSegmentSize;
            var hasCanProtocolGatewayEssentials = false;
            try
            {
                var resultCreateItem = this.communication.CreateItemDefinitionByCode(this.connection, 200, 0, ItemDataType.VisibleString, 0);
                
                if (!resultCreateItem.HasError)
                {
                    var canFeature1Definition = resultCreateItem.ResultObject;
                    var result = communication.Read(this.Channel, canFeature1Definition);

                    if (!result.HasError)
                    {
                        hasCanProtocolGatewayEssentials = result.ResultObject.ToString().StartsWith("E94", StringComparison.OrdinalIgnoreCase);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while probing item 200 is traced and leaves the flag false, so
                // HeaderSize will be added to a successfully read segment size.
                this.tracing.Exception("Could not read C200 for GCI segment size. Continue with default.", ex);
            }

            var segmentSizeResult = this.GetSegmentSize();
            // GetSegmentSize yields null when the exchange fails without an exception and an error
            // result when one is thrown; both keep the default of 1024.
            if (segmentSizeResult != null && !segmentSizeResult.HasError)
            {
                if (hasCanProtocolGatewayEssentials)
                {
                    packageSize = segmentSizeResult.ResultObject;
                }
                else
                {
                    packageSize = segmentSizeResult.ResultObject + HeaderSize;
                }
            }

            return packageSize;
        }

        bool isDisposed;

        /// <summary>
        /// Suspends data updates for a device.
        /// </summary>
        public void SuspendUpdates()
        {
            // The suspend call goes to the communication service without any connection or channel
            // argument; ResumeUpdates reverses it by calling ResumeDataChange with false.
            this.communication.SuspendDataChange();
        }

        public void ResumeUpdates()
        {
            this.communication.ResumeDataChange(false);
        }

        public override string ToString()
        {
            return this.connection != null ? 
                string.Format(CultureInfo.InvariantCulture, "GciConnection '{0}'", this.connection.Id) : base.ToString();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        protected virtual void Dispose(bool disposing)
        {
            // Only the first Dispose call has an effect; later calls return here.
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Close runs only on the disposing path, which is the one Dispose() takes.
                this.Close();
            }

            this.isDisposed = true;
        }

        private void Close()
        {
            // Resetting to zero makes the next PackageSize read query the device again.
            this.packageSize = 0;

            if (this.item != null)
            {
                // The item is removed from the channel and the reference cleared, so a later Item
                // access would define and add a new one.
                this.communication.RemoveItem(this.Channel, this.item);
                this.item = null;
            }
        }

        /// <summary>
        /// Request a GCI message from a device.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="reply">The reply.</param>
        /// <returns></returns>
        public bool SendGciMessage(GciService request, out GciService reply)
        {
            // Writes the request bytes, reads the reply from the same item and parses it; write
            // and read failures are thrown as GciServiceFailedException and caught below, so each
            // failure inside the try ends as a false return.
            this.tracing.EnterMethod(request);
            bool result;
            string errorMessage = null;
            reply = null;

            try
            {
                var byteRequest = request.GetMessageBytes();

                result = this.SendRequest(byteRequest);
                errorMessage = null;
                if (!result)
                {
                    errorMessage = "WriteGCIItem failed!";
                    throw new GciServiceFailedException("SendGCIMessage write error!");
                }

                var byteReply = this.ReadResponse();
                result = byteReply != null;
                errorMessage = null;
                if (!result)
                {
                    errorMessage = "ReadGCIItem failed!";
                    throw new GciServiceFailedException("SendGCIMessage read error!");
                }

                reply = new GciService(byteReply);
                // A reply that parses but fails DecodeReply is still handed out through reply
                // while the method returns false.
                result = DecodeReply(request, reply);
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
                result = false;
                if (errorMessage == null)
                {
                    errorMessage = ex.Message;
                }
            }

            this.tracing.LeaveMethod(result, reply);
            return result;
        }

        /// <summary>
        /// Accepts a reply only if it has the Reply message type, echoes the request's Gsv and Gti,
        /// carries the Success state and has the P3 qualifier flag set; the first check that fails
        /// returns false.
        /// </summary>
        private static bool DecodeReply(GciService request, GciService reply)
        {
            if (reply.Gmt != (byte) GciMessageType.Reply)
            {
                return false;
            }

            // Check data service type  
            if (reply.Gsv != request.Gsv)
            {
                return false;
            }

            if (reply.Gti != request.Gti)
            {
                return false;
            }

            if (reply.State != (uint) GciServiceReplyState.Success)
            {
                return false;
            }

            if ((reply.Gmq & (byte) GciMessageQualifierFlag.P3) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends a MaximumSizeSegment request and returns the reply's P3 as the segment size; the
        /// result stays null when SendGciMessage returns false, because that method catches its own
        /// exceptions.
        /// </summary>
        internal IResult<uint> GetSegmentSize()
        {
            this.tracing.EnterService();
            IResult<uint> result = null;

            try
            {
                var requestGciService = new GciService((byte) GciDataService.MaximumSizeSegment);

                GciService responseGciService;
                if (SendGciMessage(requestGciService, out responseGciService))
                {
                    result = new Result<uint>(responseGciService.P3, null);
                }
            }
            catch (Exception ex)
            {
                this.tracing.Exception("Error in GetSegmentSize.", ex);
                result = new Result<uint>(0, ex.Message);
            }

            this.tracing.LeaveService(result);
            return result;
        }
    }
}
