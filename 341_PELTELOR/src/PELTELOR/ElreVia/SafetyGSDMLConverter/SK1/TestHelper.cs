using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
	/// <summary>
	/// Constants to be used when the test helper class is used.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal static class TestHelperConstants
	{
		/// <summary>
		/// The number TWO
		/// </summary>
		public const long TWO = 2;
	}

	/// <summary>
	/// Class to protect any kind of code insertion for testing purpose into normal code.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal static class TestHelper
	{
		/// <summary>
		/// Guid of assemblies that may call me
		/// </summary>
		private static readonly Guid ID_TEST_DRIVER_SAFETY = new Guid(@"3156DF7F-DFE2-431c-922C-A0BC31AFC74E");
		/// <summary>
		/// A caller's assembly must carry a PlugInGuidAttribute whose Guid is in this list.
		/// </summary>
		private static readonly Guid ID_TEST_DRIVER_SCRIPTING = new Guid(@"1D246F4F-8C1C-4a0c-8659-A27927C79BCF");
		private static readonly Guid ID_MT_SAFETYGSDMLCONVERTER = new Guid(@"8979E070-ED45-4CD3-9B14-C5F22E2E3E66");
		private static List<Guid> s_kosherCallingAssemblies = null;
		private static DataManipulationMgr s_dataManipulationManager = null;

		/// <summary>
		/// static constructor doing all intialisation work the class TestHelper needs so that it works as expected
		/// </summary>
		static TestHelper()
		{
			TestHelperInit();
		}

		/// <summary>
		/// Initializes the test helper class to the expected values.
		/// </summary>
		private static void TestHelperInit()
		{
			s_kosherCallingAssemblies = new List<Guid>();
			s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SAFETY);
			s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SCRIPTING);
			s_kosherCallingAssemblies.Add(ID_MT_SAFETYGSDMLCONVERTER);
		}

		/// <summary>
		/// Gets a list of the Guid of assemblies that may call me
		/// </summary>
		internal static List<Guid> KosherCallingAssemblies
		{
			get { return s_kosherCallingAssemblies; }
		}

		/// <summary>
		/// See <see cref="DataManipulationMgr" />
		/// </summary>
		internal static DataManipulationMgr DataManipulationManager
		{
			get
			{
				return s_dataManipulationManager;
			}
			set
			{
				// The manager can only be set while it is empty. Setting null always clears it.
				// Setting a different non-null value while one is present is ignored, so the first
				// registrant keeps it.
				if (s_dataManipulationManager == null)
				{
					s_dataManipulationManager = value;
				}
				else
				{
					if (value == null)
					{
						s_dataManipulationManager = null;
                    }
                    else
                    {
                        TestHelper.DoNothingButRespectCodingRules();
					}
				}
			}
		}

		/// <summary>
		/// The single entry point to do nothing. This method exists to satisfy static code analysis like resharper and gendarme.
		/// It is also a good place to put a debug breakpoint when debugging this code injection for testing.
		/// </summary>
		/// <returns>does not return, it just does nothing</returns>
		internal static void DoNothingButRespectCodingRules()
		{
		}

		/// <summary>
		/// Checks if the calling plugin is registered as authorized for usage of this classes
		/// </summary>
		internal static void VerifyCallingPlugin()
		{
			StackTrace stackTrace = new StackTrace(false);
			StackFrame[] stackFrameList = stackTrace.GetFrames();
			// Frame 0 is this method and frame 1 is its direct caller, so at least two frames are
			// required. Fewer frames end the process.
			if (stackFrameList == null
				|| stackFrameList.Length < TestHelperConstants.TWO)
			{
				Environment.Exit(1);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
				StackFrame frame = stackFrameList[1];
				System.Reflection.MethodBase method = frame.GetMethod();
				Type callingFunctionType = method.DeclaringType;
				System.Reflection.Assembly callingFunctionAssembly = callingFunctionType.Assembly;
				// If the list has been cleared, every caller is accepted.
				if (KosherCallingAssemblies == null) { return; /* no restrictions for calling any more, all assemblies are kosher */ }
				TestHelper.DoNothingButRespectCodingRules();
				// The scan starts at frame 2, the caller's caller. The first frame whose assembly
				// carries a listed plugin Guid is enough.
				for (int frameIndex = 2; frameIndex < stackFrameList.Length; frameIndex++)
				{
					StackFrame aFrame = stackFrameList[frameIndex];
					System.Reflection.MethodBase aMethod = aFrame.GetMethod();
					Type aType = aMethod.DeclaringType;
					System.Reflection.Assembly anAssembly = aType.Assembly;
					object[] customAttributes = anAssembly.GetCustomAttributes(typeof(PlugInGuidAttribute), true);
					foreach (object customAttribute in customAttributes)
					{
						PlugInGuidAttribute pluginAttribute = customAttribute as PlugInGuidAttribute;
						if (pluginAttribute != null && KosherCallingAssemblies.Contains(pluginAttribute.Guid))
						{
							return;
						}
						TestHelper.DoNothingButRespectCodingRules();
					}
				}
				// no kosher caller found!
				Environment.Exit(0);
			}
		}
	}
}
