using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;


namespace PELTELOR.ElreVia.OnlineManager
{
	// -------------------------------------------------------------------------
	// class PLCShellServiceHandler
	// -------------------------------------------------------------------------
	/// <summary>
	/// This class is used to handle the service for the command
	/// </summary>
	internal class PLCShellServiceHandler : IPLCShellServiceHandler
	{
		// -------------------------------------------------------------------------
		// public class PLCShellServiceAsyncHandler
		// -------------------------------------------------------------------------
		/// <summary>
		/// this class is used to handle the async command
		/// </summary>
		public class PLCShellServiceAsyncHandler : IAsyncResult, IDisposable
		{
			/// <summary>
			/// Async result for one shell command. The reply accumulates across several response
			/// blocks and the wait handle is signalled once, when the last block, an error or a
			/// cancel has been seen.
			/// </summary>
			AsyncCallback _callback;
			/// <summary>
			/// Starts as true, so a completion that happens inside BeginExecuteShellCommand does
			/// not invoke the callback. It is cleared only when Begin returns without the handle
			/// being signalled.
			/// </summary>
			bool _bCompletedSynchronously = true;
			object _state;
			System.Threading.ManualResetEvent _waitHandle;
			Exception _ex;
			uint _ulHandle;
			public string _stReply;
			bool _bCancel;

			/// <summary>
			/// Creates new async result object
			/// </summary>
			/// <param name="callback">Callback to call when the async operation is complete</param>
			/// <param name="state">State to return in the AsyncState property</param>
			public PLCShellServiceAsyncHandler(AsyncCallback callback, Object state)
			{
				_callback = callback;
				_state = state;
				_waitHandle = new System.Threading.ManualResetEvent(false);
			}

			/// <summary>
			/// service handle
			/// </summary>
			public uint Handle
			{
				get { return _ulHandle; }
				set { _ulHandle = value; }
			}

			/// <summary>
			/// exception if some error is detected
			/// </summary>
			public Exception Exception
			{
				get { return _ex; }
				set { _ex = value; }
			}

			/// <summary>
			/// the command reply
			/// </summary>
			public string Reply
			{
				get { return _stReply; }
				set { _stReply = value; }
			}

			/// <summary>
			/// the command cancel
			/// </summary>
			public bool Cancel
			{
				get { return _bCancel; }
				set { _bCancel = value; }
			}

			/// <summary>
			/// Call this function to set event state to complete
			/// </summary>
			public void Complete()
			{
				try
				{
					// The handle is set before the callback runs, so a callback that calls
					// EndExecuteShellCommand does not block in WaitOne.
					_waitHandle.Set();

					if (_callback != null && _bCompletedSynchronously == false)
					{
						_callback(this);
						//Do NOT Dispose _waitHandle. The caller might need to access it. 
					}
				}
				catch
				{
				}
			}

			#region IDisposable Members
			bool _disposedValue;
			/// <summary>
			/// Close the wait handle on diposal
			/// </summary>
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			protected virtual void Dispose(bool disposing)
			{
				if (!_disposedValue)
				{
					if (disposing)
					{
						if (_waitHandle != null)
						{
							_waitHandle.Close();

							_waitHandle = null;
							_state = null;
							_callback = null;
						}
					}
				}
				// Set outside the disposing branch, so a later Dispose call does nothing even if
				// the handle was already null.
				_disposedValue = true;
			}
			#endregion

			public void Validate()
			{
				// Rejects a result that has already been disposed. After that the wait handle is
				// null, and WaitOne would throw a NullReferenceException.
				if (_waitHandle == null)
					throw new InvalidOperationException();
			}
			public void ResetCompletedSynchronously()
			{
				_bCompletedSynchronously = false;
			}

			#region IAsyncResult Members
			public object AsyncState { get { return _state; } }

			public System.Threading.ManualResetEvent AsyncWaitHandle { get { return _waitHandle; } }

			System.Threading.WaitHandle IAsyncResult.AsyncWaitHandle { get { return this.AsyncWaitHandle; } }

			public bool CompletedSynchronously { get { return _bCompletedSynchronously; } }

			public bool IsCompleted
			{
				get
				{
					//Check if the wait handle is signalled
					return _waitHandle.WaitOne(0, false);
				}
			}
			#endregion
		}

		readonly IOnlineDevice6 _onlineDevice;
		/// <summary>
		/// Count of reply blocks received so far. It is sent with every request and incremented for
		/// each tag 32 that comes back. End and Cancel reset it to 0.
		/// </summary>
		ushort _usBlockId;
		string _stCommand = string.Empty;
		string _stArgs = string.Empty;

		/// <summary>
		/// Creates the service from device.
		/// </summary>
		/// <param name="device">The device.</param>
		public PLCShellServiceHandler(IOnlineDevice6 device)
		{
			_onlineDevice = device;
		}

