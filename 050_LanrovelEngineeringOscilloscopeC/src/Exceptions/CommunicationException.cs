using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions
{
	/// <summary>
	/// Raised by the device adapter when reading or writing the device fails.
	/// </summary>
	public class CommunicationException : Exception
	{
		public CommunicationException( string message )
			: base( message )
		{
		}

		public CommunicationException( string message, Exception innerException )
			: base( message, innerException )
		{
		}
	}

	/// <summary>
	/// Raised when a file cannot be transferred from or to the device, or its content is not usable.
	/// </summary>
	public class FileTransferException : Exception
	{
		public FileTransferException( string message )
			: base( message )
		{
		}

		public FileTransferException( string message, string fileName, Exception innerException )
			: base( message, innerException )
		{
			this.FileName = fileName;
		}

		public string FileName { get; }
	}

	/// <summary>
	/// Raised when a number cannot be created in any number set.
	/// </summary>
	public class NumberException : Exception
	{
		public NumberException( string message, object number )
			: base( message )
		{
			this.Number = number;
		}

		public object Number { get; }
	}
}
