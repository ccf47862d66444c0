/*
 * Reads a binary recipe stream as a series of records, each a two-byte length, a two-byte type
 * code and then that many bytes of raw value, and turns each record into a RecipeLoadedEntry
 * holding the type class and the value as literal text. Initialize must run before ReadEntries: it
 * wraps the stream, looks up the byte order from the application's reference context and gets a
 * converter that renders decimal literals. ReadEntries calls ReadEntry until the stream ends
 * cleanly between records. A truncated record, an unknown type code or an unconvertible value
 * raises RecipesFileException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Loader for binary recipe files
    /// </summary>
    public class BinaryRecipeStreamReader : IRecipeStreamReader
    {
        /// <summary>
        /// Application guid, used both to look up the byte order and for every raw-to-value
        /// conversion.
        /// </summary>
        private Guid _gdApplication;
        private BinaryReader _binReader;
        private ByteOrder _byteOrder;
        /// <summary>
        /// Set only in Initialize, so reading before Initialize fails.
        /// </summary>
        private IConverterToIEC _converter;

        /// <summary>
        /// Creates a new loader for the given application guid
        /// </summary>
        /// <param name="gdApplication">the Guid of the application for which to create the loader</param>
        public BinaryRecipeStreamReader(Guid gdApplication)
        {
            _gdApplication = gdApplication;
        }

        /// <see cref="PELTELOR.ElreVia.RecipeManObject.IRecipeStreamReader.Initialize">
        public void Initialize(Stream strSource)
        {
            _binReader = new BinaryReader(strSource, System.Text.Encoding.UTF8);
            // Throws RecipesFileException when the application has no reference context or code
            // generator, so a reader cannot be initialized without download information.
            _byteOrder = BinaryRecipesUtils.GetByteOrderCheckForReferenceInfo(_gdApplication);
            _converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.DisplayDec);
        }

        /// <see cref="PELTELOR.ElreVia.RecipeManObject.IRecipeStreamReader.OrderIsRelevant">
        public bool OrderIsRelevant { get { return true; } }

        /// <summary>
        /// Reads the recipes from a bin-recipe file. Returns the recipe as a RecipeLoadedEntries-object
        /// </summary>
        /// <returns>The recipes from the file</returns>
        public ICollection<RecipeLoadedEntry> ReadEntries()
        {
            List<RecipeLoadedEntry> liRecipes = new List<RecipeLoadedEntry>();
            // ReadEntry returns null only when the stream ends exactly at a record boundary; every
            // other read problem throws, so the loop has no other exit.
            for (; ; )
            {
                RecipeLoadedEntry entry = ReadEntry();
                if (null == entry)
                {
                    break;
                }
                liRecipes.Add(entry);
            }
            return liRecipes;
        }

        private RecipeLoadedEntry ReadEntry()
        {
            // Only the first length byte may be absent; a missing first byte marks the normal end
            // of the file.
            byte[] btLengthRaw = ReadBytesCheckedAllowFirstNotContained(2);
            if (btLengthRaw == null) return null;
            // With bytes 0x04 0x00 the length is 4 for little-endian and 1024 for big-endian.
            int iLength = GetShortFromByteArray(btLengthRaw);

            int iType = ReadShortChecked();
            // Unknown codes throw here, so the assertion below only documents the guarantee.
            IType type = GetTypeFromIecTypeCode(iType);

            Debug.Assert(type != null);

            byte[] btData = ReadBytesChecked(iLength);
            Debug.Assert(btData != null);
            string stValue = GetStringValueFromDataChecked(btData, type);

            RecipeLoadedEntry entry = new RecipeLoadedEntry();
            entry.TypeClass = type.Class;
            entry.Value = stValue;
            return entry;
        }

        private string GetStringValueFromDataChecked(byte[] btData, IType type)
        {
            Debug.Assert(btData != null);
            Debug.Assert(type != null);
            try
            {
                // Uses the same byte order as the header fields, so values are decoded the way the
                // writer encoded them.
                object o = APEnvironment.LanguageModelMgr.ConvertRaw(btData, type, _gdApplication, _byteOrder);
                return _converter.GetLiteralText(o, type.Class);
            }
            catch (Exception ex)
            {
                // Any conversion or formatting failure is reported as an invalid value in the file
                // format.
                throw new RecipesFileException(Strings.InvalidFileFormat_InvalidValue_Error, ex);
            }
        }

        private IType GetTypeFromIecTypeCode(int iTypeCode)
        {
            IType type = TypeUtilities.GetTypeFromRecipesTypeCode(iTypeCode);
            if (type == null)
            {
                throw new RecipesFileException(string.Format(Strings.UnsupportedTypeCode, iTypeCode));
            }
            return type;
        }

        private byte[] ReadBytesChecked(int iCount)
        {
            byte[] btData = _binReader.ReadBytes(iCount);
            if (btData.Length != iCount)
            {
                throw new RecipesFileException(Strings.InvalidFileFormat_Error);
            }
            return btData;
        }

        /// <summary>
        /// Separates a clean end of stream (null) from a record cut off after its first byte
        /// (exception). ReadByte signals end of stream with EndOfStreamException, which is an
        /// IOException.
        /// </summary>
        private byte[] ReadBytesCheckedAllowFirstNotContained(int iCount)
        {
            byte first = 0;
            try
            {
                first = _binReader.ReadByte();
            }
            catch (System.IO.IOException)
            {
                // stream at EoF
                return null;
            }

            byte[] btData = new byte[iCount];
            btData[0] = first;
            // A short read of the remaining bytes means the record is truncated.
            if (_binReader.Read(btData, 1, iCount - 1) != iCount - 1)
            {
                throw new RecipesFileException(Strings.InvalidFileFormat_Error);
            }
            return btData;
        }

        private int ReadShortChecked()
        {
            byte[] btData = ReadBytesChecked(2);
            return GetShortFromByteArray(btData);
        }

        /// <summary>
        /// Builds an unsigned value from 0 to 65535 with no sign extension; {0x34, 0x12} gives
        /// 0x1234 (4660) for little-endian and 0x3412 for big-endian.
        /// </summary>
        private int GetShortFromByteArray(byte[] btBytes)
        {
            System.Diagnostics.Debug.Assert(btBytes != null);
            System.Diagnostics.Debug.Assert(btBytes.Length == 2);
            if (_byteOrder == ByteOrder.LittleEndian)
            {
                return ((int)btBytes[0]) | (((int)btBytes[1]) << 8);
            }
            return ((int)btBytes[1]) | (((int)btBytes[0]) << 8);
        }
    }
}
