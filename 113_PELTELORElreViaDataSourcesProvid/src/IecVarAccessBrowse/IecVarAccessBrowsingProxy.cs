/*
 * Forwards PLC browsing requests to a separate helper process and returns its replies, through one
 * shared instance. Each request writes a UInt32 command id, usually an object handle and string
 * arguments, then flushes. It then reads a UInt32 result code and any payload in a fixed order.
 * Every exchange runs inside ProcCall, which serializes access to the single pipe pair. ProcCall
 * also drops the connection when the helper has exited, so the next call starts a new one. Handles
 * carry the id of the process that issued them, which lets later calls detect a restarted helper.
 * When the engine exits, a Shutdown command is sent.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.IECVarAccessCommon;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse
{
	/// <summary>
	/// Proxy to nonstandard process that browses on plc.
	/// This is a singleton.
	/// </summary>
	internal class IecVarAccessBrowsingProxy
	{
       static IecVarAccessBrowsingProxy(){
           Singleton = new IecVarAccessBrowsingProxy();
       }

	   internal static readonly IecVarAccessBrowsingProxy Singleton;
		
		private const int UndefinedProcessId = -1;
		private readonly object _lock = new Object();
		private Connection _connection;
		private bool _shutdown;

		private IecVarAccessBrowsingProxy()
		{
			APEnvironment.Engine.Exiting += new ExitingEventHandler(OnEngineExiting);
		}

		internal bool IsShutdown
		{
			get { return _shutdown; }
		}

		internal IecVarAccessBrowsingProxyObject BrowsingCreate()
		{
			// UndefinedProcessId skips the process-match check, so creation reuses the running
			// helper or starts a new one.
			AssureProcess(UndefinedProcessId);
			return ProcCall( () => 
				{
					WriteCommandId(ProxyCommandId.BrowsingCreate);
					_connection.FlushWriter();
					CheckResult("Create");
					// The handle is read only after CheckResult has confirmed OK. The current
					// process id is stored with it so later commands can reject it if the helper
					// was replaced.
					return new IecVarAccessBrowsingProxyObject(_connection.Reader.ReadUInt64(), _connection.ProcessId);
				});
		}

		internal void BrowsingDestroy(IecVarAccessBrowsingProxyObject browsing)
		{
			HelpDestroyObjectCommand(browsing, ProxyCommandId.BrowsingDestroy);
		}

		internal void BrowsingConfigure(IecVarAccessBrowsingProxyObject browsing, string ini)
		{
			HelpSingleStringCommand(browsing, ProxyCommandId.BrowsingConfigure, ini, "Configure");
		}

		internal void BrowsingSetLogFile(IecVarAccessBrowsingProxyObject browsing, string logFile)
		{
			HelpSingleStringCommand(browsing, ProxyCommandId.BrowsingSetLogFile, logFile, "SetLogFile");
		}

		internal void BrowsingConnect(IecVarAccessBrowsingProxyObject browsing)
		{
			HelpSimpleCommand(browsing, ProxyCommandId.BrowsingConnect, "Connect");
		}
		
		internal void BrowsingDisconnect(IecVarAccessBrowsingProxyObject browsing)
		{
			HelpSimpleCommand(browsing, ProxyCommandId.BrowsingDisconnect, "Disonnect");
		}
		
		internal ErrorCodes BrowsingUploadFile(IecVarAccessBrowsingProxyObject browsing, string filepathPlc, string filepathHost)
		{
			return ProcCall(() =>
				{
					AssureProcess(browsing.ProcessId);
					WriteCommandId(ProxyCommandId.BrowsingUploadFile);
					_connection.Writer.Write(browsing.Handle);
					_connection.Writer.Write(filepathPlc);
					_connection.Writer.Write(filepathHost);
					_connection.FlushWriter();
					return ReadResult();
				});
		}
		
		internal IecVarAccessBrowsingProxyObject BrowseStart(IecVarAccessBrowsingProxyObject browsing)
		{
			return ProcCall(() =>
				{
					AssureProcess(browsing.ProcessId);
					WriteCommandId(ProxyCommandId.BrowseStart);
					_connection.Writer.Write(browsing.Handle);
					_connection.FlushWriter();
					CheckResult("Browse");
					return new IecVarAccessBrowsingProxyObject(_connection.Reader.ReadUInt64(), _connection.ProcessId);
				});
		}

		internal void BrowseFinish(IecVarAccessBrowsingProxyObject browseResult)
		{
			HelpDestroyObjectCommand(browseResult, ProxyCommandId.BrowseFinish);
		}
		
		internal IecVarAccessBrowsingSymbolInfo[] BrowseGetVariableInfos(IecVarAccessBrowsingProxyObject browseResult)
		{
			return ProcCall(() =>
				{
					AssureProcess(browseResult.ProcessId);
					WriteCommandId(ProxyCommandId.BrowseGetVariableInfos);
					_connection.Writer.Write(browseResult.Handle);
					_connection.FlushWriter();
					CheckResult("GetVariableInfos");
					// Reply layout is a count, then for each entry: name, type, size, access
					// support and a source code sent as UInt32 and cast to char. The reads must
					// follow exactly this order or the stream goes out of step.
					UInt32 count = _connection.Reader.ReadUInt32();
					IecVarAccessBrowsingSymbolInfo[] infos = new IecVarAccessBrowsingSymbolInfo[count];
					for(UInt32 i = 0; i < count; ++i)
					{
						string varName = _connection.Reader.ReadString();
						string type = _connection.Reader.ReadString();
						UInt32 size = _connection.Reader.ReadUInt32();
						UInt32 accessSupport = _connection.Reader.ReadUInt32();
						UInt32 sourceIEC = _connection.Reader.ReadUInt32();
						infos[i] = new IecVarAccessBrowsingSymbolInfo(varName, size, type, accessSupport, (char)sourceIEC);
					}
					return infos;
				});
		}

		internal string[] BrowseGetApplications(IecVarAccessBrowsingProxyObject browseResult)
		{
			return ProcCall(() =>
				{
					AssureProcess(browseResult.ProcessId);
					WriteCommandId(ProxyCommandId.BrowseGetApplications);
					_connection.Writer.Write(browseResult.Handle);
					_connection.FlushWriter();
					CheckResult("GetApplications");
					UInt32 count = _connection.Reader.ReadUInt32();
					string[] applications = new string[count];
					for(UInt32 i = 0; i < count; ++i)
					{
						applications[i] = _connection.Reader.ReadString();
					}
					return applications;
				});
		}

		private void HelpSimpleCommand(IecVarAccessBrowsingProxyObject browsing, ProxyCommandId cmd, string operation)
		{
			ProcCall(() =>
				{
					AssureProcess(browsing.ProcessId);
					WriteCommandId(cmd);
					_connection.Writer.Write(browsing.Handle);
					_connection.FlushWriter();
					CheckResult(operation);
				});
		}
		
		private void HelpDestroyObjectCommand(IecVarAccessBrowsingProxyObject obj, ProxyCommandId cmd)
		{
			ProcCall(() =>
				{
					try
					{
						// A destroy is sent only when the handle belongs to the live helper. A
						// handle from an exited process is gone with it, and any exception is
						// swallowed so cleanup never throws.
						if(_connection != null && _connection.ProcessId == obj.ProcessId)
						{
							WriteCommandId(cmd);
							_connection.Writer.Write(obj.Handle);
							_connection.FlushWriter();
							// The result is still read so the reply does not stay in the pipe and
							// get taken as the answer to the next command.
							IgnoreResult();
						}
					}
					catch
					{
					}
				});
		}
		
		private void HelpSingleStringCommand(IecVarAccessBrowsingProxyObject browsing, ProxyCommandId cmd, string arg, string operation)
		{
			ProcCall(() =>
				{
					AssureProcess(browsing.ProcessId);
					WriteCommandId(cmd);
					_connection.Writer.Write(browsing.Handle);
					_connection.Writer.Write(arg);
					_connection.FlushWriter();
					CheckResult(operation);
				});
		}
		
		/// <summary>
		/// Without a connection, a new helper is started. With one, a specific process id that
		/// differs from the running helper's id raises an exception.
		/// </summary>
		private void AssureProcess(int processId)
		{
			if(_connection == null)
			{
				_connection = new Connection();
			}
			else if(_connection.ProcessId != processId && processId != UndefinedProcessId)
			{
				throw new Exception("IecVarAccessBrowsing-Process instance not matching");
			}
		}
		
		private void OnEngineExiting()
		{
			// The flag is set before the connection is shut down, so IsShutdown is already true
			// while the Shutdown command is being sent.
			_shutdown = true;
			if(_connection != null)
			{
				ShutdownConnection();
			}
		}
		
		private void ShutdownConnection()
		{
			ProcCall(() =>
				{
					// No reply is read after Shutdown, and the connection is cleared so no further
					// command uses it.
					WriteCommandId(ProxyCommandId.Shutdown);
					_connection.FlushWriter();
					_connection = null;
				});
		}
		
		private void WriteCommandId(ProxyCommandId id)
		{
			_connection.Writer.Write((UInt32)id);
		}
		
		private void CheckResult(string operation)
		{
			ErrorCodes res = ReadResult();
			// Login-required and access-privilege codes become the login exception, which lets
			// callers tell them apart. Any other non-OK code becomes the general exception, which
			// carries the code and the operation name.
			if(res == ErrorCodes.LoginRequired || res == ErrorCodes.AccessPriviledge)
			{
				throw new IecVarAccessBrowsingLoginException(operation);
			}
			else if(res != ErrorCodes.OK)
			{
				throw new IecVarAccessBrowsingException(res, operation);
			}
		}
		
		private ErrorCodes ReadResult()
		{
			return (ErrorCodes)_connection.Reader.ReadUInt32();
		}
		
		private void IgnoreResult()
		{
			ReadResult();
		}
		
		private T ProcCall<T>(Func<T> func)
		{
			// One lock covers the whole write-and-read exchange, because interleaved requests from
			// two threads would mix up their bytes on the shared pipe.
			lock(_lock)
			{
				try
				{
					return func();
				}
				catch
				{
	    			// The connection is discarded only if the helper process has actually exited.
	    			// Errors from a live helper keep it, and the original exception is rethrown
	    			// either way.
	    			if (_connection != null && _connection.Exited)
	    			{
	    				_connection = null;
	    			}
					throw;
				}
			}
		}
		
       private void ProcCall (Action action) {
           ProcCall(() =>
           	{
           	    // The dummy return value 0 only lets the action reuse the generic overload and its
           	    // locking.
           	    action();
           	    return 0;
           	});
       }


		private class Connection
		{
			internal Connection()
			{
				// An OEM customization entry can replace the helper path. Otherwise
				// IecVarAccessBrowsingProxy.exe in the Common32 folder is used.
				string exePath 
				  = APEnvironment.Engine.OEMCustomization.HasValue("DataSourcesProviderSymbolic", "IecVarAccessBrowsingProxy")
				  ? APEnvironment.Engine.OEMCustomization.GetStringValue("DataSourcesProviderSymbolic", "IecVarAccessBrowsingProxy")
				  : Path.Combine(ComponentManager.Singleton.Common32Folder, "IecVarAccessBrowsingProxy.exe");
				  
				// Tracing is switched on by the mere presence of these environment variables,
				// whatever their values.
				bool traceErrors = Environment.GetEnvironmentVariable("ELREVIA_IECVARACCPROXY_TRACEERRORS") != null;
				bool trace = Environment.GetEnvironmentVariable("ELREVIA_IECVARACCPROXY_TRACE") != null;
				
				_client = new SimpleAnonPipeIPCClient(exePath, traceErrors, trace);
			}
			
			internal int ProcessId
			{
				// This is the id that handles are tagged with and checked against in AssureProcess
				// and HelpDestroyObjectCommand.
				get { return _client.Process.Id; }
			}
			
			internal BinaryReader Reader
			{
				get { return _client.Reader; }
			}
			
			internal BinaryWriter Writer
			{
				get { return _client.Writer; }
			}
			
			internal void FlushWriter()
			{
				Writer.Flush();
			}
			
			internal bool Exited
			{
				get { return _client.Process.HasExited; }
			}

			private readonly SimpleAnonPipeIPCClient _client;
		}
	}
}
