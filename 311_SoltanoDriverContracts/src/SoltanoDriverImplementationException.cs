/*
 * A plain exception type whose empty, message and message-plus-inner constructors all forward to
 * Exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Soltano.Driver.Contracts
{
  public class SoltanoDriverImplementationException : Exception
  {
    public SoltanoDriverImplementationException()
    {
    }
    public SoltanoDriverImplementationException(string message ) : base(message)
    {
    }
    public SoltanoDriverImplementationException(string message, Exception inner ) : base(message, inner)
    {
    }
  }
}
