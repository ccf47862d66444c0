using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	/// <summary>
	/// Provides extension methods for <see cref="AssemblyType"/> enum type.
	/// </summary>
	public static class AssemblyTypeExtensions
	{
		#region Extensions Methods

		/// <summary>
		/// Gets the XML keyword that correspond to the current assembly type.
		/// </summary>
		/// <param name="me">The caller object.</param>
		/// <returns>The XML keyword.</returns>
		/// <exception cref="System.FormatException"><paramref name="me"/> is unknown.</exception>
		public static string ToKeyWord(this AssemblyType me)
		{
			// Each keyword equals the member name; unlisted values, including undefined cast
			// integers, fall through to the throw.
			switch (me)
			{
				case AssemblyType.Assem:
					return "Assem";

				case AssemblyType.ProxyAssem:
					return "ProxyAssem";

				case AssemblyType.ProxiedAssem:
					return "ProxiedAssem";
			}

			// ToExaKeyWord also reaches this throw, so a new AssemblyType member needs a case here
			// for both methods.
			throw new FormatException("Unknown Assem Type! Check implementation of AssemblyTypeExtensions.");
		}

		/// <summary>
		/// Same as <see cref="AssemblyTypeExtensions.ToKeyWord"/> but the returned string is ended by "Exa".
		/// </summary>
		/// <param name="me">The caller object.</param>
		/// <returns>The XML keyword ended by "Exa".</returns>
		/// <exception cref="System.FormatException"><paramref name="me"/> is unknown.</exception>
		public static string ToExaKeyWord(this AssemblyType me) { return me.ToKeyWord() + "Exa"; }

		#endregion
	}
}
