using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Xml.Serialization;
using Lanrovel.Engineering;

namespace Lanrovel.SystemManagement.Utilities.Communication
{
	/// <summary>
	/// The current network configuration of a network device.
	/// </summary>
	public class IPConfigData
	{
		/// <summary>
		/// Gets the MAC.
		/// </summary>
		public ReadOnlyCollection<byte> MAC
		{
			get; set;
		}

		/// <summary>
		/// Gets the IP.
		/// </summary>
		public IPAddress IP
		{
			get; set;
		}

		/// <summary>
		/// Gets the sub net.
		/// </summary>
		public IPAddress SubNet
		{
			get; set;
		}

		/// <summary>
		/// Gets the gateway.
		/// </summary>
		public IPAddress Gateway
		{
			get; set;
		}

		/// <summary>
		/// Gets the name of the station.
		/// </summary>
		public string StationName
		{
			get; set;
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"/> to compare with this instance.</param>
		/// <returns>
		/// <c>true</c> if the specified <see cref="T:System.Object"/> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			IPConfigData data = obj as IPConfigData;
			
			if (data == null)
			{
				return false;
			}

			// Equality rests only on the MAC collection; with ReadOnlyCollection this compares
			// references, not contents, and a null MAC throws.
			return MAC.Equals(data.MAC);
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
		/// </returns>
		public override int GetHashCode()
		{
			// Consistent with Equals: same MAC instance gives the same hash.
			return MAC.GetHashCode();
		}
	}
}
