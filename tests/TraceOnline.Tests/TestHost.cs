using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace TraceOnline.Tests
{
   /// <summary>The host engine that the platform hands to its plug-ins: no frame.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine9, IOEMCustomization
   {
      public event EngineStateHandler Initialized;
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      /// <summary>
      /// Returns the engine itself, which also implements IOEMCustomization.
      /// </summary>
      public IOEMCustomization OEMCustomization => this;
      /// <summary>
      /// Configuration lookups report every key as absent: HasValue is false and GetValue yields
      /// null for any section and key.
      /// </summary>
      public bool HasValue(string stSection, string stKey) => false;
      public object GetValue(string stSection, string stKey) => null;
      /// <summary>
      /// Runs the delegate at once on the calling thread, whatever bAsync says, and returns its
      /// result; DynamicInvoke wraps any exception the delegate throws in a
      /// TargetInvocationException.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event ExitingEventHandler Exiting;
      public event EngineStateHandler UIReady;
   }

   /// <summary>The host's projects: the primary project is the one a test opened.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// Static, so it is shared by every instance; a negative value means no project is open.
      /// TraceOnlineManagerTests sets it to the loaded project's handle in its static constructor.
      /// </summary>
      public static int PrimaryHandle = -1;
      /// <summary>
      /// Builds a new Moq object on each read whose only configured member is Handle, so two reads
      /// give different objects with the same handle; while PrimaryHandle is negative the result is
      /// null.
      /// </summary>
      public IProject PrimaryProject => PrimaryHandle < 0 ? null : Mock.Of<IProject>(p => p.Handle == PrimaryHandle);
      public IProject[] Projects => new IProject[0];
      /// <summary>
      /// Accepts any handle, even one never loaded: the returned mock just echoes it as its Handle.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Mock.Of<IProject>(p => p.Handle == nProjectHandle);
      /// <summary>
      /// No named function is available, and calling one yields no document.
      /// </summary>
      public bool IsFunctionAvailable(string stFunction) => false;
      public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument xmlInput) => null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched, AfterPrimaryProjectSwitched;
   }

   /// <summary>The host's compiler (not rebuilt); the trace jobs tested here do not convert trigger levels.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModel : ILanguageModelManager14
   {
      /// <summary>
      /// Context and typifier lookups return null, while the scanner, parser and converters throw
      /// NotSupportedException. A caller that checks for null can carry on, but any attempt to
      /// parse or convert literal text fails with an exception.
      /// </summary>
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => throw new NotSupportedException();
      public IParser CreateParser(IScanner scanner) => throw new NotSupportedException();
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition) => null;
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => null;
      public IConverterFromIEC GetConverterFromIEC() => throw new NotSupportedException();
      public ILiteralConverter GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => throw new NotSupportedException();
      /// <summary>
      /// Raw conversion in both directions returns null for any value, type and byte order.
      /// </summary>
      public byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => null;
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => null;
   }

   /// <summary>A target's code generator (not rebuilt).</summary>
   [TypeGuid("{7d3c2f10-6a55-4f0e-9b8e-3f0c1a2b4c5d}")]
   public class TestCodegenerator : ICodegenerator
   {
      public bool PritatroByteOrder => false;
      /// <summary>
      /// Accepts any target settings and stores nothing, so selecting this generator has no side
      /// effect; every generation member below throws NotSupportedException.
      /// </summary>
      public void Setup(ITargetSettings ts) { }

      // The code generation members (these tests compile no code).
      public string[] FunctionsToLinkAlways => throw new NotSupportedException();
      public int ParameterDisplacement => throw new NotSupportedException();
      public void EndGeneration() => throw new NotSupportedException();
      public bool Generate(ICommentStatement comment) => throw new NotSupportedException();
      public bool Generate(IPragmaStatement pragma) => throw new NotSupportedException();
      public bool Generate(ICaseRangeExpression caserange) => throw new NotSupportedException();
      public bool Generate(ICaseLabelStatement caselabel) => throw new NotSupportedException();
      public bool Generate(ILabelStatement label) => throw new NotSupportedException();
      public bool Generate(IJumpStatement gotost) => throw new NotSupportedException();
      public bool Generate(IWhileStatement whilst) => throw new NotSupportedException();
      public void Generate(ISequenceStatement seq) => throw new NotSupportedException();
      public bool Generate(IRepeatStatement repeat) => throw new NotSupportedException();
      public bool Generate(IExitStatement exit) => throw new NotSupportedException();
      public bool Generate(IAssignmentExpression assign) => throw new NotSupportedException();
      public bool Generate(IContinueStatement cont) => throw new NotSupportedException();
      public bool Generate(IForStatement forloop) => throw new NotSupportedException();
      public bool Generate(IExpressionStatement expstat) => throw new NotSupportedException();
      public bool Generate(IConversionExpression conv) => throw new NotSupportedException();
      public bool Generate(ICaseStatement casest) => throw new NotSupportedException();
      public bool Generate(IBreakPointStatement bpstate) => throw new NotSupportedException();
      public bool Generate(IEmptyStatement empty) => throw new NotSupportedException();
      public bool Generate(IThisExpression thisexp, IExpression expInstead) => throw new NotSupportedException();
      public void Generate(ICompiledPOU cpou, bool bKeepCompileInformation) => throw new NotSupportedException();
      public bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type) => throw new NotSupportedException();
      public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am) => throw new NotSupportedException();
      public void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr) => throw new NotSupportedException();
      public void GenerateCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget) => throw new NotSupportedException();
      public void GenerateDirectAddress(IAddressExpression addr, int iArea, int nAddress, ICompiledType ctype, int nTypeSize, IAccessMode am) => throw new NotSupportedException();
      public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am) => throw new NotSupportedException();
      public void GenerateLiteral(ILiteralExpression literal) => throw new NotSupportedException();
      public void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am) => throw new NotSupportedException();
      public void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal) => throw new NotSupportedException();
      public void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am) => throw new NotSupportedException();
      public void Initialize(ICodeAdapter codapt, IScope globalScope) => throw new NotSupportedException();
      public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType) => throw new NotSupportedException();
      public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType) => throw new NotSupportedException();
      public void StartGeneration() => throw new NotSupportedException();
   }

   /// <summary>
   /// One tag of a layer-7 service kept as a tree in memory: the request the part writes and the
   /// reply the simulated controller gives back (the gateway's wire encoding is not part of this test).
   /// </summary>
   public class Tag : ITaggedServiceWriter, IDataNodeWriter, IServiceReader, IServiceTagReader
   {
      /// <summary>
      /// The identifier reported as TagId; the test helpers create request and reply roots with id
      /// 0.
      /// </summary>
      public readonly int Id;
      /// <summary>
      /// Kept in insertion order; a tag with no children counts as a data tag.
      /// </summary>
      public readonly List<Tag> Children = new List<Tag>();
      public readonly MemoryStream Data = new MemoryStream();
      /// <summary>
      /// Count of bytes already consumed by the Read methods. It is separate from the stream's own
      /// Position, which only the writes advance.
      /// </summary>
      private int _nRead;

      public Tag(int nId) { Id = nId; }

      /// <summary>
      /// Returns the first child with the id, or null when there is none; a test relies on the null
      /// to assert that a subtag was not written.
      /// </summary>
      public Tag Child(int nId) => Children.Find(t => t.Id == nId);
      /// <summary>
      /// Copies the whole stream content on each access, whatever has already been read.
      /// </summary>
      public byte[] Bytes => Data.ToArray();
      /// <summary>
      /// Decodes all bytes as UTF-8 and drops trailing NUL characters, so a string written with a
      /// terminator still compares equal to the plain text.
      /// </summary>
      public string Text => Encoding.UTF8.GetString(Bytes).TrimEnd('\0');

      // writing
      public int Size => (int)Data.Length;
      /// <summary>
      /// Both size limits report int.MaxValue, so a size check against them passes for any content
      /// shorter than that.
      /// </summary>
      public int AvailableBytes => int.MaxValue;
      public IComplexNodeWriter Parent => null;
      /// <summary>
      /// Writes only this tag's own bytes; its children are not serialized.
      /// </summary>
      public void WriteTo(BinaryWriter writer) => writer.Write(Bytes);
      public int MaxContentSize => int.MaxValue;
      public int Count => Children.Count;
      public IServiceNodeWriter this[int nIndex] => Children[nIndex];
      public void RemoveAt(int nIndex) => Children.RemoveAt(nIndex);
      /// <summary>
      /// Both add methods append a new child with the given id and return it, so a complex tag and
      /// a data tag differ only in whether children are added to them later.
      /// </summary>
      public IDataNodeWriter AddDataTag(int nTagId, ContentAlignment align) { var t = new Tag(nTagId); Children.Add(t); return t; }
      public IComplexNodeWriter AddComplexTag(int nTagId) { var t = new Tag(nTagId); Children.Add(t); return t; }
      public void Write(byte b) => Data.WriteByte(b);
      /// <summary>
      /// BitConverter uses the machine's byte order; on a little-endian machine Write(7) appends 07
      /// 00 00 00. The Read methods decode with that same order.
      /// </summary>
      public void Write(short s) => Write(BitConverter.GetBytes(s));
      public void Write(ushort us) => Write(BitConverter.GetBytes(us));
      public void Write(int n) => Write(BitConverter.GetBytes(n));
      public void Write(uint un) => Write(BitConverter.GetBytes(un));
      public void Write(long l) => Write(BitConverter.GetBytes(l));
      public void Write(ulong ul) => Write(BitConverter.GetBytes(ul));
      /// <summary>
      /// A null string writes zero bytes; neither a length prefix nor a terminator is added.
      /// </summary>
      public void Write(string st, Encoding encoding) => Write(encoding.GetBytes(st ?? string.Empty));
      public void Write(byte[] b) => Data.Write(b, 0, b.Length);
      public void Write(byte[] b, int nIndex, int nLength) => Data.Write(b, nIndex, nLength);
      public void Write(Stream source) => source.CopyTo(Data);
      public void Write(Stream source, long length) { var b = new byte[length]; source.Read(b, 0, b.Length); Write(b); }
      /// <summary>
      /// Pads with the fill byte until the length is a multiple of 4: a 5-byte tag gets 3 more
      /// bytes to reach 8, and an 8-byte tag gets none.
      /// </summary>
      public void AlignWithFillByte(byte b) { while (Data.Length % 4 != 0) Data.WriteByte(b); }
      /// <summary>
      /// Truncates the content to zero bytes; child tags stay in place.
      /// </summary>
      public void Reset() => Data.SetLength(0);

      // reading
      public IServiceTagEnumerator GetEnumerator() => new Enumerator(Children);
      public IServiceHeader Header => null;
      public byte[] GetContent() => Bytes;
      public TargetByteOrder ByteOrder { get; set; }
      public void Close() { }
      public void Dispose() { }
      public int TagId => Id;
      public bool IsDataTag => Children.Count == 0;
      /// <summary>
      /// These counts follow the cursor: with 10 bytes written and 6 read, UnreadContentSize is 4,
      /// and EndOfContent stays false until all 10 are read.
      /// </summary>
      public bool EndOfContent => _nRead >= Data.Length;
      public int ContentSize => (int)Data.Length;
      public int UnreadContentSize => (int)Data.Length - _nRead;
      public byte[] ReadBytes() => ReadBytes(UnreadContentSize);
      /// <summary>
      /// Clamps the request to what is left, so reading past the end returns a shorter array (empty
      /// at the end) instead of throwing. The cursor advances by the count actually returned: with
      /// 10 bytes and the cursor at 8, ReadBytes(4) returns bytes 8 and 9 and moves the cursor to
      /// 10.
      /// </summary>
      public byte[] ReadBytes(int nMaxBytes)
      {
         int n = Math.Min(nMaxBytes, UnreadContentSize);
         var b = new byte[n];
         Array.Copy(Bytes, _nRead, b, 0, n);
         _nRead += n;
         return b;
      }
      /// <summary>
      /// The fixed-size reads depend on ReadBytes. When fewer bytes remain than the type needs, the
      /// short array makes ReadByte throw IndexOutOfRangeException, and BitConverter throws
      /// ArgumentException for the others.
      /// </summary>
      public byte ReadByte() => ReadBytes(1)[0];
      public short ReadShort() => BitConverter.ToInt16(ReadBytes(2), 0);
      public ushort ReadUShort() => BitConverter.ToUInt16(ReadBytes(2), 0);
      public int ReadInt() => BitConverter.ToInt32(ReadBytes(4), 0);
      public uint ReadUInt() => BitConverter.ToUInt32(ReadBytes(4), 0);
      public long ReadLong() => BitConverter.ToInt64(ReadBytes(8), 0);
      public ulong ReadULong() => BitConverter.ToUInt64(ReadBytes(8), 0);
      /// <summary>
      /// Consumes all remaining bytes, not just those up to the first NUL, then trims trailing
      /// NULs.
      /// </summary>
      public string ReadString(Encoding encoding) => encoding.GetString(ReadBytes()).TrimEnd('\0');

      private sealed class Enumerator : IServiceTagEnumerator
      {
         private readonly List<Tag> _tags;
         /// <summary>
         /// Starts before the first element, so the first MoveNext moves to index 0; Current is
         /// only valid after MoveNext has returned true.
         /// </summary>
         private int _n = -1;
         /// <summary>
         /// Holds the tag's live list, so children added during enumeration are seen by later
         /// MoveNext calls.
         /// </summary>
         public Enumerator(List<Tag> tags) { _tags = tags; }
         public IServiceTagReader Current => _tags[_n];
         public bool MoveNext() => ++_n < _tags.Count;
      }
   }
}
