/*
 * Holds the settings to assign to a station found by its MAC. WriteParameters emits them as five
 * aligned data tags: name, IP address, subnet mask, gateway and MAC. Each tag carries an
 * identifier, two ushort values and its payload. Write sends nothing, and Read keeps one ushort
 * result.
 */
using PELTELOR.ElreVia.Core.Online;
using System.Text;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	internal class DeviceNominateCommand
	{
		private string _stationName = string.Empty;

		private byte[] _IPAdress;

		private byte[] _SubnetMask;

		private byte[] _MAC;

		public byte[] IPAddress
		{
			get
			{
				return this._IPAdress;
			}
			set
			{
				this._IPAdress = value;
			}
		}

		public byte[] SubnetMask
		{
			get
			{
				return this._SubnetMask;
			}
			set
			{
				this._SubnetMask = value;
			}
		}

		public byte[] Gateway
		{
			get;
			set;
		}

		public byte[] MAC
		{
			get
			{
				return this._MAC;
			}
			set
			{
				this._MAC = value;
			}
		}

		public string StationName
		{
			get
			{
				return this._stationName;
			}
			set
			{
				this._stationName = value;
			}
		}

		public void Write(IDataNodeWriter writer, ProfinetOnlineService pnService)
		{
		}

		internal void WriteParameters(IComplexNodeWriter list)
		{
			// StationName must be non-null here, since its Length is read below. Each tag is
			// closed with AlignWithFillByte(0), padding its end with zero bytes so the next tag
			// starts aligned.
			IDataNodeWriter dataNodeWriter = list.AddDataTag(3, ContentAlignment.Align40);
			dataNodeWriter.Write(10);
			// For the name, the first ushort is (Length + 1) * 8, so a 3-character name gives 32.
			// The address tags below use a fixed 32 and the MAC tag uses 48.
			dataNodeWriter.Write((ushort)((this.StationName.Length + 1) * 8));
			dataNodeWriter.Write((ushort)16);
			dataNodeWriter.Write(this.StationName, Encoding.ASCII);
			dataNodeWriter.AlignWithFillByte(0);
			IDataNodeWriter dataNodeWriter2 = list.AddDataTag(3, ContentAlignment.Align40);
			dataNodeWriter2.Write(12);
			dataNodeWriter2.Write((ushort)32);
			dataNodeWriter2.Write((ushort)26);
			dataNodeWriter2.Write(this.IPAddress);
			dataNodeWriter2.AlignWithFillByte(0);
			IDataNodeWriter dataNodeWriter3 = list.AddDataTag(3, ContentAlignment.Align40);
			dataNodeWriter3.Write(13);
			dataNodeWriter3.Write((ushort)32);
			dataNodeWriter3.Write((ushort)26);
			dataNodeWriter3.Write(this.SubnetMask);
			dataNodeWriter3.AlignWithFillByte(0);
			IDataNodeWriter dataNodeWriter4 = list.AddDataTag(3, ContentAlignment.Align40);
			dataNodeWriter4.Write(20);
			dataNodeWriter4.Write((ushort)32);
			dataNodeWriter4.Write((ushort)26);
			dataNodeWriter4.Write(this.Gateway);
			dataNodeWriter4.AlignWithFillByte(0);
			IDataNodeWriter dataNodeWriter5 = list.AddDataTag(3, ContentAlignment.Align40);
			dataNodeWriter5.Write(11);
			dataNodeWriter5.Write((ushort)48);
			dataNodeWriter5.Write((ushort)26);
			dataNodeWriter5.Write(this.MAC);
			dataNodeWriter5.AlignWithFillByte(0);
		}

		internal ushort serviceResult;

		/// <summary>
		/// Stores the reply's leading ushort in serviceResult and always reports success.
		/// </summary>
		public bool Read(IServiceTagReader reader, ProfinetOnlineService pnService)
		{
			this.serviceResult = reader.ReadUShort();
			return true;
		}
	}
}
