/*
 * Declares three read-only value types: a table that pairs a value with arrays of configuration
 * and parameter entries, and the entry types, each keyed by a code and sub-code.
 */
using System;
using Dep8400CiA402;

namespace Dep8400CiA402
{
    public struct CfgTab
    {
        public object Value { get; }

        public CfgDat[] Cfg { get; }

        public ParDat[] Par { get; }

        public CfgTab(object value, CfgDat[] cfg, ParDat[] par)
        {
            Value = value;
            Cfg = cfg;
            Par = par;
        }
    }
    /// <summary>
    /// Configuring structure.
    /// </summary>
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
            // Whatever type is passed in, the stored value ends up as a boxed double, so readers
            // must unbox it as double; a non-numeric string throws FormatException.
            Value = Convert.ToDouble(value) / 1;
            Type = type;
        }
    }

    /// <summary>
    /// Parameter structure.
    /// </summary>
    public struct ParDat
    {
        public int Code { get; }

        public int SubCode { get; }

        public object Value { get; }

        public ParDat(int code, int subCode, object value)
        {
            Code = code;
            SubCode = subCode;
            // Uses the same conversion as CfgDat, so parameter values are also always doubles.
            Value = Convert.ToDouble(value) / 1;
        }
    }
}
