/*
 * Read-only structs that hold entries keyed by code and sub-code, which CfgTab groups with a value
 * of its own into CfgDat and ParDat arrays.
 */
using System;

namespace Dep8400ProtecStateLine
{
    public struct CfgTab
    {
        /// <summary>
        /// The arrays are stored by reference, so later changes by the caller show through.
        /// </summary>
        public CfgTab(object value, CfgDat[] cfg, ParDat[] par)
        {
            Value = value;
            Cfg = cfg;
            Par = par;
        }

        public object Value { get; }

        public CfgDat[] Cfg { get; }

        public ParDat[] Par { get; }
    }

    public struct CfgDat
    {
        public CfgDat(int code, int subCode, object value, int type)
        {
            Code = code;
            SubCode = subCode;
            // A null value becomes 0, and any value that cannot convert throws, so every stored
            // Value is a boxed double.
            Value = Convert.ToDouble(value) / 1;
            Type = type;
        }

        public int Code { get; }

        public int SubCode { get; }

        public object Value { get; }

        public int Type { get; }
    }

    public struct ParDat
    {
        public ParDat(int code, int subCode, object value)
        {
            Code = code;
            SubCode = subCode;
            // Converts the value the same way as CfgDat.
            Value = Convert.ToDouble(value) / 1;
        }

        public int Code { get; }

        public int SubCode { get; }

        public object Value { get; }
    }
}
