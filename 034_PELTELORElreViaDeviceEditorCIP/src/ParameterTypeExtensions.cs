using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	/// <summary>
	/// Provides extension methods for <see cref="ParameterType"/> enum type.
	/// </summary>
	public static class ParameterTypeExtensions
	{
		#region Extensions Methods

		/// <summary>
		/// Gets the XML keyword that correspond to the current parameter type.
		/// </summary>
		/// <param name="me">The caller object.</param>
		/// <returns>The XML keyword.</returns>
		/// <exception cref="System.FormatException"><paramref name="me"/> is unknown.</exception>
		public static string ToKeyWord(this ParameterType me)
		{
			// Each keyword equals the member name; any other value, including an undefined cast
			// integer, falls through and throws.
			switch (me)
			{
				case ParameterType.Param:
					return "Param";

				case ParameterType.ProxyParam:
					return "ProxyParam";

				case ParameterType.ProxiedParam:
					return "ProxiedParam";
			}

			// New ParameterType members need a case here.
			throw new FormatException("Unknown Param Type! Check implementation of ParameterTypeExtensions.");
		}

		#endregion
	}
}
