// Stand-in for the IDE platform members that the application object (part 122) calls and that no part declares:
// the language model's types, signatures, variables and its manager's application-wide calls, the object, project
// and online event arguments, the engine's language model update. The host is not rebuilt. Called members only.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
   /// <summary>The user cancelled the operation.</summary>
   public class CancelledByUserException : Exception
   {
      public CancelledByUserException() : base("Cancelled by user.") { }
   }

   public static class EngineLanguageModelUpdate
   {
      /// <summary>Hands the current language model of each object of the project to the language model manager.</summary>
      public static void UpdateLanguageModel(this IEngine engine, int nProjectHandle)
      {
         IObjectManager8 objectManager = ComponentManager.Singleton.TryGetSystemInstance<IObjectManager8>();
         if (objectManager == null)
            return;
         foreach (Guid guidObject in objectManager.GetAllObjects(nProjectHandle))
            engine.UpdateLanguageModel(nProjectHandle, guidObject);
      }

      /// <summary>Hands the current language model of the object to the language model manager.</summary>
      public static void UpdateLanguageModel(this IEngine engine, int nProjectHandle, Guid guidObject)
      {
         IObjectManager8 objectManager = ComponentManager.Singleton.TryGetSystemInstance<IObjectManager8>();
         ILanguageModelManager21 languageModelManager = ComponentManager.Singleton.TryGetSystemInstance<ILanguageModelManager21>();
         if (objectManager == null || languageModelManager == null || !objectManager.ExistsObject(nProjectHandle, guidObject))
            return;
         ILanguageModelProvider provider = objectManager.GetObjectToRead(nProjectHandle, guidObject).Object as ILanguageModelProvider;
         if (provider != null)
            languageModelManager.PutLanguageModel(provider, true);
      }

      /// <summary>The open project stored at that path; null if none is.</summary>
      public static IProject GetProjectByPath(this IProjectManager projectManager, string stPath)
      {
         string stFullPath = System.IO.Path.GetFullPath(stPath);
         foreach (IProject project in projectManager.Projects)
            if (!string.IsNullOrEmpty(project.Path) && string.Equals(System.IO.Path.GetFullPath(project.Path), stFullPath, StringComparison.OrdinalIgnoreCase))
               return project;
         return null;
      }
   }

   public partial interface IProject
   {
      /// <summary>The application that online commands and the build act on.</summary>
      Guid ActiveApplication { get; set; }
   }

   public partial interface IGenericInterfaceExtensionProvider
   {
      void RaiseEvent(string stEvent, XmlDocument eventData);

      void AttachToEvent(string stEvent, GenericEventDelegate callback);

      void DetachFromEvent(string stEvent, GenericEventDelegate callback);
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial class ProjectClosingEventArgs
   {
      /// <summary>The reason a handler gave to keep the project open; null while no handler cancelled.</summary>
      public Exception CancelReason { get; private set; }

      public void Cancel(Exception reason)
      {
         CancelReason = reason;
      }
   }

   public partial class ObjectRenamingEventArgs
   {
      public int ProjectHandle { get; set; }

      public Guid ObjectGuid { get; set; }

      public string NewName { get; set; }

      /// <summary>The reason a handler gave to stop the rename; null while no handler cancelled it.</summary>
      public Exception CancelReason { get; private set; }

      public void Cancel(Exception reason)
      {
         CancelReason = reason;
      }
   }

   public partial interface IPSNode
   {
      IPSNode AddNode(Guid objectGuid, IObject obj, string stName, int nIndex);
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   public partial class OnlineEventArgs
   {
      /// <summary>The application or device the event is about.</summary>
      public Guid GuidObject { get; set; }
   }

   /// <summary>Raised after an application download or online change.</summary>
   public class OnlineDownloadEventArgs : OnlineEventArgs
   {
      public OnlineDownloadEventArgs() { }

      public OnlineDownloadEventArgs(Guid guidObject, KindOfDownloadCommand kindOf) : base(guidObject) { KindOf = kindOf; }

      public KindOfDownloadCommand KindOf { get; set; }
   }

   public class OnlineDownloadEventArgs2 : OnlineDownloadEventArgs
   {
      public OnlineDownloadEventArgs2() { }

      public OnlineDownloadEventArgs2(Guid guidObject, KindOfDownloadCommand kindOf, Exception downloadException) : base(guidObject, kindOf) { DownloadException = downloadException; }

      /// <summary>Why the download failed; null when it completed.</summary>
      public Exception DownloadException { get; set; }
   }

   public class OnlineDownloadEventArgs3 : OnlineDownloadEventArgs2
   {
      public OnlineDownloadEventArgs3() { }

      public OnlineDownloadEventArgs3(Guid guidObject, KindOfDownloadCommand kindOf, Exception downloadException, BootProjectTransferMode transferMode) : base(guidObject, kindOf, downloadException) { TransferMode = transferMode; }

      public BootProjectTransferMode TransferMode { get; set; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ISourcePosition
   {
      long Position { get; }
   }

   public partial interface IVariable
   {
      string Name { get; }

      string OrgName { get; }

      IType Type { get; }

      ISourcePosition SourcePosition { get; }

      /// <summary>The direct address (AT %...) of the variable; null if it has none.</summary>
      IDirectVariable Address { get; }

      bool HasAttribute(string stAttribute);

      string GetAttributeValue(string stAttribute);
   }

   public partial interface ISignature
   {
      string Name { get; }

      /// <summary>All variables of the signature, in declaration order.</summary>
      IVariable[] All { get; }

      /// <summary>The input variables (VAR_INPUT) of the signature.</summary>
      IVariable[] Inputs { get; }

      bool HasAttribute(string stAttribute);

      /// <summary>The variable of that name; null if there is none.</summary>
      IVariable this[string stName] { get; }
   }

   [ReleasedInterface]
   public partial interface ISignature2 : ISignature { }

   [ReleasedInterface]
   public partial interface ISignature6 : ISignature5
   {
      int PrecompileId { get; }
   }

   /// <summary>A compiled type is a type of the language model.</summary>
   public partial interface ICompiledType : IType { }

   public partial interface IEnumType2
   {
      /// <summary>The type of the enumeration's values.</summary>
      new ICompiledType BaseType { get; }
   }

   [ReleasedInterface]
   public partial interface IExpression2 : IExpression { }

   [ReleasedInterface]
   public interface IUserdefType2 : IUserdefType
   {
      IExpression NameExpression { get; }
   }

   [ReleasedInterface]
   public partial interface IArrayDimension
   {
      IExpression LowerBorder { get; }

      IExpression UpperBorder { get; }

      // Evaluated in the scope; bUndefined where a border is no constant.
      int Range(out bool bUndefined, IScope scope);
   }

   [ReleasedInterface]
   public interface IArrayType : IType
   {
      IArrayDimension[] Dimensions { get; }

      IType Base { get; }
   }

   [ReleasedInterface]
   public partial interface ISubrangeType2 : IType
   {
      IType BaseType { get; }
   }

   [ReleasedInterface]
   public interface IStringType : IType
   {
      IExpression LengthExpression { get; }
   }

   [ReleasedInterface]
   public interface IWStringType : IType
   {
      IExpression LengthExpression { get; }
   }

   [ReleasedInterface]
   public partial interface IIdentifierInfo
   {
      IType Type { get; }
   }

   [ReleasedInterface]
   public partial interface ITypeInfo { }

   [ReleasedInterface]
   public interface ITypeInfo2 : ITypeInfo
   {
      int GetSize(TypeClass typeClass, IScope scope);
   }

   [ReleasedInterface]
   public interface ILMApplication { }

   [ReleasedInterface]
   public interface ILMApplication2 : ILMApplication
   {
      int TargetInputSize { get; set; }

      int TargetOutputSize { get; set; }

      int TargetMemorySize { get; set; }
   }

   [ReleasedInterface]
   public interface ILMApplication3 : ILMApplication2
   {
      bool GenerateContent { get; set; }
   }

   [ReleasedInterface]
   public interface ILMApplication4 : ILMApplication3
   {
      int TargetStaticSize { get; set; }
   }

   public partial interface IScanner
   {
      void Initialize(string stText);

      /// <summary>Reads the next token if it is of that type; the number of tokens read.</summary>
      int Match(TokenType type, bool bConsume, out IToken token);

      /// <summary>The value of a duration token in milliseconds; bOverflow when it does not fit.</summary>
      void GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow);
   }

   [ReleasedInterface]
   public interface IScanner3 : IScanner
   {
      bool SupportUnicodeIdentifiers { get; set; }
   }

   public partial interface IPreCompileContext
   {
      Guid ApplicationGuid { get; }

      /// <summary>The library this context compiles; empty for an application.</summary>
      string LibraryPath { get; }

      ISignature[] AllSignatures { get; }

      IIdentifierInfo[] GetIdentifierInfo(Guid guidScope, string stIdentifier);
   }

   public partial interface ILanguageModelManager21
   {
      event CompileEventHandler BeforeCompile;

      event EventHandler AfterLazyLibraryLoad;

      int PendingLibrariesInLoadQueue { get; }

      ITypeInfo TypeInfo { get; }

      IPreCompileContext[] LibraryContexts { get; }

      ISignature FindSignature(Guid guidObject, out IPreCompileContext context);

      IVariable[] GetAllVariables(ISignature2 signature);

      IPreCompileContext[] AllPreCompileContexts(bool bApplications, bool bLibraries);

      bool IsExcludedFromBuild(int nProjectHandle, Guid guidObject);

      void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate);

      void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject);

      void ForceRebuildAll(Guid guidApplication);

      void ClearDownloadContext(Guid guidApplication);

      bool ExecutionpointLoggingEnabled(Guid guidApplication);

      ICompileContext GetReferenceContextIfAvailable(Guid guidApplication);

      string GetApplicationNameByGuid(Guid guidApplication);
   }

   /// <summary>Builds identifiers from a namespace guid and a name that stay the same on every run.</summary>
   public static partial class GuidHelper
   {
      public static Guid CreateNameBasedGuid(Guid namespaceGuid, string stName)
      {
         // A version 5 (SHA-1, name based) guid as RFC 4122 describes it.
         byte[] ns = namespaceGuid.ToByteArray();
         SwapByteOrder(ns);
         byte[] name = Encoding.UTF8.GetBytes(stName ?? string.Empty);
         byte[] hash;
         using (SHA1 sha1 = SHA1.Create())
         {
            byte[] data = new byte[ns.Length + name.Length];
            Buffer.BlockCopy(ns, 0, data, 0, ns.Length);
            Buffer.BlockCopy(name, 0, data, ns.Length, name.Length);
            hash = sha1.ComputeHash(data);
         }
         byte[] result = new byte[16];
         Array.Copy(hash, result, 16);
         result[6] = (byte)((result[6] & 0x0F) | 0x50);
         result[8] = (byte)((result[8] & 0x3F) | 0x80);
         SwapByteOrder(result);
         return new Guid(result);
      }

      private static void SwapByteOrder(byte[] guid)
      {
         Array.Reverse(guid, 0, 4);
         Array.Reverse(guid, 4, 2);
         Array.Reverse(guid, 6, 2);
      }
   }

   /// <summary>The names the compiler gives the implicit init and exit programs of a global variable list.</summary>
   public static class IdentifierConstants
   {
      /// <summary>The name of the signature the compiler makes for a program's main body (read by the task-configuration editor, 652).</summary>
      public const string MainSignatureName = "__MAIN";

      public static string GetExplicitInitPOUName(string stGvlName) => "__init_" + stGvlName;

      /// <summary>The property's name of one of its accessor signatures (__get/__set + name), else the name itself (254).</summary>
      public static string GetPropertyName(string stAccessorName)
      {
         if (stAccessorName != null && (stAccessorName.StartsWith("__get", System.StringComparison.OrdinalIgnoreCase) || stAccessorName.StartsWith("__set", System.StringComparison.OrdinalIgnoreCase)))
            return stAccessorName.Substring(5);
         return stAccessorName;
      }

      public static string GetExplicitExitPOUName(string stGvlName) => "__exit_" + stGvlName;
   }

   /// <summary>Names of the compiler attributes.</summary>
   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_EXPLICIT_INIT_EXIT_HANDLING = "explicit_init_exit_handling";
   }
}
