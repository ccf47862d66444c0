/*
 * Exception derived from ApplicationException that carries only a message.
 */
using System;

namespace Lanrovel.Engineering.IoLink.Contracts.Services;

public class ReadParameterFileException : ApplicationException
{
    public ReadParameterFileException(string message)
        : base(message)
    {
    }
}
