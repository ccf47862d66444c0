/*
 * Host services that the trace plug-in gets from the component manager by interface name,
 * registered through the SystemInterface attribute. There is a compiler version manager, a cross
 * reference service and language model utilities. Apart from the version check, UnicodeIdentifiers
 * and the version-changed event, every member throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace TraceObject.Tests
{
   /// <summary>The host's compiler version: the project compiles with the newest compiler.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
   public class TestCompilerVersionManager : ICompilerVersionManager6
   {
      /// <summary>
      /// Answers true for any version numbers, so every version check passes.
      /// </summary>
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => true;
      /// <summary>
      /// Declared so subscribers can attach; nothing here raises it.
      /// </summary>
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged;
   }

   /// <summary>The host's cross reference service (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICrossReferenceService")]
   public class TestCrossReferenceService : ICrossReferenceService2
   {
      /// <summary>
      /// Every cross-reference member throws, so any use of it fails the test at once.
      /// </summary>
      public ISourcePosition CreateSourcePosition(int nProjectHandle, Guid objectGuid, long nLineId, short? sColumn, short sLength) => throw new NotSupportedException();
      public IAccessInfo2 CreateAccessInfo(ISourcePosition position, AccessFlag flags, Guid applicationGuid, Guid contextGuid) => throw new NotSupportedException();
      public ICrossReferenceNode CreateNode(string stName, IAccessInfo accessInfo, IVariable variable, ISignature signature, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType) => throw new NotSupportedException();
      public IEnumerable<IRelatedSignature> GetRelatedSignatures(ISignature signature, SignatureRelationFlags flags) => throw new NotSupportedException();
   }

   /// <summary>The host's language model utilities and compiler helpers (the compiler is not rebuilt; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
   public class TestLanguageModelUtilities : ILanguageModelUtilities, ITypeHelper, IParamHelper, ILMCompileOptions
   {
      public IIECExprInfo GetIECExprInfo(string stExpression, Guid gdApp) => throw new NotSupportedException();
      public bool IsPointerDeref(string stExp, out string stPointerExp) => throw new NotSupportedException();
      public bool ContainsPointerDeref(string stExp) => throw new NotSupportedException();
      public bool IsParamLoc(string stText) => throw new NotSupportedException();
      public string FindParamLocByDisplayPath(int nProjectHandle, Guid gdApplication, string stDisplayPath) => throw new NotSupportedException();
      /// <summary>
      /// Unicode identifiers are reported as off.
      /// </summary>
      public bool UnicodeIdentifiers => false;
      /// <summary>
      /// This property throws on access, not only when it is used.
      /// </summary>
      public IPreCompileUtilities PreCompileUtils => throw new NotSupportedException();
   }
}