		/// <summary>
		/// Dispatches the command to the controller asynchronously.
		/// </summary>
		/// <param name="callback">The callback.</param>
		/// <param name="state">The state.</param>
		/// <param name="stCommand">The command.</param>
		/// <returns></returns>
		public IAsyncResult BeginExecuteShellCommand(AsyncCallback callback, object state, string stCommand)
		{
			ITaggedServiceWriter requestWriter = null;
			PLCShellServiceAsyncHandler myAsyncResult = new PLCShellServiceAsyncHandler(callback, state);
			try
			{
				// Command group 17, command 1. This same command is re-issued from the callback to
				// fetch each further reply block.
				requestWriter = _onlineDevice.CreateService(17L, 1);

				// Only a single space is a separator. For "a  b", the command is "a" and the
				// arguments are " b", with the extra space kept.
				string[] sCmdLine = stCommand.Split(new char[] { ' ' });
				// String.Split always returns at least one element, so this check never fires. A
				// null command throws at Split and ends up in the catch below.
				if (sCmdLine.Length < 1)
					throw new System.ArgumentException();

				_stCommand = sCmdLine[0];
				_stArgs = string.Empty;
				if (sCmdLine.Length > 1)
					_stArgs = stCommand.Remove(0, sCmdLine[0].Length + 1);

				requestWriter.AddDataTag(17, ContentAlignment.Align40).Write(_onlineDevice.SessionId);
				// The block id is widened to uint because the tag carries 4 bytes.
				requestWriter.AddDataTag(19, ContentAlignment.Align40).Write((uint)_usBlockId);
				IDataNodeWriter commandWriter = requestWriter.AddDataTag(16, ContentAlignment.Align42);
				commandWriter.Write(sCmdLine[0], System.Text.Encoding.ASCII);
				// Pads the string tag to a 4 byte boundary. DataTagWriter.WriteTo throws an
				// AlignmentException for a tag that is not aligned.
				commandWriter.AlignWithFillByte(0);
				if (_stArgs != null && _stArgs != string.Empty)
				{
					IDataNodeWriter argsWriter = requestWriter.AddDataTag(18, ContentAlignment.Align42);
					argsWriter.Write(_stArgs, System.Text.Encoding.ASCII);
					argsWriter.AlignWithFillByte(0);
				}

				IAsyncResult asRes = _onlineDevice.BeginExecuteService(requestWriter, new System.AsyncCallback(CBExecuteShellCommand), myAsyncResult);
				// If the device finished inline, the completion callback is run here to handle it.
				if (asRes.CompletedSynchronously)
					CBExecuteShellCommand(asRes);
			}
			catch (Exception lp_ex1)
			{
				// Errors are stored in the result rather than thrown, and EndExecuteShellCommand
				// rethrows them. In that case the handle is signalled here.
				myAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExecuteBrowserCommandFailed") + " " + lp_ex1.Message);
				myAsyncResult.Complete();
			}
			// The result counts as synchronous only if it was already signalled here. Otherwise
			// later completions will invoke the callback.
			if (!myAsyncResult.IsCompleted)
				myAsyncResult.ResetCompletedSynchronously();

			return myAsyncResult;
		}

		/// <summary>
		/// Cancel the command from controller.
		/// </summary>
		/// <param name="result">The result.</param>
		public void CancelCommand(IAsyncResult result)
		{
			try
			{
				ITaggedServiceWriter requestWriter = _onlineDevice.CreateService(17L, 2);
				(result as PLCShellServiceAsyncHandler).Cancel = true;
				requestWriter.AddDataTag(17, ContentAlignment.Align40).Write(_onlineDevice.SessionId);
				requestWriter.AddDataTag(19, ContentAlignment.Align40).Write((uint)_usBlockId);
				// This uses Align40 for tag 16, where the other requests use Align42.
				IDataNodeWriter commandWriter = requestWriter.AddDataTag(16, ContentAlignment.Align40);
				commandWriter.Write(_stCommand, System.Text.Encoding.ASCII);
				commandWriter.AlignWithFillByte(0);
				if (_stArgs != null && _stArgs != string.Empty)
				{
					IDataNodeWriter argsWriter = requestWriter.AddDataTag(18, ContentAlignment.Align42);
					argsWriter.Write(_stArgs, System.Text.Encoding.ASCII);
					argsWriter.AlignWithFillByte(0);
				}

				// Command 2 is sent synchronously, and any failure is swallowed.
				_onlineDevice.ExecuteService(requestWriter);
				_usBlockId = 0;
			}
			catch { }
		}

		/// <summary>
		/// Asynchornous ended the asynchronous command from the controller
		/// </summary>
		/// <param name="result">The result.</param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentNullException">result==null</exception>
		/// <exception cref="System.ArgumentException">result</exception>
		public string EndExecuteShellCommand(IAsyncResult result)
		{
			if (result == null)
				throw new System.ArgumentNullException(string.Format("result==null"));
			PLCShellServiceAsyncHandler myAsync = result as PLCShellServiceAsyncHandler;
			if (myAsync == null)
				throw new System.ArgumentException(string.Format("result"));

			// A stored exception is thrown before waiting, and the result is not disposed in that
			// case.
			if (myAsync.Exception != null)
			{
				_usBlockId = 0;
				throw myAsync.Exception;
			}
			myAsync.Validate();
			myAsync.AsyncWaitHandle.WaitOne();
			// Disposes the wait handle, so this result cannot be ended or polled again.
			myAsync.Dispose();

			_usBlockId = 0;

			return myAsync.Reply;
		}

