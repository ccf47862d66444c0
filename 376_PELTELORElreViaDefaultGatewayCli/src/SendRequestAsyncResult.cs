/*
 * Holds the result of a send-request operation. It pairs a request PDU that points at the caller's
 * native buffer with a reply PDU backed by newly allocated unmanaged memory. On completion the
 * reply memory is either wrapped in a read stream or freed.
 */
using System;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Summary description for SendRequestAsyncResult.
	/// </summary>
	internal class SendRequestAsyncResult : AbstractAsyncResult
	{
		internal PDU					_pduRequest;
		internal PDU					_pduReply; 
		protected ERROR						_result;

		private NativeHeapOutStream	_request;
		private NativeHeapInStream	_reply;


		internal SendRequestAsyncResult(object state, AsyncCallback callback, NativeHeapOutStream request, int nCommBufferSize) : base(state, callback)
		{
			_request = request;
			System.Diagnostics.Debug.Assert(_request != null);

			_pduRequest.data = request.Buffer;
			_pduRequest.nCount = (uint)request.Position;
			
			// The reply buffer is allocated here at the communication buffer size. SetResult later
			// frees it on failure or hands it to the reply stream on success.
			_pduReply.nCount = (uint)nCommBufferSize;
			_pduReply.data = Marshal.AllocHGlobal(nCommBufferSize);
		}

		internal void SetResult(ERROR result, bool bSynchrone)
		{
			lock(this)
			{
				_result		= result;
                CompletedSynchronously = bSynchrone;
                IsCompleted = true;

				// Only ERR_OK produces a Reply stream; any other result frees the buffer and
				// leaves Reply null.
				if(result == ERROR.ERR_OK)
				{
					_reply = new NativeHeapInStream(_pduReply.data, (int)_pduReply.nCount);
				}
				else
				{
					Marshal.FreeHGlobal(_pduReply.data);
				}
				// Both PDU pointers are cleared so the memory that was handed over or freed is no
				// longer referenced here.
				_pduReply.data = System.IntPtr.Zero;
				_pduRequest.data = System.IntPtr.Zero;
				if(_request != null)
				{
					_request.Close();
				}
				_request = null;
			}
		}

		internal ERROR Result
		{
			get
			{
				return _result;
			}
		}

		internal virtual System.IO.Stream Reply
		{
			get
			{
				return _reply;
			}
		}
	}
}
