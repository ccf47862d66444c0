using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ExtensionSafetyOnline;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
    internal static class CommandGroups
    {
        /// <summary>
        /// Request group number for sub node communication; the reply group is this value plus 128
        /// (28 + 128 = 156).
        /// </summary>
        public const ushort SubNodeCommunication = 28;
        public const ushort SubNodeCommunicationResp = 156;
    }


    /// <summary>
    /// E.g. 771 Service is icomplete
    /// </summary>
    internal static class Level7ReplyErrors
    {
        /// <summary>
        /// Errors reported by the standard controller's service layer itself, before the request
        /// reaches the sub node handler.
        /// </summary>
        public const ushort ErrL7TagMissing = 768;
        public const ushort ErrL7UnknownCmdGroup = 769;
        public const ushort ErrL7UnknownCmd = 770;
        public const ushort ErrL7Incomplete = 771;
    }

    /// <summary>
    /// Commands for subnode communication
    /// </summary>
    internal static class SubNodeCommCommands
    {
        /// <summary>
        /// Command: determines the number of suitable F-SPS/DI and it's bus types
        /// </summary>
        public const ushort CheckSubNode = 1;

        /// <summary>
        /// Command: transmit a service to the F-SPS/DI
        /// </summary>
        public const ushort TransmitService = 2;
    }

    /// <summary>
    /// Error codes the SNC send as service reply
    /// </summary>
    internal static class SubNodeSrvReplyErrors
    {
        /// <summary>
        /// Success
        /// </summary>
        public const ushort Ok = 0x0000;

        /// <summary>
        /// Non specific failure
        /// </summary>
        public const ushort ErrFailed = 0x0001;

        /// <summary>
        /// The submitted IP address is invalid
        /// </summary>
        public const ushort ErrAddressInvalid = 0x0002;

        /// <summary>
        /// The SNC was not yet initialized.
        /// </summary>
        public const ushort ErrServiceProviderNotInitialized = 0x0003;

        /// <summary>
        /// The SNC ervice handler could not be registered at the standard communication
        /// </summary>
        public const ushort ErrServiceProviderStart = 0x0004;

        /// <summary>
        /// The driver (f-sps at the standard communication) is invalid
        /// </summary>
        public const ushort ErrDriverInvalid = 0x0005;

        /// <summary>
        /// The driver (f-sps at the standard communication) is already registered
        /// </summary>
        public const ushort ErrDriverAlreadyRegistered = 0x0006;

        /// <summary>
        /// The service was forwarded to the wrong driver (f-sps at the standard communication)
        /// </summary>
        public const ushort ErrDriverMismatch = 0x0007;

        /// <summary>
        /// The standard communication is not fully initialized yet
        /// </summary>
        public const ushort ErrBushandlerNotInitialized = 0x0008;

        /// <summary>
        ///  An error occured while reading the received / creating the reply to the SNC service
        /// </summary>
        public const ushort ErrReaderFailed = 0x0009;

        /// <summary>
        /// An error occured while writing the reply to the SNC service
        /// </summary>
        public const ushort ErrWriterFailed = 0x000A;

        /// <summary>
        /// The communication to the F-SPS/DI is not open
        /// </summary>
        public const ushort ErrCommNotOpen = 0x000B;

        /// <summary>
        /// The Service we want to send to the F-SPS is greater than the current communication buffer.
        /// </summary>
        public const ushort ErrFSpsService2Big = 0x000C;

        /// <summary>
        /// An send error occured while sending the request to the F-SPS/DI.
        /// </summary>
        public const ushort ErrFSpsSend = 0x000D;

        /// <summary>
        /// A timeout occured while sending the request to the F-SPS.
        /// </summary>
        public const ushort ErrFSpsSendTimeout = 0x000E;

        /// <summary>
        /// The opening of the channel after the last send attempt failed.
        /// </summary>
        public const ushort ErrFSpsSendAndReopen = 0x000F;

        /// <summary>
        /// A receive error occured while sending the request to the F-SPS/DI.
        /// </summary>
        public const ushort ErrFSpsReply = 0x0010;

        /// <summary>
        /// A timeout occured while sending the request to the F-SPS.
        /// </summary>
        public const ushort ErrFSpsReplyTimeout = 0x0011;

        /// <summary>
        /// A general error occured which should not be possible in normal operation.
        /// </summary>
        public const ushort ErrFSpsState = 0x0012;

        /// <summary>
        /// Reported for a failed scan of the safety controller.
        /// </summary>
        public const ushort ErrScanFailed = 0x0013;

        public const ushort ErrScanTimeout = 0x0014;
    }

    /// <summary>
    /// Bus type values a sub node scan can report.
    /// </summary>
    internal static class SubNodeScanTypes
    {
        public const ushort EtherCAT = 0x0001;
        public const ushort SingleShm = 0x0002;
    }

    /// <summary>
    /// Errors which ar in the SNC service by itself
    /// </summary>
    internal static class SubNodeServiceErrors
    {
        /// <summary>
        /// The SNC service is ok
        /// </summary>
        public const ushort Ok = 0x0000;

        /// <summary>
        /// The F-SPS driver is not registered at the standard communication
        /// </summary>
        public const ushort ErrDrvNotRegistered = 0x0001;

        /// <summary>
        /// The service size does not match the service header size
        /// </summary>
        public const ushort ErrServiceSizeMismatch = 0x0002;

        /// <summary>
        /// The communication buffer size is not synchronous at standard communication and F-SPS!
        /// </summary>
        public const ushort ErrServiceSizeNotSynced = 0x0003;
    }

    /// <summary>
    /// Tag numbers inside a sub node communication service; the two acknowledge tags have the high
    /// bit set (129 = 0x81, 130 = 0x82).
    /// </summary>
    internal static class SubNodeCommTags
    {
        public const int GetNumSubNodesAck = 129;
        public const int GetTransmitSvcAck = 130;

        public const int SubNodeBusType = 1;
        public const int SubNodeAlive = 2;
        public const int SubNodeAddress = 3;
        public const int SubNodeError = 4;
        public const int TransmitServiceLength = 5;
        public const int TransmitServiceData = 6;
        public const int ReplyError = 7;

        /// <summary>
        /// Tag carrying the exchange identifier that pairs a transmit reply with its request.
        /// </summary>
        public const int Id = 8;
    }

    /// <summary>
    /// Reader for the 2nd SNC service layer
    /// </summary>
    internal class TransmitSrvCustomServiceReader : IServiceReader
    {
        byte[] _abyCstReplyData;

        internal TransmitSrvCustomServiceReader(byte[] abyData)
        {
            _abyCstReplyData = abyData;
        }

        #region IServiceReader Members

        /// <summary>
        /// Not supported
        /// </summary>
        public IServiceTagEnumerator GetEnumerator()
        {
            throw new Exception("Safety does not support the standard communication tags.");
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public IServiceHeader Header
        {
            get { throw new Exception("Safety does not support the standard communication header."); }
        }

        /// <summary>
        /// Returns the complete byte array containing the F-SPS service
        /// </summary>
        public byte[] GetContent()
        {
            return _abyCstReplyData;
        }

        /// <summary>
        /// Only TargetByteOrder.Intel is valid here
        /// </summary>
        public TargetByteOrder ByteOrder
        {
            get
            {
                // The byte order is fixed as Intel; setting it always throws, even to the same
                // value.
                return TargetByteOrder.Intel;
            }
            set
            {
                throw new Exception("Safety only supports TargetByteOrder.Intel.");
            }
        }

        /// <summary>
        /// Removes the byte array
        /// </summary>
        public void Close()
        {
            // After Close or Dispose, GetContent returns null.
            _abyCstReplyData = null;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Removes the byte array
        /// </summary>
        public void Dispose()
        {
            _abyCstReplyData = null;
        }
        #endregion
    }
}
