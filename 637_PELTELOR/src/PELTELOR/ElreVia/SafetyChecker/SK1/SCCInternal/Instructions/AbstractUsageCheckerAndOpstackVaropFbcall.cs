/*
 * Tracks how variables and function block instances are used while a section is walked. It reports
 * an instance called twice, a first call after the section's first jump, an output read without a
 * prior call, feedback in Basic code, and assignment from two places. Callees are kept in three
 * sets. Calls made before the first jump are unhideable. Calls made after it are hideable until
 * the next label, where they move to the hidden set, since a jump can reach the label without
 * passing them. OnReading consults these sets, while per-network reads feed the feedback check in
 * OnAssigning.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
	[ConditionalActivateMessages("AP.Safety")]
	internal abstract class AbstractUsageCheckerAndOpstackVaropFbcall : AbstractFbcallCheckerAndOpstackVarop
	{
		#region constructor
		internal AbstractUsageCheckerAndOpstackVaropFbcall()
		{
			_dictVarsReadInNetwork = new Dictionary<DeclarationEntry, IOperand>();
			_listUnhideableCallees = new List<DeclarationAttributes>();
			_dictUnhiddenHideableCalleesToLatestCall = new Dictionary<DeclarationAttributes, IOperand>();
			_dictHiddenCalleesToLatestCall = new Dictionary<DeclarationAttributes,IOperand>();
			_posFirstJumpRetInSection = null;
		}
		/// <summary>
		/// Position of the first jump in the current section; it stays null until OnJumping runs
		/// and is reset in OnEndSection. Calls recorded while it is null are unhideable.
		/// </summary>
		SCCOutputPosition _posFirstJumpRetInSection;
		/// <summary>
		/// Holds the first read operand of each declaration in the current network; it is cleared
		/// at every boundary.
		/// </summary>
		Dictionary<DeclarationEntry,IOperand> _dictVarsReadInNetwork;
		/// <summary>
		/// Callees called before any jump in the section; a read of their outputs is always
		/// accepted.
		/// </summary>
		List<DeclarationAttributes> _listUnhideableCallees;
		/// <summary>
		/// Callees called after the first jump, mapped to their latest call; they cover reads only
		/// until the next label.
		/// </summary>
		Dictionary<DeclarationAttributes, IOperand> _dictUnhiddenHideableCalleesToLatestCall;
		/// <summary>
		/// Callees whose latest call lies before a label that follows a jump; a read of their
		/// output is reported as call, then label, then read, pointing at that call.
		/// </summary>
		Dictionary<DeclarationAttributes, IOperand> _dictHiddenCalleesToLatestCall;
		#endregion

		protected override void OnNetworkBoundary(AbstractInstructionProvider iproMayBeOutcommented)
		{
			base.OnNetworkBoundary(iproMayBeOutcommented);
			_dictVarsReadInNetwork.Clear();
		}

		protected override void OnJumping(int nLabelID, IStringTable strtab, Reporter rep, InstructionCursor icurAhead)
		{
			base.OnJumping(nLabelID, strtab, rep, icurAhead);
			if (_posFirstJumpRetInSection == null) {
				_posFirstJumpRetInSection = icurAhead.PPosition;
			}
		}

		protected override void OnLabeling(int nLabelID, IStringTable strtab, Reporter rep, DeclarationCursor dcur, InstructionCursor icurBack)
		{
			base.OnLabeling(nLabelID, strtab, rep, dcur, icurBack);
			// Remove before Add keeps the latest call for a callee that is already hidden, because
			// Dictionary.Add throws on an existing key.
			foreach (KeyValuePair<DeclarationAttributes, IOperand> kvp in _dictUnhiddenHideableCalleesToLatestCall) {
				_dictHiddenCalleesToLatestCall.Remove(kvp.Key);// in case of quick backjump over forward jump back to label
				_dictHiddenCalleesToLatestCall.Add(kvp.Key, kvp.Value);
			}
			_dictUnhiddenHideableCalleesToLatestCall.Clear();
		}

		protected override void OnCalling(SafetyCodeLevel level, VarOperand opCallee, string stPou, IAppContextProvider appcontext)
		{
			MyOnCalling(level, opCallee, stPou, appcontext);
			base.OnCalling(level, opCallee, stPou, appcontext);
		}

		private void MyOnCalling(SafetyCodeLevel level, VarOperand opCallee, string stPou, IAppContextProvider appcontext)
		{
			// An unresolved callee must already have been reported; in that case nothing is
			// recorded for it.
			if (opCallee.DeclarationIfFound == null) {
				if (!opCallee.OpReported) {
					throw new InternalLogicErrorException(); // cannot happen
				}
				return;
			}

			DeclarationAttributes dtrCallee = opCallee.DeclarationIfFound.PAttribs;

			if (Plcopen.MustCallInstancesExactlyOnce(opCallee.PInsttype)) { // behind here the user type has been checked each time a callee assignment has been seen
				if (dtrCallee.FirstCalleeUse != null) { // any second callee attempt, even if call is known to be reachable at latest
					OperandError(opCallee, /*I*/"I04_plcopen_VarXCallonceFbYCalledTwice", opCallee.Display, opCallee.PTypename);
					ReportRelatedPos(new PositionProvider(dtrCallee.FirstCalleeUse), /*S*/"_seeOtherCall");
				} else if (_posFirstJumpRetInSection != null) { // first user callee attempt after first jump
					OperandError(opCallee, /*I*/"I05_plcopen_CallVarXTypeYAfterJumpRet", opCallee.Display, opCallee.PTypename);
					ReportRelatedPos(new PositionProvider(_posFirstJumpRetInSection), /*S*/"_seeJumpRet");
				} else {//OK;
				}

			} else if (RestrictFbinst.UserMustCallInstancesOnceOrNone(opCallee.PInsttype)) { // behind here the user type has been checked each time a callee assignment has been seen
				if (dtrCallee.FirstCalleeUseInUserCode != null) { // any second callee attempt, even if call is known to be reachable at latest
					OperandError(opCallee, /*I*/"I09_VarXIoapiFbYCalledTwice", opCallee.Display, opCallee.PTypename);
					ReportRelatedPos(new PositionProvider(dtrCallee.FirstCalleeUseInUserCode), /*S*/"_seeOtherCall");
				} else {//OK;
				}

			} else {
				// OK;
			}

			// Where the call is stored depends on whether a jump has been seen; a hideable entry
			// replaces an earlier one for the same callee.
			dtrCallee.AddCall(level, opCallee);
			if (_posFirstJumpRetInSection == null) {
				_listUnhideableCallees.Add(dtrCallee);
			} else { // hideable callee
				//in case of quick backjump over forward jump back to label
				_dictUnhiddenHideableCalleesToLatestCall.Remove(dtrCallee);
				_dictUnhiddenHideableCalleesToLatestCall.Add(dtrCallee, opCallee);
			}
		}

		protected override void OnAddressing(SafetyCodeLevel level, VarOperand varop)
		{
			base.OnAddressing(level, varop);
			if (varop.DeclarationIfFound != null) {
				varop.DeclarationIfFound.PAttribs.AddLValueUse(varop);
			}
		}

		protected override void OnReading(SafetyCodeLevel level, VarOperand opSrc)
		{
			base.OnReading(level, opSrc);
			if (opSrc.DeclarationIfFound == null) {
				if (!opSrc.OpReported) {
					throw new InternalLogicErrorException(); // cannot happen
				}
				return;
			}
			AbstractDeclarationProvider dproSrc = opSrc.DeclarationIfFound;

			DeclarationAttributes instref = dproSrc.PAttribs.VarSubAggregateRef;
			if (instref != null) {
				// Skipped in the output access phase and for Implicit code. Example: a call before
				// any jump, then a read, passes. A call after a jump, then a label, then a read,
				// gives the call-then-label error.
				if (RestrictFbinst.ReadRequiresCallItsAggregate(dproSrc.PAttribs) && !FbcallIsOutputAccessPhase() && !_listUnhideableCallees.Contains(instref) && !_dictUnhiddenHideableCalleesToLatestCall.ContainsKey(instref) && level != SafetyCodeLevel.Implicit) {
					if (_dictHiddenCalleesToLatestCall.ContainsKey(instref)) {
						OperandError(opSrc, /*K*/"I15_s3s_CallXThenLabelThenReadOutY", dproSrc.PCompoAggregateRef, dproSrc.PVarname);
						ReportRelatedPos(_dictHiddenCalleesToLatestCall[instref], /*S*/"_seePriorCall");
					} else { // never seen
						OperandError(opSrc, /*K*/"I15_s3s_CallXMissingBeforeReadOutY", dproSrc.PCompoAggregateRef, dproSrc.PVarname);
					}
				} else { // OK;
				}
			} else {
				// not an fb output
			}
			dproSrc.PAttribs.AddRead(opSrc);
			// Only the first read in the network is kept, so the feedback error points at the
			// earliest read.
			if (!(_dictVarsReadInNetwork.ContainsKey(dproSrc.PEntry))) {
				_dictVarsReadInNetwork.Add(dproSrc.PEntry, opSrc);
			} else {
			}
		}

		protected override void OnAssigning(SafetyCodeLevel level, AssignType assigntype, AbstractDeclarationProvider dproTgt, IOperand opSrc)
		{
			base.OnAssigning(level, assigntype, dproTgt, opSrc);
			if (opSrc == null || dproTgt == null) {
				return;
			}
			IOperand opReadInSameNetwork;
			if (level == SafetyCodeLevel.Basic && _dictVarsReadInNetwork.TryGetValue(dproTgt.PEntry, out opReadInSameNetwork)) {
				InstructionError(/*F*/"I16_bas_FeedbackByAssignToX", dproTgt.PVarname);
				ReportRelatedPos(opReadInSameNetwork, /*S*/"_seeEarlierReadInSameNw");
			} else {// OK;
			}
			string errkey;
			// A second assignment is an error when the scope of either the declaration or the
			// definition forbids two places; errkey comes from the check that failed.
			if (dproTgt.PAttribs.FirstLValueUse != null && (!RestrictAccess.ScopeAllowsAssignTwoPlaces(dproTgt.PDecl, out errkey) || !RestrictAccess.ScopeAllowsAssignTwoPlaces(dproTgt.PDefn, out errkey))) {
				InstructionError(errkey, dproTgt.PVarname);
				ReportRelatedPos(new PositionProvider(dproTgt.PAttribs.FirstLValueUse), /*S*/"_seeOtherAssignment");
			} else if (dproTgt.PAttribs.VarExtGlobalNumLValueUses > 0 && (!RestrictAccess.ScopeAllowsAssignTwoPlaces(dproTgt.PDecl, out errkey) || !RestrictAccess.ScopeAllowsAssignTwoPlaces(dproTgt.PDefn, out errkey))) {
				InstructionError(errkey, dproTgt.PVarname);
				ReportRelatedPos(dproTgt.PAttribs.VarExtGlobalFirstLValueUse, /*S*/"_seeOtherAssignment");
			} else {// OK;
			}
			// Recorded after the checks, so the current assignment is not compared with itself.
			dproTgt.PAttribs.AddLValueUse(InstructionPosition);
		}

		protected override void OnEndSection()
		{
			base.OnEndSection();
			_posFirstJumpRetInSection = null;
		}
	}
}
