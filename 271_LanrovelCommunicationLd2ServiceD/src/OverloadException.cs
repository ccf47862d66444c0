/*
 * Application exception that carries only a message and adds no members of its own.
 */
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using System;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public class OverloadException : ApplicationException
    {
        public OverloadException(string message) : base(message)
        {

        }
    }
}
