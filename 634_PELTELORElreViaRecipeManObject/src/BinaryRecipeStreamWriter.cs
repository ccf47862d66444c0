/*
 * Writes each recipe variable in the binary layout that the reader expects: a two-byte value
 * length, a two-byte type code and then the raw value bytes, all in the application's byte order.
 * Initalize must be called first; it wraps the destination, gets the literal parser and looks up
 * the byte order, and Finish closes the writer. WriteRecipeVariable resolves the variable's type,
 * parses its literal text, or takes the type's default when the text is empty, and converts that
 * value to raw bytes. Unsupported types or values raise RecipesFileException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Stream writer for writing a binary recipe
    /// </summary>
    public class BinaryRecipeStreamWriter : IRecipeStreamWriter
    {
        private BinaryWriter _binWriter;
        private IConverterFromIEC _converter;
        private Guid _gdApplication;
        private ByteOrder _byteOrder;

        /// <summary>
        /// Creates a new stream writer for the given application guid
        /// </summary>
        /// <param name="gdApplication">the Guid of the application for which the stream is written</param>
        public BinaryRecipeStreamWriter(Guid gdApplication)
        {
            _gdApplication = gdApplication;
        }

        /// <see cref="PELTELOR.ElreVia.RecipeManObject.IRecipeStreamWriter.Initalize">
        public void Initalize(Stream strDestination, int iTimeoutMs)
        {
            System.Diagnostics.Debug.Assert(strDestination != null);
            // Checked at run time as well, because the assertion has no effect in release builds.
            if (strDestination == null) throw new ArgumentNullException("strDestination");
            _binWriter = new BinaryWriter(strDestination, System.Text.Encoding.UTF8);
            _converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            _byteOrder = BinaryRecipesUtils.GetByteOrderCheckForReferenceInfo(_gdApplication);
        }

        /// <see cref="PELTELOR.ElreVia.RecipeManObject.IRecipeStreamWriter.Finish">
        public void Finish()
        {
            Debug.Assert(_binWriter != null, "_binWriter != null");
            // Closing the BinaryWriter flushes it and also closes the destination stream passed to
            // Initalize.
            _binWriter.Close();
        }

        /// <see cref="PELTELOR.ElreVia.RecipeManObject.IRecipeStreamWriter.WriteRecipeVariable">
        public void WriteRecipeVariable(IRecipeDefinitionObject rdo, IRecipeVariable var, IRecipe2 recipe, int nVarIndex)
        {
            Debug.Assert(_binWriter != null, "_binWriter != null");
            // nVarIndex selects the value within the recipe, while the type comes from the
            // variable itself.
            IRecipeValue val = recipe.RecipeValues[nVarIndex];
            TypeClass typeClass = var.Type;

            // The resolved type class chooses both the scalar type used for conversion and the
            // type code that is written.
            typeClass = LanguageModelUtilities.GetTypeFromXType(rdo, typeClass);

            byte[] btRaw = GetValueRaw(val, typeClass);

            Debug.Assert(btRaw != null);
            // Length, type code and data must be written in this order, since ReadEntry reads them
            // back in the same sequence.
            byte[] btLengthRaw = GetShortAsByteArray(btRaw.Length);
            _binWriter.Write(btLengthRaw, 0, btLengthRaw.Length);
            byte[] btTypeCode = GetShortAsByteArray(TypeUtilities.GetRecipesTypeCode(typeClass));
            _binWriter.Write(btTypeCode, 0, btTypeCode.Length);
            _binWriter.Write(btRaw, 0, btRaw.Length);
        }

        private byte[] GetShortAsByteArray(int iValue)
        {
            // Only the signed 16-bit range is accepted, so a 40000-byte value throws. The reader
            // decodes the field as unsigned, so lengths from 0 to 32767 read back unchanged.
            if (-32768 > iValue || 32767 < iValue) throw new RecipesFileException("Invalid value that is not in the range of an IEC-INT");

            if (_byteOrder == ByteOrder.LittleEndian)
            {
                // For 300 (0x012C), little-endian gives {0x2C, 0x01} and big-endian gives {0x01,
                // 0x2C}.
                return new byte[]{(byte)((iValue & 0xFF)), (byte)((iValue & 0xFF00) >> 8),};
            }
            return new byte[]{(byte)((iValue & 0xFF00) >> 8), (byte)((iValue & 0xFF)),};
        }

        private byte[] GetValueRaw(IRecipeValue val, TypeClass valueTypeClass)
        {
            Debug.Assert(val != null, "val != null");
            IType type = TypeUtilities.GetScalarTypeByTypeClass(valueTypeClass);
            if (null == type)
            {
                throw new RecipesFileException(string.Format(Strings.UnsupportedType, valueTypeClass, val.Value));
            }

            object valueObject;
            // A null or empty stored value is written as the type's default initial value instead
            // of being parsed.
            if (!string.IsNullOrEmpty(val.Value))
            {
                TypeClass realTypeClass;
                // The type class reported by the parser is ignored; conversion uses the scalar
                // type found above.
                _converter.GetLiteralValue(val.Value, out valueObject, out realTypeClass);
            }
            else
            {
                valueObject = TypeUtilities.GetDefaultInitValue(valueTypeClass);
            }

            try
            {
                return APEnvironment.LanguageModelMgr.ConvertToRaw(valueObject, type, _gdApplication, _byteOrder);
            }
            catch (Exception ex)
            {
                // Conversion failures are reported with the original text and the type class.
                throw new RecipesFileException(string.Format(Strings.UnsupportedValue, val.Value, valueTypeClass), ex);
            }
        }
    }
}
