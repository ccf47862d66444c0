/*
 * Converts float and double values to and from the text form F16#<mantissa>H<exponent>, where both
 * parts are signed hexadecimal numbers and the value is the mantissa times 16 to the power of the
 * exponent. NaN and the infinities use the literals F16#NaN, F16#+Inf and F16#-Inf. For output, a
 * converter splits the IEEE 754 bit pattern into an integer mantissa and a power-of-two exponent,
 * and SerializeHex regroups that exponent into powers of 16. For input, a scanner reads the
 * prefix, the special literals and the two numerals, and APrec rebuilds the exact double. Parsing
 * always yields a double, so float text is read back as a double.
 */
using System;
using System.Text;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public static class FloatingPointUtils
    {
        /// <summary>
        /// Encodes a float with no loss; for example 1.0f extracts as mantissa 0x800000 with
        /// exponent -23 and is written as F16#1000000H-6.
        /// </summary>
        public static string ConvertToHexString(float f)
        {
            short iExp;
            int iMantissa;
            bool bNaN;
            bool bInfinity;

            RealConverter.Extract(f, out iExp, out iMantissa, out bNaN, out bInfinity);
            return DoConvertToHexStr(iExp, iMantissa, bNaN, bInfinity);
        }

        /// <summary>
        /// 1.0 extracts as 2^52 with exponent -52, which divides evenly by 4, so it is written as
        /// F16#10000000000000H-D.
        /// </summary>
        public static string ConvertToHexString(double d)
        {
            short iExp;
            long lMantissa;
            bool bNaN;
            bool bInfinity;

            LRealConverter.Extract(d, out iExp, out lMantissa, out bNaN, out bInfinity);
            return DoConvertToHexStr(iExp, lMantissa, bNaN, bInfinity);
        }


        /// <summary>
        /// Throws FormatException when the text does not match the expected form, and
        /// OverflowException when the value cannot be held exactly in a double.
        /// </summary>
        public static double ParseHexString(string st)
        {
            return HexStringParser.Parse(st);
        }

        // =============================================================================

        static class RealConverter
        {
            /// <summary>
            /// Splits f so that f equals diM times 2^iE. Infinity keeps only its sign in diM. For
            /// NaN and zero both outputs are 0, so the sign of negative zero and any NaN payload
            /// are dropped.
            /// </summary>
            internal static void Extract(float f, out short iE, out int diM, out bool xNaN, out bool xInf)
            {
                xNaN = false;
                xInf = false;

                bool bSign;
                UInt16 uiExponent;
                UInt32 udwMantissa;
                ExtractRaw(f, out bSign, out uiExponent, out udwMantissa);

                if (uiExponent == 0)
                {
                    if (udwMantissa == 0)
                    {
                        iE = 0;
                        diM = 0;
                        return;
                    }
                    // Subnormals have no implicit leading bit and share the smallest normal
                    // exponent, so the scale is 2^-149.
                    iE = -(EXPONENT_BIAS + EXPONENT_BIT_OFFSET - 1);  // -126-23;
                    diM = (bSign ? -1 : 1) * (int)udwMantissa;
                    return;
                }

                if (uiExponent == EXPONENT_MAX)
                {
                    iE = 0;
                    if (udwMantissa == 0)
                    {
                        // Only the sign survives here, and DoConvertToHexStr reads it back from
                        // this ±1.
                        diM = bSign ? -1 : 1;
                        xInf = true;
                        return;
                    }
                    diM = 0;
                    xNaN = true;

                    return;
                }


                // For a normal number, a raw exponent of 127 gives 127 - 127 - 23 = -23.
                iE = (short)(uiExponent - EXPONENT_BIAS - EXPONENT_BIT_OFFSET); // - 127 - 23;
                // Because + binds tighter than |, this ORs in MANTISSA_MASK + 1, the implicit
                // leading bit 0x800000, which gives a 24-bit magnitude.
                diM = (bSign ? -1 : 1) * ((int)udwMantissa | (int)MANTISSA_MASK + 1);
            }

            private static void ExtractRaw(float f, out bool bS, out UInt16 uiE, out UInt32 udiM)
            {
                // GetBytes and ToUInt32 use the same byte order, so value holds the float's IEEE
                // 754 bit pattern on any platform.
                byte[] arBytes = System.BitConverter.GetBytes(f);

                UInt32 value = System.BitConverter.ToUInt32(arBytes, 0);

                bS = ((value >> SIGN_BIT_OFFSET) != 0);
                uiE = (UInt16)((value & EXPONENT_MASK) >> EXPONENT_BIT_OFFSET);
                udiM = value & MANTISSA_MASK;
            }

            // ---------------------------------------------------------------------------------------------
            private const short SIGN_BIT_OFFSET = 31; // 63 fuer LREAL
            private const short EXPONENT_BIT_OFFSET = 23; // 52 fuer LREAL
            private const UInt32 EXPONENT_MASK = 0x7f800000; // 0x7ff0_0000_0000_0000 fuer LREAL
            private const UInt32 MANTISSA_MASK = 0x007fffff; // 0x000f_ffff_ffff_ffff fuer LREAL
            private const UInt16 EXPONENT_MAX = 0xFF; // 0x7ff fuer LREAL
            private const short EXPONENT_BIAS = 0x7F; //  3ff fuer LREAL
        }

        // =============================================================================

        static class LRealConverter
        {
            internal static void Extract(double d, out short iE, out Int64 liM, out bool xNaN, out bool xInf)
            {
                xNaN = false;
                xInf = false;

                bool bSign;
                UInt16 uiExponent;
                UInt64 udwMantissa;
                ExtractRaw(d, out bSign, out uiExponent, out udwMantissa);

                if (uiExponent == 0)
                {
                    if (udwMantissa == 0)
                    {
                        iE = 0;
                        liM = 0;
                        return;
                    }
                    // Subnormal doubles use the scale 2^-1074 and carry no implicit bit.
                    iE = -(EXPONENT_BIAS + EXPONENT_BIT_OFFSET - 1);  // -1022-52;
                    liM = (bSign ? -1 : 1) * (Int64)udwMantissa;
                    return;
                }

                if (uiExponent == EXPONENT_MAX)
                {
                    iE = 0;
                    if (udwMantissa == 0)
                    {
                        liM = bSign ? -1 : 1;
                        xInf = true;
                        return;
                    }
                    liM = 0;
                    xNaN = true;

                    return;
                }


                // For a normal double the exponent is raw - 1075, and the mantissa gains the
                // implicit bit 2^52.
                iE = (short)(uiExponent - EXPONENT_BIAS - EXPONENT_BIT_OFFSET); // - 1023 - 52;
                liM = (bSign ? -1 : 1) * ((Int64)udwMantissa | (Int64)MANTISSA_MASK + 1);
            }

            private static void ExtractRaw(double d, out bool bS, out UInt16 uiE, out UInt64 uliM)
            {
                byte[] arBytes = System.BitConverter.GetBytes(d);

                UInt64 value = System.BitConverter.ToUInt64(arBytes, 0);

                bS = ((value >> SIGN_BIT_OFFSET) != 0);
                uiE = (UInt16)((value & EXPONENT_MASK) >> EXPONENT_BIT_OFFSET);
                uliM = value & MANTISSA_MASK;
            }
            const short SIGN_BIT_OFFSET = 63;
            const short EXPONENT_BIT_OFFSET = 52;
            const UInt64 EXPONENT_MASK = 0x7ff0_0000_0000_0000;
            const UInt64 MANTISSA_MASK = 0x000f_ffff_ffff_ffff;
            const UInt16 EXPONENT_MAX = 0x7ff;
            const short EXPONENT_BIAS = 0x3ff;

        }

        // =============================================================================

        static class HexStringParser
        {
            internal static double Parse(string st)
            {
                // Null means the text did not match the expected form.
                FP16Num? fResult = ParseHexLRealI(st);

                if (fResult == null)
                    throw new FormatException("ParseHexLReal");

                // Check out special floating point values
                FP16Num fTemp = (FP16Num)fResult;
                if (fTemp.bNaN)
                    return Double.NaN;
                
                if (fTemp.bInfinity && fTemp.lMantissa < 0)
                    return Double.NegativeInfinity;

                if (fTemp.bInfinity && fTemp.lMantissa >= 0)
                    return Double.PositiveInfinity;

                // The parsed exponent counts powers of 16, so it is multiplied by 4 to get the
                // power of two that APrec expects.
                return APrec.ToDouble(fTemp.lMantissa, fTemp.iExponent * 4);
            }

            private static FP16Num? ParseHexLRealI(string st)
            {
                int iPos = 0;

                // The prefix and every literal are matched character by character and are
                // case-sensitive.
                if (!ScanConstI(st, "F16#", ref iPos))
                    return null;
                
                if (ScanConstI(st, "NaN", ref iPos))
                    return new FP16Num(0, 0, true, false);
                
                // The signed infinity literals are tried before any numeral so that the numeral
                // scanner does not consume their sign; the ±1 mantissa records that sign for
                // Parse.
                if (ScanConstI(st, "+Inf", ref iPos))
                    return new FP16Num(1, 0, false, true);

                if (ScanConstI(st, "-Inf", ref iPos))
                    return new FP16Num(-1, 0, false, true);

                long liNominator;
                long liDenominator;

                if (!ScanHexNumeral(st, out liNominator, ref iPos))
                    return null;

                if (!ScanConstI(st, "H", ref iPos))
                    return null;

                if (!ScanHexNumeral(st, out liDenominator, ref iPos))
                    return null;

                // The exponent numeral is scanned as a long but must fit an int; for example
                // F16#-1AH-3 gives mantissa -0x1A and hex exponent -3.
                if (liDenominator < Int32.MinValue || liDenominator > Int32.MaxValue)
                    return null;

                return new FP16Num(liNominator, (int)liDenominator, false, false);
            }

            // -----------------------------------------------------------------

            private static bool ScanHexNumeral(string st, out long l, ref int iPos) 
            {
                l = 0;
                bool bNeg = false;
                // The scan works on a local copy, so iPos advances only when at least one digit
                // follows the optional sign; a lone sign leaves the position unchanged.
                int iLocPos = iPos;

                if (ScanConstI(st, "+", ref iLocPos))
                    bNeg = false;
                else if (ScanConstI(st, "-", ref iLocPos))
                    bNeg = true;

                bool bNumFound = false;
                long lValue = 0;
                while (iLocPos < st.Length && IsHexDig(st, iLocPos))
                {
                    // Returns false once the accumulated value is already above
                    // 0x0FFF_FFFF_FFFF_FFFF before another digit is appended.
                    if (lValue > 0x0FFF_FFFF_FFFF_FFFF)
                        return false;

                    lValue = lValue * 0x10 + HexDigVal(st, iLocPos);
                    ++iLocPos;
                    bNumFound = true;
                }

                if (bNumFound)
                {
                    l = (bNeg ? -1 : 1) * lValue;
                    iPos = iLocPos;
                    return true;
                }
                else
                    return false;
            }

            /// <summary>
            /// This is called only after IsHexDig has accepted the character, so the fallback 0 is
            /// not reached from ScanHexNumeral.
            /// </summary>
            private static long HexDigVal(string st, int idx)
            {
                // ConvertToUtf32 reads a whole code point, so any character outside the ASCII
                // digit and letter ranges fails the tests below.
                int iChar = Char.ConvertToUtf32(st, idx);
                if (iChar >= '0' && iChar <= '9')
                    return iChar - '0';

                if (iChar >= 'A' && iChar <= 'F')
                    return iChar - 'A' + 10;

                if (iChar >= 'a' && iChar <= 'f')
                    return iChar - 'a' + 10;

                return 0;
            }

            private static bool IsHexDig(string st, int idx)
            {
                int iChar = Char.ConvertToUtf32(st, idx);
                if (iChar >= '0' && iChar <= '9')
                    return true;

                if (iChar >= 'A' && iChar <= 'F')
                    return true;

                if (iChar >= 'a' && iChar <= 'f')
                    return true;

                return false;
            }

            // -----------------------------------------------------------------

            private static bool ScanConstI(string stIn, string stConst, ref int iPos)
            {
                int iStart;
                int iPosConst = 0;

                // Both indexes advance while the characters match exactly, and the loop stops at
                // the end of the input, the end of the constant, or the first mismatch.
                for (iStart = iPos; iStart < stIn.Length &&
                        iPosConst < stConst.Length &&
                        stIn[iStart] == stConst[iPosConst];
                        ++iStart, ++iPosConst)
                    ;

                // Only a complete match moves iPos. A partial match leaves it in place, so callers
                // can try other alternatives at the same position.
                if (iPosConst == stConst.Length)
                {
                    iPos = iStart;
                    return true;
                }
                else
                    return false;
            }

            /// <summary>
            /// Builds a double from mantissa times 2^exponent only when that value is exactly
            /// representable; nothing is rounded.
            /// </summary>
            class APrec
            {
                /// <summary>
                /// NORM_MANT and MAX_MANT bound a normalized 53-bit magnitude that includes the
                /// implicit bit.
                /// </summary>
                const long NORM_MANT = 1L << 52;
                const long MAX_MANT = (1L << 53) - 1;
                const int EXP_OFFSET_LREAL = 52;
                const uint RES_EXP_LREAL = 0x7FF;
                const int EXP_BIAS_LREAL = 1023;
                /// <summary>
                /// These exponents suit such a mantissa: -1074 + 1075 = 1, the smallest normal
                /// biased exponent, and 971 + 1075 = 2046, the largest finite one.
                /// </summary>
                const int MIN_EXP = -1074;
                const int MAX_EXP = 971;

                internal static double ToDouble(long liMantissa, int iExponent)
                {
                    int iSign = liMantissa >= 0 ? 1 : -1;

                    // A zero mantissa gives iSign 1, so the result is +0.
                    if (liMantissa == 0)
                        return ToDoubleRaw(iSign, 0, 0);

                    // Normalize Mantissa first minimal number of digits first so that it can be expressed in REAL
                    while (iExponent > MIN_EXP && Math.Abs(liMantissa) != 0 && Math.Abs(liMantissa) < NORM_MANT)
                    {
                        // The mantissa doubles until it reaches 2^52 or the exponent hits MIN_EXP;
                        // for example (1, 0) becomes (2^52, -52), which encodes biased exponent
                        // 1023, that is 1.0.
                        --iExponent;
                        liMantissa = liMantissa * 2;
                    }


                    // Normalize divide evenly so that exponent in always in range - if division is even then only we have 
                    // to shift exponent by 1
                    while (iExponent < MIN_EXP && liMantissa % 2 == 0)
                    {
                        // Halving happens only while the mantissa is even, so no bits are lost; an
                        // odd mantissa below MIN_EXP ends in the OverflowException below.
                        ++iExponent;
                        liMantissa = liMantissa / 2;
                    }

                    // After max shift is done, we are going to round it
                    while (iExponent < MAX_EXP && Math.Abs(liMantissa) > MAX_MANT && liMantissa % 2 == 0)
                    {
                        // The same exact halving brings a mantissa wider than 53 bits into range;
                        // one still wider than MAX_MANT when it turns odd throws below.
                        ++iExponent;
                        liMantissa = liMantissa / 2;
                    }

                    // Check if too small
                    if (iExponent == MIN_EXP && Math.Abs(liMantissa) < NORM_MANT)
                    {
                        // This is a subnormal result, so the biased exponent is 0 and the mantissa
                        // is stored as it is.
                        return ToDoubleRaw(iSign, Math.Abs(liMantissa), 0);
                    }

                    // Check if too large for float
                    if (iExponent < MIN_EXP || iExponent > MAX_EXP)
                    {
                        // overflow lreal
                        throw new OverflowException();
                    }

                    // mantissa over limit
                    if (Math.Abs(liMantissa) > MAX_MANT)
                    {
                        // mantissa overflow
                        throw new OverflowException();
                    }

                    // Too large shift to get it to normalize
                    return ToDoubleRaw(iSign, Math.Abs(liMantissa), iExponent + EXP_BIAS_LREAL + EXP_OFFSET_LREAL);
                }
                /// <summary>
                /// Assembles the bit pattern. Only the low 52 mantissa bits are kept, which drops
                /// the implicit 2^52 bit, and the biased exponent is masked to 11 bits.
                /// </summary>
                private static double ToDoubleRaw(int iSign, Int64 lMantissa, int iExpBiased)
                {
                    ulong udwRaw = 0;

                    if (iSign < 0)
                        udwRaw |= 0x8000_0000_0000_0000;

                    udwRaw |= ((ulong)iExpBiased & 0x7FF) << EXP_OFFSET_LREAL;
                    udwRaw |= (ulong)(lMantissa & ((1L << EXP_OFFSET_LREAL) - 1));

                    byte[] arBytes = System.BitConverter.GetBytes(udwRaw);
                    return System.BitConverter.ToDouble(arBytes, 0);
                }
            }

            /// <summary>
            /// Holds the parsed text before conversion: unless a flag is set, the value is
            /// lMantissa times 16^iExponent. For infinity only the sign of lMantissa matters.
            /// </summary>
            private struct FP16Num
            {
                public long lMantissa;
                public int iExponent;
                public bool bNaN;
                public bool bInfinity;
                public FP16Num(long lM, int iE, bool bNN, bool bInf)
                {
                    lMantissa = lM;
                    iExponent = iE;
                    bNaN = bNN;
                    bInfinity = bInf;
                }
            };

        }

        // =============================================================================

        private static string DoConvertToHexStr(short iE, Int64 liM, bool xNaN, bool xInf)
        {
            if(xNaN)
                return @"F16#NaN";

            // The extractors set liM to ±1 for the infinities.
            if(xInf)
            {
                if(liM > 0)
                    return @"F16#+Inf";
                else
                    return @"F16#-Inf";
            }

            // Zero, negative zero included, becomes F16#0H0, which Parse reads back as +0.
            if (liM == 0)
                return @"F16#0H0";

            return SerializeHex(liM, iE);


        }

        private static string SerializeHex(long liM, short iE)
        {
            // Splits the power of two into a hex exponent plus 0 to 3 leftover bits. / and %
            // truncate toward zero, so a negative iE is corrected below by borrowing one hex step;
            // for example -23 gives -5 and -3, which become -6 and 1.
            int iNormalisedE = iE / 4;
            int iNormalisedShift = iE % 4;
            long liNormalisedM = liM;

            if (iNormalisedShift < 0)
            {
                iNormalisedE--;
                iNormalisedShift += 4;
            }

            // The leftover bits move into the mantissa: 0x800000 times 2 is 0x1000000, and
            // 0x1000000 times 16^-6 equals 1.
            liNormalisedM *= (1 << iNormalisedShift);

            string stE = string.Empty;
            if(iNormalisedE < 0)
            {
                iNormalisedE = -iNormalisedE;
                stE = @"-";
            }


            // ToString("X") on a negative number would print two's complement digits, so the sign
            // is split off first for both the exponent and the mantissa.
            stE += iNormalisedE.ToString("X");

            string stM = string.Empty;

            if(liNormalisedM < 0)
            {
                liNormalisedM = -liNormalisedM;
                stM = @"-";
            }

            stM += liNormalisedM.ToString("X");

            return String.Format(@"F16#{0}H{1}", stM, stE);
        }

    
    }
}
