/*
 * A device parameter addressed by numeric code and subcode, with its data length.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public interface ICodeParameter
    {
        int Code { get; }

        int SubCode { get; }

        int DataLength { get; }
    }
}
