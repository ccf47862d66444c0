/*
 * Turns a stored binary value back into Structured Text literal text, driven by a packed info word
 * in which each byte carries one setting. The low byte is the base type, and the second byte is
 * the number system, or unit flags for TIME. The third byte says whether a type prefix is written,
 * and the top byte counts leading zeroes. DecodeLiteralFormat picks a branch by type and builds,
 * in order, the optional prefix, the number-system tag, the zero-padded digits with underscores
 * placed by a separate layout mask and, for signed types, a leading minus. The public helpers each
 * read one field and can also be called on their own.
 */
namespace PELTELOR.ElreVia.Safety
{
    #region Using Directives

    using System;
    using System.Text;
    using System.Diagnostics.CodeAnalysis;

    using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

    #endregion

    /// <summary>
    /// Contains static methods used to convert safety values from binary data back to literal text format
    /// </summary>
    /// <remarks>
    /// There are mainly two stages of results: 
    /// a. LITERAL LEVEL, meaning the direct value as introduced in underlying ST-code, e.g.
    ///     byte#01010101_01010101 or 6987987987 or TRUE etc.
    /// b. EXPRESSION LEVEL, in addition to the literal the expression (see unary, binary operator) as introduced in the ST-Code, e.g.
    ///     byte#01010101_01010101 OR TRUE   
    /// 
    /// The decoder methods in this file will refer to the literal level and not to the expression level. 
    /// </remarks>
    public static class SafetyValueDecoder
    {
        /// <summary>
        /// decode a binary value to literal format
        /// </summary>
        /// <param name="nBinaryValue">binary value</param>
        /// <param name="nValueInfo">flags</param>
        /// <param name="nLayoutInfo">layout</param>
        /// <returns>literal value</returns>
        public static string DecodeLiteralFormat(int nBinaryValue, int nValueInfo, int nLayoutInfo) 
        {
            // The low byte selects the type; UNKNOWN, and any type no case below handles, yields
            // an empty string.
            CodeFormatBaseType baseType = (CodeFormatBaseType) ( 0xFF & nValueInfo );
            if( CodeFormatBaseType.UNKNOWN == baseType) 
            {
                return string.Empty;
            }
            StringBuilder resultSb = new StringBuilder();
            switch( baseType) 
            {
                case CodeFormatBaseType.BOOL:
                case CodeFormatBaseType.SAFEBOOL:
                    // With a prefix the value is written as a number, so 1 gives "bool#1"; without
                    // one, any non-zero value reads TRUE.
                    if( bLiteralHasPrefix( nValueInfo )) 
                    {
                        resultSb.Append( GetLiteralPrefix( baseType));
                        resultSb.Append( System.Convert.ToString( nBinaryValue));
                    } 
                    else 
                    {
                        if( 0 != nBinaryValue) 
                        {
                            resultSb.Append( "TRUE");
                        } 
                        else 
                        {
                            resultSb.Append( "FALSE");
                        }
                    }
                break;
                case CodeFormatBaseType.BYTE:
                case CodeFormatBaseType.SAFEBYTE:
                case CodeFormatBaseType.WORD:
                case CodeFormatBaseType.SAFEWORD:
                case CodeFormatBaseType.DWORD:
                case CodeFormatBaseType.SAFEDWORD:
                {
                    if( bLiteralHasPrefix( nValueInfo )) 
                    {
                        resultSb.Append( GetLiteralPrefix( baseType));
                    }
                    int numberSystem;
                    string pretag;
                    GetLiteralNumberSystem( nValueInfo, out numberSystem, out pretag);
                    resultSb.Append( pretag);
                    // Convert.ToString with base 2 or 16 prints the 32-bit two's complement
                    // pattern of a negative int, writes hex letters in lower case, and only base
                    // 10 keeps a minus sign.
                    string unformattedValue = System.Convert.ToString( nBinaryValue, numberSystem);
                    string leadingZeroes = GetLeadingZeroes( nValueInfo);
                    // Zeroes are joined to the digits before underscores are placed, so layout
                    // positions count from the first zero and not from the prefix or tag.
                    resultSb.Append( ApplyUnderscorePattern( leadingZeroes + unformattedValue, nLayoutInfo));
                    break;
                }
                case CodeFormatBaseType.INT:
                case CodeFormatBaseType.SAFEINT:
                case CodeFormatBaseType.DINT:
                case CodeFormatBaseType.SAFEDINT:
                {
                    if( bLiteralHasPrefix( nValueInfo)) 
                    {
                        resultSb.Append( GetLiteralPrefix( baseType));
                    }
                    int numberSystem;
                    string pretag;
                    GetLiteralNumberSystem( nValueInfo, out numberSystem, out pretag);
                    resultSb.Append( pretag);
                    string unformattedValue = string.Empty;
                    string signString = string.Empty; 
                    // For hex and binary, a set sign bit of the type is shown as a minus and the
                    // magnitude: a DINT of -2 in number system 16 prints "-16#2". Decimal goes
                    // through Convert.ToString, which supplies its own sign.
                    if( ( 16 == numberSystem || 2 == numberSystem)  && IsHighestBitSet( nBinaryValue, baseType)) 
                    {
                        // Widening to long first lets Abs handle int.MinValue, whose magnitude
                        // does not fit an int.
                        unformattedValue = System.Convert.ToString( System.Math.Abs( (long) nBinaryValue), numberSystem);
                        signString = "-";
                    } 
                    else 
                    {
                        unformattedValue = System.Convert.ToString( nBinaryValue, numberSystem);
                    }
                    string leadingZeroes = GetLeadingZeroes( nValueInfo);
                    resultSb.Append( ApplyUnderscorePattern( leadingZeroes + unformattedValue, nLayoutInfo));
                    // The sign goes in front of everything already built, so with a prefix the
                    // result reads "-dint#16#2".
                    resultSb.Insert( 0, signString);
                    break;
                }
                case CodeFormatBaseType.TIME:
                case CodeFormatBaseType.SAFETIME:
                    // TIME always gets its "t#" prefix, whatever the prefix byte says.
                    resultSb.Append( GetLiteralPrefix( baseType));
                    resultSb.Append( ApplyTimeFormat( nBinaryValue, nValueInfo));
                    break;
            }
            return resultSb.ToString();
        }

