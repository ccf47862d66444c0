using System;
using System.Runtime.Serialization;

namespace Lanrovel.Datalogger.Implementation.Strategies
{
    /// <summary>
    /// Thrown by the datalogger strategies when a configuration file or a trigger value is wrong.
    /// </summary>
    [Serializable]
    public class StrategyException : Exception
    {
        public StrategyException()
        {
        }

        public StrategyException(string message) : base(message)
        {
        }

        public StrategyException(string message, Exception exp) : base(message, exp)
        {
        }

        protected StrategyException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}
