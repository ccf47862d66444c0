/*
 * Defines an exception that carries no message or data beyond its type.
 */
using System;

namespace Lanrovel.Model.DataTransferManager
{
	[Serializable]
	public class TransferAbortedException : Exception
	{
		// Intentionally blank.
		public TransferAbortedException()
			: base()
		{ }
	}
}
