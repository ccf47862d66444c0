/*
 * Tells, while version selection controls are processed in save order, where one update
 * environment stage begins and where it ends. Initialize records each control's stage in that
 * order by looking up the control's provider GUID in a fixed table; controls without
 * IVersionSelectionControl2, or with an unmapped provider, get Unknown. IsBeginOfNewStage and
 * IsEndOfCurrentStage find a control's position and compare its stage with its neighbour's. The
 * single shared Instance keeps that array between calls, so Initialize has to run before either
 * query.
 */
namespace _3S.ElreVia.VersionCompatibilityManager {
using System;
using System.Collections.Generic;
using System.Linq;

class UpdateEnvironmentStageTracker {
	/// <summary>
	/// Single shared instance; the private constructor allows no others.
	/// </summary>
	internal static UpdateEnvironmentStageTracker Instance { get; } = new UpdateEnvironmentStageTracker();

	private sealed class ProviderAndStage {
		internal Guid ProviderGuid { get; set; }
		internal UpdateEnvironmentStage Stage { get; set; }
	}

	// it is a static variable for performances sake so that the dictionary is created only once and be always availale.
	static Dictionary<Guid, UpdateEnvironmentStage> s_htProviderToStageMapping = new Dictionary<Guid, UpdateEnvironmentStage> {
		{ APEnvironment.LMMVersionSelectionControlProviderTypeGuid, UpdateEnvironmentStage.Compiler },
		{ APEnvironment.DeviceVersionSelectionControlProviderTypeGuid, UpdateEnvironmentStage.Devices },
		{ APEnvironment.LibManVersionSelectionControlProviderTypeGuid, UpdateEnvironmentStage.Libraries },
		{ APEnvironment.UnresolvedUnboundPlaceholderVersionSelectionControlProviderTypeGuid, UpdateEnvironmentStage.Libraries },
		{ APEnvironment.RebrandedLibVersionSelectionControlProviderTypeGuid, UpdateEnvironmentStage.Libraries },
	};

	/// <summary>
	/// One entry per control, at the same index as in the sequence passed to Initialize; Unknown
	/// entries keep the default provider GUID.
	/// </summary>
	private ProviderAndStage[] _providersAndStages;

	#region private methods

	/// <returns>-1 when provider is unknown</returns>
	private int GetPositionOfProviderWithinAllProviders(Guid gdProvider) {
		// Linear search for the first match; for entries [P1, P2, P3] and P2, it returns 1.
		int i = 0;
		bool bFound = false;
		while(i < _providersAndStages.Length && !bFound) {
			bFound = _providersAndStages[i].ProviderGuid == gdProvider;
			if (!bFound) {
				i++;
			}
		}
		if (!bFound){
			return -1;
		}
		return i;
	}
	#endregion

	private UpdateEnvironmentStageTracker() {}

	internal void Initialize(IEnumerable<IVersionSelectionControl> controlsInCorrectOrderForSave) {
		List<ProviderAndStage> providersAndStages = new List<ProviderAndStage>();

		foreach (IVersionSelectionControl enumerateIt in controlsInCorrectOrderForSave) {
			IVersionSelectionControl2 controlV2 = enumerateIt as IVersionSelectionControl2;
			if (controlV2 == null){
				// Unknown entries are still added, so positions stay aligned with the control
				// order.
				providersAndStages.Add(new ProviderAndStage { Stage = UpdateEnvironmentStage.Unknown });
				continue;
			}
			UpdateEnvironmentStage stage;
			// Several providers map to the Libraries stage, so neighbouring controls of those
			// providers form one stage.
			if (s_htProviderToStageMapping.TryGetValue(controlV2.Provider, out stage)){
				providersAndStages.Add(new ProviderAndStage { ProviderGuid = controlV2.Provider, Stage = stage });
			} else {
				providersAndStages.Add(new ProviderAndStage { Stage = UpdateEnvironmentStage.Unknown });
			}
		}
		_providersAndStages = providersAndStages.ToArray();
	}

	internal bool IsBeginOfNewStage(IVersionSelectionControl currentlyProcessedControl, out UpdateEnvironmentStage eNewStage) {
		eNewStage = UpdateEnvironmentStage.Unknown;
		IVersionSelectionControl2 controlV2 = (currentlyProcessedControl as IVersionSelectionControl2);
		if (controlV2 == null) {
			return false;
		}
		int position = GetPositionOfProviderWithinAllProviders(controlV2.Provider);
		if (0 > position) {
			return false;
		}
		// The first control begins a stage unless its stage is Unknown.
		if (position == 0) {
			eNewStage = _providersAndStages[position].Stage;
			return !(UpdateEnvironmentStage.Unknown == eNewStage);
		}

		UpdateEnvironmentStage previousStage = _providersAndStages[position - 1].Stage;
		eNewStage = _providersAndStages[position].Stage;
		// A stage begins where it differs from the previous control's. Stages [Compiler,
		// Libraries, Libraries] give true at 1 and false at 2, and an Unknown after a known stage
		// also counts as a begin.
		return !(previousStage == eNewStage);
	}

	internal bool IsEndOfCurrentStage(IVersionSelectionControl currentlyProcessedControl, out UpdateEnvironmentStage eCurrentStage) {
		eCurrentStage = UpdateEnvironmentStage.Unknown;
		IVersionSelectionControl2 controlV2 = (currentlyProcessedControl as IVersionSelectionControl2);
		if (controlV2 == null) {
			return false;
		}
		int position = GetPositionOfProviderWithinAllProviders(controlV2.Provider);
		if (0 > position) {
			return false;
		}
		// The last control ends a stage unless its stage is Unknown.
		if (position == _providersAndStages.Length - 1) {
			eCurrentStage = _providersAndStages[position].Stage;
			return !(UpdateEnvironmentStage.Unknown == eCurrentStage);
		}

		UpdateEnvironmentStage nextStage = _providersAndStages[position + 1].Stage;
		eCurrentStage = _providersAndStages[position].Stage;
		// This mirrors the begin check: with [Compiler, Libraries, Libraries], positions 0 and 2
		// end a stage and position 1 does not.
		return !(eCurrentStage == nextStage);
	}
}
}  // namespace _3S.ElreVia.VersionCompatibilityManager
