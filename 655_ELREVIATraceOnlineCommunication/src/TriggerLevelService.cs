/*
 * Validates trace trigger levels and converts them to raw bytes by delegating to
 * LiteralConverter.ConvertLiteralToRaw. A level counts as valid exactly when that conversion
 * yields a non-null array. The static variants serve callers without an instance, and the
 * interface methods forward to them.
 */
namespace ELREVIA.TraceOnlineCommunication
{
    using System;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.LanguageModel;

	public class TriggerLevelService : ITriggerLevelService
	{
		public static bool IsTriggerLevelValidStatic(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp)
		{
			// Validation runs the full conversion and discards the bytes, so it costs as much as
			// getting the raw value.
			return ELREVIA.TraceOnlineCommunication.Helpers.LiteralConverter.ConvertLiteralToRaw(stTriggerLevel, tcTrigger, gdApp) != null;
		}

		public static byte[] GetTriggerLevelRawStatic(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp)
		{
			return ELREVIA.TraceOnlineCommunication.Helpers.LiteralConverter.ConvertLiteralToRaw(stTriggerLevel, tcTrigger, gdApp);
		}

		public bool IsTriggerLevelValid(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp)
		{
			return IsTriggerLevelValidStatic(stTriggerLevel, tcTrigger, gdApp);
		}

			public byte[] GetTriggerLevelRaw(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp)
		{
			return GetTriggerLevelRawStatic(stTriggerLevel, tcTrigger, gdApp);
		}
	}
}
