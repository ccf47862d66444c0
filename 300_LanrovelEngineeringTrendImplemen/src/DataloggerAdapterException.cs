/*
 * Serializable exception type that carries a message and an optional inner exception; the
 * protected constructor rebuilds it from SerializationInfo during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Lanrovel.Engineering.Trend.Implementations.Adapters
{
  [Serializable]
  public class DataloggerAdapterException : System.Exception
  {
    public DataloggerAdapterException() {}
    public DataloggerAdapterException(string message, System.Exception ex) : base(message, ex) {}
    public DataloggerAdapterException(string message) : base(message) {}

    protected DataloggerAdapterException(SerializationInfo serializationInfo, StreamingContext context):base(serializationInfo, context) {}
  }
}
