/*
 * Exception for an oscillogram document that cannot be read, with the standard constructor set for
 * a [Serializable] exception.
 */
using System;
using System.Runtime.Serialization;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions
{
	/// <summary>
	/// Thrown when an oscillogram document cannot be read.
	/// </summary>
	[Serializable]
	public class OscillogramDocumentLoadException : Exception
	{
		public OscillogramDocumentLoadException()
		{
		}

		public OscillogramDocumentLoadException( string message )
			: base( message )
		{
		}

		public OscillogramDocumentLoadException( string message, Exception innerException )
			: base( message, innerException )
		{
		}

		/// <summary>
		/// Used during deserialization to restore the state saved by the base Exception.
		/// </summary>
		protected OscillogramDocumentLoadException( SerializationInfo serializationInfo, StreamingContext streamingContext )
			: base( serializationInfo, streamingContext )
		{
		}
	}
}
