/*
 * Registers a language model manager and a language model service provider that the component
 * manager can hand out, both marked with SystemInterface attributes naming the interfaces they
 * provide. The test then creates the input assistant's callback helper by its type guid and
 * expects its type checks to reach the builder defined here. The static ParsedTypes counter shows
 * whether a check parsed the type again. The static constructor must set the component folders
 * before ComponentManager.Singleton creates the helper.
 */
using System;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using Xunit;

namespace VisualEditor.Tests
{
   /// <summary>
   /// The host's language model as far as the input assistant's type check uses it: no library is loading, and the
   /// builder parses an elementary type name into a type of its type class (T_ and the name); it counts the parses.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22")]
   public class TestLanguageModelManager : ILanguageModelManager22
   {
      /// <summary>
      /// Static, so it counts the parses of every builder in the process; the test compares a
      /// snapshot before and after a call rather than an absolute count.
      /// </summary>
      internal static int ParsedTypes;

      public ILanguageModelBuilder CreateLanguageModelBuilder()
      {
         var builder = new Mock<ILanguageModelBuilder>();
         // Each ParseType call builds a new type object, so two parses of the same name never
         // return the same instance.
         builder.Setup(b => b.ParseType(It.IsAny<string>())).Returns((string stType) =>
         {
            ParsedTypes++;
            var type = new Mock<ICompiledType2>();
            // The type class is found by enum name: "INT" becomes TypeClass.T_INT and "DINT"
            // becomes TypeClass.T_DINT. Enum.Parse is case-sensitive and throws ArgumentException
            // for a name with no matching T_ member.
            type.SetupGet(t => t.Class).Returns((TypeClass)Enum.Parse(typeof(TypeClass), "T_" + stType));
            // The parsed type prints as the exact text it was parsed from.
            type.Setup(t => t.ToString()).Returns(stType);
            return type.Object;
         });
         return builder.Object;
      }

