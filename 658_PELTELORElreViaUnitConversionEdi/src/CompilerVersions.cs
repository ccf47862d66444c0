/*
 * Exposes fixed compiler-version thresholds as static flags; each property asks the environment's
 * compiler version manager, on every read, whether the active compiler is at least the named
 * version.
 */
namespace PELTELOR.ElreVia.UnitConversionEditor
{
	public static class CompilerVersions
	{
		public static bool GE_V35_5
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); }
		}

		public static bool GE_V35_9
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); }
		}

		public static bool GE_V35_12
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0); }
		}

		public static bool GE_V35_13
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0); }
		}
	}
}
