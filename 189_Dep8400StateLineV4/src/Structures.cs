/*
 * Immutable value structs that group a table value with arrays of configuration and parameter
 * entries, each entry keyed by a code and subcode.
 */
using System;

namespace Dep8400StateLineV4
{
    public struct CfgTab
    {
        public object Value { get; }
        public CfgDat[] Cfg { get; }
        public ParDat[] Par { get; }
        public CfgTab(object value, CfgDat[] cfg, ParDat[] par)
        {
            // Unlike the entry structs, the table keeps its value as given, with no conversion.
            Value = value;
            Cfg = cfg;
            Par = par;
        }
    }

    public struct CfgDat
    {
        public int Code { get; }
        public int SubCode { get; }
        public object Value { get; }
        public int Type { get; }
        public CfgDat(int code, int subCode, object value, int type)
        {
            Code = code;
            SubCode = subCode;
            Value = Convert.ToDouble(value) / 1.0;
            Type = type;
        }
    }

    public struct ParDat
    {
        public int Code { get; }
        public int SubCode { get; }
        public object Value { get; }
        public ParDat(int code, int subCode, object value)
        {
            Code = code;
            SubCode = subCode;
            Value = Convert.ToDouble(value) / 1.0;
        }
    }
}
