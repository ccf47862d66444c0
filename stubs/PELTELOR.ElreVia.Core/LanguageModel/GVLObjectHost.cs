// Stand-in for the IDE platform's host pieces that the GVL object plug-in (part 413) calls and that no part declares
// (the host is not rebuilt). Called members only. Namespaces that 413 names only in using lines get a placeholder class
// (named for 413, so that another part's placeholder in the same namespace does not clash), so the using lines resolve.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public partial interface ILanguageModelManager25 : ILanguageModelManager24
   {
      /// <summary>The compiler has located the variables of an application.</summary>
      event CompileEventHandler AfterLocation;

      /// <summary>The language model is about to be cleared.</summary>
      event EventHandler BeforeClearAll;

      void ProcessQueuedLibraryPreCompileContexts(bool bWait);
   }

   [ReleasedInterface]
   public partial interface IPreCompileContext2 : IPreCompileContext
   {
      ITaskInfo[] AllTasks { get; }
   }

   [ReleasedInterface]
   public partial interface IPreCompileContext4 : IPreCompileContext3, IPreCompileContext2
   {
      /// <summary>The sizes of the variables, each taken in its signature (the lists go pairwise).</summary>
      void CalculateVariableSizes(List<ISignature> signatures, List<IVariable> variables, ref List<int> sizes);
   }

   [ReleasedInterface]
   public partial interface IPrecompileScope4 : IPrecompileScope3, IPrecompileScope2
   {
   }

   [ReleasedInterface]
   public partial interface IPrecompileScope5 : IPrecompileScope4
   {
   }

   /// <summary>A task of the application being compiled, as the pre-compile context lists it.</summary>
   [ReleasedInterface]
   public partial interface ITaskInfo
   {
      string TaskName { get; }

      Guid TaskGuid { get; }
   }

   /// <summary>
   /// The compile of an application is about to start; handlers add their messages to it.
   /// </summary>
   public partial class BeforeCompileEventArgs : CompileEventArgs
   {
      private readonly List<IMessage> _messages = new List<IMessage>();

      public BeforeCompileEventArgs(Guid applicationGuid)
         : base(applicationGuid)
      {
      }

      public void AddMessage(IMessage message)
      {
         _messages.Add(message);
      }

      /// <summary>The messages the handlers added, for the compiler to show.</summary>
      public IMessage[] Messages => _messages.ToArray();
   }

   public partial interface IVariable
   {
      string[] Attributes { get; }
   }

   public partial interface IVariable2
   {
      void AddAttribute(string stName, string stValue);
   }

   public static class VariableFlags
   {
      extension(IVariable variable)
      {
         /// <summary>Whether the variable has the flag (the name another version gives HasFlag).</summary>
         public bool GetFlag(VarFlag flag) => variable.HasFlag(flag);
      }
   }

   public partial interface IScanner
   {
      void GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange);
   }

   public partial interface ICompileContext
   {
      ISignature GetSignature(Guid objectGuid);
   }

   public partial interface ISignature2
   {
      IMessage[] Messages { get; }
   }

   [ReleasedInterface]
   public interface ISignature4 : ISignature2
   {
      uint Checksum { get; }

      uint ChecksumNoInit { get; }
   }

   public partial interface ILMPreCompileService
   {
      IEnumerable<ISignature> AllPrecompiledSignatures(bool bLibraries, bool bApplications);
   }

   public partial interface ILMServiceProvider
   {
      ILMCompileService CompileService { get; }

      ILMLanguageModelProviderService LanguageModelProviderService { get; }
   }

   /// <summary>The applications the compiler has compiled.</summary>
   [ReleasedInterface]
   public interface ILMCompileService
   {
      /// <summary>Raised where a compile collects the language models that providers add late (the OPC UA symbol publishing (487) adds its own).</summary>
      event EventHandler<AddLanguageModelEventArgs> AddLateLanguageModel;

      ILMCompiledApplicationTypification GetTypificator(Guid applicationGuid);

      ILMCompiledApplicationQuery QueryCompiledApplicationSet(Guid applicationGuid);

      ILMCompiledApplicationSet GetCompiledApplicationSet(Guid applicationGuid);

      bool IsUpToDate(Guid guidApplication);
   }

   [ReleasedInterface]
   public interface ILMCompiledApplicationQuery
   {
   }

   [ReleasedInterface]
   public interface ILMCompiledApplicationQuery4 : ILMCompiledApplicationQuery
   {
      /// <summary>One checksum per variable of the signature, in the order of the variables' offsets.</summary>
      IEnumerable<uint> CreateChecksumListByVariableOffsetsForSignature(PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ISignature signature);
   }

   /// <summary>The language models that the plug-ins have put.</summary>
   [ReleasedInterface]
   public interface ILMLanguageModelProviderService
   {
      /// <summary>Raised after the libraries that load lazily are loaded.</summary>
      event EventHandler AfterLazyLibraryLoad;

      /// <summary>Hands a provider's language model to the compiler.</summary>
      void PutLanguageModel(ILanguageModelProvider provider, bool bNotify);

      void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject);

      bool DelayedLoaderWorking { get; }
   }

   public partial interface ICompilerVersionManager7
   {
      /// <summary>The version as the installation's maker names it.</summary>
      string MapFromInternalToOEMTextSave(Version version);
   }

   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_EXTERNAL_NAME = "external_name";
      public const string ATTRIBUTE_POU_FLAG = "pou_flag";
      public const string ATTRIBUTE_TASKLOCALGVL = "task_local_gvl";
      public const string ATTRIBUTE_COMMENT = "comment";
      public const string ATTRIBUTE_DOCUCOMMENT = "docucomment";
   }

   public static partial class GuidHelper
   {
      /// <summary>A name-based guid of an object's own name: the object's guid and the name, in the namespace.</summary>
      public static Guid CreateNameBasedGuid(Guid namespaceGuid, Guid objectGuid, string stName)
      {
         return CreateNameBasedGuid(namespaceGuid, objectGuid.ToString("D") + stName);
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
   /// <summary>A signature as the language model manager keeps it, with its variables.</summary>
   [ReleasedInterface]
   public partial interface _ISignature : PELTELOR.ElreVia.Core.LanguageModel.ISignature6
   {
      /// <summary>The base (EXTENDS) expression of the signature; null where it has none (read by 487).</summary>
      PELTELOR.ElreVia.Core.LanguageModel.IExpression BaseExpression { get; }

      string GetSearchName(_ICompileContext context);

      _IVariable[] AllVariables { get; }
   }

   [ReleasedInterface]
   public interface _IVariable : PELTELOR.ElreVia.Core.LanguageModel.IVariable
   {
      /// <summary>The id of the variable in its signature and its declaration flags (read by 487).</summary>
      int Id { get; }

      PELTELOR.ElreVia.Core.LanguageModel.VarFlag Flags { get; }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>A plug-in that adds cross references that no declaration text holds.</summary>
   [ReleasedInterface]
   public interface ISimpleAdditionalCrossReferenceProvider
   {
   }

   public partial interface ICrossReferenceNode
   {
      short Length { get; }
   }

   /// <summary>A cross reference whose text a rename changes other than the operation's names say.</summary>
   [ReleasedInterface]
   public interface ICrossReferenceNode2 : ICrossReferenceNode
   {
      string ShadowedNewText { get; }

      string ShadowedOldText { get; }

      /// <summary>True where a declaration of the same name nearer the reference hides the renamed one.</summary>
      bool Shadowed { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial class ObjectModifiedEventArgs
   {
      /// <summary>The editor that modified the object; null where none did.</summary>
      public object Editor { get; protected set; }
   }

   public partial interface IMetaObject
   {
      void RemoveProperty(Guid propertyTypeGuid);
   }

   [ReleasedInterface]
   public interface IMetaObject3 : IMetaObject
   {
      /// <summary>When this copy of the object was made: local ticks.</summary>
      long TimeStamp { get; }
   }

   public partial class MetaObject : IMetaObject3
   {
      public long TimeStamp { get; } = DateTime.Now.Ticks;

      public void RemoveProperty(Guid propertyTypeGuid)
      {
         Func<IObjectProperty, bool> isRemoved = property => ObjectProperties.Find(new[] { property }, propertyTypeGuid) != null;
         Properties = Properties?.Where(property => !isRemoved(property)).ToArray();
         _addedProperties.RemoveAll(property => isRemoved(property));
      }
   }

   public static class ObjectInterfaces
   {
      extension(IObject obj)
      {
         /// <summary>Whether the object's class implements an interface of that full name.</summary>
         public bool CheckImplementsInterface(string stInterfaceFullName)
         {
            return obj.GetType().GetInterfaces().Any(type => type.FullName == stInterfaceFullName);
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core.Options
{
}

namespace PELTELOR.Core
{
   /// <summary>The platform's memory stream for project entries.</summary>
   public class ChunkedMemoryStream : System.IO.MemoryStream
   {
      public ChunkedMemoryStream()
      {
      }

      /// <summary>A stream over a part of a buffer (the safety NWL editor, 640, reads a network back from its bytes).</summary>
      public ChunkedMemoryStream(byte[] buffer, int index, int count) : base(buffer, index, count)
      {
      }
   }
}

namespace PELTELOR.ElreVia.VarDeclObject.Lib { public static class GVLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.UniversalWindow { public static class GVLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.StandardCommands { public static class GVLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceObject.Views { public static class GVLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.ObjectManagement { public static class GVLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.Utilities.Name { public static class GVLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.Utilities.UI { public static class GVLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Files { public static class GVLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Help { public static class GVLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.LanguageModelUtilities { public static class GVLObjectNamespaceDoc { } }
