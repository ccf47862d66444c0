/*
 * Immutable value types hold one configuration result. A CfgTab carries its value unchanged, plus
 * arrays of CfgDat and ParDat entries keyed by Code and SubCode.
 */
using System;

namespace Dep8400ProtecHighLine
{
    public struct CfgTab
    {
        public object Value { get; }

        public CfgDat[] Cfg { get; }

        public ParDat[] Par { get; }

        public CfgTab(object value, CfgDat[] cfg, ParDat[] par)
        {
            Value = value ;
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
            Value = Convert.ToDouble(value) / 1;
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
            // Same conversion as CfgDat, but without a Type.
            Value = Convert.ToDouble(value) / 1;
        }
    }
}
