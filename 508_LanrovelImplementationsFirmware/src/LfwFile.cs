using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Firmware.Contracts.Model;

namespace Lanrovel.Implementations.Firmware
{
    /// <summary>
    /// Reads the binary LFW layout: a fixed 36-byte info block, three 100-byte text fields, a
    /// comment length, the comment, then the firmware payload.
    /// </summary>
    public class LfwFile : ILfwFileElements, IDisposable
    {
        /// <summary>
        /// Three Int32 values, the 16-byte EKZ and two more Int32 values: 4 + 4 + 4 + 16 + 4 + 4 =
        /// 36 bytes.
        /// </summary>
        private const int BinInfoSize = 36;
        /// <summary>
        /// Author name, author surname and build date, 100 bytes each.
        /// </summary>
        private const int AuthorSize = 300;
        private BinaryReader br;
        private long fileLengthExBinFile;
        private byte[] ekz;
        private int singelVerionFromLfwHeader;
        private int buildNumber;
        private byte[] authorName;
        private byte[] authorSurName;
        private byte[] buildDate;
        private byte[] comment;
        /// <summary>
        /// Provides information about the Lfw file
        /// </summary>
        public FileInfo LfwFileInfo { get; set; }

        /// <summary>
        /// Opens the specified file  for file reading.
        /// </summary>
        /// <param name="file">The complete file path to be opened</param>
        /// <returns>Indicates if the file open operation was successful</returns>
        public bool OpenExBinFile(string file)
        {
            LfwFileInfo = new FileInfo(file);
            try
            {
                // The reader stays open after this returns; CloseExBinFile or Dispose must release
                // it.
                br = new BinaryReader(File.Open(file, FileMode.Open, FileAccess.Read));
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (DirectoryNotFoundException)
            {
                return false;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates the opened LFW file 
        /// </summary>
        /// <returns>Indicates if the opened LFW file is a valid LFW file</returns>
        public bool ValidateLfw()
        {
            List<string> checkDevices = new List<string>
            {
            "93", //8400 StateMotec
            "94", //8400 TopLine
            "84", //8400 Protec
            "I3", //Excellence
            "I4", //Excellence
            "I5", //Excellence
            "IX", //i700 Servo PLC
            "CX"  //Smart Axis
            };
            if (br == null)
            {
                return false;
            }
            byte[] data;
            try
            {
                // The EKZ starts after three Int32 header values, at byte 12.
                br.BaseStream.Position = 12;
                data = br.ReadBytes(16);
                // Rewinds so that ScanHeader, which reads sequentially, starts at the first header
                // field.
                br.BaseStream.Position = 0;
            } 
            catch (Exception)
            {
                return false;
            }
            // Characters 3 and 4 of the EKZ hold the device code, the same two characters
            // TargetSystem matches on. A file shorter than 16 bytes past offset 12 may yield a short
            // string, which is rejected.
            string ekzText = ByteArrayToString(data);
            if (ekzText.Length < 5)
            {
                return false;
            }
            string filecontent = ekzText.Substring(3, 2);
            return checkDevices.Contains(filecontent);
        }

        /// <summary>
        /// Processes the LFW file
        /// </summary>
        /// <returns>-1 if an error occurred</returns>
        public int ProcessLfw()
        {
            // The payload is read only for the channel-dependent target systems; for all others a
            // successful header scan alone returns 0.
            int result = ScanHeader();
            if (result == 0)
            {
                if (TargetType.ChanneldependentVariants == TargetSystem || TargetType.ChanneldependentVariantsSmartAxisMK == TargetSystem)
                {
                    return ScanData();
                }
            }
            return result;
        }

        /// <summary>
        /// Finsihes the LFW file processing by closing reader
        /// </summary>
        public void CloseExBinFile()
        {
            if (br != null)
            {
                br.Close();
                br = null;
            }
        }

        #region Properties

        /// <summary>
        /// Provides the length of the LFW firmware file in bytes
        /// </summary>
        /// <value>The length of the LFW firmware file</value>
        public long LengthExBinFile => fileLengthExBinFile;
        /// <summary>
        /// Provides the EKZ code of the LFW file  e.g. S3640I340I0S00xxU1T001K000
        /// </summary>
        /// <value>The complete EKZ code of the LFW file</value>
        public string Ekz => ByteArrayToString(ekz);
        /// <summary>
        /// Provides the LFWs file firmware version e.g. 1.2
        /// </summary>
        /// <value>The firmware version</value>
        public string FwVersion
        {
            get
            {
                // Characters 9 and 10 of the EKZ give the major and minor digits, e.g. "1" and "2"
                // become "1.2".
                StringBuilder result = new StringBuilder(Ekz.Substring(9, 1));
                result.Append(".");
                result.Append(Ekz.Substring(10, 1));
                return result.ToString();
            }
        }
        /// <summary>
        /// Provides the model, for example E84DPC4141S0123L0I4I0SV1U1T001K000 --> E84D
        /// </summary>
        /// <value>The model</value>
        public string Model => Ekz.Substring(3, 5);
        /// <summary>
        /// Provide s the variant, for example for E84DPC4141S0123L0I4I0SV1U1T001K000 --> C4141S01xxU1T001
        /// </summary>
        /// <value>The variant e.g. C5010S00xx_U1_T001</value>
        public string Variant
        {
            get
            {
                // Takes 11 characters from index 3 and masks positions 7 and 10 with 'x', so
                // variants differing only in those characters compare equal.
                StringBuilder sb = new StringBuilder(Ekz.Substring(3, 11));
                sb[10] = 'x';
                sb[7] = 'x';
                return sb.ToString();
            }
        }
        /// <summary>
        /// Provides the leading version of the LFW file
        /// </summary>
        /// <value>The leading version</value>
        public int MainVersionFromLfwHeader => singelVerionFromLfwHeader;
        /// <summary>
        /// Provides the building number of the LFW file
        /// </summary>
        /// <value>The buiding number</value>
        public int BuildNumber => buildNumber;
        /// <summary>
        /// Provides the author name who worte the firmware
        /// </summary>
        /// <value>The author name</value>
        public string AuthorName => ByteArrayToString(authorName);
        /// <summary>
        /// Provides the surname of the authorsurname
        /// </summary>
        /// <value>The author surname</value>
        public string AuthorSurName => ByteArrayToString(authorSurName);
        /// <summary>
        /// Provides the firmware building data
        /// </summary>
        /// <value>The building data</value>
        public string BuildDate => ByteArrayToString(buildDate);
        /// <summary>
        /// Built anew on every access, so each of the *Extended properties and Content re-parses
        /// the comment bytes.
        /// </summary>
        public ExtendedCommentData ExtendedComment => new ExtendedCommentData(comment, FwVersion, Variant, TargetSystem);

        public uint HeaderSize { get; private set; }
        
        public string VariantExtended => ExtendedComment.VariantName;
        public string FullVersion => ExtendedComment.FullVersion;
        public string CommentExtended => ExtendedComment.Comment;
        /// <summary>
        /// Provides the target system for the current loaded firmware file
        /// </summary>
        /// <value>The target system</value>
        public TargetType TargetSystem
        {
            get
            {
                // Reset on every call; the last matching comparison decides, and codes outside the
                // list stay Unknown.
                _TargetSystem = TargetType.Unknown;
                string device = Model.Substring(0, 2);
                if (string.Compare(device, "93", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _TargetSystem = TargetType.I93_Motec;
                }
                if (string.Compare(device, "94", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _TargetSystem = TargetType.I94_Topline;
                }
                if(string.Compare(device, "84", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _TargetSystem = TargetType.I84_Protec;
                }
                if (string.Compare(device, "I3", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(device, "I4", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(device, "I5", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _TargetSystem = TargetType.IMotion_Excellence;
                }
                if (string.Compare(device, "IX", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _TargetSystem = TargetType.ChanneldependentVariants;
                }
                if (string.Compare(device, "CX", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _TargetSystem = TargetType.ChanneldependentVariantsSmartAxisMK;
                }

                return _TargetSystem;
            }
        }
        /// <summary>
        /// Scans and provides the LFWs file firmware data
        /// </summary>
        /// <returns>-1 if an error occurred</returns>
        private int ScanData()
        {
            // The payload is everything after the header; HeaderSize is only set once ScanHeader
            // has finished without error.
            long dataSize = LengthExBinFile - HeaderSize;
            if (dataSize <= 0)
            {
                return -1;
            }
            if (br == null || !br.BaseStream.CanRead || !br.BaseStream.CanSeek)
            {
                return -1;
            }
            try
            {
                br.BaseStream.Position = HeaderSize;

                // The cast to int limits the payload read to 2 GB.
                BinData = new ReadOnlyCollection<byte>(br.ReadBytes((int)dataSize));
            }
            catch (ArgumentOutOfRangeException)
            {
                // Return codes: -1 no usable stream or no payload, 1 bad argument or size, 2 end
                // of stream, 3 I/O error, 4 not supported.
                return 1;
            }
            catch (IOException)
            {
                return 3;
            }
            catch (NotSupportedException)
            {
                return 4;
            }
            return 0;
        }
        /// <summary>
        /// Provides the firmware data stream
        /// </summary>
        /// <value>The firmware data</value>
        public ReadOnlyCollection<byte> BinData { get; set; }
        /// <summary>
        /// Provides the content of the firmware, specifies what kind of production firmware is 
        /// </summary>
        /// <value>The content of the firmware</value>
        public ushort Content => ExtendedComment.Content;
        /// <summary>
        /// Scans and processes the header of the current LFW file
        /// </summary>
        /// <returns>-1 if an error occurred</returns>
        private int ScanHeader()
        {
            HeaderSize = 0;
            if (br == null || !br.BaseStream.CanRead || !br.BaseStream.CanSeek)
            {
                return -1;
            }
            fileLengthExBinFile = br.BaseStream.Length;
            try
            {
                // Field order must match the file layout exactly; the unnamed reads skip fields
                // that are not used.
                singelVerionFromLfwHeader = br.ReadInt32();
                buildNumber = br.ReadInt32();
                br.ReadInt32();
                ekz = new byte[16];
                ekz = br.ReadBytes(16);
                br.ReadInt32();
                br.ReadInt32();
            }
            catch (ArgumentOutOfRangeException)
            {
                return 1;
            }
            catch (EndOfStreamException)
            {
                return 2;
            }
            catch (IOException)
            {
                return 3;
            }
            try
            {
                authorName = new byte[100];
                authorName = br.ReadBytes(100);
                
                authorSurName = new byte[100];
                authorSurName = br.ReadBytes(100);

                buildDate = new byte[100];
                buildDate = br.ReadBytes(100);
            }
            catch (ArgumentOutOfRangeException)
            {
                return 1;
            }
            catch (IOException)
            {
                return 3;
            }
            try
            {
                br.ReadUInt32();
                uint commentSize = br.ReadUInt32();
                // A comment length larger than the bytes left would read past the end, so it is
                // rejected as a size error.
                if (commentSize > br.BaseStream.Length - br.BaseStream.Position)
                {
                    return 1;
                }

                comment = new byte[commentSize];
                comment = br.ReadBytes((int)commentSize);

                // Fixed info block, the author fields, two UInt32 values and the comment, e.g. a
                // 64-byte comment gives 36 + 300 + 8 + 64 = 408.
                HeaderSize = 36 + 300 + 4 + 4 + commentSize;
            }
            catch (ArgumentOutOfRangeException)
            {
                return 1;
            }
            catch (IOException)
            {
                return 3;
            }
            return 0;
        }

        private TargetType _TargetSystem = TargetType.Unknown;
        #endregion



        #region Helper Functions
        private static string ByteArrayToString(byte [] arr)
        {
            // Bytes are decoded as UTF-8 without trimming, so fixed-size fields keep any padding
            // bytes they contain.
            return new UTF8Encoding().GetString(arr);
        }
        #endregion

        #region IDisposeable

        /// <summary>
        /// Closes the reader but leaves br set, unlike CloseExBinFile.
        /// </summary>
        public void Dispose()
        {
            if (br != null)
                br.Close();
        }

        #endregion
    }
}
