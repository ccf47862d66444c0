/*
 * Defines two read-only entries keyed by a code and subcode, one of which also carries a type
 * number; both store their value converted to double.
 */
namespace Dep8400TopLine
{
    public struct CfgDat
    {
        #region Parameter Load Options/Defaults Accessors
        public int Code { get; }
        public int SubCode { get; }
        public object Value { get; }
        public int Type { get; }
        public CfgDat(int code, int subCode, object value, int type)
        {
            Code = code;
            SubCode = subCode;
            // Value always ends up a boxed double; dividing by one leaves the number unchanged, so
            // an int 3 is stored as 3.0.
            Value = System.Convert.ToDouble(value) / System.Convert.ToDouble(1);
            Type = type;
        }
        #endregion
    }

    public struct ParDat
    {
        #region Parameter Load Accessors
        public int Code { get; }
        public int SubCode { get; }
        public object Value { get; }
        public ParDat(int code, int subCode, object value)
        {
            Code = code;
            SubCode = subCode;
            // This uses the same conversion as CfgDat, so input that cannot be converted to double
            // throws.
            Value = System.Convert.ToDouble(value) / System.Convert.ToDouble(1);
        }
        #endregion
    }
}
