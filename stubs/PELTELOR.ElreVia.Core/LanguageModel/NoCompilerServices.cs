// Stand-in for host pieces that the plug-ins beside the visual styles editor (669) and the HTML5 control editor
// (505) ask for at their start and that no part holds (the host is not rebuilt): a compiler version manager that
// answers that no compiler is there, a language model manager with no compiler behind it, an online manager that
// answers that no device or application is online, and a vector image conversion service that has no SVG renderer
// (no renderer is rebuilt) and says so.
// They are plug-in classes with a type guid, not system classes: the component manager hands them out only where
// no system class (of a part or a test host) serves the interface. Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The compiler version manager where no compiler plug-in is installed: no version to use, none reached.</summary>
   [TypeGuid("{6CF4ED9B-09EB-446A-AD5F-B5EE2291869A}")]
   public sealed class NoCompilerVersionManager : ICompilerVersionManager7
   {
      // No compiler is there whose version could change.
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }

      public Version CompilerVersionToUse(int nProjectHandle) => null;

      Version ICompilerVersionManager4.CompilerVersionToUse(int nProjectHandle) => null;

      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => false;

      /// <summary>With no compiler there is no maker's name for a version: its own text.</summary>
      public string MapFromInternalToOEMTextSave(Version version) => version == null ? string.Empty : version.ToString();
   }

   /// <summary>
   /// The language model manager where no compiler plug-in is installed: no application has a language model or a
   /// context, nothing compiles; its scanner reads IEC identifiers (what the visual styles check names with).
   /// </summary>
   [TypeGuid("{9C5F48D0-7C8E-4B4E-8C6A-7BE7B0BD73E3}")]
   public sealed class NoCompilerLanguageModelManager : ILanguageModelManager22, ILanguageModelManager21, ILanguageModelManager, ILanguageModelBuild
   {
      private static NotSupportedException NoCompiler() => new NotSupportedException("No compiler is installed");

      // Nothing is ever compiled or changed, so none of these is raised.
      public event EventHandler<SignatureChangedEventArgs> SignatureInserted { add { } remove { } }
      public event EventHandler<SignatureChangedEventArgs> SignatureChanged { add { } remove { } }
      public event CompileEventHandler BeforeCompile { add { } remove { } }
      public event EventHandler AfterLazyLibraryLoad { add { } remove { } }

      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new IecIdentifierScanner(stText);

      public IParser CreateParser(IScanner scanner) => throw NoCompiler();
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => throw NoCompiler();
      public ILanguageModelBuilder CreateLanguageModelBuilder() => throw NoCompiler();
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => throw NoCompiler();
      public void ForceRebuildAll(Guid guidApplication) => throw NoCompiler();

      public ICompileContext GetCompileContext(Guid guidApplication) => null;
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => null;
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
      public IPreCompileContext[] AllPreCompileContexts(bool bApplications, bool bLibraries) => new IPreCompileContext[0];
      public IPreCompileContext[] LibraryContexts => new IPreCompileContext[0];
      public ISignature FindSignature(Guid guidObject, out IPreCompileContext context) { context = null; return null; }
      public IVariable[] GetAllVariables(ISignature2 signature) => new IVariable[0];
      public bool IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => false;
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
      public void ClearDownloadContext(Guid guidApplication) { }
      public bool ExecutionpointLoggingEnabled(Guid guidApplication) => false;
      public string GetApplicationNameByGuid(Guid guidApplication) => null;
      public int PendingLibrariesInLoadQueue => 0;
      public ITypeInfo TypeInfo => throw NoCompiler();

      // The build jobs: nothing builds; no library's precompile context is ever queued (the library manager's first idle
      // with a primary project processes the queue).
      public bool Compile(Guid guidApplication) => throw NoCompiler();
      public bool GenerateCode(Guid guidApplication, bool bOnlineChange, bool bKeepCompileInfo) => throw NoCompiler();
      public void ClearAll() { }
      public IDownloadInfo GetDownloadInfo(Guid guidApplication, bool bOnlineChange, bool bCreateBootProject) => throw NoCompiler();
      public void CheckAllApplicationObjects(Guid guidApplication) => throw NoCompiler();
      public Messages.IMessage[] CheckLibraryCompatibility(IPreCompileContext newContext, IPreCompileContext oldContext, bool bShowMessages) => throw NoCompiler();
      public void ProcessQueuedLibraryPreCompileContexts(bool bWait) { }

      // Version 22, which the library manager (574) asks for: no library is ever read into a language model.
      public event EventHandler AfterClearAll { add { } remove { } }
      public event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
      public IPreCompileContext CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) => null;
      public void ClearAll(bool bClearReferenceContexts) { }
      public void SaveToProject(int nProjectHandle) { }
      public void RemoveLanguageModelOfProject(string stProjectId) { }
      public Guid GetApplicationGuidByName(string stName) => Guid.Empty;
      public IPreCompileContext GetLibraryPrecompileContext(string stLibrary) => null;
      public IPreCompileContext GetPrecompileContextOfSignature(ISignature signature) => null;
      public ISignature6 GetSignatureForPrecompileID(int nId) => null;
      public void EnqueueSetLibraryPreCompileContextFromArchive(System.IO.Stream stream, Guid guid, string stLibrary, PELTELOR.ElreVia.Core.Objects.ISharedDataStorage storage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) => throw NoCompiler();
      public void SetLibraryPreCompileContextFromArchive(PELTELOR.ElreVia.Core.Objects.IArchiveReader reader, string stLibrary) => throw NoCompiler();
      public void SetLibraryPreCompileContextFromArchive(PELTELOR.ElreVia.Core.Objects.IArchiveReader2 reader, string stLibrary, PELTELOR.ElreVia.Core.Objects.ISharedDataStorage storage) => throw NoCompiler();
   }

   /// <summary>
   /// A scanner of IEC identifiers: a letter or underscore, then letters, digits and underscores, no two underscores
   /// in a row unless allowed. Any other text is no token it knows.
   /// </summary>
   internal sealed class IecIdentifierScanner : IScanner
   {
      private string _stText;
      private int _nPosition;

      internal IecIdentifierScanner(string stText)
      {
         Initialize(stText);
      }

      public bool AllowMultipleUnderlines { get; set; }

      public bool IncludeWhitespaces { get; set; }

      public IToken CurrentToken { get; private set; }

      public void Initialize(string stText)
      {
         _stText = stText ?? string.Empty;
         _nPosition = 0;
         CurrentToken = null;
      }

      private int IdentifierLength()
      {
         int n = _nPosition;
         if (n >= _stText.Length || !(char.IsLetter(_stText[n]) || _stText[n] == '_'))
            return 0;
         for (n++; n < _stText.Length && (char.IsLetterOrDigit(_stText[n]) || _stText[n] == '_'); n++)
         {
            if (!AllowMultipleUnderlines && _stText[n] == '_' && _stText[n - 1] == '_')
               return 0;
         }
         return n - _nPosition;
      }

      public int Match(TokenType type, bool bConsume, out IToken token)
      {
         int nLength = type == TokenType.Ident ? IdentifierLength() : 0;
         token = nLength > 0 ? new Token(type, _nPosition, _stText.Substring(_nPosition, nLength)) : null;
         if (token != null && bConsume)
         {
            _nPosition += nLength;
            CurrentToken = token;
         }
         return nLength;
      }

      public TokenType GetNext(out IToken token)
      {
         while (_nPosition < _stText.Length && char.IsWhiteSpace(_stText[_nPosition]))
            _nPosition++;
         if (_nPosition >= _stText.Length)
         {
            token = null;
            return TokenType.EndOfFile;
         }
         return Match(TokenType.Ident, true, out token) > 0 ? TokenType.Ident : TokenType.None;
      }

      public string GetTokenText(IToken token) => ((Token)token).Text;

      public string GetIdentifier(IToken token) => ((Token)token).Text;

      public void SetPosition(IToken token)
      {
         _nPosition = ((Token)token).Position;
      }

      // Literals, operators, durations and pragmas need the compiler's scanner.
      public void GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) => throw new NotSupportedException();
      public void GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) => throw new NotSupportedException();
      public void GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow) => throw new NotSupportedException();
      public void GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) => throw new NotSupportedException();
      public Operator GetOperator(IToken token) => throw new NotSupportedException();
      public string GetOperatorText(Operator op) => throw new NotSupportedException();
      public void GetConversion(IToken token, out Operator from, out Operator to) => throw new NotSupportedException();
      public string GetSingleByteString(IToken token) => throw new NotSupportedException();
      public string GetPragma(IToken token) => throw new NotSupportedException();

      private sealed class Token : IToken
      {
         internal Token(TokenType type, int nPosition, string stText)
         {
            Type = type;
            Position = nPosition;
            Text = stText;
         }

         public TokenType Type { get; }

         public int Length => Text.Length;

         // The scanned text is one line.
         public int SourceLine => 0;

         public int SourceOffset => Position;

         internal int Position { get; }

         internal string Text { get; }
      }
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   /// <summary>The online manager where no device can be reached: nothing is online, nothing logs in or downloads.</summary>
   [TypeGuid("{E2695EC6-364C-49F1-A28F-37CA561D4C0D}")]
   public sealed class NoDeviceOnlineManager : IOnlineManager2
   {
      // No device or application is ever online here, so none of these is raised.
      public event AfterApplicationLoginEventHandler AfterApplicationLogin { add { } remove { } }
      public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } }
      public event AfterDeviceLoginEventHandler AfterDeviceLogin { add { } remove { } }
      public event AfterDeviceLogoutEventHandler AfterDeviceLogout { add { } remove { } }
      public event ApplicationStateChangedEventHandler ApplicationStateChanged { add { } remove { } }
      public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload { add { } remove { } }
      public event BeforeApplicationLoginEventHandler BeforeApplicationLogin { add { } remove { } }
      public event AfterApplicationDownloadEventHandler AfterApplicationDownload { add { } remove { } }
      public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout { add { } remove { } }

      public IOnlineDevice GetOnlineDevice(Guid objectGuid) => null;

      public IOnlineApplication GetApplication(Guid guidApplication) => null;

      public IOnlineVarRef CreateWatch(IVarRef varRef)
      {
         throw new InvalidOperationException("No device is online: nothing can be watched");
      }
   }
}

namespace PELTELOR.ElreVia.ImagePool
{
   /// <summary>The vector image conversion service with no SVG renderer behind it: every rendering is refused.</summary>
   [TypeGuid("{35A02396-2C01-4B5E-97BF-1F6E14EDE90B}")]
   public sealed class NoRendererVectorImageConversionService : IVectorbasedImageConversionService
   {
      public System.Drawing.Image RenderVectorImageIntrinsicSize(string path)
      {
         throw new NotSupportedException("No vector image renderer is installed: " + path + " cannot be shown");
      }

      public System.Drawing.Image RenderVectorImage(string path, System.Drawing.Size size, ImageScalingMode scalingMode)
      {
         return RenderVectorImageIntrinsicSize(path);
      }
   }
}
