/*
 * Holds the result of an open-channel operation: the native outcome, the channel handle, the
 * communication buffer size and the target byte order, and it marks itself completed.
 */
using System;

using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Summary description for OpenChannelAsyncResult.
	/// </summary>
	internal class OpenChannelAsyncResult : AbstractAsyncResult
	{
		private ERROR	_result;
		private ulong	_hChannel;
		private uint	_dwCommBufferSize;
		private byte	_byTargetByteOrder;

		internal OpenChannelAsyncResult(object state, AsyncCallback callback) : base(state, callback)
		{
		}

		/// <summary>
		/// This lock and the base property setters' locks are the same reentrant monitor, so
		/// nesting them is allowed.
		/// </summary>
		internal void SetResult(ERROR result, bool bSynchrone)
		{
			lock(this)
			{
				IsCompleted = true;
				CompletedSynchronously = bSynchrone;
				_result = result;
			}
		}

		/// <summary>
		/// The channel data is stored before completion is flagged, all inside one lock, so a
		/// reader holding the lock never sees IsCompleted true with old channel values.
		/// </summary>
		internal void SetResult(ERROR result, ulong hChannel, uint dwCommBufferSize, byte byTargetByteOrder, bool bSynchrone)
		{
			lock(this)
			{
				_hChannel = hChannel;
				_dwCommBufferSize = dwCommBufferSize;
				_byTargetByteOrder = byTargetByteOrder;
				SetResult(result, bSynchrone);
			}
		}

		#region Getter
		internal ulong ChannelHandle
		{
			get
			{
				return _hChannel;
			}
		}

		internal uint CommBufferSize
		{
			get
			{
				return _dwCommBufferSize;
			}
		}

		internal byte TargetByteOrder
		{
			get
			{
				return _byTargetByteOrder;
			}
		}

		internal ERROR Result
		{
			get
			{
				return _result;
			}
		}
		#endregion
	}
}
