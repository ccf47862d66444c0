/*
 * Holds one read-only parameter entry, keyed by code and subcode; the constructor stores the value
 * as a boxed double.
 */
using System;

namespace Dep8400HighLineV4 {
  public struct ParDat {
    public int Code { get; }
    public int SubCode { get; }
    public object Value { get; }

    public ParDat(int code, int subCode, object value) {
      Code = code; SubCode = subCode; Value = Convert.ToDouble(value) / (double) 1;
    }
  }
}
