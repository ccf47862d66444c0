/*
 * Serializes a DCP set request for the station given by MAC. The flags, IP settings, station name
 * and factory-reset choice are written in a fixed order, and Read takes back a single uint error
 * code into DCPError.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.NamedConstants;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System;
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	internal class DCPSetCommand
	{
		internal uint serviceVersion = 1u;

		internal byte[] MAC = new byte[6];

		internal bool Signal = false;

		internal bool SetIPSettings = false;

		internal bool IPSettings_SavePermanent = false;

		internal byte[] IPAddress = new byte[4];

		internal byte[] SubnetMask = new byte[4];

		internal byte[] DefaultGateway = new byte[4];

		internal bool SetStationName = false;

		internal bool StationName_SavePermanent = false;

		internal string StationName = string.Empty;

		internal bool ResetToFactory = false;

		internal byte ResetMode = 0;

		internal uint DCPError;

		public void Write(IDataNodeWriter writer, ProfinetOnlineService pnService)
		{
			writer.Write(1u);
			writer.Write(this.MAC);
			// Each flag goes out as one byte, 1 for true and 0 for false, so the layout keeps its
			// size whatever is set.
			writer.Write((byte)(this.Signal ? 1 : 0));
			writer.Write((byte)(this.SetIPSettings ? 1 : 0));
			writer.Write((byte)(this.IPSettings_SavePermanent ? 1 : 0));
			writer.Write(this.IPAddress);
			writer.Write(this.SubnetMask);
			writer.Write(this.DefaultGateway);
			writer.Write((byte)(this.SetStationName ? 1 : 0));
			writer.Write((byte)(this.StationName_SavePermanent ? 1 : 0));
			byte[] array = new byte[0];
			if (!string.IsNullOrEmpty(this.StationName))
			{
				array = FormatUtil.EncodeStationnameBytes(this.StationName.ToLowerInvariant());
			}
			// Array.Resize pads with zero bytes or truncates, so the name field is always 241
			// bytes. A null or empty name yields 241 zeros.
			Array.Resize<byte>(ref array, 241);
			writer.Write(array);
			writer.Write((byte)(this.ResetToFactory ? 1 : 0));
			writer.Write(this.ResetMode);
		}

		public bool Read(IServiceTagReader reader, ProfinetOnlineService pnService)
		{
			this.DCPError = reader.ReadUInt();
			return true;
		}
	}
}
