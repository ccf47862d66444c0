/*
 * Gathers complexity counts per network and per section while the instructions are walked, and
 * turns them into warnings. OnNop, OnCalling and OnPush count empty instructions and calls for the
 * current network. OnNetworkBoundary first judges the network that just ended, then resets those
 * counters for the next one. OnEndSection checks the section's network totals and clears all
 * section state, so the first boundary of the next section judges nothing.
 */
using _3S.ElreVia.SafetyChecker.CodeChecker;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
	[ConditionalActivateMessages("AP.Safety")]
	internal abstract class AbstractComplexityCheckerAndOpstackVarFbcall : AbstractUsageCheckerAndOpstackVaropFbcall
	{
		#region constructor
		protected AbstractComplexityCheckerAndOpstackVarFbcall(CheckerParams conf)
		{
			_conf = conf;
		}
		#endregion
		#region private data

		CheckerParams _conf;
		int _nEffectiveNetworksInSection;
		int _nOutcommentedNetworksInSection;
		/// <summary>
		/// Null until the first boundary of a section; it tells whether there is a previous network
		/// to judge, and it gives the position for warnings about that network.
		/// </summary>
		SCCOutputPosition _posLatestNetwork;
		int _nEmptyInstructionsInNetwork;
		int _nCallsInNetwork;

		#endregion

		protected override void OnNop()
		{
			base.OnNop();
			++_nEmptyInstructionsInNetwork;
		}

		protected override void OnNetworkBoundary(AbstractInstructionProvider iproMayBeOutcommented)
		{
			base.OnNetworkBoundary(iproMayBeOutcommented);
			if (_posLatestNetwork != null) {
				// Counts the ended network's instructions as the distance from its start to the
				// current instruction, less the counted Nops; for example, begin 10, current 15
				// and two Nops give 3.
				int nInstructionsInNetwork = iproMayBeOutcommented.PInstructionNr - iproMayBeOutcommented.PInstrNrNetworkBegin;
				int nEffectiveInstructionsInNetwork = nInstructionsInNetwork - _nEmptyInstructionsInNetwork;
				if(nEffectiveInstructionsInNetwork == 0) {
					; // nothing wrong
				} else if(nEffectiveInstructionsInNetwork == 1) {
					UserWarning(Warn.NoEffect, new PositionProvider(_posLatestNetwork), /*I*/"I3wE_NetworkEmpty");					
				} else {
					// A limit of zero or less turns the call check off; with a limit of 5, six
					// calls warn and five do not.
					if (_conf.MaxNumCalls > 0 && _nCallsInNetwork > _conf.MaxNumCalls) {
						UserWarning(Warn.UserLimit, new PositionProvider(_posLatestNetwork), /*I*/"I3wL_NetworkWithNCallsExceedsLimitOfM", _nCallsInNetwork.ToString(), _conf.MaxNumCalls.ToString());
					}
				}
			} else { // first network
			}

			if (iproMayBeOutcommented.PInstruction.OutCommented) {
				UserWarning(Warn.Outcommented, iproMayBeOutcommented, /*I*/"I3wO_OutcommentedNetwork");
			} else {
				// OK;
			}
			// The counters are reset only after the previous network has been judged, because the
			// checks above still read them.
			_posLatestNetwork = iproMayBeOutcommented.PPosition;
			_nEmptyInstructionsInNetwork = 0;
			_nCallsInNetwork = 0;

			if (iproMayBeOutcommented.PInstruction.OutCommented) {
				++_nOutcommentedNetworksInSection;
			} else {
				++_nEffectiveNetworksInSection;
			}
		}

		protected override void OnCalling(SafetyCodeLevel level, VarOperand opCallee, string stPou, IAppContextProvider appcontext)
		{
			base.OnCalling(level, opCallee, stPou, appcontext);
			++_nCallsInNetwork; // even if hidden
		}

		protected override void OnPush(IOperand opNew)
		{
			base.OnPush(opNew);
			OperatorOperand opop = opNew as OperatorOperand;
			if (opop != null && !opop.IsExtended) { // real opcode or opreplacement (but not a label)
				++_nCallsInNetwork;
			}// else extension belongs to preceding op
		}

		protected override void OnEndSection()
		{
			base.OnEndSection();
			--_nEffectiveNetworksInSection; // no outcommented network begins at end of section
			// A section with neither effective nor outcommented networks gets a no-effect warning.
			if (_nEffectiveNetworksInSection + _nOutcommentedNetworksInSection == 0) {
				InstructionWarning(Warn.NoEffect, "A05wEc_PouNoNetwork");
			}
			// Only effective networks count against MaxNumNetworks; outcommented ones are left
			// out.
			if (_conf.MaxNumNetworks > 0 && _nEffectiveNetworksInSection > _conf.MaxNumNetworks) {
				InstructionWarning(Warn.UserLimit, "I3wL_NEffectiveNetworksExceedsLimitOfM", _nEffectiveNetworksInSection.ToString(), _conf.MaxNumNetworks.ToString());
			}
			_nEffectiveNetworksInSection = 0;
			_nOutcommentedNetworksInSection = 0;
			// Clearing the position makes the first boundary of the next section skip the
			// per-network checks.
			_posLatestNetwork = null;
		}
	}
}
