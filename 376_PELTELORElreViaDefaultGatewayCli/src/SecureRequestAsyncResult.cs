using System;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// One encrypted request of a channel: the plain request stream that is written through the TLS
	/// stream, the native request that carries the encrypted bytes, and the decrypted reply.
	/// </summary>
	internal class SecureRequestAsyncResult : AbstractAsyncResult
	{
		private NativeHeapOutStream _request;
		private uint _uiSecureRequestID;
		private ERROR _result = ERROR.ERR_PENDING;
		private byte[] _buffer;
		private int _nLength;

		internal SecureRequestAsyncResult(object state, AsyncCallback callback, NativeHeapOutStream request, int nCommBufferSize, uint uiSecureRequestID) : base(state, callback)
		{
			_request = request;
			_uiSecureRequestID = uiSecureRequestID;
			_buffer = new byte[nCommBufferSize];
		}

		internal uint SecureRequestID
		{
			get { return _uiSecureRequestID; }
		}

		internal NativeHeapOutStream RequestStream
		{
			get { return _request; }
		}

		/// <summary>
		/// Set when the result completes through the thread-pool path instead of the execution context.
		/// </summary>
		internal bool ThreadedCallback { get; set; }

		/// <summary>
		/// The native request carrying the encrypted bytes; null while the request waits in the queue.
		/// </summary>
		internal SendRequestAsyncResult InternalRequestAsyncResult { get; set; }

		internal ERROR Result
		{
			get { lock (this) { return _result; } }
		}

		/// <summary>
		/// The decrypted reply; the first Length bytes are valid.
		/// </summary>
		internal byte[] Buffer
		{
			get { lock (this) { return _buffer; } }
		}

		internal int Length
		{
			get { lock (this) { return _nLength; } }
		}

		internal void SetResult(int nLength, byte[] buffer, ERROR result, bool bSynchrone)
		{
			lock (this)
			{
				_nLength = nLength;
				_buffer = buffer;
				_result = result;
				CompletedSynchronously = bSynchrone;
				IsCompleted = true;
				if (_request != null)
				{
					_request.Close();
				}
				_request = null;
			}
		}
	}
}
