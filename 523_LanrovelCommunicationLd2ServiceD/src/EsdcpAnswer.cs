/*
 * Parses an ESDCP answer frame from a byte array. The constructor checks the size, the frame
 * header and the command in turn. IsValid is set only once all three pass. For Identity and
 * ConfigAcknowledged answers, it then reads the options that follow to fill the address fields and
 * device name. ReadOptions yields options lazily until their summed length reaches the header
 * Length. GetIpAddress picks the first matching 4-byte IPv4 option.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp
{
    /// <summary>
    ///     Description of EsdcpAnswer.
    /// </summary>
    public class EsdcpAnswer
    {
        #region Constructors

        public EsdcpAnswer(byte[] data, ushort expectedSize, EsdcpCommand expectedCmd)
        {
            // Defaults so rejected frames keep empty values; MacAddress has no default and stays
            // null if parsing stops before it is read.
            DefaultGateway = Array.Empty<byte>();
            IpAddress = Array.Empty<byte>();
            DeviceName = "";
            SubnetMask = Array.Empty<byte>();
            using (var memStream = new MemoryStream(data))
            {
                if (memStream.Length < expectedSize
                    && expectedSize != Constants.SizeDoNotCare)
                    return;

                using (var binReader = new BinaryReader(memStream))
                {
                    var esdcpFrameHeader = binReader.ReadNetOrderUInt32();
                    if (esdcpFrameHeader != Constants.EsdcpFrameHeader)
                        return;

                    // These values are discarded but must still be consumed so the reader reaches
                    // the command field.
                    binReader.ReadNetOrderUInt16();
                    MacAddress = binReader.ReadBytes(6);
                    binReader.ReadNetOrderUInt16();
                    binReader.ReadUInt16();
                    binReader.ReadUInt16();
                    Command = (EsdcpCommand) binReader.ReadNetOrderUInt16();
                    // Accepts an exact match, any command under DoNotCare, or ConfigAcknowledged
                    // or ConfigRejected when ConfigResp is expected.
                    if (Command != expectedCmd
                        && expectedCmd != EsdcpCommand.DoNotCare
                        && (expectedCmd != EsdcpCommand.ConfigResp
                            || (Command != EsdcpCommand.ConfigAcknowledged
                                && Command != EsdcpCommand.ConfigRejected)))
                        return;

                    Length = binReader.ReadNetOrderUInt16();
                    // Valid means the header was accepted; the payload may still be empty or its
                    // options unreadable.
                    IsValid = true;
                    if (Length <= 0)
                        return;

                    // Skips 32 bytes before the options start.
                    binReader.ReadBytes(16); // "unused";
                    binReader.ReadBytes(16);
                    // Other commands remain valid but keep the empty defaults.
                    if (Command != EsdcpCommand.Identity && Command != EsdcpCommand.ConfigAcknowledged)
                        return;

                    // Materialized so each lookup below reuses the same options instead of reading
                    // the stream again.
                    var options = ReadOptions(binReader, Length).ToArray();
                    DefaultGateway = GetIpAddress(options, EsdcpOpt.GatewayAddress);
                    IpAddress = GetIpAddress(options, EsdcpOpt.IpAddress);
                    SubnetMask = GetIpAddress(options, EsdcpOpt.NetMask);
                    DeviceName = options.Where(o => o.Code == EsdcpOpt.DeviceName &&
                                                    o.Data.Length > 0)
                                        .Select(o => Encoding.UTF8.GetString(o.Data,
                                                                              0,
                                                                              o.Data.Length))
                                        .DefaultIfEmpty("")
                                        .FirstOrDefault();
                }
            }
        }

        #endregion

        #region Properties

        public EsdcpCommand Command { get; }

        public byte[] DefaultGateway { get; }

        public string DeviceName { get; }

        public byte[] IpAddress { get; }

        public bool IsValid { get; }

        public ushort Length { get; }

        public byte[] MacAddress { get; }

        public byte[] SubnetMask { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null when no option matches, which overwrites the empty default.
        /// </summary>
        private byte[] GetIpAddress(EsdcpOption[] options, EsdcpOpt code)
        {
            return options.Where(o => o.Code == code &&
                                      o.Type == EsdcpType.Ipv4 &&
                                      o.Data.Length == 4)
                          .Select(o => o.Data)
                          .FirstOrDefault();
        }

        /// <summary>
        /// Adds each option's FullLength: 1 for Nop, otherwise 4 plus data. For example, with
        /// length 14, two 8-byte options give sums of 8 and 16, so reading stops after the second.
        /// </summary>
        private IEnumerable<EsdcpOption> ReadOptions(BinaryReader binReader, int length)
        {
            var optionsLength = 0;
            do
            {
                EsdcpOption option;
                try
                {
                    option = new EsdcpOption(binReader);
                    optionsLength += option.FullLength;
                }
                catch
                {
                    // Any read failure, such as hitting the end of the stream, ends the sequence
                    // with the options read so far.
                    yield break;
                }

                // Nop options count toward the length but are not returned.
                if (!option.IsEmpty)
                    yield return option;
            } while (optionsLength < length);
        }

        #endregion
    }
}
