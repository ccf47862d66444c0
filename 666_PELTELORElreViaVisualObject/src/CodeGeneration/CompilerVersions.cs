using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	public static class CompilerVersions
	{
		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.1.3.2.
		/// </summary>
		public static bool GE_V31_3_2 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 1, 3, 2); } }

		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.2.
		/// </summary>
		public static bool GE_V32 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 0); } }

		/// <summary>
		/// Returns true, if compiler version isn't greater or equal than 3.2.
		/// </summary>
		public static bool LT_V32 { get { return !GE_V32; } }

		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.2.0.2.
		/// </summary>
		public static bool GE_V32_0_2 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 2); } }

		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.2.0.4.
		/// </summary>
		public static bool GE_V32_0_4 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 4); } }
		
		/// <summary>
		/// Returns true, if compiler version isn't greater or equal than 3.2.0.4.
		/// </summary>
		public static bool LT_V32_0_4 { get { return !GE_V32_0_4; } }
		
		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.2.1.1.
		/// </summary>
		public static bool GE_V32_1_1 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 1); } }
		
		/// <summary>
		/// Returns true, if compiler version isn't greater or equal than 3.2.1.1.
		/// </summary>
		public static bool LT_V32_1_1 { get { return !GE_V32_1_1; } }

		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.2.1.20.
		/// </summary>
		public static bool GE_V32_1_20 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20); } }

		/// <summary>
		/// Returns true, if compiler version isn't greater or equal than 3.2.1.20.
		/// </summary>
		public static bool LT_V32_1_20 { get { return !GE_V32_1_20; } }
		
		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.2.2.0.
		/// </summary>
		public static bool GE_V32_2 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 2, 0); } }
		
		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.2.2.10.
		/// </summary>
		public static bool GE_V32_2_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 2, 10); } }

		/// <summary>
		/// Returns true, if compiler version isn't greater or equal than 3.2.2.10.
		/// </summary>
		public static bool LT_V32_2_10 { get { return !GE_V32_2_10; } }
		
		/// <summary>
		/// Returns true, if compiler version isn't greater or equal than 3.3.
		/// </summary>
		public static bool LT_V33 { get { return !GE_V33; } }
        
        /// <summary>
        /// Returns true, if compiler version is greater or equal than 3.3.
        /// </summary>
        public static bool GE_V33 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0); } }
		
		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.3.0.10.
		/// </summary>
		public static bool GE_V33_0_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 10); } }
		
		/// <summary>
		/// Returns true, if compiler version isn't greater or equal than 3.3.0.10.
		/// </summary>
		public static bool LT_V33_0_10 { get { return !GE_V33_0_10; } }

		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.3.0.20.
		/// </summary>
		public static bool GE_V33_0_20 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20); } }

		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.3.1.0.
		/// </summary>
		public static bool GE_V33_1_0 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0); } }

		/// <summary>
		/// Returns true, if compiler version isn't greater or equal than 3.3.1.0.
		/// </summary>
		public static bool LT_V33_1_0 { get { return !GE_V33_1_0; } }
		
		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.3.1.10.
		/// </summary>
		public static bool GE_V33_1_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 10); } }

		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.3.1.20.
		/// </summary>
		public static bool GE_V33_1_20 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 20); } }
		
		/// <summary>
		/// Returns true, if compiler version is at least 3.3.1.40 but smaller than 3.3.2.0, or at least 3.4.
		/// </summary>
		public static bool V33_1_40_ACTIVE { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 40) && LT_V33_2_0 || GE_V34; } }
		
		/// <summary>
		/// Returns true, if compiler version is not greater or equal than 3.3.2.0.
		/// </summary>
		public static bool LT_V33_2_0 { get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0); } }
		
		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.3.2.0.
		/// </summary>
		public static bool GE_V33_2_0 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0); } }

        /// <summary>
        /// Returns true, if compiler version is greater or equal than 3.4.
        /// </summary>
        public static bool GE_V34 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0); } }

        /// <summary>
        /// Returns true, if compiler version isn't greater or equal than 3.4.
        /// </summary>
        public static bool LT_V34 { get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0); } }

        /// <summary>
        /// Returns true, if compiler version is greater or equal than 3.4.1.0.
        /// </summary>
        public static bool GE_V341 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0); } }

        /// <summary>
        /// Returns true, if compiler version is greater or equal than 3.4.3.0.
        /// </summary>
        public static bool GE_V34_3 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0); } }

		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.4.4.0.
		/// </summary>
		public static bool GE_V34_4 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0); } }

		/// <summary>
		/// Returns true, if compiler version is smaller than 3.4.3.0.
		/// </summary>
		public static bool LT_V34_3 { get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0); } }

		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.4.2.0.
		/// </summary>
		public static bool GE_V34_2 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0); } }

		/// <summary>
		/// Returns true, if compiler version isn't greater or equal than 3.4.2.0.
		/// </summary>
		public static bool LT_V34_2 { get { return !GE_V34_2; } }

		/// <summary>
		/// Returns true, if compiler version is smaller than 3.4.5.0.
		/// </summary>
		public static bool LT_V34_5 { get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0); } }

		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.4.5.0.
		/// </summary>
		public static bool GE_V34_5 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0); } }

		/// <summary>
		/// Returns true, if compiler version is greater or equal than 3.5.
		/// </summary>
		public static bool GE_V35 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0); } }

		/// <summary>
		/// Returns true, if compiler version is smaller than 3.5.0.
		/// </summary>
		public static bool LT_V35 { get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.1.
		/// </summary>
		public static bool GE_V35_1 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0); } }

		/// <summary>
		/// Returns true, if compiler version is smaller than 3.5.1.20.
		/// </summary>
		public static bool LT_V35_1_20 { get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 20); } }

		/// <summary>
		/// Returns true, if compiler version is smaller than 3.5.4.
		/// </summary>
		public static bool LT_V35_4 { get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); } }

		/// <summary>
		/// Returns true, if compiler version is smaller than 3.5.1.
		/// </summary>
		public static bool LT_V35_1 { get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.2.0.
		/// </summary>
		public static bool GE_V35_2 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.3.0.
		/// </summary>
		public static bool GE_V35_3 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.3.40.
		/// </summary>
		public static bool GE_V35_3_40 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.3.60.
		/// </summary>
		public static bool GE_V35_3_60 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 60); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.3.120.
		/// </summary>
		public static bool GE_V35_3_120 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 120); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.4.0.
		/// </summary>
		public static bool GE_V35_4 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.5.0.
		/// </summary>
		public static bool GE_V35_5 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.5.10.
		/// </summary>
		public static bool GE_V35_5_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 10); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.5.20.
		/// </summary>
		public static bool GE_V35_5_20 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 20); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.6.0.
		/// </summary>
		public static bool GE_V35_6 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.6.20.
		/// </summary>
		public static bool GE_V35_6_20 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 20); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.6.40.
		/// </summary>
		public static bool GE_V35_6_40 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 40); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.6.52.
		/// </summary>
		public static bool GE_V35_6_52 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 52); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.7.0.
		/// </summary>
		public static bool GE_V35_7 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.7.10.
		/// </summary>
		internal static bool GE_V35_7_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 10); } }
        
		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.7.20.
		/// </summary>
		internal static bool GE_V35_7_20 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 20); } }
        
		/// <summary>
		/// Returns true, if compiler version is smaller than 3.5.7.0.
		/// </summary>
		public static bool LT_V35_7 { get { return !GE_V35_7; } }

		/// <summary>
		/// Returns true, if compiler version is smaller than 3.5.8.0.
		/// </summary>
		public static bool LT_V35_8 { get { return !GE_V35_8; } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.8.0.
		/// </summary>
		public static bool GE_V35_8 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.8.30.
		/// </summary>
		public static bool GE_V35_8_30 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 30); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.9.0.
		/// </summary>
		public static bool GE_V35_9 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); } }
		
		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.9.30.
		/// </summary>
		public static bool GE_V35_9_30 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 30); } }
		
		/// <summary>
		/// Returns true, if compiler version is smaller than 3.5.10.0.
		/// </summary>
		public static bool LT_V35_10 { get { return !GE_V35_10; } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.10.0.
		/// </summary>
		internal static bool GE_V35_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.10.10.
		/// </summary>
		internal static bool GE_V35_10_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 10); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.10.20.
		/// </summary>
		internal static bool GE_V35_10_20 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 20); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.11.0.
		/// </summary>
		internal static bool GE_V35_11 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.11.10.
		/// </summary>
		internal static bool GE_V35_11_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.11.40.
		/// </summary>
		internal static bool GE_V35_11_40 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 40); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.12.0.
		/// </summary>
		internal static bool GE_V35_12 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.12.50.
		/// </summary>
		internal static bool GE_V35_12_50 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 50); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.13.0.
		/// </summary>
		internal static bool GE_V35_13 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.13.10.
		/// </summary>
		internal static bool GE_V35_13_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 10); } }

		/// <summary>
		/// Returns true, if compiler version is smaller than 3.5.13.0.
		/// </summary>
		public static bool LT_V35_13 { get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.14.0.
		/// </summary>
		internal static bool GE_V35_14 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.14.10.
		/// </summary>
		internal static bool GE_V35_14_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 10); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.14.30.
		/// </summary>
		internal static bool GE_V35_14_30 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 30); } }

		/// <summary>
		/// Returns true, if compiler version is smaller than 3.5.14.30.
		/// </summary>
		internal static bool LT_V35_14_30 { get { return !GE_V35_14_30; } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.14.40.
		/// </summary>
		internal static bool GE_V35_14_40 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 40); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.15.0.
		/// </summary>
		internal static bool GE_V35_15 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0); } }

		/// <summary>
		/// Returns true, if compiler version is smaller than 3.5.15.0.
		/// </summary>
		internal static bool LT_V35_15 { get { return !GE_V35_15; } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.15.10.
		/// </summary>
		internal static bool GE_V35_15_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 10); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.15.44.
		/// </summary>
		internal static bool GE_V35_15_44 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 44); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.15.50.
		/// </summary>
		internal static bool GE_V35_15_50 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 50); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.16.0.
		/// </summary>
		internal static bool GE_V35_16 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.16.30.
		/// </summary>
		internal static bool GE_V35_16_30 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 30); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.16.32.
		/// </summary>
		internal static bool GE_V35_16_32 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 32); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.16.40.
		/// </summary>
		internal static bool GE_V35_16_40 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 40); } }

		/// <summary>
		/// Returns true, if compiler version is at least version 3.5.17.0.
		/// </summary>
		internal static bool GE_V35_17 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0); } }

		/// <summary>
		/// Returns true, if compiler version is smaller than 3.5.16.30.
		/// </summary>
		internal static bool LT_V35_16_30 { get { return !GE_V35_16_30; } }

		/// <summary>
		/// Returns true, if compiler version is greater or equal to than 3.5.18.0.
		/// </summary>
		internal static bool GE_V35_18 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 18, 0); } }

		/// <summary>
		/// Returns true, if compiler version is greater or equal to than 3.5.20.0.
		/// </summary>
		internal static bool GE_3_3_1_0 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0); } }

		internal static bool GE_3_3_2_0 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0); } }

		internal static bool GE_34 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0); } }

		internal static bool GE_34_3 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0); } }

		internal static bool GE_V35_6_60 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 60); } }

		internal static bool GE_V35_11_30 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 30); } }

		internal static bool GE_V35_20 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 20, 0); } }

		/// <summary>
		/// V35_1 holds the same four numbers as GE_V35_1 and LT_V35_1 as a System.Version, for code
		/// that compares against a Version object instead of reading a flag. It is created once and
		/// does not track the compiler version in use. Editing it does not change the two flags, so
		/// the three must be kept in step by hand if either side changes.
		/// </summary>
		public static readonly Version V35_1 = new Version(3, 5, 1, 0);
	}
}
