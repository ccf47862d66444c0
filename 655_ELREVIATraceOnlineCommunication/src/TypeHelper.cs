/*
 * Classifies IEC type classes by whether their values are signed, and builds a compiled type for a
 * class by scanning and parsing its type name.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.TraceOnlineCommunication
{
	internal static class TypeHelper
	{
		internal static bool IsSignedInteger(TypeClass tc)
		{
			switch (tc)
			{
				case TypeClass.INT:
				case TypeClass.LINT:
				case TypeClass.SINT:
				case TypeClass.DINT:
				// TIME, TOD, DT and LTIME return true alongside the signed integer classes; every
				// other class, unsigned ones included, returns false.
				case TypeClass.TIME:
				case TypeClass.TOD:
				case TypeClass.DT:
				case TypeClass.LTIME:
					return true;
			}
			return false;
		}

        public static ICompiledType GetTypeFromClass(TypeClass tc)
        {
			string stDecl;
			switch (tc)
			{
				// DT and TOD are spelled out in full; any other class is parsed by its enum name,
				// e.g. TypeClass.DINT becomes "DINT".
				case TypeClass.DT:
					stDecl = "DATE_AND_TIME";
					break;
				case TypeClass.TOD:
					stDecl = "TIME_OF_DAY";
					break;
				default:
					stDecl = tc.ToString();
					break;
			}
			IScanner sc = APEnvironment.LanguageModelMgr.CreateScanner(stDecl, false, false, false, false);
            IParser pr = APEnvironment.LanguageModelMgr.CreateParser(sc);
            return pr.ParseTypeDeclaration();
        }
	}
}
