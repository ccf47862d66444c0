namespace Lanrovel.Implementations.Firmware
{
    using Engineering;
    using Engineering.Firmware.Contracts.Model;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Used to read the comment string inside the C8400 or C9400 LFW firmware files.
    /// </summary>
    public class ExtendedCommentData
    {
        /// <summary>The 9400 size of an ekz information</summary>
        private const int C9400EkzSize = 6;

        /// <summary>The 9400 size of a version information</summary>
        private const int C9400VersionSize = 11;

        /// <summary>The length of the ident string information.</summary>
        private const int CIdentStringLength = 2;

        /// <summary>The c84_00 header information version section tag</summary>
        private const string C8400HeaderInfoTag = "8400 Bin-File-Info";

        /// <summary>The c84_00 ex header information version section tag</summary>
        public const string CExHeaderInfoTag = "Ext. Bin-File-Info";

        /// <summary>The length of the c84_00 header information version section</summary>
        private const int C8400HeaderInfoTagLen = 18;

        /// <summary>The length of the content section for the comment string
        /// in the EX types of the C8400 and C9400 LFW files</summary>
        private const int CContentLength = 4;

        /// <summary>The length of the number of files section for the comment string
        /// in the EX types of the C8400 and C9400 LFW files</summary>
        private const int CNumFilesLength = 4;

        /// <summary>The length of a ex comment data string</summary>
        private const int C8400ExEntryLength = 33;

        /// <summary>The length of a section of the old EX types in the C8400 and C90400 LFW files</summary>
        private const int C8400OldFormatExEntryLength = 53;

        /// <summary>The mask for the "used" part of the Content value</summary>
        private const uint CMaskContentInfo = 0x1FFF;

        /// <summary>The content flag for the new 8400 Format</summary>
        private const uint CNew8400Format = 0x1000;

        /// <summary>The maximum usable bits in the CMaskContentInfo</summary>
        private const int CMaxUsableBits = 12;

        /// <summary>
        /// Holds the max number of variants depending on the current controller.
        /// This information we need to check whether there are more variants as
        /// shown for a given controller.
        /// </summary>
        private IDictionary<uint, uint> MaxVariantsOfController;

        /// <summary>Initializes a new instance of the <see cref="ExtendedCommentData"/> class.</summary>
        /// <param name="comment">The comment section utf8 encoded LFW comment string block information.</param>
        /// <param name="initialVersion">Initial Version (taken from lfw).</param>
        /// <param name="initialVariant">Initial Variant (taken from lfw <see cref="LfwFileExtended.VariantName"/> or generated in c9400).</param>
        /// <param name="target">Type of target (can be either c8400 or c9400).</param>
        public ExtendedCommentData(byte[] comment, string initialVersion, string initialVariant, TargetType target)
        {
            // Only a variant name that names neither an _EX_ nor an _EY_ type sets this flag; it
            // then keeps the given variant name and skips reading the ident string length and
            // ident string.
            bool detect8400Versionbug = !string.IsNullOrEmpty(initialVariant) && !initialVariant.Contains("_EX_") && !initialVariant.Contains("_EY_");
            var encoder = new UTF8Encoding();
            // Prc8400 and unknown targets leave the header unparsed, so FileEntries stays null and
            // GetMaxNumberOfVariantsForController returns 0 for every controller.
            switch (target)
            {
                case TargetType.Prc8400:
                    // early development version - only create minimal information from version and variantname
                    FullVersion = initialVersion;
                    VariantName = initialVariant;
                    Comment = encoder.GetString(comment);
                    return;
                case TargetType.Cpc9400:
                case TargetType.Pld9400:
                case TargetType.Iso9400:
                case TargetType.Pph9400:
                case TargetType.Ppm9400:
                    break;
                default:
                    return;
            }

            // Header:     ident (06) + version (11) + ident string length (02) + ident string
            // Extension:  8400 Bin-File-Info (or for new format Ext. Bin-File-Info) + mode /info version +  length  + content
            int commentTextPos = 0;
            // The fixed header is read by position: 6 bytes ident, 11 bytes version, then a 2
            // digit ident string length.
            Identifier = encoder.GetString(comment, commentTextPos, C9400EkzSize);
            commentTextPos += C9400EkzSize;
            FullVersion = encoder.GetString(comment, commentTextPos, C9400VersionSize);
            commentTextPos += C9400VersionSize;
            // A version that does not split into four dot-separated parts ends parsing here,
            // leaving VariantName, Comment and FileEntries unset.
            if (FullVersion.Split('.').Length != 4)
            {
                return;
            }

            VariantName = initialVariant;
            if (!detect8400Versionbug)
            {
                // Read ident string length
                var count = Convert.ToInt32(encoder.GetString(comment, commentTextPos, CIdentStringLength), CultureInfo.InvariantCulture);
                commentTextPos += CIdentStringLength;
                var identString = encoder.GetString(comment, commentTextPos, count);
                var version = FullVersion.Replace('.', '_');
                VariantName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", identString, version.Substring(0, 5));
                commentTextPos += count;
            }

            string infoString = string.Empty;
            // The check is strict, so a tag that ends exactly at the end of the buffer is not read
            // and falls to the default branch, which keeps the rest as Comment.
            if (commentTextPos + CExHeaderInfoTag.Length < comment.Length)
            {
                infoString = encoder.GetString(comment, commentTextPos, CExHeaderInfoTag.Length);
            }

            switch (infoString)
            {
                // Both tags are 18 characters long, which is why C8400HeaderInfoTagLen advances
                // the position for either case.
                case C8400HeaderInfoTag:
                    // if there were a 8400 Bin-File-Info section (irrespectively whether there are multiple sections or
                    // not) it means that this is the OLD or MID format
                    commentTextPos += C8400HeaderInfoTagLen;
                    if (!TagCheck(comment, commentTextPos))
                    {
                        return;
                    }

                    commentTextPos++;                                                                               // ';'

                    InfoVersion = 0;
                    InfoSectionLength = C8400ExEntryLength;
                    break;
                case CExHeaderInfoTag:
                    commentTextPos += C8400HeaderInfoTagLen;
                    if (!TagCheck(comment, commentTextPos))
                    {
                        return;
                    }

                    commentTextPos++;                                                                               // Version/Mode: ';'

                    // The info version and the two length bytes are raw binary values, not digit
                    // text, and the length is read high byte first.
                    InfoVersion = comment[commentTextPos];                                                          // Version: Bin-File-Info version

                    commentTextPos++;                                                                               // ';'

                    InfoSectionLength = (ushort)(comment[commentTextPos] << 8);                                     // Length: High-Byte
                    commentTextPos++;
                    InfoSectionLength |= comment[commentTextPos];                                                   // Length: Low-Byte
                    commentTextPos++;
                    break;
                default:
                    Comment = encoder.GetString(comment, commentTextPos, comment.Length - commentTextPos);
                    return;
            }

            // Content is four decimal digits; if they do not parse, Content stays 0 and the
            // new-format bit test below is false.
            var conValue = encoder.GetString(comment, commentTextPos, CContentLength);
            commentTextPos += CContentLength;
            ushort numFiles;
            if (ushort.TryParse(conValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out numFiles))
            {
                Content = numFiles;
            }

            // The new-format bit 0x1000 is tested on the decimal value, so for example "4096" sets
            // it while "1000" does not.
            var newFormat = (Content & CNew8400Format) == CNew8400Format;
            if (!TagCheck(comment, commentTextPos))
            {
                return;
            }
            commentTextPos++;

            if (newFormat)
            {
                // Read number of files
                var numValue = encoder.GetString(comment, commentTextPos, CNumFilesLength);
                commentTextPos += CNumFilesLength;

                ushort numFromLfw;
                if (ushort.TryParse(numValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out numFromLfw))
                {
                    NumberOfFiles = numFromLfw;
                }

                // check char for delimiter ';'
                if (!TagCheck(comment, commentTextPos))
                {
                    return;
                }
                commentTextPos++;
            }

            // build list of files build by comment entries
            var list = new List<ILfwFileSingle>();

            #region C8400HeaderInfoTag (Old Format)

            // From here on, entries are read from fixed offsets after the header and any bytes
            // past them are kept as free Comment text.
            if (infoString == C8400HeaderInfoTag)
            {
                // OLD format, this case files has only the header information and no new extended extension
                if (newFormat)
                {
                    // The size test keeps the slices below inside the buffer; when it fails,
                    // FileEntries stays null.
                    if ((NumberOfFiles * C8400ExEntryLength) > (comment.Length - commentTextPos))
                    {
                        return;
                    }

                    // The free comment is whatever follows the NumberOfFiles fixed 33 byte
                    // entries.
                    Comment = encoder.GetString(comment, commentTextPos + ((int)NumberOfFiles * C8400ExEntryLength), (int)(comment.Length - commentTextPos - (NumberOfFiles * C8400ExEntryLength)));
                    var firstController = true;
                    uint controller = 0;
                    var usedField = new BitField();
                    usedField.FillField();
                    usedField.Mask = Content;

                    this.MaxVariantsOfController = new Dictionary<uint, uint>();

                    // files
                    for (int i = 0; i < NumberOfFiles; i++)
                    {
                        var restComment = encoder.GetString(comment, commentTextPos + (i * C8400ExEntryLength), C8400ExEntryLength);
                        if (firstController)
                        {
                            // A new controller is taken from the used-field bit mask only after
                            // the previous controller's last variant has been seen.
                            controller = LfwExtended.GetNextUsedController(usedField, controller);
                            firstController = false;
                        }

                        // new
                        var entry = ReadSection(controller, restComment, 0);
                        if (entry == null)
                        {
                            return;
                        }

                        uint nextVariant = 0;
                        if (i < (NumberOfFiles - 1))
                        {
                            // Looking ahead at the next entry's variant number is how the end of a
                            // controller's run is detected, because the entries carry no
                            // controller field.
                            var preview = encoder.GetString(comment, commentTextPos + ((i + 1) * C8400ExEntryLength), C8400ExEntryLength);
                            nextVariant = this.GetVariantNumberOfNextFile(preview);
                        }

                        // A zero variant, or a next variant that does not rise (including 0 for
                        // the last entry), closes the current controller. Add throws if the same
                        // controller closes twice.
                        if (entry.VariantNo == 0 || nextVariant <= entry.VariantNo)
                        {
                            // we are at the last variant of firmware for the controller. Add this now to the dictionary
                            this.MaxVariantsOfController.Add(controller, entry.VariantNo);
                            firstController = true;
                        }

                        list.Add(entry);
                    }

                    FileEntries = new ReadOnlyCollection<ILfwFileSingle>(list);
                    return;
                }

                // old or too short
                if (C8400OldFormatExEntryLength > (comment.Length - commentTextPos))
                {
                    return;
                }

                Comment = encoder.GetString(comment, commentTextPos + C8400OldFormatExEntryLength, comment.Length - commentTextPos - C8400OldFormatExEntryLength);

                // PRC, CON and APP
                var restComment2 = encoder.GetString(comment, commentTextPos, C8400OldFormatExEntryLength);
                for (int i = 0; i < 3; i++)
                {
                    // PRC, CON, APP
                    uint controller = 0;
                    // The index only takes the values 0 to 2, so case 3 never runs and index 1
                    // keeps controller 0.
                    switch (i)
                    {
                        case 0:
                            controller = 1;
                            break;
                        case 2:
                            controller = 2;
                            break;
                        case 3:
                            controller = 1;
                            break;
                    }

                    LfwFileExtended entry = new LfwFileExtended(controller);
                    // Each slot is 8 hex size digits, ';', 8 hex checksum digits, then ';' for all
                    // but the last slot. For example, slot 1 starts at character 18.
                    var firmwareSizeStr = restComment2.Substring(i * C8400HeaderInfoTagLen, 8);
                    uint firmwareSize;
                    if (uint.TryParse(firmwareSizeStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out firmwareSize))
                    {
                        entry.FirmwareSize = firmwareSize;
                    }

                    if (!TagCheck(restComment2.Substring(8 + (i * C8400HeaderInfoTagLen), 1)))
                    {
                        return;
                    }

                    var checkSumStr = restComment2.Substring(9 + (i * C8400HeaderInfoTagLen), 8);
                    uint checkSum;
                    if (uint.TryParse(checkSumStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checkSum))
                    {
                        entry.FirmwareChecksum = checkSum;
                    }

                    // The last slot has no trailing separator, so the check is skipped for i == 2.
                    if (i < 2 && !TagCheck(restComment2.Substring(17 + (i * C8400HeaderInfoTagLen), 1)))
                    {
                        return;
                    }

                    list.Add(entry);
                }

                FileEntries = new ReadOnlyCollection<ILfwFileSingle>(list);
                return;
            }
            #endregion

            #region CExHeaderInfoTag (New Formats)

            // new
            if (!newFormat)
            {
                return;
            }

            // The section length comes from the header bytes, so the entry stride here is
            // InfoSectionLength and not the fixed 33.
            if ((NumberOfFiles * InfoSectionLength) > (comment.Length - commentTextPos))
            {
                return;
            }

            Comment = encoder.GetString(comment, commentTextPos + ((int)NumberOfFiles * InfoSectionLength), (int)(comment.Length - commentTextPos - (NumberOfFiles * InfoSectionLength)));

            list = new List<ILfwFileSingle>();
            var firstControllerOriginal = true;
            uint controllerOriginal = 0;
            var usedFieldOriginal = new BitField();
            usedFieldOriginal.FillField();
            usedFieldOriginal.Mask = Content;

            this.MaxVariantsOfController = new Dictionary<uint, uint>();

            // files
            for (int i = 0; i < NumberOfFiles; i++)
            {
                var restComment2 = encoder.GetString(comment, commentTextPos + (i * InfoSectionLength), InfoSectionLength);
                if (firstControllerOriginal)
                {
                    controllerOriginal = LfwExtended.GetNextUsedController(usedFieldOriginal, controllerOriginal);
                    firstControllerOriginal = false;
                }

                var entry = ReadSection(controllerOriginal, restComment2, InfoVersion);
                if (entry == null)
                {
                    return;
                }

                uint nextVariant = 0;
                if (i < (NumberOfFiles - 1))
                {
                    var preview = encoder.GetString(comment, commentTextPos + ((i + 1) * InfoSectionLength), InfoSectionLength);
                    nextVariant = this.GetVariantNumberOfNextFile(preview);
                }

                // This is the same controller grouping as in the old-format loop; a repeated
                // controller makes Add throw.
                if (entry.VariantNo == 0 || nextVariant <= entry.VariantNo)
                {
                    this.MaxVariantsOfController.Add(controllerOriginal, entry.VariantNo);
                    // we are at the last variant of firmware for the controller. Add this now to the dictionary
                    firstControllerOriginal = true;
                }

                list.Add(entry);
            }

            FileEntries = new ReadOnlyCollection<ILfwFileSingle>(list);
            #endregion
        }

        /// <summary>
        /// Gets the variant number of next file.
        /// </summary>
        /// <param name="preview">The preview (should be the next file entry, will check on variant.</param>
        /// <returns>returns a value of the variant number that represents more variants as planned for the given controller number.</returns>
        private uint GetVariantNumberOfNextFile(string preview)
        {
            // the first characters should be tyhe variant number
            uint nextVariant;
            // A failed parse leaves 0, which the caller treats as the end of the current
            // controller.
            uint.TryParse(preview.Substring(0, 3), NumberStyles.Integer, CultureInfo.InvariantCulture, out nextVariant);
            return nextVariant;
        }

        /// <summary>
        /// Checks if the given information is a extended LFW type comment or not
        /// </summary>
        /// <param name="comment">The comment which should be checked</param>
        /// <param name="pos">The current position within the comment block</param>
        /// <returns>true if the character at the position is the extended LFW type information</returns>
        private static bool TagCheck(byte[] comment, int pos)
        {
            var encoder = new UTF8Encoding();
            // Only one byte is decoded, so a multibyte UTF-8 character at this position never
            // matches ';'.
            var postComment = encoder.GetString(comment, pos, 1);
            if (string.Compare(postComment, ";", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the given information is a extended LFW type comment or not
        /// </summary>
        /// <param name="tag">The information which will be checked.</param>
        /// <returns>true if the tag contains the extended LFW tag information.</returns>
        private static bool TagCheck(string tag)
        {
            if (string.Compare(tag, ";", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Read a LFW comment section and fill the <see cref="LfwFileExtended"/> and store it as a entry in the returnlist.
        /// </summary>
        /// <param name="controller">The controller number (PRC=1 or CON=2).</param>
        /// <param name="restComment">The comment section.</param>
        /// <param name="infoVersion">Version of bin info (MID or NEW).</param>
        /// <returns>A new LfwFile entry.</returns>
        private static ILfwFileSingle ReadSection(uint controller, string restComment, byte infoVersion)
        {
            LfwFileExtended entryForComments = new LfwFileExtended(controller);

            // bin file number
            uint variantValue;
            // Entry layout: 3 digit variant, ';', 8 hex size, ';', 8 hex checksum, ';', then
            // version-specific fields.
            if (uint.TryParse(restComment.Substring(0, 3), NumberStyles.Integer, CultureInfo.InvariantCulture, out variantValue))
            {
                entryForComments.VariantNo = variantValue;
            }

            if (!TagCheck(restComment.Substring(3, 1)))
            {
                // Both callers stop parsing on a null entry and leave FileEntries unset.
                return null;
            }

            // firmware size
            uint firmwareSize;
            if (uint.TryParse(restComment.Substring(4, 8), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out firmwareSize))
            {
                entryForComments.FirmwareSize = firmwareSize;
            }

            if (!TagCheck(restComment.Substring(12, 1)))
            {
                return null;
            }

            // check sum
            uint checkSum;
            if (uint.TryParse(restComment.Substring(13, 8), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checkSum))
            {
                entryForComments.FirmwareChecksum = checkSum;
            }

            if (!TagCheck(restComment.Substring(21, 1)))
            {
                return null;
            }

            // Info version 0 has a 10 digit decimal interface id ending at character 32, which
            // fits the 33 character entry.
            if (infoVersion == 0)
            {
                // HardwareInterfaceId
                uint hardwareInterfaceId;
                if (uint.TryParse(restComment.Substring(22, 10), NumberStyles.Integer, CultureInfo.InvariantCulture, out hardwareInterfaceId))
                {
                    entryForComments.HardwareInterfaceId = hardwareInterfaceId;
                    entryForComments.HardwareIdentString = string.Empty;
                }

                if (!TagCheck(restComment.Substring(32, 1)))
                {
                    return null;
                }
            }
            else
            {
                // HardwareIdentString
                entryForComments.HardwareIdentString = restComment.Substring(22, C8400HeaderInfoTagLen);
                if (!TagCheck(restComment.Substring(40, 1)))
                {
                    return null;
                }

                // MinBootLoaderVersion
                entryForComments.MinBootLoaderVersion = restComment.Substring(41, C8400HeaderInfoTagLen);
                if (!TagCheck(restComment.Substring(59, 1)))
                {
                    return null;
                }
            }

            return entryForComments;
        }

        /// <summary>Gets the comment.</summary>
        public string Comment { get; internal set; }

        /// <summary>Gets the identifier.</summary>
        public string Identifier { get; internal set; }

        /// <summary>Gets the full version.</summary>
        public string FullVersion { get; internal set; }

        /// <summary>Gets the name of the variant.</summary>
        public string VariantName { get; internal set; }

        /// <summary>Gets the info version.</summary>
        public byte InfoVersion { get; internal set; }

        /// <summary>Gets the length of the info section.</summary>
        public ushort InfoSectionLength { get; internal set; }

        /// <summary>Gets the content.</summary>
        public ushort Content { get; internal set; }

        /// <summary>Gets the number of files.</summary>
        public uint NumberOfFiles { get; internal set; }

        /// <summary>Gets the file entries.</summary>
        public Engineering.IReadOnlyCollection<ILfwFileSingle> FileEntries { get; internal set; }

        /// <summary>
        /// Returns how many variants you could find for the given controller.
        /// </summary>
        /// <param name="currentController">The current controller.</param>
        /// <returns>The number of variants assigned to the given controller.</returns>
        public uint GetMaxNumberOfVariantsForController(uint currentController)
        {
            // This returns 0 when the header was never parsed or the controller never closed a
            // variant run.
            if (this.MaxVariantsOfController != null && this.MaxVariantsOfController.Any() && this.MaxVariantsOfController.ContainsKey(currentController))
            {
                return this.MaxVariantsOfController[currentController];
            } 

            return 0;
        }
    }
}