        private static bool IsHighestBitSet( int nValue, CodeFormatBaseType baseType)
        {
            if( CodeFormatBaseType.INT == baseType || CodeFormatBaseType.SAFEINT == baseType) 
            {
                return 0 != ( nValue & 0x8000);
            } 
            else if( CodeFormatBaseType.DINT == baseType || CodeFormatBaseType.SAFEDINT == baseType) 
            {
                // The int is sign-extended to long before masking, so this is true exactly when
                // bit 31 is set, that is, when nValue is negative.
                return 0L != ( nValue & 0x80000000L);
            } 
            else 
            {
                return false;
            }
        }

        /// <summary>
        /// apply underscore pattern
        /// 
        /// Pattern defines bit positions where underscores should appear, separating 
        /// literal segments for better readability.
        /// </summary>
        /// <param name="stBinaryValue">string input</param>
        /// <param name="nLayoutInfo">layout info as binary bit layout</param>
        /// <returns>Processed string</returns>
        public static string ApplyUnderscorePattern( string stBinaryValue, int nLayoutInfo) 
        {
            // Bit i of the layout puts an underscore at index i of the result. Positions are
            // filled from low to high over text already shifted by earlier insertions, so
            // "0101010101010101" with bits 4, 9 and 14 set gives "0101_0101_0101_0101". A bit
            // whose index exceeds the current length makes Insert throw
            // ArgumentOutOfRangeException.
            string stBinaryValueWithUndescores = stBinaryValue;
            for (int i = 0; i < 32; ++i) 
            {
                bool bSet = (0x1 & nLayoutInfo) != 0;
                if( bSet) 
                {
                    stBinaryValueWithUndescores = stBinaryValueWithUndescores.Insert( i, "_");
                }
                nLayoutInfo >>= 1;
            }
            return stBinaryValueWithUndescores;
        }

        [SuppressMessage("AP.Naming", "MethodName")]
        public static bool bLiteralHasPrefix( int nValueInfo)
        {
            // Any non-zero third byte counts as a request for the prefix.
            bool bHasPrefix = 0 != ( ( 0xFF & ( nValueInfo >> 16)));
            return bHasPrefix;
        }
        
        /// <summary>
        /// GetLiteralPrefix
        /// </summary>
        /// <param name="type">a CodeFormatBaseType</param>
        /// <returns>A string with Prefix for numeric constants</returns>
        public static string GetLiteralPrefix( CodeFormatBaseType type) 
        {
            // The SAFE variants share the prefix of their plain type; unlisted types get none.
            switch( type) 
            {
                case CodeFormatBaseType.BOOL:
                case CodeFormatBaseType.SAFEBOOL:
                    return "bool#"; 
                case CodeFormatBaseType.BYTE:
                case CodeFormatBaseType.SAFEBYTE:
                    return "byte#";
                case CodeFormatBaseType.WORD:
                case CodeFormatBaseType.SAFEWORD:
                    return "word#";
                case CodeFormatBaseType.DWORD:
                case CodeFormatBaseType.SAFEDWORD:
                    return "dword#";
                case CodeFormatBaseType.INT:
                case CodeFormatBaseType.SAFEINT:
                    return "int#";
                case CodeFormatBaseType.DINT:
                case CodeFormatBaseType.SAFEDINT:
                    return "dint#";
                case CodeFormatBaseType.TIME:
                case CodeFormatBaseType.SAFETIME:
                    return "t#";
                default:
                    return string.Empty;
            }     
        }

