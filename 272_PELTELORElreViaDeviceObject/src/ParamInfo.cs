// The information on a parameter location that the host's parameter helper gives (read by the trend recording
// object's generated code, 657): in no part; written from its callers. The helper is the host's (not rebuilt): a
// helper of this version implements IParamHelper2.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>A parameter location resolved to the device parameter it addresses.</summary>
	public interface IParamInfo
	{
		EParamState State { get; }

		uint ParameterId { get; }

		uint ModuleType { get; }

		uint Instance { get; }

		uint Offset { get; }

		uint Size { get; }

		TypeClass Clazz { get; }

		/// <summary>The bit within the parameter's value (the trace call, 670, reads it).</summary>
		int BitOffset { get; }
	}

	/// <summary>The parameter helper that resolves a parameter location.</summary>
	public interface IParamHelper2 : IParamHelper
	{
		IParamInfo GetParamInfo(string stParamLoc);

		/// <summary>The name a parameter location is shown under (the trace call, 670, shows it).</summary>
		string VisibleName(string stParamLoc, bool bWithDevice);
	}

	public static class ParamHelperExtensions
	{
		/// <summary>Resolves the parameter location through a helper of the version that can.</summary>
		public static IParamInfo GetParamInfo(this IParamHelper helper, string stParamLoc) => ((IParamHelper2)helper).GetParamInfo(stParamLoc);

		/// <summary>The name a parameter location is shown under, by a helper of the version that has it.</summary>
		public static string VisibleName(this IParamHelper helper, string stParamLoc, bool bWithDevice) => ((IParamHelper2)helper).VisibleName(stParamLoc, bWithDevice);
	}
}
