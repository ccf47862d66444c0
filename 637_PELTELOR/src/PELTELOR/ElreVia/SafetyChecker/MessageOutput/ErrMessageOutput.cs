/*
 * Turns SafetyChecker findings into entries in the build category of the environment's message
 * storage. Two resource classes, ErrorMessages and ServiceMessages, look up localized format
 * strings by key through a lazily created ResourceManager and an optional culture shared by all
 * their properties. BuildMessages either formats a free text with Severity.Text, or walks a list
 * of prepared messages: it looks up each message's format string by its key, fills in the
 * message's arguments, and falls back to a fixed text when the key has no resource entry. Each
 * finished text is wrapped in a CheckerMessage, which copies the severity, text and source
 * position when it is built, and is then added to the storage. Clear empties the build category,
 * so calling it before Show or ShowAll keeps results of an earlier run out of the new list.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Storages;
using PELTELOR.ElreVia.SafetyChecker;
using _3S.ElreVia.SafetyChecker.CodeChecker;

namespace PELTELOR.ElreVia.SafetyChecker.MessageOutput {

    /// <summary>
    /// Resource class for the description texts of the SafetyChecker error messages.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ErrorMessages {

        /// <summary>
        /// Stays null until ResourceManager is first read, then holds the manager that every
        /// property of this class reuses.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null unless Culture is set; with null, each GetString call falls back to the current UI
        /// culture of the calling thread.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Holds no instance state, because every lookup member is static; creating an instance has
        /// no effect on lookups.
        /// </summary>
        internal ErrorMessages() {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // No lock guards this check, so two threads reading at the same time may each
                // build a manager; both use the same base name and assembly, so their lookups
                // return the same strings and the last assignment is kept.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the full name of the embedded resource set
                    // (namespace plus ErrorMessages). If it does not, creation still succeeds and
                    // the failure appears later, when GetString throws
                    // MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.SafetyChecker.MessageOutput.ErrorMessages", typeof(ErrorMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Returns the resource string stored under a key identical to the property name, or null
        /// when the resource set has no such key. Like every property below, the key is a string
        /// literal, so renaming the property without changing the literal and the resource entry
        /// keeps the old lookup.
        /// </summary>
        internal static string _seeDefinitionOfX {
            get {
                return ResourceManager.GetString("_seeDefinitionOfX", resourceCulture);
            }
        }

        internal static string _seeDefinitionOfXIsCommented {
            get {
                return ResourceManager.GetString("_seeDefinitionOfXIsCommented", resourceCulture);
            }
        }

        internal static string _seeEarlierReadInSameNw {
            get {
                return ResourceManager.GetString("_seeEarlierReadInSameNw", resourceCulture);
            }
        }

        internal static string _seeJumpRet {
            get {
                return ResourceManager.GetString("_seeJumpRet", resourceCulture);
            }
        }

        internal static string _seeLabelExactlySameName {
            get {
                return ResourceManager.GetString("_seeLabelExactlySameName", resourceCulture);
            }
        }

        internal static string _seeLabelXSameWithinY {
            get {
                return ResourceManager.GetString("_seeLabelXSameWithinY", resourceCulture);
            }
        }

        internal static string _seeLMMSeeDeclarationX {
            get {
                return ResourceManager.GetString("_seeLMMSeeDeclarationX", resourceCulture);
            }
        }

        internal static string _seeObjectExactlySameName {
            get {
                return ResourceManager.GetString("_seeObjectExactlySameName", resourceCulture);
            }
        }

        internal static string _seeObjectXSameWithinY {
            get {
                return ResourceManager.GetString("_seeObjectXSameWithinY", resourceCulture);
            }
        }
        
        internal static string _seeOtherAssignment {
            get {
                return ResourceManager.GetString("_seeOtherAssignment", resourceCulture);
            }
        }

        internal static string _seeOtherCall {
            get {
                return ResourceManager.GetString("_seeOtherCall", resourceCulture);
            }
        }

        internal static string _seePriorCall {
            get {
                return ResourceManager.GetString("_seePriorCall", resourceCulture);
            }
        }

        internal static string _seeReferredFbtype {
            get {
                return ResourceManager.GetString("_seeReferredFbtype", resourceCulture);
            }
        }

        internal static string _seeReferredGlobalXTypeY {
            get {
                return ResourceManager.GetString("_seeReferredGlobalXTypeY", resourceCulture);
            }
        }

        internal static string _seeReferredObject {
            get {
                return ResourceManager.GetString("_seeReferredObject", resourceCulture);
            }
        }

        internal static string _seeReferredScopeXVarY {
            get {
                return ResourceManager.GetString("_seeReferredScopeXVarY", resourceCulture);
            }
        }

        internal static string _seeVariableExactlySameName {
            get {
                return ResourceManager.GetString("_seeVariableExactlySameName", resourceCulture);
            }
        }

        internal static string _seeVariableXSameWithinY {
            get {
                return ResourceManager.GetString("_seeVariableXSameWithinY", resourceCulture);
            }
        }

        /// <summary>
        /// ShowAll looks up IPreparedMessage.Key by its string value, not through these properties,
        /// so a prepared message reaches this text only when its Key equals this literal exactly,
        /// including case.
        /// </summary>
        internal static string A01wE_NoPouInApplication {
            get {
                return ResourceManager.GetString("A01wE_NoPouInApplication", resourceCulture);
            }
        }

        internal static string A02a_A41a_NoTaskInApplication {
            get {
                return ResourceManager.GetString("A02a_A41a_NoTaskInApplication", resourceCulture);
            }
        }

        internal static string A04wU_UnusedXObjectInCode {
            get {
                return ResourceManager.GetString("A04wU_UnusedXObjectInCode", resourceCulture);
            }
        }

        internal static string A05wEa_GvlNoDeclarations {
            get {
                return ResourceManager.GetString("A05wEa_GvlNoDeclarations", resourceCulture);
            }
        }

        internal static string A05wEb_LogicalDeviceNoMappings {
            get {
                return ResourceManager.GetString("A05wEb_LogicalDeviceNoMappings", resourceCulture);
            }
        }

        internal static string A05wEc_PouNoNetwork {
            get {
                return ResourceManager.GetString("A05wEc_PouNoNetwork", resourceCulture);
            }
        }

        internal static string A06wC_ThisObjRequiresComment {
            get {
                return ResourceManager.GetString("A06wC_ThisObjRequiresComment", resourceCulture);
            }
        }

        internal static string A33a_NameOfObjectXIsNotUnique {
            get {
                return ResourceManager.GetString("A33a_NameOfObjectXIsNotUnique", resourceCulture);
            }
        }

        internal static string A33b_w_ObjectXHidesSimilarObject {
            get {
                return ResourceManager.GetString("A33b_w_ObjectXHidesSimilarObject", resourceCulture);
            }
        }

        internal static string A35_V35_VariableXHidesObject {
            get {
                return ResourceManager.GetString("A35_V35_VariableXHidesObject", resourceCulture);
            }
        }

        internal static string A35_V35_w_VariableXHidesSimilarObject {
            get {
                return ResourceManager.GetString("A35_V35_w_VariableXHidesSimilarObject", resourceCulture);
            }
        }

        /// <summary>
        /// One resource entry serves this whole property; the returned pattern is filled by
        /// string.Format, so it needs as many arguments as its highest placeholder index plus one.
        /// </summary>
        internal static string A38x_V32a_V33a_V34_I31c_I32a_SymbolXAlreadyDefined {
            get {
                return ResourceManager.GetString("A38x_V32a_V33a_V34_I31c_I32a_SymbolXAlreadyDefined", resourceCulture);
            }
        }

        internal static string A39wL_V32b_V33b_V34_I31d_I32b_SymbolXNotSignificant {
            get {
                return ResourceManager.GetString("A39wL_V32b_V33b_V34_I31d_I32b_SymbolXNotSignificant", resourceCulture);
            }
        }

        internal static string A42wE_TaskNoEntry {
            get {
                return ResourceManager.GetString("A42wE_TaskNoEntry", resourceCulture);
            }
        }

        internal static string A42wO_TaskNOutcommentedEntries {
            get {
                return ResourceManager.GetString("A42wO_TaskNOutcommentedEntries", resourceCulture);
            }
        }

        internal static string A44_UnknownProgXInTask {
            get {
                return ResourceManager.GetString("A44_UnknownProgXInTask", resourceCulture);
            }
        }

        internal static string A45_TaskCallsNonProgramX {
            get {
                return ResourceManager.GetString("A45_TaskCallsNonProgramX", resourceCulture);
            }
        }

        internal static string I03_plcopen_VarXCallonceFbYRequiresCall {
            get {
                return ResourceManager.GetString("I03_plcopen_VarXCallonceFbYRequiresCall", resourceCulture);
            }
        }

        internal static string I04_plcopen_VarXCallonceFbYCalledTwice {
            get {
                return ResourceManager.GetString("I04_plcopen_VarXCallonceFbYCalledTwice", resourceCulture);
            }
        }

        internal static string I05_plcopen_CallVarXTypeYAfterJumpRet {
            get {
                return ResourceManager.GetString("I05_plcopen_CallVarXTypeYAfterJumpRet", resourceCulture);
            }
        }

        internal static string I09_VarXIoapiFbYCalledTwice {
            get {
                return ResourceManager.GetString("I09_VarXIoapiFbYCalledTwice", resourceCulture);
            }
        }

        internal static string I12_iso_MappedOutputXAssignedTwoPlaces {
            get {
                return ResourceManager.GetString("I12_iso_MappedOutputXAssignedTwoPlaces", resourceCulture);
            }
        }

        internal static string I13WU_UselessVar_DeclaredXNeverUsed {
            get {
                return ResourceManager.GetString("I13WU_UselessVar_DeclaredXNeverUsed", resourceCulture);
            }
        }

        internal static string I13WU_UselessVar_ScopeXVarYRequiresAssign {
            get {
                return ResourceManager.GetString("I13WU_UselessVar_ScopeXVarYRequiresAssign", resourceCulture);
            }
        }

        internal static string I13WU_UselessVar_ValueOfXNeverChangedShouldBeConst {
            get {
                return ResourceManager.GetString("I13WU_UselessVar_ValueOfXNeverChangedShouldBeConst", resourceCulture);
            }
        }

        internal static string I13WU_UselessVar_XAssignedButNeverRead {
            get {
                return ResourceManager.GetString("I13WU_UselessVar_XAssignedButNeverRead", resourceCulture);
            }
        }

        internal static string I13WU_UselessVar_XNoCallNoPass {
            get {
                return ResourceManager.GetString("I13WU_UselessVar_XNoCallNoPass", resourceCulture);
            }
        }

        internal static string I15_s3s_CallXMissingBeforeReadOutY {
            get {
                return ResourceManager.GetString("I15_s3s_CallXMissingBeforeReadOutY", resourceCulture);
            }
        }

        internal static string I15_s3s_CallXThenLabelThenReadOutY {
            get {
                return ResourceManager.GetString("I15_s3s_CallXThenLabelThenReadOutY", resourceCulture);
            }
        }

        internal static string I16_bas_FeedbackByAssignToX {
            get {
                return ResourceManager.GetString("I16_bas_FeedbackByAssignToX", resourceCulture);
            }
        }

        internal static string I30syn_I35a_OperandExpected {
            get {
                return ResourceManager.GetString("I30syn_I35a_OperandExpected", resourceCulture);
            }
        }

        internal static string I36_s3_JumpretNotLast {
            get {
                return ResourceManager.GetString("I36_s3_JumpretNotLast", resourceCulture);
            }
        }

        internal static string I3wE_NetworkEmpty {
            get {
                return ResourceManager.GetString("I3wE_NetworkEmpty", resourceCulture);
            }
        }

        internal static string I3wE_UnusedOperandX {
            get {
                return ResourceManager.GetString("I3wE_UnusedOperandX", resourceCulture);
            }
        }

        internal static string I3wL_NEffectiveNetworksExceedsLimitOfM {
            get {
                return ResourceManager.GetString("I3wL_NEffectiveNetworksExceedsLimitOfM", resourceCulture);
            }
        }

        internal static string I3wL_NetworkWithNCallsExceedsLimitOfM {
            get {
                return ResourceManager.GetString("I3wL_NetworkWithNCallsExceedsLimitOfM", resourceCulture);
            }
        }

        internal static string I3wO_OutcommentedNetwork {
            get {
                return ResourceManager.GetString("I3wO_OutcommentedNetwork", resourceCulture);
            }
        }

        internal static string I3wU_LMMLabelXNoReference {
            get {
                return ResourceManager.GetString("I3wU_LMMLabelXNoReference", resourceCulture);
            }
        }

        internal static string I40_FbInstanceXofYUsedAsValue {
            get {
                return ResourceManager.GetString("I40_FbInstanceXofYUsedAsValue", resourceCulture);
            }
        }

        internal static string I43a_LMMOperationXNotPossibleOnTypeY {
            get {
                return ResourceManager.GetString("I43a_LMMOperationXNotPossibleOnTypeY", resourceCulture);
            }
        }

        internal static string I43b_LMMTypesXYNotComparable {
            get {
                return ResourceManager.GetString("I43b_LMMTypesXYNotComparable", resourceCulture);
            }
        }

        internal static string I43c_MixingInputTypesXAndYInOperatorZ {
            get {
                return ResourceManager.GetString("I43c_MixingInputTypesXAndYInOperatorZ", resourceCulture);
            }
        }

        internal static string I43e_CannotMulDivByTimeX {
            get {
                return ResourceManager.GetString("I43e_CannotMulDivByTimeX", resourceCulture);
            }
        }

        internal static string I44_bas_OnlyOrOfSafebool {
            get {
                return ResourceManager.GetString("I44_bas_OnlyOrOfSafebool", resourceCulture);
            }
        }

        internal static string I61_LMMCalleeXInvalidType {
            get {
                return ResourceManager.GetString("I61_LMMCalleeXInvalidType", resourceCulture);
            }
        }

        internal static string I64_LMMXNotAnInstanceOfY {
            get {
                return ResourceManager.GetString("I64_LMMXNotAnInstanceOfY", resourceCulture);
            }
        }

        internal static string I66a_L59_LMMXIsNoInputOfY {
            get {
                return ResourceManager.GetString("I66a_L59_LMMXIsNoInputOfY", resourceCulture);
            }
        }

        internal static string I66c_bas_CannotWriteInputXTypeY {
            get {
                return ResourceManager.GetString("I66c_bas_CannotWriteInputXTypeY", resourceCulture);
            }
        }

        internal static string I66c_I67c_bas_AccessXTypeYNotAllowed {
            get {
                return ResourceManager.GetString("I66c_I67c_bas_AccessXTypeYNotAllowed", resourceCulture);
            }
        }

        internal static string I66e_bas_CanOnlyWriteConstantsToInputXTypeY {
            get {
                return ResourceManager.GetString("I66e_bas_CanOnlyWriteConstantsToInputXTypeY", resourceCulture);
            }
        }

        internal static string I67a_L54_L59_LMMXIsNoOutputOfY {
            get {
                return ResourceManager.GetString("I67a_L54_L59_LMMXIsNoOutputOfY", resourceCulture);
            }
        }

        internal static string I67d_bas_CannotReadOutputXTypeY {
            get {
                return ResourceManager.GetString("I67d_bas_CannotReadOutputXTypeY", resourceCulture);
            }
        }

        internal static string I71_I72_I73b_LMMXIsNoLValue {
            get {
                return ResourceManager.GetString("I71_I72_I73b_LMMXIsNoLValue", resourceCulture);
            }
        }

        internal static string I73a_iec_FbinstInputOutsideOfCall_LMMXIsNoLValue {
            get {
                return ResourceManager.GetString("I73a_iec_FbinstInputOutsideOfCall_LMMXIsNoLValue", resourceCulture);
            }
        }

        internal static string I75_LMMNoSuchLabelX {
            get {
                return ResourceManager.GetString("I75_LMMNoSuchLabelX", resourceCulture);
            }
        }

        internal static string I76_plcopen_BackwardJumpToXForbidden {
            get {
                return ResourceManager.GetString("I76_plcopen_BackwardJumpToXForbidden", resourceCulture);
            }
        }

        internal static string I77_bas_CondJumpRetNotAllowed {
            get {
                return ResourceManager.GetString("I77_bas_CondJumpRetNotAllowed", resourceCulture);
            }
        }

        internal static string I80a_LMMTypeMismatchXtoY {
            get {
                return ResourceManager.GetString("I80a_LMMTypeMismatchXtoY", resourceCulture);
            }
        }

        internal static string I80c_CondJumpRetNotPossibleOnTypeY {
            get {
                return ResourceManager.GetString("I80c_CondJumpRetNotPossibleOnTypeY", resourceCulture);
            }
        }

        internal static string L01aef_I35_I41_LMMIdentifierExpectedX {
            get {
                return ResourceManager.GetString("L01aef_I35_I41_LMMIdentifierExpectedX", resourceCulture);
            }
        }

        internal static string L01d_LMMTypeExpectedX {
            get {
                return ResourceManager.GetString("L01d_LMMTypeExpectedX", resourceCulture);
            }
        }

        internal static string L02_s3s_IdentXOnlySystemUse {
            get {
                return ResourceManager.GetString("L02_s3s_IdentXOnlySystemUse", resourceCulture);
            }
        }

        internal static string L03ac_L04_L10_L12_ReservedXUsedAsIdentifier {
            get {
                return ResourceManager.GetString("L03ac_L04_L10_L12_ReservedXUsedAsIdentifier", resourceCulture);
            }
        }

        internal static string L03b_L04_ReservedXUsedAsObjectname {
            get {
                return ResourceManager.GetString("L03b_L04_ReservedXUsedAsObjectname", resourceCulture);
            }
        }

        internal static string L20_bas_FbXOnlyInExtended {
            get {
                return ResourceManager.GetString("L20_bas_FbXOnlyInExtended", resourceCulture);
            }
        }

        internal static string L22b_UnknownFbTypeX {
            get {
                return ResourceManager.GetString("L22b_UnknownFbTypeX", resourceCulture);
            }
        }

        internal static string L22c_ForwardFbTypeX {
            get {
                return ResourceManager.GetString("L22c_ForwardFbTypeX", resourceCulture);
            }
        }

        internal static string L23_I01_YXUsedAsFbType {
            get {
                return ResourceManager.GetString("L23_I01_YXUsedAsFbType", resourceCulture);
            }
        }

        internal static string L31_plcopen_ConstantXTypeYNotAllowed {
            get {
                return ResourceManager.GetString("L31_plcopen_ConstantXTypeYNotAllowed", resourceCulture);
            }
        }

        internal static string L34_LMMConstantXOverflowTypeY {
            get {
                return ResourceManager.GetString("L34_LMMConstantXOverflowTypeY", resourceCulture);
            }
        }

        internal static string L40_OpXNotAllowed {
            get {
                return ResourceManager.GetString("L40_OpXNotAllowed", resourceCulture);
            }
        }

        internal static string L41_bas_NoOpX_OnlyAndOr {
            get {
                return ResourceManager.GetString("L41_bas_NoOpX_OnlyAndOr", resourceCulture);
            }
        }

        internal static string L42_s3s_ConvXOnlyInExtProg {
            get {
                return ResourceManager.GetString("L42_s3s_ConvXOnlyInExtProg", resourceCulture);
            }
        }

        internal static string L51a_LMMIdentXNotDefined {
            get {
                return ResourceManager.GetString("L51a_LMMIdentXNotDefined", resourceCulture);
            }
        }

        internal static string L51b_ObjectXUsedLikeVariable {
            get {
                return ResourceManager.GetString("L51b_ObjectXUsedLikeVariable", resourceCulture);
            }
        }

        internal static string L52_AccessGlobalXWithoutExternal {
            get {
                return ResourceManager.GetString("L52_AccessGlobalXWithoutExternal", resourceCulture);
            }
        }

        internal static string L53_LMMCompoAccessXNoStructY {
            get {
                return ResourceManager.GetString("L53_LMMCompoAccessXNoStructY", resourceCulture);
            }
        }

        internal static string L54_iec_InputXAccessOutsideCallOfY {
            get {
                return ResourceManager.GetString("L54_iec_InputXAccessOutsideCallOfY", resourceCulture);
            }
        }

        /// <summary>
        /// Reading this property with a culture whose satellite resources lack the key falls back
        /// to the neutral resources; only when the neutral set also lacks it is the result null.
        /// </summary>
        internal static string PSERR0_InternalLogicalErrorXY {
            get {
                return ResourceManager.GetString("PSERR0_InternalLogicalErrorXY", resourceCulture);
            }
        }


        /// <summary>
        /// Two properties share this prefix but have separate keys, so each needs its own resource
        /// entry.
        /// </summary>
        internal static string PSERR1_AppCorrupted {
            get {
                return ResourceManager.GetString("PSERR1_AppCorrupted", resourceCulture);
            }
        }

        internal static string PSERR1_ObjectCorrupted {
            get {
                return ResourceManager.GetString("PSERR1_ObjectCorrupted", resourceCulture);
            }
        }

        internal static string PSERR2_ObjectEncodingXY {
            get {
                return ResourceManager.GetString("PSERR2_ObjectEncodingXY", resourceCulture);
            }
        }

        internal static string PSERR3_ProjStructXY {
            get {
                return ResourceManager.GetString("PSERR3_ProjStructXY", resourceCulture);
            }
        }

        internal static string V01wL_NDeclarationsExceedLimitOfM {
            get {
                return ResourceManager.GetString("V01wL_NDeclarationsExceedLimitOfM", resourceCulture);
            }
        }

        internal static string V01wO_NOutcommentedDeclarations {
            get {
                return ResourceManager.GetString("V01wO_NOutcommentedDeclarations", resourceCulture);
            }
        }

        internal static string V10a_plcopen_AcceessInOutXForbidden {
            get {
                return ResourceManager.GetString("V10a_plcopen_AcceessInOutXForbidden", resourceCulture);
            }
        }

        internal static string V10b_V11_V12_V13_V17_V25_V27_ScopeXNotAllowedHere {
            get {
                return ResourceManager.GetString("V10b_V11_V12_V13_V17_V25_V27_ScopeXNotAllowedHere", resourceCulture);
            }
        }

        internal static string V14_LMMNoVarForExternalX {
            get {
                return ResourceManager.GetString("V14_LMMNoVarForExternalX", resourceCulture);
            }
        }

        internal static string V15a_WrongModifierInScopeXVarY {
            get {
                return ResourceManager.GetString("V15a_WrongModifierInScopeXVarY", resourceCulture);
            }
        }

        internal static string V15b_ExternalOfIoVarHaveNoModifier {
            get {
                return ResourceManager.GetString("V15b_ExternalOfIoVarHaveNoModifier", resourceCulture);
            }
        }

        internal static string V16_iec_LMMWrongTypeXForExternalY {
            get {
                return ResourceManager.GetString("V16_iec_LMMWrongTypeXForExternalY", resourceCulture);
            }
        }

        internal static string V18_bas_RefToNormalGlobalNotAllowed {
            get {
                return ResourceManager.GetString("V18_bas_RefToNormalGlobalNotAllowed", resourceCulture);
            }
        }

        internal static string V41_LMMDataRecursionX {
            get {
                return ResourceManager.GetString("V41_LMMDataRecursionX", resourceCulture);
            }
        }

        internal static string V42_V43_ScopeXFBInstYNotAllowed {
            get {
                return ResourceManager.GetString("V42_V43_ScopeXFBInstYNotAllowed", resourceCulture);
            }
        }

        internal static string V44_s3s_TypeXOnlyVarExternal {
            get {
                return ResourceManager.GetString("V44_s3s_TypeXOnlyVarExternal", resourceCulture);
            }
        }

        internal static string V45a_plcopen_CallonceFbXOnlyAsVar {
            get {
                return ResourceManager.GetString("V45a_plcopen_CallonceFbXOnlyAsVar", resourceCulture);
            }
        }

        internal static string V45b_plcopen_CallonceFbXOnlyInCallonceContext {
            get {
                return ResourceManager.GetString("V45b_plcopen_CallonceFbXOnlyInCallonceContext", resourceCulture);
            }
        }

        internal static string V52_bas_IntvarXOnlyConstant {
            get {
                return ResourceManager.GetString("V52_bas_IntvarXOnlyConstant", resourceCulture);
            }
        }

        internal static string V53_bas_WordOnlyDiagOut_XMustBeCOioO {
            get {
                return ResourceManager.GetString("V53_bas_WordOnlyDiagOut_XMustBeCOioO", resourceCulture);
            }
        }

        internal static string V54_bas_TimeOnlyConstFbIn_XMustBeCI {
            get {
                return ResourceManager.GetString("V54_bas_TimeOnlyConstFbIn_XMustBeCI", resourceCulture);
            }
        }

        internal static string V56_ext_TimeOnlyConstFbInOrInternal_XMustBeCIV {
            get {
                return ResourceManager.GetString("V56_ext_TimeOnlyConstFbInOrInternal_XMustBeCIV", resourceCulture);
            }
        }

        internal static string V57_bas_VarXTypeYNotAllowed {
            get {
                return ResourceManager.GetString("V57_bas_VarXTypeYNotAllowed", resourceCulture);
            }
        }

        internal static string V61_I14_NoInitialValueForX {
            get {
                return ResourceManager.GetString("V61_I14_NoInitialValueForX", resourceCulture);
            }
        }

        internal static string V62a_iec_LMMNoInitialForExternalX {
            get {
                return ResourceManager.GetString("V62a_iec_LMMNoInitialForExternalX", resourceCulture);
            }
        }

        internal static string V62b_NoInitialForInOutX {
            get {
                return ResourceManager.GetString("V62b_NoInitialForInOutX", resourceCulture);
            }
        }

        internal static string VER3_IncompatFwdObjectFmtXUnknownElements {
            get {
                return ResourceManager.GetString("VER3_IncompatFwdObjectFmtXUnknownElements", resourceCulture);
            }
        }

        /// <summary>
        /// Last of the error texts; any new key used by a prepared message must be added to the
        /// resource set as well, or ShowAll prints its fallback text for it.
        /// </summary>
        internal static string VER5_TgtverX_CheckNotSupported {
            get {
                return ResourceManager.GetString("VER5_TgtverX_CheckNotSupported", resourceCulture);
            }
        }
    }


    /// <summary>
    /// Class to collect and show SafetyChecker messages.
    /// </summary>
	internal static class BuildMessages {

        /// <summary>
        /// Asks the message storage to clear the build category that Show and ShowAll write to;
        /// without this call new entries are appended to whatever the category already holds.
        /// </summary>
        internal static void Clear()
		{
            APEnvironment.MessageStorage.ClearMessages(APEnvironment.BuildCategory);
        }


        /// <summary>
        /// Formats stFmt with the given arguments and adds the result as a Severity.Text entry. For
        /// example, the pattern "{0} of {1}" with arguments 3 and 5 gives "3 of 5". A placeholder
        /// index not covered by astArgs, such as "{1}" with one argument, makes string.Format throw
        /// FormatException.
        /// </summary>
        internal static void Show(string stFmt, params object[] astArgs) {
            // A null stFmt, for instance from a ServiceMessages property whose key has no resource
            // entry, makes string.Format throw ArgumentNullException before any message is added.
            string stText = string.Format(stFmt, astArgs);
            // No prepared message is passed, so the CheckerMessage stores project -1, Guid.Empty
            // and position -1; the entry carries no source location.
            IMessage message = new CheckerMessage(Severity.Text, null, stText);
            APEnvironment.MessageStorage.AddMessage(APEnvironment.BuildCategory, message);
        }


        /// <summary>
        /// Output all prepared message
        /// </summary>
        internal static void ShowAll(List<IPreparedMessage> messages) {
			// Adds one storage entry per list element in list order; an empty list adds nothing,
			// and a null list throws NullReferenceException at the foreach before anything is
			// added.
			foreach (IPreparedMessage msg in messages) {
                string stText;
                // A null key marks a ready-made text: the first argument is used as the whole
                // message without formatting. If GetArgs returns an empty array the index throws,
                // and a first argument that is not a string makes the cast throw
                // InvalidCastException.
                if (msg.Key == null) {
                    stText = (string)msg.GetArgs()[0];
                } else {
                    // Called without a culture argument, so the lookup uses the current UI culture
                    // and ignores ErrorMessages.Culture; the key is matched against resource
                    // names, which the ErrorMessages properties mirror.
                    string stFmt = ErrorMessages.ResourceManager.GetString(msg.Key);
                    // A key with no resource entry still produces a visible message naming the
                    // key, instead of skipping the finding or passing a null pattern to
                    // string.Format.
                    if (stFmt == null) {
                        stText = string.Format("Message without description text: {0}", msg.Key);
                    } else {
                        // The argument array fills the pattern's placeholders by position, so {0}
                        // takes element 0 and {1} takes element 1; for example a pattern "{0} in
                        // {1}" with arguments "a" and "b" gives "a in b". Too few elements throws
                        // FormatException, and extra elements are ignored.
                        stText = string.Format(stFmt, msg.GetArgs());
                    }
                }
                // Keeps the prepared message's own severity and passes the message along, so the
                // entry takes its project, object and position from it when it has a position.
                IMessage message = new CheckerMessage(msg.Severity, msg, stText);
                // Every message is added individually; an exception thrown for one element stops
                // the loop, so elements already processed stay in storage and the rest are not
                // added.
                APEnvironment.MessageStorage.AddMessage(APEnvironment.BuildCategory, message);
            }
        }
    }


    /// <summary>
    /// Class to store establish messages.
    /// </summary>
    internal class CheckerMessage : IMessage2, IMessage {

        /// <summary>
        /// All fields are set only in the constructor and read only through getters, so a
        /// CheckerMessage does not change after it is built.
        /// </summary>
        private Severity _severity;
        private string _stText;

        /// <summary>
        /// -1 when the message has no prepared message or no position, otherwise the project handle
        /// copied from the position.
        /// </summary>
        private int _project;
        /// <summary>
        /// Guid.Empty when no position was given, otherwise the guid of the object the finding
        /// refers to.
        /// </summary>
        private Guid _object;
        /// <summary>
        /// -1 when no position was given, otherwise the position value copied from the prepared
        /// message.
        /// </summary>
        private long _pos;
        /// <summary>
        /// Offset and length are set to 0 in the constructor and never changed, so every
        /// CheckerMessage reports a zero offset and zero length.
        /// </summary>
        private short _offset;
        private short _length;

        
        /// <summary>
        /// Copies severity, text and, where available, the position from prep; values are copied
        /// into fields here, so later changes to prep or its Position do not reach this message.
        /// </summary>
        public CheckerMessage(Severity sev, IPreparedMessage prep, string stText) {
            _severity = sev;
            _stText = stText;
            // The null check on prep comes first and the || stops evaluation there, so
            // prep.Position is never read on a null prep; both cases give the same no-location
            // values.
            if (prep == null || prep.Position == null) {
                _project = -1;
                _object = Guid.Empty;
                _pos = -1;
            } else {
                // The three values are read from prep.Position at construction time; whatever
                // Position returns later has no effect on this message.
                _project = prep.Position.ProjectHandle;
                _object = prep.Position.ObjectGuid;
                _pos = prep.Position.Position;
            }
            // Set here for both branches, so messages with and without a source location all
            // report 0 for PositionOffset and Length.
            _offset = 0;
            _length = 0;
        }


        /// <summary>
        /// Returns black for every message, whatever its severity.
        /// </summary>
        public System.Drawing.Color FontColor {
            get { 
                return System.Drawing.Color.Black;
            }
        }


        /// <summary>
        /// For entries added by BuildMessages.Show this is always Severity.Text; for ShowAll it is
        /// the prepared message's severity.
        /// </summary>
        public Severity Severity {
            get {
                return _severity;
            }
        }


        /// <summary>
        /// The finished text as formatted by BuildMessages, or the fallback text naming the key
        /// when no format string was found.
        /// </summary>
        public string Text {
            get {
                return _stText;
            }
        }


        /// <summary>
        /// -1 signals a message without a source position.
        /// </summary>
        public int ProjectHandle {
            get {
                return _project;
            }
        }


        /// <summary>
        /// Guid.Empty signals a message without a source position.
        /// </summary>
        public Guid ObjectGuid {
            get {
                return _object;
            }
        }


        /// <summary>
        /// -1 signals a message without a source position; otherwise the value copied from the
        /// prepared message's Position.
        /// </summary>
        public long Position {
            get {
                return _pos;
            }
        }


        /// <summary>
        /// Always 0, as set in the constructor.
        /// </summary>
        public short PositionOffset {
            get {
                return _offset;
            }
        }


        /// <summary>
        /// Always 0, as set in the constructor.
        /// </summary>
        public short Length {
            get {
                return _length;
            }
        }
    }


    /// <summary>
    /// Resource class for the SafetyChecker service messages in the build tab of the messages window.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ServiceMessages {

        /// <summary>
        /// Stays null until ResourceManager is first read; kept separate from the ErrorMessages
        /// manager because it loads a different resource set.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null unless Culture is set, in which case GetString falls back to the current UI culture
        /// of the calling thread.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Holds no instance state; all lookups are static.
        /// </summary>
        internal ServiceMessages() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded ServiceMessages resource set; a
                    // mismatch shows up only when a property is read, as
                    // MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.SafetyChecker.MessageOutput.ServiceMessages", typeof(ServiceMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Returns the string under this exact key or null if none exists; a null result handed to
        /// BuildMessages.Show as its pattern makes string.Format throw ArgumentNullException.
        /// </summary>
        internal static string CheckAbortedXY {
            get {
                return ResourceManager.GetString("CheckAbortedXY", resourceCulture);
            }
        }

        /// <summary>
        /// Returns the resource string stored under this key; the literal and the resource entry
        /// name have to match exactly.
        /// </summary>
        internal static string CheckCompletedOkResultingApplicationInfo {
            get {
                return ResourceManager.GetString("CheckCompletedOkResultingApplicationInfo", resourceCulture);
            }
        }

        internal static string CheckCompleteErrorsXY {
            get {
                return ResourceManager.GetString("CheckCompleteErrorsXY", resourceCulture);
            }
        }

        internal static string CheckCompleteOkXY {
            get {
                return ResourceManager.GetString("CheckCompleteOkXY", resourceCulture);
            }
        }

        /// <summary>
        /// Returns the resource string stored under this key, or null when the resource set lacks
        /// it.
        /// </summary>
        internal static string CheckingTask {
            get {
                return ResourceManager.GetString("CheckingTask", resourceCulture);
            }
        }

        /// <summary>
        /// Like the other properties here, the lookup passes resourceCulture, so the text follows
        /// Culture when it has been set.
        /// </summary>
        internal static string CheckStartedX {
            get {
                return ResourceManager.GetString("CheckStartedX", resourceCulture);
            }
        }
    }
}
