/*
 * Application-level exception that carries a message and, optionally, the exception that caused
 * it.
 */
using System;
namespace Lanrovel.Engineering.Compression.Zip.Exceptions
{
    public class QuickZipException : ApplicationException
    {
        public QuickZipException(string message) : base(message)
        {
        }
        public QuickZipException(string message ,Exception inner) : base(message,inner)
        {
        }
    }
}
