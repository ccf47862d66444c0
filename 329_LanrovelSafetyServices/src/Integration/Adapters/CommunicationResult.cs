using System;
using System.IO;

namespace Lanrovel.Safety.Integration.Adapters
{
    /// <summary>
    /// Result of a call through a communication adapter: success, the data read and the error text.
    /// </summary>
    public class CommunicationResult
    {
        public CommunicationResult(bool success, object data, string errorMessage)
        {
            Success = success;
            Data = data;
            ErrorMessage = errorMessage;
        }

        public bool Success { get; private set; }

        public object Data { get; private set; }

        public string ErrorMessage { get; private set; }
    }
}
