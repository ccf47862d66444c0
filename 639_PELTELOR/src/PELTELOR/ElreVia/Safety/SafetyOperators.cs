namespace PELTELOR.ElreVia.Safety
{
    #region Using Directives

    using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
    #endregion

    /// <summary>
    /// Helper methods and definitions for SafetyUtils
    /// </summary>
    /// <remarks>
    /// CONV OpCodes depend on their type parameters:
    /// ToBool               for boolean type outputs
    /// ChkVal               for numeric to numeric conversions, or if the input type is larger than the output type
    /// NormVal              otherwise
    /// </remarks>
    internal static class SafetyOperators
    {
        /// <summary>
        /// Check if an opcode is extended by the bit 0x10000
        /// </summary>
        /// <param name="opCode">opCode</param>
        /// <param name="nRest">the part of the opcolde above the base opcode type</param>
        /// <returns>yes, if opcode is extended</returns>
        internal static bool OpIsExtended( SafetyOpCodes opCode, int nRest)
        {
            // The extended bit can be in the opcode itself or in nRest. If either has it, the in
            // and out types are swapped.
            return (  0 != ( opCode & ( SafetyOpCodes) 0x10000)) || ( 0 != ( nRest & 0x10000));
        }

        /// <summary>
        /// The first safety conversion type
        /// </summary>
        /// <param name="nRest">the bits above the plain opcode</param>
        /// <returns>The from type of the conversion</returns>
        internal static CodeFormatBaseType ConversionType1( int nRest)
        {
            // Bits 8..15 of nRest hold the first type. That is the input type unless the opcode is
            // extended.
            return (CodeFormatBaseType) ( 0xFF & ( nRest>>8));
        }

        /// <summary>
        /// The second safety conversion type
        /// </summary>
        /// <param name="nRest">the bits above the plain opcode</param>
        /// <returns>The to type of the conversion</returns>
        internal static CodeFormatBaseType ConversionType2( int nRest)
        {
            return (CodeFormatBaseType) ( 0xFF & nRest );
        }

        /// <summary>
        /// For an extended opcode the input type comes from the low byte of nRest, and otherwise
        /// from bits 8..15.
        /// </summary>
        internal static CodeFormatBaseType ConversionInType( SafetyOpCodes opCode, int nRest)
        {
            CodeFormatBaseType type = OpIsExtended( opCode, nRest) ? ConversionType2( nRest) : ConversionType1( nRest);
            return type;
        }

        internal static CodeFormatBaseType ConversionOutType( SafetyOpCodes opCode, int nRest)
        {
            CodeFormatBaseType type = OpIsExtended( opCode, nRest) ? ConversionType1( nRest) : ConversionType2( nRest);
            return type;
        }

        internal static string ConversionName( SafetyOpCodes opCode, int nRest)
        {
            // Builds a name like INT_TO_DINT from the enum names of the two types, so renaming an
            // enum member changes this text.
            return ConversionInType( opCode, nRest).ToString() + "_TO_" + ConversionOutType( opCode, nRest).ToString();
        }

        internal static void CreateConversion( CodeFormatBaseType fromType, CodeFormatBaseType toType, out SafetyOpCodes opCode, out CodeFormatBaseType type1, out CodeFormatBaseType type2)
        {
            // A boolean target always gives ToBool, whatever the input type, and this check comes
            // before the numeric one.
            if( SafetyTypes.IsBooleanType( toType)) 
            {
                opCode = SafetyOpCodes.ToBool;
                type1 = fromType;
                type2 = toType;
            } 
            else if( SafetyTypes.IsNumericType( fromType) && SafetyTypes.IsNumericType( toType)) 
            {
                opCode = SafetyOpCodes.ChkVal;
                type1 = fromType;
                type2 = toType;
            } 
            else 
            {
                // Types that are not both numeric are chosen by width: a narrowing conversion
                // needs a value check, and an equal or wider target only normalizes. type1 is
                // always the source and type2 always the target.
                if( SafetyTypes.BitSize( fromType) > SafetyTypes.BitSize( toType))
                {
                    opCode = SafetyOpCodes.ChkVal;
                    type1 = fromType;
                    type2 = toType;
                } 
                else 
                {
                    opCode = SafetyOpCodes.NormVal;
                    type1 = fromType;
                    type2 = toType;
                }
            }
        }
    }
}
