using System;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
	/// <summary>
	/// <para><b>!!! INTERNAL INTERFACE, WILL BE REMOVED WITHOUT NOTICE !!!</b></para>
	/// Represents an exception for incompatible array's
	/// </summary>
	public class IncompatibleArrayException : Exception
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public IncompatibleArrayException() : base() { }
	}
}
