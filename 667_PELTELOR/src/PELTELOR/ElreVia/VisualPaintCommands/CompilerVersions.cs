using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
   ///<summary>
   ///Helper class dealing with the compiler versions
   ///</summary>
	public static class CompilerVersions
	{
      /// <summary>
      /// True when the active compiler version is at least 3.5.6.0. Each read asks the version
      /// manager again.
      /// </summary>
      public static bool GE_V35_6
      {
         get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); }
      }

      /// <summary>
      /// Same check with a threshold of 3.5.18.0.
      /// </summary>
      public static bool GE_V35_18
      {
         get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 18, 0); }
      }
	}
}
