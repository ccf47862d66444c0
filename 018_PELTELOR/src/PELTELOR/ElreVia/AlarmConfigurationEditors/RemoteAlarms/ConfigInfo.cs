/*
 * Mutable value-type record of an application's latch and message counts and its transfer counter
 * variable names.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
	public struct ConfigInfo
	{
		public string stApplication;

		public int nCountLatchVariables;
		public int nCountAlarmMessages;

		public bool bTransInfoValid;
		public string stTransCountVar;
		public string stStorageCountVar;
	}
}
