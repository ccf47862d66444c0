namespace PELTELOR.ElreVia.Simulation
{
	using System;

	/// <summary>
	///	A failure of the simulation runtime's start.
	/// </summary>
	[Serializable]
	public class SimulationRuntimeException : Exception
	{
		private readonly bool _bIsWarning;

		public SimulationRuntimeException(string stMessage)
			: this(stMessage, false, null)
		{
		}

		public SimulationRuntimeException(string stMessage, bool bIsWarning)
			: this(stMessage, bIsWarning, null)
		{
		}

		public SimulationRuntimeException(string stMessage, bool bIsWarning, Exception innerException)
			: base(stMessage, innerException)
		{
			_bIsWarning = bIsWarning;
		}

		/// <summary>
		/// Whether the failure is reported as a warning rather than an error.
		/// </summary>
		public bool IsWarning
		{
			get { return _bIsWarning; }
		}
	}

	/// <summary>
	///	The texts of the simulation runtime's messages.
	/// </summary>
	internal static class Strings
	{
		internal const string Error_GetRuntimeAddressFailed = "The address of the simulation runtime could not be read.";
		internal const string Error_SimulationRuntimeStartupFailed = "The simulation runtime could not be started.";
		internal const string Error_SimulationRuntimeStartupTimeout = "The simulation runtime did not start in time.";
		internal const string Error_SimulationRuntimeDllNotAvailable = "The simulation runtime {0} is not available.";
		internal const string Error_SimulationRuntimeInvalidMainVersion = "The simulation runtime does not have the interface version {0}.";
		internal const string Error_SimulationRuntimeInvalidMinorVersion = "The simulation runtime is older than minor version {0}.";
	}
}
