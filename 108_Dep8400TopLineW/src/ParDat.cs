/*
 * Immutable parameter entry keyed by code and subcode.
 */
using System;

namespace Dep8400TopLineW
{
    public struct ParDat
    {
        public int Code { get; }
        public int SubCode { get; }
        public object Value { get; }

        public ParDat(int code, int subCode, object value) => (Code, SubCode, Value) = (code, subCode, Convert.ToDouble(value) / 1.0);

    }
}
