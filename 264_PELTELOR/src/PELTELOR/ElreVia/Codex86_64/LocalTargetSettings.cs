using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Codex86_64
{
	/// <summary>
	/// Adapter für den Zugriff auf die spezifischen Targeteinstellung für CoDex86-64
	/// </summary>
	[TypeGuid("{9EBF8C35-953A-4910-B89C-0250CD744FE8}")]
	public class LocalTargetSettings : ITargetSettingsUser
	{
		/// <summary>
		/// Every property except SSE2Unit asks this provider again on each access.
		/// </summary>
		private readonly ITargetSettingsProvider _targetSettingsProvider;

		#region Targeteinstellungen

		// optimization for specific processor generations
		private IRegisteredTargetSetting _tsSSE2Unit;

		#endregion

		#region Construction

		/// <summary>
		/// Default constructor, uses the default target settings provider obtained from the application environment
		/// </summary>
		public LocalTargetSettings()
			: this(APEnvironment.TargetSettingsProvider)
		{
		}

		/// <summary>
		/// Constructor with custom target settings provider.
		/// <para>This can be used by, e.g., tests to provide mock implementations.</para>
		/// </summary>
		/// <param name="targetSettingsProvider">Custom target settings provider to use</param>
		public LocalTargetSettings(ITargetSettingsProvider targetSettingsProvider)
		{
			// Not checked for null. A null provider fails only on the first property access.
			_targetSettingsProvider = targetSettingsProvider;
		}

		#endregion

		#region Target settings properties

		/// <summary>
		/// Setting paths use a backslash between the group and the setting name, written escaped in
		/// C#.
		/// </summary>
		internal IRegisteredTargetSetting SetNextStatementSupported { get { return _targetSettingsProvider.GetSetting("runtime_features\\set_next_statement_supported"); } }

		internal IRegisteredTargetSetting RuntimeVersion { get { return _targetSettingsProvider.GetSetting("runtime_identification\\version"); } }

		internal IRegisteredTargetSetting TrgOperatingSystem { get { return _targetSettingsProvider.GetSetting(CGConstants.TRG_OPERATING_SYSTEM); } }

		internal IRegisteredTargetSetting SystemVCallingConvention { get { return _targetSettingsProvider.GetSetting(CGConstants.TRG_SYSTEMV_CALLING_CONVENTION); } }

		internal IRegisteredTargetSetting WindowsStackAllocation { get { return _targetSettingsProvider.GetSetting(CGConstants.TRG_WINDOWS_STACK_ALLOCATION); } }

		// optimization for specific processor generations
		internal IRegisteredTargetSetting SSE2Unit
		{
			get
			{
				// SSE2Unit is the only setting that is cached. After the first non-null result,
				// later changes in the provider are not seen. A null result causes a new lookup on
				// every access.
				if (_tsSSE2Unit == null)
					_tsSSE2Unit = _targetSettingsProvider.GetSetting(CGConstants.TRG_SSE2_UNIT, true);
				return _tsSSE2Unit;
			}
		}

		internal IRegisteredTargetSetting AVXUnit { get { return _targetSettingsProvider.GetSetting(CGConstants.TRG_AVX_UNIT); } }

		internal IRegisteredTargetSetting BreakpointMarkAfterExternalCall { get { return _targetSettingsProvider.GetSetting(CGConstants.TRG_BREAKPOINT_MARK_AFTER_EXTERNAL_CALL); } }

		internal IRegisteredTargetSetting LTick { get { return _targetSettingsProvider.GetSetting(CGConstants.TRG_LTICK); } }

		internal IRegisteredTargetSetting LockBitWriteAccess { get { return _targetSettingsProvider.GetSetting(CGConstants.TRG_LOCK_BIT_WRITE_ACCESS); } }

		#endregion
	}
}
