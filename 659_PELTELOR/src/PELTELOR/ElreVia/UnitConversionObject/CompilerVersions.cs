namespace PELTELOR.ElreVia.UnitConversionObject
{
	/// <summary>
	/// Each property queries the compiler version manager anew; results are not cached.
	/// </summary>
	static class CompilerVersions
	{
		internal static bool GE_V35_4
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); }
		}

		internal static bool GE_V35_7
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0); }
		}

		internal static bool GE_V35_8
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); }
		}
	}
}
