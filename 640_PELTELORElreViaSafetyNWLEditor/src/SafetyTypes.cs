/*
 * Holds the names of the plain and SAFE data types as shared strings and decides whether a given
 * type name is one of the SAFE ones. Defining CODE_ANALYSIS keeps the SuppressMessage attributes
 * below in the compiled output, because that attribute is conditional on this symbol.
 */
#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;


namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// The seven plain type names each have a partner with a SAFE prefix, and IsSafe recognises
    /// only those SAFE partners.
    /// </summary>
    public static class SafetyTypes
    {
        #region Public constants

        /// <summary>
        /// These are static readonly fields rather than const, so they are not compile-time
        /// constants and cannot be used as switch case labels.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stBOOL        = @"BOOL";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSAFEBOOL    = @"SAFEBOOL";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stBYTE        = @"BYTE";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSAFEBYTE    = @"SAFEBYTE";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stWORD        = @"WORD";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSAFEWORD    = @"SAFEWORD";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stDWORD       = @"DWORD";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSAFEDWORD   = @"SAFEDWORD";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stINT         = @"INT";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSAFEINT     = @"SAFEINT";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stTIME     = @"TIME";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSAFETIME     = @"SAFETIME";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stDINT        = @"DINT";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSAFEDINT    = @"SAFEDINT";
        /// <summary>
        /// ILLEGAL has no SAFE partner, and IsSafe returns false for it.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stILLEGAL    = @"ILLEGAL";

        #endregion


        /// <summary>
        /// Is the given type a safe type?
        /// </summary>
        public static bool IsSafe(string stType)
        {
            // The match is exact and case-sensitive against the seven SAFE names, so SAFEINT gives
            // true while INT, safeint or ILLEGAL give false. A null stType throws
            // NullReferenceException, because Equals is called on it.
            return ( stType.Equals(stSAFEBOOL)
                || stType.Equals(stSAFEBYTE)
                || stType.Equals(stSAFEWORD)
                || stType.Equals(stSAFEDWORD)
                || stType.Equals(stSAFEINT)
                || stType.Equals(stSAFETIME)
                || stType.Equals(stSAFEDINT) );            
        }

    }

}
