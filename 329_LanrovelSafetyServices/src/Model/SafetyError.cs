using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public class SafetyError
    {
        public SafetyError(string errorCode, int index, int subIndex, string errorDescription)
        {
            ErrorCode = errorCode;
            Index = index;
            SubIndex = subIndex;
            ErrorDescription = errorDescription;
        }

        public string ErrorCode { get; private set; }

        public int Index { get; private set; }

        public int SubIndex { get; private set; }

        public string ErrorDescription { get; private set; }
    }
}