		// -------------------------------------------------------------------------
		// void CBExecuteShellCommand(IAsyncResult asRes)
		// -------------------------------------------------------------------------
		/// <summary>
		/// asynchronous command complete callback
		/// </summary>
		/// <param name="asRes">service asynchronous result</param>
		void CBExecuteShellCommand(IAsyncResult asRes)
		{
			PLCShellServiceAsyncHandler myAsyncResult = asRes.AsyncState as PLCShellServiceAsyncHandler;
			bool bFinished = false;
			try
			{
				IServiceReader responseReader = _onlineDevice.EndExecuteService(asRes);
				foreach (IServiceTagReader tag in responseReader)
				{
					switch (tag.TagId)
					{
						case 129:
						case 130:
							{
								foreach (IServiceTagReader result_tag in tag)
								{
									if (result_tag.TagId == 32)
									{
										// Each tag 32 adds one block of text and a newline. Other
										// subtags are read and discarded so the reader moves past
										// them.
										myAsyncResult.Reply += result_tag.ReadString((System.Text.Encoding)System.Text.Encoding.ASCII);
										myAsyncResult.Reply += System.Environment.NewLine;
										_usBlockId++;
									}
									else
										result_tag.ReadBytes();
								}
								// Tag 129 means more data follows and another request is issued.
								// Tag 130 marks the final block.
								if (tag.TagId == 130)
								{
									bFinished = true;
								}
								break;
							}
						// Error tag. Its ushort code selects the message: 769 or 770 gives unknown
						// service, 25 gives access denied, and any other value gives unknown
						// error.
						case 65407:
							{
								ushort us_err = tag.ReadUShort();
								if (us_err == 770 || us_err == 769)
								{
									//unsupported service
									myAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PlcShellErr_UnknownService"));
									myAsyncResult.Complete();
								}

								else if (us_err == 25)
								{
									myAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PlcShellErr_AccessDenied"));
									myAsyncResult.Complete();
								}
								else
								{
									myAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PlcShellErr_UnknownError"));
									myAsyncResult.Complete();
								}
								// Returns at once, so the tags that follow are ignored.
								return;
							}

						default:// no defined service received
							{
								myAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PlcShellErr_ExecuteCommandFailed"));
								myAsyncResult.Complete();
								return;
							}
					}
				}
			}
			catch (Exception ex)
			{
				myAsyncResult.Exception = ex;
				myAsyncResult.Complete();
				return;
			}
			// Cancel is checked after the data has been parsed, so the partial reply stays in
			// Reply but End throws the cancel error.
			if (myAsyncResult.Cancel)
			{
				myAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PlcShellErr_CommandCanceled"));
				myAsyncResult.Complete();
				return;
			}

			if (bFinished)
			{
				myAsyncResult.Complete();
				return;
			}

			// Asks for the next block with the updated _usBlockId. Completion may recurse through
			// this callback when the device finishes inline.
			Core.Online.ITaggedServiceWriter requestWriter = null;
			IAsyncResult asRes1 = null;
			try
			{
				requestWriter = _onlineDevice.CreateService(17L, 1);
				requestWriter.AddDataTag(17, ContentAlignment.Align40).Write(_onlineDevice.SessionId);
				requestWriter.AddDataTag(19, ContentAlignment.Align40).Write((uint)_usBlockId);
				IDataNodeWriter commandWriter = requestWriter.AddDataTag(16, ContentAlignment.Align42);
				commandWriter.Write(_stCommand, System.Text.Encoding.ASCII);
				commandWriter.AlignWithFillByte(0);
				if (_stArgs != null && _stArgs != string.Empty)
				{
					IDataNodeWriter argsWriter = requestWriter.AddDataTag(18, ContentAlignment.Align42);
					argsWriter.Write(_stArgs, System.Text.Encoding.ASCII);
					argsWriter.AlignWithFillByte(0);
				}

				asRes1 = _onlineDevice.BeginExecuteService(requestWriter, new System.AsyncCallback(CBExecuteShellCommand), myAsyncResult);
				if (asRes1.CompletedSynchronously)
					CBExecuteShellCommand(asRes1);
			}
			catch
			{
				// On this path the handle is signalled with the error, so a caller waiting on it
				// is released.
				myAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PlcShellErr_ExecuteCommandFailed"));
				myAsyncResult.Complete();
			}
			if (!myAsyncResult.IsCompleted)
				myAsyncResult.ResetCompletedSynchronously();
		}
	}
}
