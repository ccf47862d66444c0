/*
 * Writes a record-write request: API, the data length as an int, then slot, subslot, index and the
 * data bytes. WriteData must be set, since its Length is read.
 */
using PELTELOR.ElreVia.Core.Online;
using System;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	internal class RecordDataWriteCommand : RecordDataCommand
	{
		private byte[] _WriteData;

		public byte[] WriteData
		{
			get
			{
				return this._WriteData;
			}
			set
			{
				this._WriteData = value;
			}
		}

		public void Write(IDataNodeWriter writer, ProfinetOnlineService etcService)
		{
			writer.Write(this.API);
			writer.Write((int)this.WriteData.Length);
			writer.Write(this.Slot);
			writer.Write(this.Subslot);
			writer.Write(this.Index);
			writer.Write(this.WriteData);
		}
	}
}
