/*
 * Registers the host services that the POU and method plug-ins look up when they are created.
 * Every member of the target settings, merger, language model and method implementation services
 * throws NotSupportedException, so a test fails if its path reaches one of them. The
 * implementation factory and object are the only types here that do work. The factory is found by
 * its type guid and creates an empty implementation object on each call.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VarDeclObject;

namespace PouObject.Tests
{
   /// <summary>The host's target settings (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager")]
   public class TestTargetSettingsManager : ITargetSettingsManager
   {
      /// <summary>
      /// All of these are explicit interface implementations, so they are reachable only through
      /// the interface, as the component manager hands them out.
      /// </summary>
      ITargetSettingsList ITargetSettingsManager.Settings => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider")]
   public class TestTargetSettingsProvider : ITargetSettingsProvider
   {
      IRegisteredTargetSetting ITargetSettingsProvider.GetSetting(string path) => throw new NotSupportedException();
      IRegisteredTargetSetting ITargetSettingsProvider.GetSetting(string path, object ovrDefaultValue) => throw new NotSupportedException();
   }

   /// <summary>
   /// This type is registered by its interface name only. Both Merge overloads and both queries
   /// throw.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.ProjectCompare.IGenericEmbeddedObject3WayMerger")]
   public class TestGenericEmbeddedObject3WayMerger : IGenericEmbeddedObject3WayMerger
   {
      bool IGenericEmbeddedObject3WayMerger.AcceptsObjectType(Type[] embeddedObjectTypes) => throw new NotSupportedException();
      MergeFlags IGenericEmbeddedObject3WayMerger.GetSupportedMergeFlags(Type[] embeddedObjectTypes) => throw new NotSupportedException();
      MergeResult IGenericEmbeddedObject3WayMerger.Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject) => throw new NotSupportedException();
      MergeResult IGenericEmbeddedObject3WayMerger.Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject) => throw new NotSupportedException();
   }

   /// <summary>
   /// Both utility properties throw, so any pre-compile or compile lookup through this service
   /// fails the test.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities2")]
   public class TestLanguageModelUtilities : ILanguageModelUtilities2
   {
      IPreCompileUtilities ILanguageModelUtilities2.PreCompileUtils => throw new NotSupportedException();
      ICompileUtilities ILanguageModelUtilities2.CompileUtils => throw new NotSupportedException();
   }

   /// <summary>
   /// All four method queries throw NotSupportedException.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.IMethodImplementationService")]
   public class TestMethodImplementationService : IMethodImplementationService
   {
      System.Collections.Generic.IEnumerable<IAbstractMethodDescription> IMethodImplementationService.GetInterfaceMethodsToImplement(ISignature signature, IPreCompileContext precompileContext) => throw new NotSupportedException();
      System.Collections.Generic.IEnumerable<IAbstractMethodDescription> IMethodImplementationService.GetAbstractMethodsToImplement(ISignature signature, IPreCompileContext precompileContext) => throw new NotSupportedException();
      string IMethodImplementationService.GetQualifiedTypeText(IType type, IPreCompileContext3 contextDeclaration, IPreCompileContext3 contextDestination) => throw new NotSupportedException();
      string IMethodImplementationService.CreateTextualInterface(ISignature2 signType, ISignature2 signature, IPreCompileContext3 contextLibrary, IPreCompileContext3 contextDestination, IAdditionalAttributeProvider additionalAttributeProvider) => throw new NotSupportedException();
   }

   /// <summary>An implementation language (the ST object, part 128, is not built).</summary>
   [TypeGuid("{8D4F2A63-1C7B-4E95-A0D2-5B3E6F7A8C14}")]
   public class TestImplementationObjectFactory : IImplementationObjectFactory
   {
      public string Name => "Test";
      /// <summary>
      /// default(EEmbeddedObjectTypeSelector) is the enum's zero value.
      /// </summary>
      public EEmbeddedObjectTypeSelector EmbeddedObjectType => default(EEmbeddedObjectTypeSelector);
      /// <summary>
      /// Each call returns a new object with OwnerObject unset. The method test shows it set to the
      /// owning method afterwards.
      /// </summary>
      public IImplementationObject Create() => new TestImplementationObject();
   }

   public class TestImplementationObject : IImplementationObject
   {
      /// <summary>
      /// The implementation keeps only its owner; every text query returns null or an empty string.
      /// </summary>
      public IObject OwnerObject { get; set; }
      public string GetPositionText(long nPosition) => null;
      public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
      public string GetDeclarationSnippet() => string.Empty;
      public string GetImplementationSnippet() => string.Empty;
   }
}
