/*
 * Exposes a fixed set of compiler version thresholds as read-only boolean properties that code
 * generation can branch on. Each getter asks APEnvironment.CompilerVersionMgr afresh on every read
 * and caches nothing. The answer therefore always follows whichever compiler version is current at
 * the moment of the read.
 */
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration
{
	static class CompilerVersions
	{
      /// <summary>
      /// The four arguments give the threshold version, one component per argument. The property is
      /// true when CompilerVersionGreaterEq reports that the current compiler version is at or
      /// above that threshold.
      /// </summary>
      internal static bool GE_V35_7
      {
         get
         {
            return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);
         }
      }

      /// <summary>
      /// Differs from GE_V35_7 only in its fourth component, so the two properties can give
      /// different answers for the same compiler.
      /// </summary>
      internal static bool GE_V35_7_10
      {
         get
         {
            return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 10);
         }
      }

      internal static bool GE_V35_8
      {
         get
         {
            return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0);
         }
      }

      internal static bool GE_V35_10
      {
         get
         {
            return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0);
         }
      }

      internal static bool GE_V35_10_20
      {
         get
         {
            return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 20);
         }
      }

      internal static bool GE_V35_11_10
      {
         get
         {
            return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10);
         }
      }

      internal static bool GE_V35_11_20
      {
         get
         {
            return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 20);
         }
      }

      internal static bool GE_V35_13
      {
         get
         {
            return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0);
         }
      }
      internal static bool GE_V35_14
      {
         get
         {
            return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0);
         }
      }
      /// <summary>
      /// Adding a threshold means adding one more getter of this same shape with its own four
      /// components.
      /// </summary>
      internal static bool GE_V35_17
      {
         get
         {
            return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0);
         }
      }
	}
}
