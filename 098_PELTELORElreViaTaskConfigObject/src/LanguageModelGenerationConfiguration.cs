/*
 * Holds four independent settable boolean flags; the class itself neither validates nor combines
 * them.
 */
namespace PELTELOR.ElreVia.TaskConfigObject {
	using PELTELOR.ElreVia.Core.Engine;

	internal sealed class LanguageModelGenerationConfiguration {
		internal bool ProfilingSupported { get; set; }
		internal bool SimpleTaskConfig { get; set; }
		internal bool SimulationMode { get; set; }
		internal bool ByteSupport { get; set; }
	}
}
