/*
 * Names each encoder interface as a fixed string, with an invariant upper-cased copy of each for
 * comparisons that ignore case.
 */
using System;

namespace Lanrovel.Engineering.Encoder.Contracts.Model
{
    public class EncoderInterface
    {
        #region Constants

        public const string EnDat = "EnDat";
        public const string Hiperface = "Hiperface";
        public const string Htl = "HTL";
        public const string SinCos = "SinCos";
        public const string Ssi = "SSI";
        public const string Ttl = "TTL";

        #endregion

        #region Invariant cased constants

        /// <summary>
        /// These are static fields rather than constants because ToUpperInvariant runs when the
        /// type is first used. For example, Hiperface becomes HIPERFACE and SinCos becomes SINCOS.
        /// </summary>
        public static string UpperCasedEnDat = EnDat.ToUpperInvariant();
        public static string UpperCasedHiperface = Hiperface.ToUpperInvariant();
        public static string UpperCasedHtl = Htl.ToUpperInvariant();
        public static string UpperCasedSinCos = SinCos.ToUpperInvariant();
        public static string UpperCasedSsi = Ssi.ToUpperInvariant();
        public static string UpperCasedTtl = Ttl.ToUpperInvariant();

        #endregion
    }
}
