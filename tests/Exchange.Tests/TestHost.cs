/*
 * Provides test doubles for the host's language model and for the import, export and exchange
 * reporters. TestLanguageModelManager17 serves compiled signatures from a static dictionary that a
 * test fills with TestSignature objects. Each TestSignature is built from TestVariable entries,
 * each carrying one VarFlag and a TestType. The reporters collect what an import, export or
 * exchange run reports into public lists for the test to inspect. Many members throw
 * NotSupportedException or return null, empty arrays or Guid.Empty. The TypeGuid-marked classes
 * let the component host create these types by guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PLCopenXML;
// The host names an object-stream ConflictResolve in Core.Objects too.
using ConflictResolve = PELTELOR.ElreVia.PLCopenXML.ConflictResolve;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TransitionObject;

namespace Exchange.Tests
{
   /// <summary>The host's compiled language model (the compiler is not rebuilt): the signatures a test gives.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17")]
   public class TestLanguageModelManager17 : PropertyObject.Tests.TestLanguageModelManager, ILanguageModelManager21, ILanguageModelManager17, IPreCompileContext
   {
      /// <summary>
      /// Static, so one dictionary is shared by every instance and every test in the process;
      /// entries stay until a test removes them. Keys are object guids.
      /// </summary>
      public static readonly Dictionary<Guid, ISignature> Signatures = new Dictionary<Guid, ISignature>();

      /// <summary>
      /// Both flags are ignored and the only context returned is this manager, so any caller
      /// walking all precompile contexts reads the same Signatures dictionary.
      /// </summary>
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(bool bApplications, bool bLibraries) => new IPreCompileContext[] { this };
      /// <summary>
      /// An unknown guid yields null rather than an exception.
      /// </summary>
      public ISignature GetSignature(Guid objectGuid) => Signatures.TryGetValue(objectGuid, out ISignature signature) ? signature : null;
      /// <summary>
      /// Exact, case-sensitive match on Name. If two signatures share a name, the first one found
      /// in Dictionary enumeration order is returned, and that order is not specified.
      /// </summary>
      public ISignature GetSignature(string stName) => Signatures.Values.FirstOrDefault(s => s.Name == stName);
      /// <summary>
      /// Every object counts as built.
      /// </summary>
      public bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid) => false;
      /// <summary>
      /// These parsing, typing and raw-conversion members throw NotSupportedException, so a code
      /// path that reaches them fails the test at once.
      /// </summary>
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => throw new NotSupportedException();
      public IParser CreateParser(IScanner scanner) => throw new NotSupportedException();
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition) => throw new NotSupportedException();
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      public IConverterFromIEC GetConverterFromIEC() => throw new NotSupportedException();
      /// <summary>
      /// Null means no expression information is available for any scope.
      /// </summary>
      public IExpressionInfo GetExpressionInfo(Guid guidScope, string stExpression) => null;
      public ILiteralConverter GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => throw new NotSupportedException();
      public byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
      /// <summary>
      /// Registrations are discarded; signatures come only from the Signatures dictionary.
      /// </summary>
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) { }
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
      /// <summary>
      /// The accessors are empty, so handlers are dropped and the event is never raised.
      /// </summary>
      public event SimulationModeChangedEventHandler AfterSimulationModeChanged { add { } remove { } }
      public Guid ApplicationGuid => Guid.Empty;
      public string LibraryPath => null;
      public string Namespace => string.Empty;
      /// <summary>
      /// Copies the values into a new array, so later changes to the dictionary do not show in an
      /// array already returned.
      /// </summary>
      public ISignature[] AllSignatures => Signatures.Values.ToArray();
      public IMessage[] Messages => new IMessage[0];
      public IPrecompileScope CreatePrecompileScope(Guid guidObject) => throw new NotSupportedException();
      public IIdentifierInfo[] GetIdentifierInfo(Guid guidScope, string stIdentifier) => throw new NotSupportedException();
      public ISignature[] GetSubSignatures(Guid objectGuid) => new ISignature[0];
   }

   /// <summary>A compiled signature: a kind, a name and variables.</summary>
   public class TestSignature : ISignature2
   {
      /// <summary>
      /// Name and OrgName hold the same string. The params array is stored as it is, so an array
      /// passed in directly is the one All returns.
      /// </summary>
      public TestSignature(Operator pouType, string stName, params IVariable[] variables) { POUType = pouType; Name = OrgName = stName; All = variables; }
      public Operator POUType { get; }
      public string Name { get; }
      public string OrgName { get; }
      public IVariable[] All { get; }
      public IVariable GetVariableForPrecompileId(int nPrecompileId) => null;
      public int Size => 0;
      /// <summary>
      /// Filters All on every access, keeping declaration order. Because a TestVariable matches
      /// only its single flag, each such variable lands in at most one of the kind lists. For
      /// example, A as Input and B as Output give Inputs [A] and Outputs [B].
      /// </summary>
      public IVariable[] Inputs => All.Where(v => v.HasFlag(VarFlag.Input)).ToArray();
      public IVariable[] Outputs => All.Where(v => v.HasFlag(VarFlag.Output)).ToArray();
      public IVariable[] Constant => new IVariable[0];
      /// <summary>
      /// Exact name match; null when there is none.
      /// </summary>
      public IVariable this[string stName] => All.FirstOrDefault(v => v.Name == stName);
      /// <summary>
      /// A TestVariable always reports Id 0, so with only TestVariable entries, id 0 returns the
      /// first variable and any other id returns null.
      /// </summary>
      public IVariable this[int nVariableId] => All.FirstOrDefault(v => v.Id == nVariableId);
      public string[] Attributes => new string[0];
      public IVariable[] Locals => All.Where(v => v.HasFlag(VarFlag.Local)).ToArray();
      public IVariable[] Temps => All.Where(v => v.HasFlag(VarFlag.Temp)).ToArray();
      public IVariable[] InOuts => All.Where(v => v.HasFlag(VarFlag.InOut)).ToArray();
      public IVariable[] Externals => All.Where(v => v.HasFlag(VarFlag.External)).ToArray();
      public bool HasAttribute(string stAttribute) => false;
      public string GetAttributeValue(string stAttribute) => null;
      public bool GetFlag(SignatureFlag flag) => false;
      public string LibraryPath => null;
      public Guid MessageGuid => Guid.Empty;
      public Guid ObjectGuid => Guid.Empty;
      public Guid ParentObjectGuid => Guid.Empty;
      public int ParentSignatureId => -1;
      public IExpression BaseExpression => null;
      public IExpression[] InterfaceExpressions => null;
      public IMessage[] Messages => new IMessage[0];
      /// <summary>
      /// Gives the same filtered result as Inputs; AllOutputs likewise mirrors Outputs.
      /// </summary>
      public IVariable[] AllInputs => Inputs;
      public IVariable[] AllOutputs => Outputs;
      public IVariable[] Statics => new IVariable[0];
      public int BaseSignatureId => -1;
      public string Comment => null;
      public string DocuComment => null;
      public IDataLocation FPDataLocation => null;
      public int[] TaskReferenceList => new int[0];
      public ISignature GetSubSignature(string stName) => null;
      public IExpression NameExpression => null;
   }

   /// <summary>A declared variable of an elementary type.</summary>
   public class TestVariable : IVariable
   {
      /// <summary>
      /// The variable's only kind; it is set once in the constructor.
      /// </summary>
      private readonly VarFlag _flag;
      /// <summary>
      /// Each variable gets its own new TestType for the given type class.
      /// </summary>
      public TestVariable(string stName, TypeClass typeClass, VarFlag flag) { Name = OrgName = stName; _flag = flag; Type = new TestType(typeClass); }
      public string Name { get; }
      public string OrgName { get; }
      public IType Type { get; }
      public int PrecompileId => 0;
      /// <summary>
      /// The cast always succeeds because Type is always a TestType, which implements
      /// ICompiledType.
      /// </summary>
      public ICompiledType CompiledType => (ICompiledType)Type;
      public ICompiledType OriginalType => (ICompiledType)Type;
      public int Id => 0;
      public ICrossReference[] CrossReferences => new ICrossReference[0];
      /// <summary>
      /// Compares for equality rather than testing bits. With _flag Input, HasFlag(Input) is true
      /// and HasFlag(Output) is false; a combined value matches only if _flag is exactly that
      /// combination.
      /// </summary>
      public bool HasFlag(VarFlag flag) => flag == _flag;
      public bool GetFlag(VarFlag flag) => flag == _flag;
      public IExpression6 Initial => null;
      public IDirectVariable Address => null;
      public string Comment => null;
      public string[] Attributes => new string[0];
      public bool HasAttribute(string stAttribute) => false;
      public string GetAttributeValue(string stAttribute) => null;
      public ISourcePosition SourcePosition => null;
      public IDataLocation DataLocation => null;
   }

   /// <summary>
   /// A compiled type that carries only its type class. It has no dereferenced or base type.
   /// </summary>
   public class TestType : ICompiledType
   {
      public TestType(TypeClass typeClass) { Class = typeClass; }
      public TypeClass Class { get; }
      public ICompiledType DeRefType => null;
      public ICompiledType BaseType => null;
      /// <summary>
      /// Reports false whatever Class holds.
      /// </summary>
      public bool IsInteger => false;
      /// <summary>
      /// Asking for a size throws NotSupportedException.
      /// </summary>
      public int Size(IScope scope) => throw new NotSupportedException();
   }

   /// <summary>An import reporter that records what the import tells and answers conflicts as a test sets.</summary>
   public class TestImportReporter : IPLCopenXMLImportReporter
   {
      /// <summary>
      /// The lists are public so a test can read what the import reported after it runs.
      /// </summary>
      public readonly List<string> Errors = new List<string>();
      public readonly List<string> Skipped = new List<string>();
      public readonly List<Guid> Added = new List<Guid>();
      /// <summary>
      /// Defaults to Skip. A test sets this before importing, and every conflict then gets the same
      /// answer.
      /// </summary>
      public ConflictResolve Answer = ConflictResolve.Skip;
      public void ReportError(string stMessage) => Errors.Add(stMessage);
      /// <summary>
      /// Warnings are discarded.
      /// </summary>
      public void ReportWarning(string stMessage) { }
      public ConflictResolve ResolveConflict(int nProjectHandle, Guid objectGuid) => Answer;
      public void ReportAdded(int nProjectHandle, Guid objectGuid) => Added.Add(objectGuid);
      /// <summary>
      /// Replaced objects are recorded in Added as well, so Added does not tell added objects from
      /// replaced ones.
      /// </summary>
      public void ReportReplaced(int nProjectHandle, Guid objectGuid) => Added.Add(objectGuid);
      public void ReportSkipped(string stObjectName) => Skipped.Add(stObjectName);
      /// <summary>
      /// The import is never asked to abort.
      /// </summary>
      public bool Aborting => false;
   }

   /// <summary>
   /// Keeps only the text of each export error; the project handle and object guid are dropped, and
   /// warnings are ignored.
   /// </summary>
   public class TestExportReporter : IPLCopenXMLExportReporter
   {
      public readonly List<string> Errors = new List<string>();
      public void ReportError(int nProjectHandle, Guid objectGuid, string stMessage) => Errors.Add(stMessage);
      public void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage) { }
   }

   /// <summary>An exchange reporter that records the errors and warnings and answers clashes with Skip.</summary>
   public class TestIecXchangeReporter : ELREVIA.IecXchange.IIecXchangeReporter
   {
      /// <summary>
      /// Errors and warnings from both overloads go into this one list, in the order they are
      /// reported; information messages are dropped.
      /// </summary>
      public readonly List<string> Messages = new List<string>();
      public void ReportError(string stMessage) => Messages.Add(stMessage);
      public void ReportError(int nProjectHandle, Guid objectGuid, string stMessage) => Messages.Add(stMessage);
      public void ReportWarning(string stMessage) => Messages.Add(stMessage);
      public void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage) => Messages.Add(stMessage);
      public void ReportInformation(string stMessage) { }
      public void ReportInformation(int nProjectHandle, Guid objectGuid, string stMessage) { }
      /// <summary>
      /// Lets a test empty the list between runs.
      /// </summary>
      public void ClearMessages() => Messages.Clear();
      public bool Aborting => false;
      /// <summary>
      /// Every clash is answered with Skip.
      /// </summary>
      public ELREVIA.IecXchange.ConflictResolve ResolveConflict(int nProjectHandle, Guid objectGuid) => ELREVIA.IecXchange.ConflictResolve.Skip;
      public void ReportAdded(int nProjectHandle, Guid objectGuid) { }
      public void ReportReplaced(int nProjectHandle, Guid objectGuid) { }
      public void ReportSkipped(string stObjectName) { }
   }

   /// <summary>The host's message storage.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Messages.IMessageStorage")]
   public class TestMessageStorage : PELTELOR.ElreVia.MessageStorage.MessageStorage
   {
   }

   // The plug-ins of the PLCopenXML plug-in's host bag that no built part serves (the device plug-in, the
   // transition object, the documentation property, the version); not used by these jobs.

   [TypeGuid("{2F6A3C1D-8B47-4E0A-9D35-61C7E2B4F918}")]
   public class TestDeviceImporterFactory : IPLCopenDeviceImporterFactory
   {
      /// <summary>
      /// Any request to create a device importer throws NotSupportedException.
      /// </summary>
      public IPLCopenDeviceImporter CreateImporter(IPLCopenXMLConfigImportObject configuration, int nIndex, XmlNode node) => throw new NotSupportedException();
   }

   /// <summary>
   /// The TypeGuid attribute gives the component host the guid it uses to create this type.
   /// </summary>
   [TypeGuid("{7D1E5B93-2C08-4A6F-B1E4-93A0C5D7F261}")]
   public class TestDeviceExporterFactory : IDeviceExporterFactory
   {
      public IDeviceExporter CreateExporter(string format) => throw new NotSupportedException();
   }

   [TypeGuid("{C4E8A207-5F31-4D9B-8A62-0E7B3D1C95F4}")]
   public class TestTransition : ITransitionObject2
   {
      /// <summary>
      /// The meta object is the only state this transition keeps.
      /// </summary>
      public IMetaObject MetaObject { get; set; }
      public IUniqueIdGenerator UniqueIdGenerator => null;
      public Guid Namespace => Guid.Empty;
      public void HandleRenamed() { }
      /// <summary>
      /// Returns empty content and leaves the position and length arguments unchanged.
      /// </summary>
      public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
      public PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation => null;
      /// <summary>
      /// Setting an implementation throws NotSupportedException; Implementation always reads null.
      /// </summary>
      public PELTELOR.ElreVia.ImplementationObject.IImplementationObject SetImplementation(PELTELOR.ElreVia.ImplementationObject.IImplementationObject impl) => throw new NotSupportedException();
   }

   [TypeGuid("{5A0F2E7C-B934-4D16-A8C5-E3D9B1F07A42}")]
   public class TestTransitionDuplicationModeProperty : ITransitionObjectDuplicationModeProperty
   {
      /// <summary>
      /// Stored as given; nothing reads it here.
      /// </summary>
      public bool Deep { get; set; }
   }

   [TypeGuid("{9B3D7F15-E6A2-4C08-B4D1-5A8E2F9C6037}")]
   public class TestDocumentationProperty : IDocumentationProperty
   {
      /// <summary>
      /// A plain settable value with no checks.
      /// </summary>
      public string Documentation { get; set; }
   }
}
