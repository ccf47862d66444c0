// The checker's own codes that its diagnosis names: the encoding faults it reports with their number, the warnings
// the checker parameters switch, the classes of codes it checks for being known, and the kinds of use and sameness
// its rules ask about.
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
   /// <summary>A warning; the checker parameters switch all but NoEffect and UserLimit.</summary>
   internal enum Warn
   {
      NoComment,
      Outcommented,
      UnusedVar,
      UnusedLabel,
      UnusedObject,
      NoEffect,
      UserLimit,
   }

   /// <summary>A class of codes checked for being known (an index below 7).</summary>
   internal enum CodesClass
   {
      ObjectProperties,
      ObjectTypes,
      Opcodes,
      PredefTypes,
      Scopes,
      SectionTags,
      WarningFlags,
   }

   /// <summary>How two names are the same: as the runtime resolves them, by definition and types, or possibly.</summary>
   internal enum Same
   {
      Resolution,
      DefinitionAndTypes,
      Potentially,
   }

   /// <summary>Whether the value an operand leaves may, must or cannot be used.</summary>
   internal enum OpUse
   {
      UseableMustUse,
      UseableOptUse,
      UseableOptFbOutput,
      UnuseableBlank,
      UnuseableCallNoOutput,
      UnuseableUsedJumpRet,
   }

   /// <summary>A fault of the project's structure.</summary>
   internal enum ProjStruct
   {
      NoAppObjA00a,
      TwoAppObjInBuildA00b,
      TwoTaskInBuildA02b,
      NonFBInLibA03,
   }
}

namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis
{
   /// <summary>A fault of the code's encoding; its number goes into the report.</summary>
   internal enum Encode
   {
      None,
      AutoCorrectExtendNonExtendableOpI42,
      FbcallAmbigVal,
      FbcallCalleeNotVar,
      FbcallInputAssignToOtherVars,
      FbcallInvokeWithoutCallBegin,
      FbcallNoOutValI68a,
      FbcallNonOutAsVal,
      FbcallOutputReadFromOtherVars,
      FbcallUnconnectedI34b,
      FbcallUniquePinsI65,
      FbcallUnterminated,
      ImplicitAdrUsedAsValue,
      ImplicitCodeLMMInOutParamNotEqual,
      ImplicitCodeLMMInOutXNotAssigned,
      ImplicitCodeLMMLValueForVarinout,
      ImplicitCodeSubInitValTypeMismatch,
      ImplicitDeclLMMStructInitXOnlyInput,
      ImplicitDeclSubvarNameMustBePath,
      ImplicitDeclSubvarNotNestedL55,
      InputFilterObjectNameL01bc,
      MuxCaseOrder,
      MuxInitval,
      MuxSizeMismatchLastCase,
      MuxStartCase,
      MuxTooFewCasesI42,
      MuxUnterminated,
      ParseDupIdTableEntry,
      ParseMissesSection,
      ParseSectfmtverForbidsAppendix,
      ParseSectfmtverForbidsNewCode,
      ParseSectionUnexpected,
      PopWithoutPushI35xI41,
      UndefinedStringId,
      UndefinedValueId,
      UnproduceableInternalFlagsCombination,
      UnproduceableScopeCombinationV21xV22xV25xV27,
      UnproduceableUserScopeV19,
   }
}
