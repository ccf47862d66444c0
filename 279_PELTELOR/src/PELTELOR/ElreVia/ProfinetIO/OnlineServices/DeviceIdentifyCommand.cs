/*
 * Extends the nominate parameter list with one more data tag whose last byte is 1 or 0 for Active.
 * Its WriteParameters hides the base method, so it runs only when called through this type.
 */
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	internal class DeviceIdentifyCommand : DeviceNominateCommand
	{
		internal bool Active
		{
			get;
			set;
		}

		internal void WriteParameters(IComplexNodeWriter list)
		{
			base.WriteParameters(list);
			IDataNodeWriter dataNodeWriter = list.AddDataTag(3, ContentAlignment.Align40);
			dataNodeWriter.Write(7);
			dataNodeWriter.Write((ushort)1);
			dataNodeWriter.Write((ushort)0);
			byte value = (byte)(this.Active ? 1 : 0);
			dataNodeWriter.Write(value);
			dataNodeWriter.AlignWithFillByte(0);
		}
	}
}
