/*
 * Holds one read-only configuration entry, keyed by code and subcode, with a type tag; the
 * constructor converts the value to a boxed double.
 */
using System;

namespace Dep8400HighLineV4 {
  public struct CfgDat {
    public int Code { get; }
    public int SubCode { get; }
    public object Value { get; }
    public int Type { get; }

    public CfgDat(int code, int subCode, object value, int type) {
      Code = code; SubCode = subCode; Value = Convert.ToDouble(value) / (double) 1; Type = type;
    }
  }
}
