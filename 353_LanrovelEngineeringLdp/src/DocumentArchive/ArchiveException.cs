/*
 * Exception the document archive throws when an archive is not open, or when a part, string table
 * or additional file of that name already exists.
 */
using System;
using System.Runtime.Serialization;

namespace Lanrovel.Engineering.Ldp.DocumentArchive
{
	/// <summary>
	/// Exception used by the documentarchive
	/// </summary>
	[Serializable()]
	public class ArchiveException : Exception
	{
		public ArchiveException() : base() { }
   
		public ArchiveException(string message) : base(message) { }
   
		public ArchiveException(string message, Exception innerException) : base(message, innerException){ }
   
		/// <summary>
		/// Rebuilds the exception from serialized data, as [Serializable] needs.
		/// </summary>
		protected ArchiveException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
