/*
 * Immutable configuration entry keyed by code and subcode, with a type tag.
 */
using System;

namespace Dep8400TopLineW
{
    public struct CfgDat
    {
        public int Code { get; }
        public int SubCode { get; }
        public object Value { get; }
        public int Type { get; }

        /// <summary>
        /// Value is stored as a boxed double, so an integer 5 is read back as 5.0.
        /// </summary>
        public CfgDat(int code, int subCode, object value, int type) => (Code, SubCode, Value, Type) = (code, subCode, Convert.ToDouble(value) / 1.0, type);
    }
}
