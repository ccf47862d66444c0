/*
 * Exception thrown inside GciProtocol's read, write and directory-listing steps to abort them;
 * those methods catch it and turn its message into a failed result.
 */
using System;
using System.Runtime.Serialization;

namespace Lanrovel.Implementations.Communication.Gci
{
	[Serializable]
	public class GciServiceFailedException : Exception
	{
		public GciServiceFailedException()
		{
		}

		public GciServiceFailedException(string message) : base(message)
		{
		}

		public GciServiceFailedException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected GciServiceFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
