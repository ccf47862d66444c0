namespace PELTELOR.ElreVia.PackageManagement
{
	using System;
	
	/// <summary>
	/// This class is used to provide some helper methods for signing packages.
	/// </summary>
	internal static class SignatureHelper
	{
		/// <summary>
		/// Determines whether the specified timestamp represents a valid TSA.
		/// </summary>
		/// <param name="timeStamp">The timestamp to examine.</param>
		/// <returns>True if the given timestamp is valid, otherwise false.</returns>
		public static bool HasTsaTimeStamp(DateTime timeStamp)
		{
			// default(DateTime) is the same value as DateTime.MinValue, so this only rejects an
			// unset timestamp.
			return timeStamp != default(DateTime) && timeStamp != DateTime.MinValue;
		}

		/// <summary>
		/// Determines whether the specified raw data is valid.
		/// </summary>
		/// <param name="rawData">The raw data to examine.</param>
		/// <returns>True if the given raw data is valid, otherwise false.</returns>
		public static bool HasRawData(byte[] rawData)
		{
			// Rejects both null and an empty array.
			return rawData != null && rawData.Length > 0;
		}
	}
}
