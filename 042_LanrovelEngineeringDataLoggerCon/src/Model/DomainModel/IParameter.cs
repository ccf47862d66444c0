/*
 * A device parameter addressed by code and sub-code, with an untyped value, a timestamp and a
 * code-parameter flag.
 */
using System;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    public interface IParameter
    {
        int Code { get; set; }
        int SubCode { get; set; }
        object Value { get; set; }
        DateTime Timestamp { get; set; }
        bool IsCodeParameter { get; set; }
    }
}
