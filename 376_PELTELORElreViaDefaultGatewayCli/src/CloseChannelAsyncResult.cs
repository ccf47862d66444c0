/*
 * Represents a close-channel operation using the shared completion state of AbstractAsyncResult,
 * with no fields or behavior of its own.
 */
using System;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Summary description for CloseChannelAsyncResult.
	/// </summary>
	internal class CloseChannelAsyncResult : AbstractAsyncResult
	{
		internal CloseChannelAsyncResult(object state, AsyncCallback callback) : base(state, callback)
		{
		}
	}
}
