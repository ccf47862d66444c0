namespace Lanrovel.Datalogger.Implementations.Adapters.DomainModel
{
    using System;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;

    /// <summary>
    /// The device parameter a variable is read from: code and subcode (or index and subindex).
    /// </summary>
    public class Parameter : IParameter
    {
        public Parameter(int code, int subCode, bool isCodeParameter)
        {
            this.Code = code;
            this.SubCode = subCode;
            this.IsCodeParameter = isCodeParameter;
        }

        public int Code { get; set; }

        public int SubCode { get; set; }

        public object Value { get; set; }

        public DateTime Timestamp { get; set; }

        public bool IsCodeParameter { get; set; }
    }
}
