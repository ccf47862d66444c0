/*
 * Plain value triple: the constructor sets all three integer fields at once, and because this is a
 * struct, each copy carries its own independent values.
 */
using static PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.CrcHandling;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using _3S.ElreVia.SafetyChecker.CodeChecker;

using AP.Util;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
	[ConditionalActivateMessages("AP.Safety")]
	internal struct Constant
	{
		internal Constant(int nVal, int nInf, int nLay)
		{
			BinaryVal = nVal;
			ValueInfo = nInf;
			LayoutInfo = nLay;
		}

		internal int BinaryVal;
		internal int ValueInfo;
		internal int LayoutInfo;
	}
}
