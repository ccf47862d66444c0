namespace PELTELOR.ElreVia.Simulation
{
	using System;
	using System.Net.Sockets;
	using System.Threading; 
	using System.Diagnostics;
    using PELTELOR.ElreVia.Core.Components;
    using System.Runtime.InteropServices;
    using System.IO;


	/// <summary>
	///	Startet die SimulationRts.dll
	/// </summary>
	public class SimulationRuntimeStarter
	{		
		#region Private members

		/// <summary>
		/// Result of DLL-Startup.
		/// </summary>
		private int _iStartupErrorResult = 0; 

		/// <summary>
		/// Is there an error at startup.
		/// </summary>
		private bool _bStartupError = true;

        private IntPtr loadLib;

		/// <summary>
		/// Startup-Thread.
		/// </summary>
		private Thread _starterThread = null;

		/// <summary>
		/// Saved Startup-Exception.
		/// </summary>
		private Exception _startupException = null;

		/// <summary>
		/// Requried interface version.=== 1
		/// </summary>
		private const int NeededInterfaceVersion = 1; 

		/// <summary>
		/// Minimal minor version.
		/// </summary>
		private const int MinimalMinorVersion = 0; 		
		#endregion

		#region Used dll imports
		[DllImport("kernel32.dll")]
		private static extern IntPtr LoadLibrary(string fileName);
		#endregion

		#region Ctor & Init stuff

        /// <summary>
        /// Holds the first constructed instance; it is never reset, so only one starter can ever be
        /// created per process.
        /// </summary>
        static SimulationRuntimeStarter s_SingleInstanceLock;

		/// <summary>
		/// Ctor.
		/// </summary>
		public SimulationRuntimeStarter()
		{
            if (s_SingleInstanceLock != null)
            {
                throw new System.InvalidOperationException("Only one instance of SimulationRuntimeStarter allowed");
            }
            s_SingleInstanceLock = this;
			// Startup runs on its own thread so the constructor returns at once; callers wait for
			// it through FinishStartup or Check.
			_starterThread = new Thread(new ThreadStart(this.SimulationRuntimeStartup));
			_starterThread.Start();
		}


		/// <summary>
		/// Ist die Simulationslaufzeit wirklich gestartet.
		/// </summary>
		public bool Running
		{
			// _bStartupError starts as true, so this stays false until MainRuntimeInit has
			// returned 0 and the 2500 ms wait has passed.
			get { return !_bStartupError; }
		}

		/// <summary>
		/// Run-time Address
		/// </summary>
		public string RuntimeAddress
		{
			get
			{
				return RuntimeDllWrapper.GetFormattedClientAddress();
			}
		}

		/// <summary>
		/// Prüft ob es beim PLC-Start aufgetreten ist, wirft Exception bei Start-Problemen.
		/// </summary>
		public void Check()
		{
			// Waits for startup first, so any exception recorded by the starter thread is set
			// before it is checked.
			FinishStartup();

			if (_startupException != null)
				throw new SimulationRuntimeException(
					Strings.Error_SimulationRuntimeStartupFailed,
					false, _startupException);

		}


		/// <summary>
		/// Startup-Result value.
		/// </summary>
		public int ErrorCode
		{
			get { return _iStartupErrorResult; }
		}

		#endregion Member Variable

		#region Private


		/// <summary>
		///	Wartet auf das Ende des Starts.
		/// </summary>
		public void FinishStartup()
		{
			if (Running)
			{
				return;
			}

			if (_starterThread != null)
			{
				// Waits at most 5000 ms for the starter thread and throws a timeout exception if
				// it is still running.
				if (!_starterThread.Join(5000))
				{
					throw new SimulationRuntimeException(Strings.Error_SimulationRuntimeStartupTimeout);
				}
				_starterThread = null;
			}
		}


		/// <summary>
		/// Beendet die PLC-Laufzeit.
		/// </summary>
		public void ShutdownRuntime()
		{
            // in FENVAVEL2.3 removed to avoid Simulation start/shutdown problems
		}


		/// <summary>
		/// Startup the Simulation.
		/// </summary>
		private void SimulationRuntimeStartup()
		{
			try
			{
                string strStaticDllPath = System.IO.Path.Combine(ComponentManager.Singleton.CommonFolder, RuntimeDllWrapper.RuntimeDll);
                // Loads the DLL by full path from the common folder first, so that later DllImport
                // calls by plain name bind to this module that is already loaded.
                this.loadLib = LoadLibrary(strStaticDllPath);
                if (loadLib == IntPtr.Zero)
                {
                    //the library was not loaded
                    throw new DllNotFoundException(string.Format(Strings.Error_SimulationRuntimeDllNotAvailable, RuntimeDllWrapper.RuntimeDll));
                }

				// start nur wenn nicht bereits started
				if (Running)
				{
					return;
				}

				// On a version mismatch, _startupException is set and _bStartupError stays true,
				// so Check reports the problem.
				if (CheckDllVersion() == false)
				{
					// kein Start
					return;
				}

				// Start PLC-Kernel.
				int iErrorCode = RuntimeDllWrapper.MainRuntimeInit();
				if (iErrorCode == 0)	// Wait PLC connected to VisuWindow 
				{
					// The runtime is only marked as running after this pause, so Running stays
					// false during the wait.
					System.Threading.Thread.Sleep(2500);
					_bStartupError = false;
				}
				else
				{
					_bStartupError = true;
					// The native error code is kept for ErrorCode; it stays 0 if startup failed by
					// an exception instead.
					_iStartupErrorResult = iErrorCode;
					_startupException = new SimulationRuntimeException(
						Strings.Error_SimulationRuntimeStartupFailed, false);
				}

				_starterThread = null;
			}
			catch (Exception e)
			{
				// Exceptions are not rethrown on this thread; they are stored so Check can raise
				// them on the caller's thread.
				_bStartupError = true;
				_startupException = e;
				Debug.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// Ermittelt ob die Dll verfügbar ist, bzw. die passende Version hat.
		/// </summary>
		/// <returns></returns>
		private bool CheckDllVersion()
		{
			// An exception that was already recorded is kept, and the version is not read again.
			if (_startupException == null)
			{
				if (!RuntimeDllWrapper.DllAvailable())
				{
					string strMsg = string.Format(
						Strings.Error_SimulationRuntimeDllNotAvailable,
						RuntimeDllWrapper.RuntimeDll);
					_startupException = new SimulationRuntimeException(strMsg, false);
				}
				else
				{
					int iMainVer, iMinorVer;
					RuntimeDllWrapper.GetVersion(out iMainVer, out iMinorVer);
					// The interface version must match exactly, while the minor version only has
					// to reach the minimum.
					if (iMainVer != NeededInterfaceVersion)
					{
						string strMsg = string.Format(Strings.Error_SimulationRuntimeInvalidMainVersion, NeededInterfaceVersion);
						_startupException = new SimulationRuntimeException(strMsg, false);
					}
					else if (iMinorVer < MinimalMinorVersion)
					{
						string strMsg = string.Format(Strings.Error_SimulationRuntimeInvalidMinorVersion, MinimalMinorVersion);
						_startupException = new SimulationRuntimeException(strMsg, false);
					}
				}
			}

			return _startupException == null;
		}

		#endregion Private
	}
}
