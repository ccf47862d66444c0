/*
 * Reads code-generator target settings by key from an ITargetSettingsProvider, either the one
 * passed in or, by default, the environment's provider. The FPU and breakpoint-size settings are
 * fetched once and kept in fields. Every other property asks the provider again on each read, so
 * its result reflects the provider at that moment.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Code386
{
	[TypeGuid("{A77C22A3-85F2-4903-A88B-E8F2C53D85DD}")]
	class LocalTargetSettings : ITargetSettingsUser
	{
		private readonly ITargetSettingsProvider TargetSettingsProvider;
		/// <summary>
		/// Stays null until its property is first read. If the provider returns null, the lookup
		/// repeats on the next read.
		/// </summary>
		private IRegisteredTargetSetting _tsFPU;
		private IRegisteredTargetSetting _tsBreakpointSize;

		/// <summary>
		/// Takes the environment's provider once, when the instance is created, and hands it to the
		/// other constructor.
		/// </summary>
		public LocalTargetSettings() : this(APEnvironment.TargetSettingsProvider)
		{ }

		public LocalTargetSettings(ITargetSettingsProvider targetSettingsProvider)
		{
			TargetSettingsProvider = targetSettingsProvider;
		}

		internal IRegisteredTargetSetting FloatingPointUnit
			=> _tsFPU
				?? (_tsFPU = TargetSettingsProvider.GetSetting(CGConstants.TRG_FPU, true));

		internal IRegisteredTargetSetting BreakpointSize
			=> _tsBreakpointSize
				?? (_tsBreakpointSize = TargetSettingsProvider.GetSetting(CGConstants.TRG_BREAKPOINT_SIZE, 0));

		/// <summary>
		/// Not cached, unlike the two properties above.
		/// </summary>
		internal IRegisteredTargetSetting WindowsStackAllocation =>
			TargetSettingsProvider.GetSetting(CGConstants.TRG_WINDOWS_STACK_ALLOCATION);

		internal IRegisteredTargetSetting CCallingConvention =>
			TargetSettingsProvider.GetSetting(CGConstants.TRG_C_CALLING_CONVENTION);

		internal IRegisteredTargetSetting SSE2Unit =>
			TargetSettingsProvider.GetSetting(CGConstants.TRG_SSE2_UNIT);

		internal IRegisteredTargetSetting BreakpointMarkAfterExternalCall =>
			TargetSettingsProvider.GetSetting(CGConstants.TRG_BREAKPOINT_MARK_AFTER_EXTERNAL_CALL);

		internal IRegisteredTargetSetting LTick =>
			TargetSettingsProvider.GetSetting(CGConstants.TRG_LTICK);

		internal IRegisteredTargetSetting MemcopyBytewise =>
			TargetSettingsProvider.GetSetting("codegenerator\\memcopy-bytewise");

		internal IRegisteredTargetSetting StackAlignment =>
			TargetSettingsProvider.GetSetting("memory-layout\\stack-alignment");

		internal IRegisteredTargetSetting AtomicReadWrite64 =>
			TargetSettingsProvider.GetSetting(CGConstants.TRG_ATOMIC_READ_WRITE_64BIT);

		internal IRegisteredTargetSetting SupportMulticore =>
			TargetSettingsProvider.GetSetting("runtime_features\\support-multicore");

		internal IRegisteredTargetSetting LockBitWriteAccess =>
			TargetSettingsProvider.GetSetting(CGConstants.TRG_LOCK_BIT_WRITE_ACCESS);
	}
}
