/*
 * Defines the NWL editor's tool-box entries as shared static instances. Each entry carries a
 * localized name and description, a small icon, a box flag and a category. The safety function
 * blocks share one safety icon in FunctionBlocks, and the SF_ standard blocks sit in StandardFBs.
 * The tool box reads them through the IToolBoxItem properties, and only Enabled is computed on
 * each read, from the editor in front, its view mode and whether its adapter reports a safety
 * basic POU object. Every other property returns a value fixed at construction. Equals and
 * GetHashCode ignore identity and use the name plus the category text, so a second instance built
 * with the same strings compares equal to the static item.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.ToolBox;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	#region NWLToolBoxItem

	/// <summary>
	/// Every instance field, including the Icon and the category object, takes part in
	/// serialization. A deserialized item is a new object, so reference checks such as this ==
	/// Network in Enabled do not match it, while Equals still does.
	/// </summary>
	[Serializable]
	public class NWLToolBoxItem : IToolBoxItem
	{
		#region static items
		
		/// <summary>
		/// Every static item in this class passes true for bEnabled, so Enabled falls back to true
		/// whenever its view and POU rules leave the answer open. Passing false for bIsBox marks
		/// Network as a non-box element.
		/// </summary>
		public static readonly NWLToolBoxItem Network = 
			new NWLToolBoxItem(Safety.Strings.NWLNetworkTool_Description, Safety.Strings.NWLNetworkTool_Name, true, false, Safety.Resources.NWLInsertNetworkSmall, NWLToolBoxCategory.General);

		/// <summary>
		/// Assignment, Jump, Return, Input and Branch are likewise General items created with
		/// bIsBox false.
		/// </summary>
		public static readonly NWLToolBoxItem Assignment = 
			new NWLToolBoxItem(Safety.Strings.NWLAssignTool_Description, Safety.Strings.NWLAssignTool_Name, true, false, Safety.Resources.NWLAssignSmall, NWLToolBoxCategory.General);

		/// <summary>
		/// In a safety basic POU, Enabled reports this item false because its Name equals
		/// NWLJumpTool_Name, which the General branch excludes.
		/// </summary>
		public static readonly NWLToolBoxItem Jump = 
			new NWLToolBoxItem(Safety.Strings.NWLJumpTool_Description, Safety.Strings.NWLJumpTool_Name, true, false, Safety.Resources.NWLJumpSmall, NWLToolBoxCategory.General);

		/// <summary>
		/// The same name-based exclusion as for Jump applies here. The attribute only silences a
		/// naming rule about reserved words for this field.
		/// </summary>
		[SuppressMessage("AP.Naming", "AvoidReservedWords")]
		public static readonly NWLToolBoxItem Return =
			new NWLToolBoxItem(Safety.Strings.NWLReturnTool_Description, Safety.Strings.NWLReturnTool_Name, true, false, Safety.Resources.NWLReturnSmall, NWLToolBoxCategory.General);

		/// <summary>
		/// Input falls under the General branch without a name exclusion, so Enabled reports it
		/// true in a safety basic POU.
		/// </summary>
		public static readonly NWLToolBoxItem Input =
			new NWLToolBoxItem(Safety.Strings.NWLInputTool_Description, Safety.Strings.NWLInputTool_Name, true, false, Safety.Resources.NWLInsertInputSmall, NWLToolBoxCategory.General);

		/// <summary>
		/// EmptyBox and EmptyBoxEnEno are the General items created as boxes. In a safety basic POU
		/// they count, like every General item except Return and Jump, as enabled.
		/// </summary>
		public static readonly NWLToolBoxItem EmptyBox =
			new NWLToolBoxItem(Safety.Strings.NWLEmptyBoxTool_Description, Safety.Strings.NWLEmptyBoxTool_Name, true, true, Safety.Resources.NWLBoxEmptySmall, NWLToolBoxCategory.General);

		public static readonly NWLToolBoxItem EmptyBoxEnEno =
			new NWLToolBoxItem(Safety.Strings.NWLEmptyBoxEnEnoTool_Description, Safety.Strings.NWLEmptyBoxEnEnoTool_Name, true, true, Safety.Resources.NWLBoxEmptyEnEnoSmall, NWLToolBoxCategory.General);

		/// <summary>
		/// Branch has the same name as LDBranch further down. The two are told apart in Equals only
		/// by category text.
		/// </summary>
		public static readonly NWLToolBoxItem Branch =
			new NWLToolBoxItem(Safety.Strings.NWLBranchTool_Description, Safety.Strings.NWLBranchTool_Name, true, false, Safety.Resources.NWLBranchSmall, NWLToolBoxCategory.General);

		#endregion

		#region Operators

		#region Boolean Operators

		/// <summary>
		/// In a safety basic POU, only And2, And3, Or2 and Or3 of the boolean operators stay
		/// enabled. They are matched by name in the last check of Enabled, so Xor2 and Not come out
		/// false there.
		/// </summary>
		public static readonly NWLToolBoxItem And2 =
			new NWLToolBoxItem(Safety.Strings.NWLAnd2Tool_Description, Safety.Strings.NWLAnd2Tool_Name, true, true, Safety.Resources.NWLAnd2Small, NWLToolBoxCategory.BooleanOperators);

		public static readonly NWLToolBoxItem And3 =
			new NWLToolBoxItem(Safety.Strings.NWLAnd3Tool_Description, Safety.Strings.NWLAnd3Tool_Name, true, true, Safety.Resources.NWLAnd3Small, NWLToolBoxCategory.BooleanOperators);

		public static readonly NWLToolBoxItem Or2 =
			new NWLToolBoxItem(Safety.Strings.NWLOr2Tool_Description, Safety.Strings.NWLOr2Tool_Name, true, true, Safety.Resources.NWLOr2Small, NWLToolBoxCategory.BooleanOperators);

		public static readonly NWLToolBoxItem Or3 =
			new NWLToolBoxItem(Safety.Strings.NWLOr3Tool_Description, Safety.Strings.NWLOr3Tool_Name, true, true, Safety.Resources.NWLOr3Small, NWLToolBoxCategory.BooleanOperators);

		/// <summary>
		/// Xor2 is not among the names accepted by the final check of Enabled, so it is disabled in
		/// a safety basic POU.
		/// </summary>
		public static readonly NWLToolBoxItem Xor2 =
			new NWLToolBoxItem(Safety.Strings.NWLXor2Tool_Description, Safety.Strings.NWLXor2Tool_Name, true, true, Safety.Resources.NWLXor2Small, NWLToolBoxCategory.BooleanOperators);

		/// <summary>
		/// The attribute suppresses a reserved-word naming rule. Like Xor2, Not is reported false
		/// in a safety basic POU.
		/// </summary>
		[SuppressMessage("AP.Naming", "AvoidReservedWords")]
		public static readonly NWLToolBoxItem Not =
			new NWLToolBoxItem(Safety.Strings.NWLNotTool_Description, Safety.Strings.NWLNotTool_Name, true, true, Safety.Resources.NWLNotSmall, NWLToolBoxCategory.BooleanOperators);

		#endregion

		#region Math Operators

		/// <summary>
		/// Every math operator, including the comparisons Eq through Ge, is reported disabled in a
		/// safety basic POU. The MathOperators branch of Enabled returns false before any name is
		/// checked.
		/// </summary>
		public static readonly NWLToolBoxItem Add2 =
			new NWLToolBoxItem(Safety.Strings.NWLAdd2Tool_Description, Safety.Strings.NWLAdd2Tool_Name, true, true, Safety.Resources.NWLAdd2Small, NWLToolBoxCategory.MathOperators);

		public static readonly NWLToolBoxItem Add3 =
			new NWLToolBoxItem(Safety.Strings.NWLAdd3Tool_Description, Safety.Strings.NWLAdd3Tool_Name, true, true, Safety.Resources.NWLAdd3Small, NWLToolBoxCategory.MathOperators);

		/// <summary>
		/// The attribute only suppresses a reserved-word naming rule for this field. Behaviour
		/// matches the other math operators.
		/// </summary>
		[SuppressMessage("AP.Naming", "AvoidReservedWords")]
		public static readonly NWLToolBoxItem Sub =
			new NWLToolBoxItem(Safety.Strings.NWLSubTool_Description, Safety.Strings.NWLSubTool_Name, true, true, Safety.Resources.NWLSubSmall, NWLToolBoxCategory.MathOperators);

		public static readonly NWLToolBoxItem Mul =
			new NWLToolBoxItem(Safety.Strings.NWLMulTool_Description, Safety.Strings.NWLMulTool_Name, true, true, Safety.Resources.NWLMulSmall, NWLToolBoxCategory.MathOperators);

		public static readonly NWLToolBoxItem Div =
			new NWLToolBoxItem(Safety.Strings.NWLDivTool_Description, Safety.Strings.NWLDivTool_Name, true, true, Safety.Resources.NWLDivSmall, NWLToolBoxCategory.MathOperators);

		/// <summary>
		/// Eq through Ge share the MathOperators category with the arithmetic items, so they follow
		/// the same enable rule.
		/// </summary>
		public static readonly NWLToolBoxItem Eq =
			new NWLToolBoxItem(Safety.Strings.NWLEqTool_Description, Safety.Strings.NWLEqTool_Name, true, true, Safety.Resources.NWLEqSmall, NWLToolBoxCategory.MathOperators);

		public static readonly NWLToolBoxItem Ne =
			new NWLToolBoxItem(Safety.Strings.NWLNeTool_Description, Safety.Strings.NWLNeTool_Name, true, true, Safety.Resources.NWLNeSmall, NWLToolBoxCategory.MathOperators);

		public static readonly NWLToolBoxItem Lt =
			new NWLToolBoxItem(Safety.Strings.NWLLtTool_Description, Safety.Strings.NWLLtTool_Name, true, true, Safety.Resources.NWLLtSmall, NWLToolBoxCategory.MathOperators);

		public static readonly NWLToolBoxItem Le =
			new NWLToolBoxItem(Safety.Strings.NWLLeTool_Description, Safety.Strings.NWLLeTool_Name, true, true, Safety.Resources.NWLLeSmall, NWLToolBoxCategory.MathOperators);

		public static readonly NWLToolBoxItem Gt =
			new NWLToolBoxItem(Safety.Strings.NWLGtTool_Description, Safety.Strings.NWLGtTool_Name, true, true, Safety.Resources.NWLGtSmall, NWLToolBoxCategory.MathOperators);

		public static readonly NWLToolBoxItem Ge =
			new NWLToolBoxItem(Safety.Strings.NWLGeTool_Description, Safety.Strings.NWLGeTool_Name, true, true, Safety.Resources.NWLGeSmall, NWLToolBoxCategory.MathOperators);

		#endregion

		#region Function Blocks

		/// <summary>
		/// FunctionBlocks items return true in a safety basic POU, so these blocks and the SF_
		/// safety blocks declared further down are offered there.
		/// </summary>
		public static readonly NWLToolBoxItem Rtrig =
			new NWLToolBoxItem(Safety.Strings.NWLRtrigTool_Description, Safety.Strings.NWLRtrigTool_Name, true, true, Safety.Resources.NWLRtrigSmall, NWLToolBoxCategory.FunctionBlocks);

		public static readonly NWLToolBoxItem Ftrig =
			new NWLToolBoxItem(Safety.Strings.NWLFtrigTool_Description, Safety.Strings.NWLFtrigTool_Name, true, true, Safety.Resources.NWLFtrigSmall, NWLToolBoxCategory.FunctionBlocks);

		public static readonly NWLToolBoxItem Rs =
			new NWLToolBoxItem(Safety.Strings.NWLRsTool_Description, Safety.Strings.NWLRsTool_Name, true, true, Safety.Resources.NWLRsSmall, NWLToolBoxCategory.FunctionBlocks);

		public static readonly NWLToolBoxItem Sr =
			new NWLToolBoxItem(Safety.Strings.NWLSrTool_Description, Safety.Strings.NWLSrTool_Name, true, true, Safety.Resources.NWLSrSmall, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// Ton, Tof, Ctu and Ctd have ladder twins (LDTon and the others) built from the same
		/// strings and icons. Only the category differs.
		/// </summary>
		public static readonly NWLToolBoxItem Ton =
			new NWLToolBoxItem(Safety.Strings.NWLTonTool_Description, Safety.Strings.NWLTonTool_Name, true, true, Safety.Resources.NWLTonSmall, NWLToolBoxCategory.FunctionBlocks);

		public static readonly NWLToolBoxItem Tof =
			new NWLToolBoxItem(Safety.Strings.NWLTofTool_Description, Safety.Strings.NWLTofTool_Name, true, true, Safety.Resources.NWLTofSmall, NWLToolBoxCategory.FunctionBlocks);

		public static readonly NWLToolBoxItem Ctu =
			new NWLToolBoxItem(Safety.Strings.NWLCtuTool_Description, Safety.Strings.NWLCtuTool_Name, true, true, Safety.Resources.NWLCtuSmall, NWLToolBoxCategory.FunctionBlocks);

		public static readonly NWLToolBoxItem Ctd =
			new NWLToolBoxItem(Safety.Strings.NWLCtdTool_Description, Safety.Strings.NWLCtdTool_Name, true, true, Safety.Resources.NWLCtdSmall, NWLToolBoxCategory.FunctionBlocks);

		#endregion

		#region Other Operators

		/// <summary>
		/// Other operators reach the name check at the end of the safety basic POU rules. No name
		/// there matches them, so they are reported false in that case.
		/// </summary>
		public static readonly NWLToolBoxItem Sel =
			new NWLToolBoxItem(Safety.Strings.NWLSelTool_Description, Safety.Strings.NWLSelTool_Name, true, true, Safety.Resources.NWLSelSmall, NWLToolBoxCategory.OtherOperators);

		public static readonly NWLToolBoxItem Mux =
			new NWLToolBoxItem(Safety.Strings.NWLMuxTool_Description, Safety.Strings.NWLMuxTool_Name, true, true, Safety.Resources.NWLMuxSmall, NWLToolBoxCategory.OtherOperators);

		public static readonly NWLToolBoxItem Move =
			new NWLToolBoxItem(Safety.Strings.NWLMoveTool_Description, Safety.Strings.NWLMoveTool_Name, true, true, Safety.Resources.NWLMoveSmall, NWLToolBoxCategory.OtherOperators);

		public static readonly NWLToolBoxItem Limit =
			new NWLToolBoxItem(Safety.Strings.NWLLimitTool_Description, Safety.Strings.NWLLimitTool_Name, true, true, Safety.Resources.NWLLimitSmall, NWLToolBoxCategory.OtherOperators);

		/// <summary>
		/// ConversionBox is a box item in OtherOperators and follows the same enable rule as Sel,
		/// Mux, Move and Limit.
		/// </summary>
		public static readonly NWLToolBoxItem ConversionBox =
			new NWLToolBoxItem(Safety.Strings.NWLConversionBoxTool_Description, Safety.Strings.NWLConversionBoxTool_Name, true, true, Safety.Resources.NWLBoxConversionSmall, NWLToolBoxCategory.OtherOperators);
		#endregion

		#region Ladder elements

		/// <summary>
		/// LDNetwork reuses Network's name, description and icon under LadderElements. Enabled's
		/// Ladder-view test compares references against Network, so this item never takes that
		/// early return.
		/// </summary>
		public static readonly NWLToolBoxItem LDNetwork = 
			new NWLToolBoxItem(Safety.Strings.NWLNetworkTool_Description, Safety.Strings.NWLNetworkTool_Name, true, false, Safety.Resources.NWLInsertNetworkSmall, NWLToolBoxCategory.LadderElements);

		/// <summary>
		/// Ladder contacts and coils are non-box elements. In the Network view of a non-safety
		/// editor, their LadderElements category keeps them out of Enabled's early return.
		/// </summary>
		public static readonly NWLToolBoxItem Contact =
			new NWLToolBoxItem(Safety.Strings.NWLContactTool_Description, Safety.Strings.NWLContactTool_Name, true, false, Safety.Resources.NWLContactSmall, NWLToolBoxCategory.LadderElements);

		public static readonly NWLToolBoxItem ContactNegated =
			new NWLToolBoxItem(Safety.Strings.NWLContactNegatedTool_Description, Safety.Strings.NWLContactNegatedTool_Name, true, false, Safety.Resources.NWLContactNegatedSmall, NWLToolBoxCategory.LadderElements);

		public static readonly NWLToolBoxItem ContactParallel =
			new NWLToolBoxItem(Safety.Strings.NWLContactParallelTool_Description, Safety.Strings.NWLContactParallelTool_Name, true, false, Safety.Resources.NWLContactParallelBelowSmall, NWLToolBoxCategory.LadderElements);

		public static readonly NWLToolBoxItem ContactParallelNegated =
			new NWLToolBoxItem(Safety.Strings.NWLContactParallelNegatedTool_Description, Safety.Strings.NWLContactParallelNegatedTool_Name, true, false, Safety.Resources.NWLContactParallelNegatedSmall, NWLToolBoxCategory.LadderElements);

		/// <summary>
		/// Coil, CoilSet and CoilReset are LadderElements items whose names match no And/Or tool,
		/// so they are disabled in a safety basic POU.
		/// </summary>
		public static readonly NWLToolBoxItem Coil =
			new NWLToolBoxItem(Safety.Strings.NWLCoilTool_Description, Safety.Strings.NWLCoilTool_Name, true, false, Safety.Resources.NWLCoilSmall, NWLToolBoxCategory.LadderElements);

		public static readonly NWLToolBoxItem CoilSet =
			new NWLToolBoxItem(Safety.Strings.NWLCoilSetTool_Description, Safety.Strings.NWLCoilSetTool_Name, true, false, Safety.Resources.NWLCoilSetSmall, NWLToolBoxCategory.LadderElements);

		public static readonly NWLToolBoxItem CoilReset =
			new NWLToolBoxItem(Safety.Strings.NWLCoilResetTool_Description, Safety.Strings.NWLCoilResetTool_Name, true, false, Safety.Resources.NWLCoilResetSmall, NWLToolBoxCategory.LadderElements);

		/// <summary>
		/// LDTon, LDTof, LDCtu, LDCtd and LDMove copy the strings and icons of their FunctionBlocks
		/// or OtherOperators counterparts but belong to LadderElements. In a safety basic POU they
		/// fall to the final name check and return false, whereas Ton, Tof, Ctu and Ctd return
		/// true.
		/// </summary>
		public static readonly NWLToolBoxItem LDTon =
			new NWLToolBoxItem(Safety.Strings.NWLTonTool_Description, Safety.Strings.NWLTonTool_Name, true, true, Safety.Resources.NWLTonSmall, NWLToolBoxCategory.LadderElements);

		public static readonly NWLToolBoxItem LDTof =
			new NWLToolBoxItem(Safety.Strings.NWLTofTool_Description, Safety.Strings.NWLTofTool_Name, true, true, Safety.Resources.NWLTofSmall, NWLToolBoxCategory.LadderElements);

		public static readonly NWLToolBoxItem LDCtu =
			new NWLToolBoxItem(Safety.Strings.NWLCtuTool_Description, Safety.Strings.NWLCtuTool_Name, true, true, Safety.Resources.NWLCtuSmall, NWLToolBoxCategory.LadderElements);

		public static readonly NWLToolBoxItem LDCtd =
			new NWLToolBoxItem(Safety.Strings.NWLCtdTool_Description, Safety.Strings.NWLCtdTool_Name, true, true, Safety.Resources.NWLCtdSmall, NWLToolBoxCategory.LadderElements);

		public static readonly NWLToolBoxItem LDMove =
			new NWLToolBoxItem(Safety.Strings.NWLMoveTool_Description, Safety.Strings.NWLMoveTool_Name, true, true, Safety.Resources.NWLMoveSmall, NWLToolBoxCategory.LadderElements);

		/// <summary>
		/// LDJump and LDReturn share the Jump and Return names, but the name exclusion in Enabled
		/// applies only inside the General branch. These LadderElements items reach the final check
		/// instead and are still reported false in a safety basic POU.
		/// </summary>
		public static readonly NWLToolBoxItem LDJump =
			new NWLToolBoxItem(Safety.Strings.NWLJumpTool_Description, Safety.Strings.NWLJumpTool_Name, true, false, Safety.Resources.NWLJumpSmall, NWLToolBoxCategory.LadderElements);

		public static readonly NWLToolBoxItem LDReturn =
			new NWLToolBoxItem(Safety.Strings.NWLReturnTool_Description, Safety.Strings.NWLReturnTool_Name, true, false, Safety.Resources.NWLReturnSmall, NWLToolBoxCategory.LadderElements);

		public static readonly NWLToolBoxItem LDBranch =
			new NWLToolBoxItem(Safety.Strings.NWLBranchTool_Description, Safety.Strings.NWLBranchTool_Name, true, false, Safety.Resources.NWLBranchSmall, NWLToolBoxCategory.LadderElements);

		/// <summary>
		/// LDBranchPoint has no General counterpart. It is a non-box LadderElements item.
		/// </summary>
		public static readonly NWLToolBoxItem LDBranchPoint =
			new NWLToolBoxItem(Safety.Strings.NWLBranchPointTool_Description, Safety.Strings.NWLBranchPointTool_Name, true, false, Safety.Resources.NWLBranchPointSmall, NWLToolBoxCategory.LadderElements);

		#endregion

		/// <summary>
		/// Execute belongs to General although it is declared after the ladder region, so in a
		/// safety basic POU it is enabled. The SF_ items that follow either share SafetyIconNWL
		/// under FunctionBlocks or reuse the standard block icons under StandardFBs.
		/// </summary>
		public static readonly NWLToolBoxItem Execute =
			new NWLToolBoxItem(Safety.Strings.InsertExecuteBox_Description, Safety.Strings.InsertExecuteBox_Name, true, true, Safety.Resources.NWLBoxExecute, NWLToolBoxCategory.General);

		/// <summary>
		/// Antivalent SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_Antivalent =
			new NWLToolBoxItem(Safety.Strings.NWLSF_AntivalentTool_Description, Safety.Strings.NWLSF_AntivalentTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// EDM SafetyToolbox item
		/// </summary>
		public static readonly NWLToolBoxItem SF_EDM =
			new NWLToolBoxItem(Safety.Strings.NWLSF_EDMTool_Description, Safety.Strings.NWLSF_EDMTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// Emergency Stop SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_EmergencyStop =
			new NWLToolBoxItem(Safety.Strings.NWLSF_EmergencyStopTool_Description, Safety.Strings.NWLSF_EmergencyStopTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// EnableSwitch SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_EnableSwitch =
			new NWLToolBoxItem(Safety.Strings.NWLSF_EnableSwitchTool_Description, Safety.Strings.NWLSF_EnableSwitchTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// Equivalent SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_Equivalent =
			new NWLToolBoxItem(Safety.Strings.NWLSF_EquivalentTool_Description, Safety.Strings.NWLSF_EquivalentTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// ESPE SafetyToolbox item
		/// </summary>
		public static readonly NWLToolBoxItem SF_ESPE =
			new NWLToolBoxItem(Safety.Strings.NWLSF_ESPETool_Description, Safety.Strings.NWLSF_ESPETool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// Guard Locking SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_GuardLocking =
			new NWLToolBoxItem(Safety.Strings.NWLSF_GuardLockingTool_Description, Safety.Strings.NWLSF_GuardLockingTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// Guard Monitoring SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_GuardMonitoring =
			new NWLToolBoxItem(Safety.Strings.NWLSF_GuardMonitoringTool_Description, Safety.Strings.NWLSF_GuardMonitoringTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// Mode Selector SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_ModeSelector =
			new NWLToolBoxItem(Safety.Strings.NWLSF_ModeSelectorTool_Description, Safety.Strings.NWLSF_ModeSelectorTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// Muting Par SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_MutingPar =
			new NWLToolBoxItem(Safety.Strings.NWLSF_MutingParTool_Description, Safety.Strings.NWLSF_MutingParTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// Muting Par 2 Sensor SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_MutingPar_2Sensor =
			new NWLToolBoxItem(Safety.Strings.NWLSF_MutingPar_2SensorTool_Description, Safety.Strings.NWLSF_MutingPar_2SensorTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// Muting Seq SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_MutingSeq =
			new NWLToolBoxItem(Safety.Strings.NWLSF_MutingSeqTool_Description, Safety.Strings.NWLSF_MutingSeqTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// Output Control SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_OutControl =
			new NWLToolBoxItem(Safety.Strings.NWLSF_OutControlTool_Description, Safety.Strings.NWLSF_OutControlTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// Safety Request SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_SafetyRequest =
			new NWLToolBoxItem(Safety.Strings.NWLSF_SafetyRequestTool_Description, Safety.Strings.NWLSF_SafetyRequestTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// TestableSafetySensor SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_TestableSafetySensor =
			new NWLToolBoxItem(Safety.Strings.NWLSF_TestableSafetySensorTool_Description, Safety.Strings.NWLSF_TestableSafetySensorTool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// Two Hand Control TypeII SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_TwoHandControlTypeII =
			new NWLToolBoxItem(Safety.Strings.NWLSF_TwoHandControlTypeIITool_Description, Safety.Strings.NWLSF_TwoHandControlTypeIITool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// Two Hand Control TypeIII SafetyToolbox item
		/// </summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly NWLToolBoxItem SF_TwoHandControlTypeIII =
			new NWLToolBoxItem(Safety.Strings.NWLSF_TwoHandControlTypeIIITool_Description, Safety.Strings.NWLSF_TwoHandControlTypeIIITool_Name, true, true, APEnvironment.SafetyColors.Icons.SafetyIconNWL, NWLToolBoxCategory.FunctionBlocks);

		/// <summary>
		/// RS SafetyToolbox item
		/// </summary>
		public static readonly NWLToolBoxItem SF_RS =
			new NWLToolBoxItem(Safety.Strings.NWLSF_RSTool_Description, Safety.Strings.NWLSF_RSTool_Name, true, true, Safety.Resources.NWLRsSmall, NWLToolBoxCategory.StandardFBs);

		/// <summary>
		/// SR SafetyToolbox item
		/// </summary>
		public static readonly NWLToolBoxItem SF_SR =
			new NWLToolBoxItem(Safety.Strings.NWLSF_SRTool_Description, Safety.Strings.NWLSF_SRTool_Name, true, true, Safety.Resources.NWLSrSmall, NWLToolBoxCategory.StandardFBs);

		/// <summary>
		/// CTD SafetyToolbox item
		/// </summary>
		public static readonly NWLToolBoxItem SF_CTD =
			new NWLToolBoxItem(Safety.Strings.NWLSF_CTDTool_Description, Safety.Strings.NWLSF_CTDTool_Name, true, true, Safety.Resources.NWLCtdSmall, NWLToolBoxCategory.StandardFBs);

		/// <summary>
		/// CTUD SafetyToolbox item
		/// </summary>
		public static readonly NWLToolBoxItem SF_CTUD =
			new NWLToolBoxItem(Safety.Strings.NWLSF_CTUDTool_Description, Safety.Strings.NWLSF_CTUDTool_Name, true, true, Safety.Resources.NWLCtudSmall, NWLToolBoxCategory.StandardFBs);

		/// <summary>
		/// CTU SafetyToolbox item
		/// </summary>
		public static readonly NWLToolBoxItem SF_CTU =
			new NWLToolBoxItem(Safety.Strings.NWLSF_CTUTool_Description, Safety.Strings.NWLSF_CTUTool_Name, true, true, Safety.Resources.NWLCtuSmall, NWLToolBoxCategory.StandardFBs);

		/// <summary>
		/// TOF SafetyToolbox item
		/// </summary>
		public static readonly NWLToolBoxItem SF_TOF =
			new NWLToolBoxItem(Safety.Strings.NWLSF_TOFTool_Description, Safety.Strings.NWLSF_TOFTool_Name, true, true, Safety.Resources.NWLTofSmall, NWLToolBoxCategory.StandardFBs);
			
		/// <summary>
		/// TON SafetyToolbox item
		/// </summary>
		public static readonly NWLToolBoxItem SF_TON =
			new NWLToolBoxItem(Safety.Strings.NWLSF_TONTool_Description, Safety.Strings.NWLSF_TONTool_Name, true, true, Safety.Resources.NWLTonSmall, NWLToolBoxCategory.StandardFBs);

		/// <summary>
		/// TP SafetyToolbox item
		/// </summary>
		public static readonly NWLToolBoxItem SF_TP =
			new NWLToolBoxItem(Safety.Strings.NWLSF_TPTool_Description, Safety.Strings.NWLSF_TPTool_Name, true, true, Safety.Resources.NWLTpSmall, NWLToolBoxCategory.StandardFBs);
		
		/// <summary>
		/// SF_F_TRIG SafetyToolbox item
		/// </summary>
		public static readonly NWLToolBoxItem SF_F_TRIG =
			new NWLToolBoxItem(Safety.Strings.NWLSF_F_TRIGTool_Description, Safety.Strings.NWLSF_F_TRIGTool_Name, true, true, Safety.Resources.NWLFtrigSmall, NWLToolBoxCategory.StandardFBs);

		/// <summary>
		/// SF_R_TRIG SafetyToolbox item
		/// </summary>
		public static readonly NWLToolBoxItem SF_R_TRIG =
			new NWLToolBoxItem(Safety.Strings.NWLSF_R_TRIGTool_Description, Safety.Strings.NWLSF_R_TRIGTool_Name, true, true, Safety.Resources.NWLRtrigSmall, NWLToolBoxCategory.StandardFBs);
		#endregion

		#region Member

		/// <summary>
		/// Returned unchanged by Description and takes no part in equality or in the enable rules.
		/// </summary>
		string _stDescription;
		/// <summary>
		/// Serves as the key for Enabled's name-based rules and for Equals and GetHashCode.
		/// Changing a resource string changes both which rules match and which items compare equal.
		/// </summary>
		string _stName;
		/// <summary>
		/// Baseline returned by Enabled whenever neither the view test nor the safety basic POU
		/// rules decide, including after a caught exception.
		/// </summary>
		bool _bEnabled;
		/// <summary>
		/// Exposed unchanged through IsBox. Enabled never reads it.
		/// </summary>
		bool _bIsBox;
		/// <summary>
		/// Stored as NWLToolBoxCategory but exposed as IToolBoxCategory. Its Text is half of the
		/// equality key.
		/// </summary>
		NWLToolBoxCategory _category;
		/// <summary>
		/// The only icon held. LargeIcon and SmallIcon both return it.
		/// </summary>
		Icon _smallIcon;

		#endregion Member

		#region Constructors

		/// <summary>
		/// Stores each argument as given, without validation. The name and category must be
		/// non-null, because GetHashCode dereferences both and Equals dereferences the category.
		/// </summary>
		public NWLToolBoxItem(string stDescription, string stName, bool bEnabled, bool bIsBox, Icon smallIcon, NWLToolBoxCategory category)
		{
			_stDescription	= stDescription;
			_stName			= stName;
			_bEnabled		= bEnabled;
			_bIsBox			= bIsBox;
			_smallIcon		= smallIcon;
			_category		= category;
		}

		/// <summary>
		/// Shorter form that sets enabled and box to true, the same pair the box-type static items
		/// pass explicitly.
		/// </summary>
		public NWLToolBoxItem(string stDescription, string stName, Icon smallIcon, NWLToolBoxCategory category)
		{
			_stDescription  = stDescription;
			_stName         = stName;
			_bEnabled       = true;
			_bIsBox         = true;
			_smallIcon      = smallIcon;
			_category       = category;
		}
		#endregion

		#region IToolBoxItem members

		/// <summary>
		/// There is no separate large image. The tool box gets the small icon for both sizes.
		/// </summary>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}


		/// <summary>
		/// Localized description fixed at construction.
		/// </summary>
		public string Description
		{
			get { return _stDescription; }
		}


		public string Name
		{
			get { return _stName; }
		}


		/// <summary>
		/// Every item reports itself draggable, whatever Enabled currently returns.
		/// </summary>
		public bool Draggable
		{
			get { return true; }
		}


		/// <summary>
		/// Evaluated on each read, so the result follows whichever NWL editor is in front at that
		/// moment rather than being cached.
		/// </summary>
		public bool Enabled
		{
			get 
			{
				NWLEditor nwlEditor = Common.NWLEditorInFront;

				// With no editor in front, every item reports disabled.
				if (nwlEditor == null)
					return false;

				// Outside the safety editor, three view cases return the stored flag at once: the
				// Network view for any non-ladder item, the Condition view for every item, and the
				// Ladder view for the General Network instance alone. Everything else, for example
				// Contact in the Ladder view, continues to the adapter check below.
				if (!Ad.IsSafetyEditor)
				{
					// The comparison this == Network uses reference equality, since the class
					// overloads no operator. Only the static Network object passes, not LDNetwork
					// or an equal copy.
					if ( (nwlEditor.View == Safety.NWLObject.NWLDisplayMode.Network && 
						 Category != NWLToolBoxCategory.LadderElements) ||
						 nwlEditor.View == Safety.NWLObject.NWLDisplayMode.Condition ||
						 (nwlEditor.View == Safety.NWLObject.NWLDisplayMode.Ladder && 
						 this == Network)
					   )
						return _bEnabled;

				}
				// Any exception while reading the adapter or the categories is swallowed, and the
				// method then returns _bEnabled.
				try
				{
					// The rules below apply only to safety basic POU objects, in the order shown.
					// The first matching branch decides, so an item's category is tested before
					// its name.
					if (nwlEditor.Adapter.IsSafetyBasicPOUObject)
					{
						// Each category test accepts the same object, or a distinct one whose Text
						// and Description both equal the built-in category's. An equivalent
						// category instance is therefore handled the same way.
						if (Category == NWLToolBoxCategory.FunctionBlocks ||
							(Category.Text == NWLToolBoxCategory.FunctionBlocks.Text && Category.Description == NWLToolBoxCategory.FunctionBlocks.Description))
							return true;
						// Math operators are all disabled here, whatever their name.
						if (Category == NWLToolBoxCategory.MathOperators ||
							(Category.Text == NWLToolBoxCategory.MathOperators.Text && Category.Description == NWLToolBoxCategory.MathOperators.Description))
							return false;
						// General items are enabled unless their display name equals the Return or
						// Jump tool name. For example, Assignment returns true and Jump returns
						// false.
						if (Category == NWLToolBoxCategory.General ||
							(Category.Text == NWLToolBoxCategory.General.Text && Category.Description == NWLToolBoxCategory.General.Description))
						{
							if (_stName == Safety.Strings.NWLReturnTool_Name || _stName == Safety.Strings.NWLJumpTool_Name)
								return false;
							else
								return true;
						}
						// Standard blocks are enabled except F_TRIG, R_TRIG, RS and SR, matched by
						// name. For example, SF_TON returns true and SF_RS returns false.
						if (Category == NWLToolBoxCategory.StandardFBs ||
							(Category.Text == NWLToolBoxCategory.StandardFBs.Text && Category.Description == NWLToolBoxCategory.StandardFBs.Description))
						{
							if (_stName != Safety.Strings.NWLSF_F_TRIGTool_Name && _stName != Safety.Strings.NWLSF_R_TRIGTool_Name && _stName != Safety.Strings.NWLSF_RSTool_Name && _stName != Safety.Strings.NWLSF_SRTool_Name)
								return true;
							else
								return false;
						}
						// Any category not handled above ends here, whether boolean operators,
						// other operators, ladder elements or an unknown category. Only the two-
						// and three-input AND and OR names return true, so Xor2, Not, Sel or
						// Contact return false.
						if (_stName == Safety.Strings.NWLAnd2Tool_Name ||
							_stName == Safety.Strings.NWLAnd3Tool_Name ||
							_stName == Safety.Strings.NWLOr2Tool_Name ||
							_stName == Safety.Strings.NWLOr3Tool_Name)
							return true;
						else
							return false;

					}
				}
				catch
				{ }

				// Reached for editors whose adapter is not a safety basic POU object, for view
				// cases not covered by the early test, and after a caught exception.
				return _bEnabled; 
			}
		}


		public bool IsBox
		{
			// Box flag fixed at construction. The static items set it to true for operators and
			// blocks and to false for networks, jumps, returns, branches, contacts and coils.
			get { return _bIsBox; }
		}


		public Icon SmallIcon
		{
			get { return _smallIcon; }
		}


		/// <summary>
		/// Returned as the interface type. Enabled compares this value against the
		/// NWLToolBoxCategory statics by identity or by Text and Description.
		/// </summary>
		public IToolBoxCategory Category
		{
			get{return _category;}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Two items are equal when their names and category Text match. Description, icon and
		/// flags are ignored, so Ton and LDTon are equal only if their categories share the same
		/// Text.
		/// </summary>
		public override bool Equals(object obj)
		{
			// Any object that is not an NWLToolBoxItem, including null, is unequal.
			NWLToolBoxItem item = obj as NWLToolBoxItem;
			if (item == null)
				return false;

			return item._stName == _stName && item._category.Text == _category.Text;
		}

		/// <summary>
		/// Hashes the same two values Equals compares, which keeps equal items in the same hash
		/// bucket. Both the name and the category Text must be non-null.
		/// </summary>
		public override int GetHashCode()
		{
			return _stName.GetHashCode() ^ _category.Text.GetHashCode();
		}

		#endregion
	}

	#endregion
}
