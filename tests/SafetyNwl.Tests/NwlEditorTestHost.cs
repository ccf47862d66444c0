/*
 * Provides the host services the safety NWL editor looks up, each registered under the
 * SystemInterface or TypeGuid id its attribute gives. Almost every member does nothing useful: it
 * returns null, false, true or an empty array, ignores its input, or throws NotSupportedException
 * for work these tests should not reach. Two pieces have behaviour. The language model creates a
 * SafetyTestScanner over the given text, and the binary archive writer and reader inherit all
 * their work from the XML archive classes.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OnlineUI;

// The host services the safety NWL editor's dependency bag asks for that no built part serves.
namespace SafetyNwl.Tests
{
   /// <summary>The host language model in the version the editor asks for (the compiler is not rebuilt; these jobs do
   /// not reach it).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager19")]
   public partial class TestLanguageModelManager19 : ILanguageModelManager19
   {
      /// <summary>
      /// Conversion, parsing and typifying throw NotSupportedException, so any editor path that
      /// reaches them fails the test instead of going on with an empty result.
      /// </summary>
      object ILanguageModelManager14.ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      byte[] ILanguageModelManager14.ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      IParser ILanguageModelManager14.CreateParser(IScanner scanner) => throw new NotSupportedException();
      /// <summary>
      /// The four flags are ignored; every scanner is a SafetyTestScanner over the given text.
      /// </summary>
      IScanner ILanguageModelManager14.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new SafetyTestScanner(stText);
      IExpressionTypifier ILanguageModelManager14.CreateTypifier(Guid guidApplication, int nPosition) => throw new NotSupportedException();
      IConverterFromIEC ILanguageModelManager14.GetConverterFromIEC() => throw new NotSupportedException();
      ILiteralConverter ILanguageModelManager14.GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => throw new NotSupportedException();
      /// <summary>
      /// Both this precompile context and the reference context below are null, so callers get no
      /// compile information from this host.
      /// </summary>
      IPreCompileContext ILanguageModelManager14.GetPrecompileContext(Guid guidApplication) => null;
      /// <summary>
      /// Handlers added here are discarded, so the event never reaches a subscriber.
      /// </summary>
      event SimulationModeChangedEventHandler ILanguageModelManager17.AfterSimulationModeChanged { add { } remove { } }
      /// <summary>
      /// No object counts as excluded from the build, and providers passed to PutLanguageModel and
      /// removal requests are ignored.
      /// </summary>
      bool ILanguageModelManager17.IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => false;
      void ILanguageModelManager17.PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) { }
      void ILanguageModelManager17.RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
      ICompileContext ILanguageModelManager2.GetReferenceContextIfAvailable(Guid guidApplication) => null;
   }

   /// <summary>The host's compiler version manager: the project is set to the newest compiler.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6")]
   public class TestCompilerVersionManager6 : ICompilerVersionManager6
   {
      event EventHandler<CompilerVersionChangedEventArgs> ICompilerVersionManager6.CompilerVersionChanged { add { } remove { } }
      /// <summary>
      /// Answers true for any version, so every compiler-version check in the editor takes the
      /// branch for a compiler at least as new as the one asked about.
      /// </summary>
      bool ICompilerVersionManager6.CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => true;
   }

   /// <summary>The online UI's force-value dialog (the host's; no part holds it): the user cancels.</summary>
   [TypeGuid("{781B4FAF-2BE2-4496-806E-D41836C2828D}")]
   public class TestChangeForceValueService : IChangeForceValueService
   {
      /// <summary>
      /// Returning false reports a cancelled dialog; oPreparedValue is left as the caller passed
      /// it.
      /// </summary>
      bool IChangeForceValueService.Invoke(string stExpression, string stType, string stCurrentValue, ref object oPreparedValue, bool bForced) => false;
   }

   // The input assistant's instance-call, label and IL keyword categories (the host's; no part holds them): empty.
   [TypeGuid("{B06828CD-F400-4f26-AB61-EE945B3E0264}")]
   public class TestInstanceCallsCategory : IInstanceCallsInputAssistantCategory
   {
      /// <summary>
      /// Callbacks assigned through these setters are dropped, so the category never calls back
      /// into the input assistant.
      /// </summary>
      AcceptSignatureEventHandler IInstanceCallsInputAssistantCategory.CallbackSignature { set { } }
      AcceptSubSignatureEventHandler IInstanceCallsInputAssistantCategory.CallbackSubSignature { set { } }
      AcceptVariableEventHandler IInstanceCallsInputAssistantCategory.CallbackVariable { set { } }
      /// <summary>
      /// Every query reports an empty, sorted category with no structured view and no flags set.
      /// </summary>
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
      string IInputAssistantCategory.Name { get => "TestInstanceCallsCategory"; }
      bool IInputAssistantCategory.EnableStructuredView { get => false; }
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) => false;
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) => true;
      bool IInputAssistantCategory2.Sorted { get => true; }
      /// <summary>
      /// Both Name members return the class name; the setter of the named-category Name discards
      /// its value.
      /// </summary>
      string INamedInputAssistantCategory.Name { get => "TestInstanceCallsCategory"; set { } }
   }

   [TypeGuid("{491054F1-852B-4fbe-B724-C1F05AE81B9E}")]
   public class TestLabelsCategory : ILabelsInputAssistantCategory
   {
      /// <summary>
      /// Same empty behaviour as the instance-call category, without the callback setters.
      /// </summary>
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
      string IInputAssistantCategory.Name { get => "TestLabelsCategory"; }
      bool IInputAssistantCategory.EnableStructuredView { get => false; }
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) => false;
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) => true;
      bool IInputAssistantCategory2.Sorted { get => true; }
      string INamedInputAssistantCategory.Name { get => "TestLabelsCategory"; set { } }
   }

   [TypeGuid("{471b4ecf-a3dc-4207-bdfb-164d67de8a3b}")]
   public class TestILKeywordsCategory : IILImplementationKeywordsInputAssistantCategory
   {
      /// <summary>
      /// Same empty behaviour, under the IL keywords category's own name.
      /// </summary>
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
      string IInputAssistantCategory.Name { get => "TestILKeywordsCategory"; }
      bool IInputAssistantCategory.EnableStructuredView { get => false; }
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) => false;
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) => true;
      bool IInputAssistantCategory2.Sorted { get => true; }
      string INamedInputAssistantCategory.Name { get => "TestILKeywordsCategory"; set { } }
   }

   /// <summary>The host's binary archive writer, which the editor copies networks with: here the XML archive (224) does that work.</summary>
   [TypeGuid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")]
   public class TestBinaryArchiveWriter : PELTELOR.ElreVia.XmlArchive.XmlArchiveWriter
   {
   }

   /// <summary>The host's binary archive reader, which the editor pastes networks with: the XML archive (224) here.</summary>
   [TypeGuid("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
   public class TestBinaryArchiveReader : PELTELOR.ElreVia.XmlArchive.XmlArchiveReader
   {
   }
}
