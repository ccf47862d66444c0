using System.Globalization;

namespace Lanrovel.SystemManagement.Utilities
{
	/// <summary>
	/// Contains extension methods for <see cref="string"/>.
	/// </summary>
	public static class StringExtension
	{
		/// <summary>
		/// Formats a string the way <see cref="string.Format(string, object[])"/> does in invarant culture.
		/// </summary>
		/// <param name="value">The value of the current string object.</param>
		/// <param name="args">An array of objects to be formatted.</param>
		/// <returns>A copy of format in which the format items have been replaced by the string
		/// representation of the corresponding objects in args.</returns>
		public static string FormatInvariant(this string value, params object[] args)
		{
			// Invariant culture keeps numbers and dates stable for logs and identifiers regardless
			// of user locale; a null value throws ArgumentNullException.
			return string.Format(CultureInfo.InvariantCulture, value, args);
		}
	}
}
