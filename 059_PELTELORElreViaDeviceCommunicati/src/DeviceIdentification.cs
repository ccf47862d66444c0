/*
 * Holds a device's type, id and version as read-only values behind IDeviceIdentification, and
 * turns the numeric id and version into display strings once, at construction.
 */
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	class DeviceIdentification : PELTELOR.ElreVia.Core.Device.IDeviceIdentification
	{
		private readonly int _Type;
		private readonly string _Id;
		private readonly string _Version;

		public DeviceIdentification(long Type, long Id, string stVersion)
		{
			// The unchecked cast keeps only the low 32 bits of Type.
			_Type = (int)Type;
			// Splits the id into two 16-bit halves in four-digit uppercase hex, e.g. 0x12345 gives
			// "0001 2345"; bits above 32 are dropped.
			_Id = string.Format("{0:X4} {1:X4}", (Id >> 16) & 0xFFFF, Id & 0xFFFF);
			_Version = stVersion;
		}

		public DeviceIdentification(long Type, long Id, long Version)
		{
			_Type = (int)Type;
			_Id = string.Format("{0:X4} {1:X4}", (Id >> 16) & 0xFFFF, Id & 0xFFFF);
			_Version = string.Format("{0}.{1}.{2}.{3}", (Version >> 24) & 0xFF, (Version >> 16) & 0xFF,
				(Version >> 8) & 0xFF, Version & 0xFF);
		}

		#region IDeviceIdentification Members

		public int Type
		{
			get { return _Type; }
		}

		public string Id
		{
			get { return _Id; }
		}

		public string Version
		{
			get { return _Version; }
		}

		#endregion
	}
}
