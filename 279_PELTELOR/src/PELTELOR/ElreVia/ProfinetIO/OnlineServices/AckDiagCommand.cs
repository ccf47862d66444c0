/*
 * Carries the API, slot and subslot of one submodule plus an options word, and writes them in that
 * order as a request body. Read takes nothing from the reply and always returns true.
 */
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	internal class AckDiagCommand
	{
		private uint _API;

		private ushort _Slot;

		private ushort _Subslot;

		public uint Options;

		public uint API
		{
			get
			{
				return this._API;
			}
			set
			{
				this._API = value;
			}
		}

		public ushort Slot
		{
			get
			{
				return this._Slot;
			}
			set
			{
				this._Slot = value;
			}
		}

		public ushort Subslot
		{
			get
			{
				return this._Subslot;
			}
			set
			{
				this._Subslot = value;
			}
		}

		public void Write(IDataNodeWriter writer, ProfinetOnlineService etcService)
		{
			writer.Write(this.API);
			writer.Write(this.Slot);
			writer.Write(this.Subslot);
			writer.Write(this.Options);
		}

		public bool Read(IServiceTagReader reader, ProfinetOnlineService etcService)
		{
			return true;
		}
	}
}
