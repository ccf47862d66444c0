/*
 * Register host services for the tests through the SystemInterface and TypeGuid attributes. The
 * message service records the text of errors, warnings and information, and answers every prompt
 * with its default result, without showing anything. The language model manager reports no object
 * as excluded from build and returns null for both contexts. Every other call on it throws
 * NotSupportedException. The binary archive writer and reader are XML archives under their own
 * type guids, and the editor's clipboard uses them.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.XmlArchive;

namespace DataSources.Tests
{
   /// <summary>The host's message service, as the data sources editor asks for it: the messages are kept.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// The list is static, so all instances and all tests add to it, and nothing here clears it.
      /// </summary>
      public static readonly List<string> Messages = new List<string>();
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Messages.Add(stMessage);
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => Messages.Add(stMessage);
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => Messages.Add(stMessage);
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// The selection has one false entry per item. A null items array makes this throw.
      /// </summary>
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = new bool[items.Length]; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>The host language model (the compiler is not rebuilt): the editor finds no applications to compile.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager17
   {
      public bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid) => false;
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => throw new NotSupportedException();
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => throw new NotSupportedException();
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      public event SimulationModeChangedEventHandler AfterSimulationModeChanged { add { } remove { } }
      public IParser CreateParser(IScanner scanner) => throw new NotSupportedException();
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition) => throw new NotSupportedException();
      /// <summary>
      /// Unlike most members here, this one does not throw but returns null, as does
      /// GetReferenceContextIfAvailable below.
      /// </summary>
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => null;
      public IConverterFromIEC GetConverterFromIEC() => throw new NotSupportedException();
      public ILiteralConverter GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => throw new NotSupportedException();
      public byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
   }

   /// <summary>The host's binary archive, which the editor's clipboard uses: the XML archive in its place.</summary>
   [TypeGuid("{6B2C4E1A-8D3F-4A57-9E20-7C5B1D4F3A92}")]
   public class TestBinaryArchiveWriter : XmlArchiveWriter
   {
   }

   /// <summary>
   /// The reader is registered under its own type guid, next to the writer. Both use the XML
   /// format, so what one writes the other reads.
   /// </summary>
   [TypeGuid("{1F7A3C5E-2B4D-4E69-8A31-5D9C7E2B4F06}")]
   public class TestBinaryArchiveReader : XmlArchiveReader
   {
   }
}
