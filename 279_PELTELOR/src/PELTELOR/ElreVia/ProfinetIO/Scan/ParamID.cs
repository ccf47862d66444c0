namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
	/// <summary>
	/// The IDs of the additional parameters that the PROFINET device scan shows for each device (DevicePNIOScanFactory
	/// creates them and finds them again by these IDs), beside its ParamIndex and ColumnIndex.
	/// </summary>
	internal static class ParamID
	{
		internal const long StationName = 1;
		internal const long IdentNr = 2;
		internal const long Mac = 3;
		internal const long IP = 4;
		internal const long SubnetMask = 5;
		internal const long Gateway = 6;
		internal const long ScanItemRef = 7;
	}
}