        /// <summary>
        /// GetLiteralNumberSystem as C#
        /// </summary>
        /// <param name="nValueInfo">Safety value info</param>
        /// <param name="nAsNumber">number for number system</param>
        /// <param name="stAsString">string with "nn#" used for constants</param>
        public static void GetLiteralNumberSystem( int nValueInfo, out int nAsNumber, out string stAsString)
        {
            nAsNumber = 10;
            stAsString = string.Empty;
            // In the second byte, 3 means binary and 2 means hexadecimal; every other value falls
            // back to decimal with no tag.
            int nNumberSystem = 0xFF & ( nValueInfo >> 8);
            if( 3 == nNumberSystem)
            {
                nAsNumber = 2;
                stAsString = "2#";
            }
            else if( 2 == nNumberSystem)
            {
                nAsNumber = 16;
                stAsString = "16#";
            }      
        }
        
        /// <summary>
        /// GetLeadingZeroes as C#
        /// </summary>
        /// <param name="nValueInfo">Safety value info</param>
        /// <returns>A string zeroes filled for leading zeros</returns>
        public static string GetLeadingZeroes( int nValueInfo) 
        {
            StringBuilder resultSb = new StringBuilder();   
            // The top byte is the count, so at most 255 zeroes are produced.
            int nLeadingZeroes = 0xFF & ( nValueInfo >> 24);
            for( int i = 0; i < nLeadingZeroes; i++) 
            {
                resultSb.Append( "0");
            }
            return resultSb.ToString();
        }

        /// <summary>
        /// applyTimeFormat
        /// </summary>
        /// <param name="nBinaryValue">Literal value of TIME as number</param>
        /// <param name="nValueInfo">Safety value info</param>
        /// <returns>A syntactical string of literal a TIME instance</returns>
        public static string ApplyTimeFormat( int nBinaryValue, int nValueInfo) 
        {
            StringBuilder resultSb = new StringBuilder();   
            
            // Here the second byte is a set of unit flags rather than a number system: 0x10 days,
            // 0x8 hours, 0x4 minutes, 0x2 seconds, 0x1 milliseconds.
            int nTimeFormat = 0xFF & ( nValueInfo >> 8);
            
            // The value is read as unsigned milliseconds. Each enabled unit takes its whole count
            // from what remains, and a disabled unit folds into the next smaller enabled one:
            // 90061001 with all flags gives "1d1h1m1s1ms", but with only minutes and milliseconds
            // it gives "1501m1001ms".
            uint ms = ( uint) nBinaryValue;
            uint unit;
            uint unitsInInterval;
            if( 0 != ( 0x10 & nTimeFormat)) 
            {
                unit = 24 * 60 * 60 * 1000; // ms
                unitsInInterval = ms / unit;
                ms -= unitsInInterval * unit;
                resultSb.Append( unitsInInterval);
                resultSb.Append( "d");
                
            }
            if( 0 != ( 0x8 & nTimeFormat)) 
            {
                unit = 60 * 60 * 1000;
                unitsInInterval = ms / unit;
                ms -= unitsInInterval * unit;
                resultSb.Append( unitsInInterval);
                resultSb.Append( "h");
            }
            if( 0 != ( 0x4 & nTimeFormat)) 
            {
                unit = 60 * 1000;
                unitsInInterval = ms / unit;
                ms -= unitsInInterval * unit;
                resultSb.Append( unitsInInterval);
                resultSb.Append( "m");
            }
            if( 0 != ( 0x2 & nTimeFormat)) 
            {
                unit = 1000;
                unitsInInterval = ms / unit;
                ms -= unitsInInterval * unit;
                resultSb.Append( unitsInInterval);
                resultSb.Append( "s");
            }
            // Without the millisecond flag the remainder is dropped, and with no flags at all the
            // result is empty.
            if( 0 != ( 0x1 & nTimeFormat)) 
            {
                resultSb.Append( ms);
                resultSb.Append( "ms");
            }
            return resultSb.ToString();
        }
    }
}
