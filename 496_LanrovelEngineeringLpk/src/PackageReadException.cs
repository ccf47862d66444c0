/*
 * Raised when a package can't be read, for example by LPK when the archive does not hold exactly
 * one manifest file. It has the standard exception constructors, including the one used for
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Lanrovel.Engineering.Lpk
{
    [Serializable]
    public class PackageReadException : Exception
    {
        public PackageReadException()
        {

        }

        public PackageReadException(string message) : base(message)
        {
        }

        public PackageReadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected PackageReadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
    }
}
