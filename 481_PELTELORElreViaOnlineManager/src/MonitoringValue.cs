using System;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Monitoring value structure that contains the raw data and the
	/// corresponding converted monitoring value
	/// </summary>
	internal class MonitoringValue
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		internal MonitoringValue()
		{
		}

		public byte[] Raw
		{
			get;
			set;
		}

		public object Value
		{
			get;
			set;
		}

		/// <param name="bValueChanged">returns if the value changed</param>
		public void SetRawValueAndUpdateValue(byte[] raw, OnlineVariable ovr, out bool bValueChanged, out Exception ex)
		{
			// object.Equals on two arrays compares references, not contents, so any new array
			// instance counts as a change even when its bytes match.
			bValueChanged = !object.Equals(this.Raw, raw);
			this.Raw = raw;
			// The value is always reconverted and ex is passed straight through; on failure Value
			// becomes null while Raw still holds the new bytes.
			this.Value = ovr.ConvertFromRaw(raw, out ex);
		}
	}
}
