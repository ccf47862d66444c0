/*
 * Immutable structs that pair a table value with arrays of configuration and parameter entries,
 * each entry carrying a code and subcode.
 */
using System;
using Lanrovel.Contracts.Dependencies;

namespace Dep8400StateLine
{
#region CfgTab
    public struct CfgTab
    {
        public object Value { get; }
        public CfgDat[] Cfg { get; }
        public ParDat[] Par { get; }
        public CfgTab(object value, CfgDat[] cfg, ParDat[] par)
        {
            Value = value;
            // Arrays are kept by reference, so later changes by the caller show through this
            // struct.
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
            // Any convertible input becomes a boxed double, so readers must unbox as double; null
            // gives 0, a non-numeric string throws FormatException, and dividing by 1.0 leaves the
            // number unchanged.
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
#endregion
}
