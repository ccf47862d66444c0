/*
 * Answers whether the active compiler version is at least a given 3.5.x release. Each property
 * forwards to the compiler version manager from APEnvironment with a four-part version whose last
 * part is zero, and it is queried on every read.
 */
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DataSourcesObject {
	public static class CompilerVersions {
		public static bool GE_V35_10 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,10,0);
			}
		}
		public static bool GE_V35_11 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,11,0);
			}
		}
		public static bool GE_V35_12 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,12,0);
			}
		}
		public static bool GE_V35_13 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,13,0);
			}
		}
		public static bool GE_V35_14 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,14,0);
			}
		}
		public static bool GE_V35_15 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,15,0);
			}
		}
		public static bool GE_V35_16 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0);
			}
		}
		public static bool GE_V35_17 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0);
			}
		}
	}
}
