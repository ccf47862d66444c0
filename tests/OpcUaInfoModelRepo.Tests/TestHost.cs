// Test helper: the host services that the repository's dependency bag asks for (the IDE host is not
// rebuilt). The language model's scanner takes IEC identifiers; the other members are not reached.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace OpcUaInfoModelRepo.Tests
{
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine9
   {
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => null;
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
      public event EngineStateHandler Initialized { add { } remove { } }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager14
   {
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new TestScanner(stText);
      public IParser CreateParser(IScanner scanner) => throw new NotSupportedException();
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition) => throw new NotSupportedException();
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      public ILiteralConverter GetConverterFromIEC() => throw new NotSupportedException();
      public ILiteralConverter GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => throw new NotSupportedException();
      public byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => throw new InvalidOperationException(stMessage);
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>The host's binary archives (the option store of the sources; not used by this job).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveReader")]
   public class TestArchiveReader : IArchiveReader
   {
      public void Initialize(string stFileName) => throw new NotSupportedException();
      public void Initialize(System.IO.Stream stream) => throw new NotSupportedException();
      public IArchivable Load() => throw new NotSupportedException();
      public void Fill(IArchivable obj) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveWriter")]
   public class TestArchiveWriter : IArchiveWriter
   {
      public void Initialize(string stFileName, System.Text.Encoding encoding) => throw new NotSupportedException();
      public void Initialize(System.IO.Stream stream, System.Text.Encoding encoding) => throw new NotSupportedException();
      public void Save(IArchivable rootObject) => throw new NotSupportedException();
   }

   /// <summary>The host's IEC scanner, for identifiers only.</summary>
   public class TestScanner : IScanner
   {
      private string _stText;
      public TestScanner(string stText) { _stText = stText; }
      TokenType IScanner.GetNext(out IToken token) { token = default; throw new NotSupportedException(); }
      void IScanner.GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) => throw new NotSupportedException();
      string IScanner.GetIdentifier(IToken token) => throw new NotSupportedException();
      string IScanner.GetTokenText(IToken token) => throw new NotSupportedException();
      void IScanner.Initialize(string stText) { _stText = stText; }
      int IScanner.Match(TokenType type, bool bConsume, out IToken token)
      {
         token = null;
         return type == TokenType.Ident ? Regex.Match(_stText, "^[A-Za-z_][A-Za-z0-9_]*$").Length : 0;
      }
      void IScanner.GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow) { nMilliseconds = default; bOverflow = default; throw new NotSupportedException(); }
      bool IScanner.AllowMultipleUnderlines { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      Operator IScanner.GetOperator(IToken token) => throw new NotSupportedException();
      string IScanner.GetOperatorText(Operator op) => throw new NotSupportedException();
      void IScanner.GetConversion(IToken token, out Operator from, out Operator to) => throw new NotSupportedException();
      void IScanner.SetPosition(IToken token) => throw new NotSupportedException();
      string IScanner.GetSingleByteString(IToken token) => throw new NotSupportedException();
      string IScanner.GetPragma(IToken token) => throw new NotSupportedException();
      IToken IScanner.CurrentToken => throw new NotSupportedException();
      bool IScanner.IncludeWhitespaces { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      void IScanner.GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) => throw new NotSupportedException();
      void IScanner.GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) => throw new NotSupportedException();
   }
}
