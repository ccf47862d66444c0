using System;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The generated visualization assembly could not be loaded or accessed: its location and the cause (a text, or the
	/// exception that stopped the loading, kept as the inner exception). In no part: written from its callers.
	/// </summary>
	[Serializable]
	public class GeneratedAssemblyLoadingFailedException : Exception
	{
		public GeneratedAssemblyLoadingFailedException(string stAssemblyLocation, string stReason)
			: base(string.Format("{0}: {1}", stAssemblyLocation, stReason))
		{
			AssemblyLocation = stAssemblyLocation;
		}

		public GeneratedAssemblyLoadingFailedException(string stAssemblyLocation, Exception innerException)
			: base(string.Format("{0}: {1}", stAssemblyLocation, innerException != null ? innerException.Message : string.Empty), innerException)
		{
			AssemblyLocation = stAssemblyLocation;
		}

		/// <summary>The location of the assembly that failed to load (empty where the failure came before it was known).</summary>
		public string AssemblyLocation { get; private set; }
	}
}