      /// <summary>
      /// Reports an empty load queue.
      /// </summary>
      public int PendingLibrariesInLoadQueue => 0;
      /// <summary>
      /// This event and the other add/remove-only events drop their handlers, so subscribers are
      /// never called.
      /// </summary>
      public event EventHandler AfterLazyLibraryLoad { add { } remove { } }
      /// <summary>The scanner and parser a test hands the host's language model (the frame selection's type matcher).</summary>
      internal static Func<string, IScanner> Scanners;
      internal static Func<IScanner, IParser> Parsers;
      /// <summary>
      /// Uses the Scanners delegate a test has set and ignores the four flags; with no delegate
      /// set, the call throws NotSupportedException. CreateParser below follows the same rule with
      /// Parsers.
      /// </summary>
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => Scanners != null ? Scanners(stText) : throw new NotSupportedException();
      public IParser CreateParser(IScanner scanner) => Parsers != null ? Parsers(scanner) : throw new NotSupportedException();
      public event EventHandler<SignatureChangedEventArgs> SignatureInserted { add { } remove { } }
      public event EventHandler<SignatureChangedEventArgs> SignatureChanged { add { } remove { } }
      public event EventHandler AfterClearAll { add { } remove { } }
      public event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
      /// <summary>
      /// This member and the other throwing members fail with NotSupportedException, so any use of
      /// them during a test shows up as an exception.
      /// </summary>
      public ISignature6 GetSignatureForPrecompileID(int nPrecompileId) => throw new NotSupportedException();
      public IPreCompileContext GetPrecompileContextOfSignature(ISignature signature) => throw new NotSupportedException();
      public Guid GetApplicationGuidByName(string stApplicationName) => throw new NotSupportedException();
      public void SaveToProject(int nProjectHandle) => throw new NotSupportedException();
      public void ClearAll(bool bClearReferenceContexts) => throw new NotSupportedException();
      public void RemoveLanguageModelOfProject(string stProjectId) => throw new NotSupportedException();
      public IPreCompileContext GetLibraryPrecompileContext(string stProjectId) => throw new NotSupportedException();
      public IPreCompileContext CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) => throw new NotSupportedException();
      public void EnqueueSetLibraryPreCompileContextFromArchive(Stream stream, Guid archiveReaderTypeGuid, string stProjectId, ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader reader, string stProjectId) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader2 reader, string stProjectId, ISharedDataStorage sharedDataStorage) => throw new NotSupportedException();
      public ITypeInfo TypeInfo => throw new NotSupportedException();
      public IPreCompileContext[] LibraryContexts => throw new NotSupportedException();
      public event CompileEventHandler BeforeCompile { add { } remove { } }
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => throw new NotSupportedException();
      public ICompileContext GetCompileContext(Guid guidApplication) => throw new NotSupportedException();
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      /// <summary>
      /// Unlike the throwing members, this answers "no signature found" with a null result and a
      /// null context.
      /// </summary>
      public ISignature FindSignature(Guid guidObject, out IPreCompileContext context) { context = null; return null; }
      public IVariable[] GetAllVariables(ISignature2 signature) => throw new NotSupportedException();
      public IPreCompileContext[] AllPreCompileContexts(bool bApplications, bool bLibraries) => throw new NotSupportedException();
      public bool IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => throw new NotSupportedException();
      /// <summary>
      /// Removing an object's language model does nothing here, so callers can invoke it without
      /// failing.
      /// </summary>
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
      public void ForceRebuildAll(Guid guidApplication) => throw new NotSupportedException();
      public void ClearDownloadContext(Guid guidApplication) => throw new NotSupportedException();
      public bool ExecutionpointLoggingEnabled(Guid guidApplication) => throw new NotSupportedException();
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
      public string GetApplicationNameByGuid(Guid guidApplication) => throw new NotSupportedException();
   }

   /// <summary>The language model services of a host with no compiler (the platform stand-in's), served as the system's.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider : ILMServiceProvider
   {
      /// <summary>
      /// Each provider owns its own host instance, and all seven service properties forward to it.
      /// </summary>
      private readonly NoCompilerLMServiceProvider _host = new NoCompilerLMServiceProvider();
      public ILMCachingService CachingService => _host.CachingService;
      public ILMDownloadedApplicationService DownloadedApplicationService => _host.DownloadedApplicationService;
      public ILMCreatorService CreatorService => _host.CreatorService;
      public ILMPreCompileService PreCompileService => _host.PreCompileService;
      public ILMCompileService CompileService => _host.CompileService;
      public ILMLanguageModelProviderService LanguageModelProviderService => _host.LanguageModelProviderService;
      public ILMPreCompileSmartCodingService PreCompileSmartCodingService => _host.PreCompileSmartCodingService;
   }

   public class InputAssistantCallbackHelperTests
   {
      /// <summary>
      /// Type guid of the callback helper component the test asks ComponentManager to create.
      /// </summary>
      private static readonly Guid CallbackHelperTypeGuid = new Guid("{A8618128-65A5-4953-A9B3-348B87019BE4}");

      /// <summary>
      /// Runs before the class is first used. It points ComponentManager's root folder at the test
      /// assembly's directory, with the plug-ins folder set to that same directory.
      /// </summary>
      static InputAssistantCallbackHelperTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(InputAssistantCallbackHelperTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Builds a variable whose type prints as stType. HasFlag answers bAssignmentTarget for
      /// AssignmentTarget; Moq returns false for any other flag.
      /// </summary>
      private static IVariable Variable(string stType, bool bAssignmentTarget)
      {
         var type = new Mock<ICompiledType>();
         type.Setup(t => t.ToString()).Returns(stType);
         var variable = new Mock<IVariable>();
         variable.SetupGet(v => v.Type).Returns(type.Object);
         variable.Setup(v => v.HasFlag(VarFlag.AssignmentTarget)).Returns(bAssignmentTarget);
         return variable.Object;
      }

      /// <summary>The host creates the input assistant's type check by its type guid. For an expected INT it accepts
      /// an INT and refuses a DINT (the compiler's compatibility of the two types), and a refused type is remembered:
      /// checked again it is refused without parsing. The variables category's callback refuses an INT variable that
      /// is an assignment target.</summary>
      [Fact]
      public void TheTypeCheckAcceptsCompatibleVariablesAndRemembersRefusedTypes()
      {
         // IsAssignableFrom fails the test on null or on an object that is not an ICallbackHelper,
         // and returns the object cast to that interface.
         var helper = Assert.IsAssignableFrom<ICallbackHelper>(ComponentManager.Singleton.CreateInstance(CallbackHelperTypeGuid));
         // Sets INT as the type that later checks compare against.
         helper.InitAndResetFromLastCallback("INT", false);

         Assert.True(helper.TypeMatchesUsedType("INT"));
         Assert.False(helper.TypeMatchesUsedType("DINT"));
         // Snapshot taken after DINT has been refused once.
         int nParsed = TestLanguageModelManager.ParsedTypes;
         Assert.False(helper.TypeMatchesUsedType("DINT"));
         // An unchanged count means the repeated DINT check never called ParseType.
         Assert.Equal(nParsed, TestLanguageModelManager.ParsedTypes);

         // All other callback arguments are null, so the outcome here depends only on the
         // variable's type and its assignment-target flag.
         Assert.True(helper.CompatibleTypeToVariableCallback(null, null, Variable("INT", false), null, null));
         Assert.False(helper.CompatibleTypeToVariableCallback(null, null, Variable("INT", true), null, null));
      }
   }
}
