// Stand-in for the IDE platform's contracts that the browser commands (part 434) call and that no part declares (the
// host, its online manager and its language model are not rebuilt): the online manager's referencing online variable
// references (interface and pointer references that find the instance they point at, the temporary watch variable
// reference and its description, the interface monitoring helper) and the address infos a plain reference hands on.
// The online manager implements them; called members only.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
   /// <summary>What an interface variable reference found out about the instance it refers to.</summary>
   public enum EInterfaceOnlineVarRefState
   {
      Unknown = 0,
      InfoInterface = 1,
      AmbiguousCrossPouInstancePath = 2
   }

   /// <summary>Reads the data area addresses of an application, which resolving a referenced instance needs.</summary>
   [ReleasedInterface]
   public interface IInterfaceMonitoringHelper
   {
      void ReadAllDataAreaAddresses(Guid guidApplication);
   }

   /// <summary>An online variable reference whose value refers to an instance (an interface or a pointer).</summary>
   [ReleasedInterface]
   public interface IReferencingOnlineVarRef : IOnlineVarRef
   {
      void Initialize(IInterfaceMonitoringHelper helper, IVarRef varRef, Guid guidApplication);

      /// <summary>Raised when the referenced instance can be determined from the monitored value.</summary>
      event OnlineVarRefEventHandler ReferencedInstanceAvailable;

      bool DetermineInstanceSignatureIfPossible(bool bOnline, ref bool bExternal, ref ulong ulInstanceAddress, ref ISignature signInstance);
   }

   [ReleasedInterface]
   public interface IInterfaceOnlineVarRef : IReferencingOnlineVarRef
   {
      /// <summary>The instance path of the referenced instance, empty when the instance is known at runtime only.</summary>
      string StaticInstancePath { get; }

      EInterfaceOnlineVarRefState InterfaceOnlineVarRefState { get; }
   }

   [ReleasedInterface]
   public interface IPointerOnlineVarRef : IReferencingOnlineVarRef
   {
   }

   /// <summary>Describes a watch variable of the instance a reference refers to.</summary>
   [ReleasedInterface]
   public interface IReferencedInstanceWatchVarDescription
   {
      /// <summary>The watch expression qualified with the application.</summary>
      string FullyQualifiedWatchExpression { get; }
   }

   /// <summary>Describes a temporary watch variable at a data area address, for an instance behind an interface.</summary>
   [ReleasedInterface]
   public interface IDynamicInterfaceInstanceWatchVarDescription : IReferencedInstanceWatchVarDescription
   {
      void Initialize(Guid guidApplication, string stApplicationName, ulong ulAddress, bool bExternal, ISignature signInstance, string stExpression);
   }

   [ReleasedInterface]
   public interface ITemporaryWatchVarOnlineVarRef : IOnlineVarRef
   {
      void Initialize(Guid guidApplication, IDynamicInterfaceInstanceWatchVarDescription description);
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A part of a signature that its indexer by name hands out (a variable).</summary>
   public interface ISignaturePart { }

   public partial interface IVariable : ISignaturePart { }

   public partial interface IExpression6 : IExpression5 { }

   public partial interface IPreCompileContext9
   {
      ILibraryTable LibraryTable { get; }
   }

   public partial interface ILibraryTable
   {
      /// <summary>The namespace of the library in the context, empty where it has none.</summary>
      string GetNamespaceOfLibrary(string stLibraryPath, IPreCompileContext context);
   }

   public partial interface ILanguageModelBuilder12
   {
      IPointerType CreatePointerType(IType baseType);
   }

   public static class BrowserCommandsHostMembers
   {
      extension(IExpression expression)
      {
         /// <summary>The expression's scratch offset; 0 for an expression that holds no code generator data.</summary>
         public int ScratchOffset => (expression as ICompiledExpressionData)?.ScratchOffset ?? 0;

         public void AddError(string stError) => (expression as ICompiledExpressionData)?.AddError(stError);

         public void AddWarning(string stWarning) => (expression as ICompiledExpressionData)?.AddWarning(stWarning);
      }

      extension(ILanguageModelManager22 manager)
      {
         /// <summary>The scope of the signature in the application's compile context; null without one.</summary>
         public IScope CreateScope(ISignature signature, Guid guidApplication) => manager.GetCompileContext(guidApplication)?.CreateIScope(signature.Id);
      }

      extension(ILiteralValue value)
      {
         /// <summary>The value as a 32-bit integer; false for a literal that is no integer or out of range.</summary>
         public bool GetInt(out int nValue)
         {
            nValue = value.GetInt(out bool bOk);
            return bOk;
         }
      }
   }

   [ReleasedInterface]
   public interface IAddressInfo2 : IAbsoluteAddressInfo
   {
      int SignatureID { get; }

      int VariableID { get; }
   }

   [ReleasedInterface]
   public interface IAddressInfo3 : IAddressInfo2
   {
      IType Type { get; }
   }
}

namespace PELTELOR.ElreVia.WatchList
{
   [ReleasedInterface]
   public interface IWatchListView9 : IWatchListView4
   {
      /// <summary>Selects the row of the instance path, expanding its parents.</summary>
      void SelectRecursiveInstancePath(IExpression expInstancePath);
   }
}

namespace PELTELOR.ElreVia.Core
{
   /// <summary>A position in the source of an object: the position id and the offset in it, combined as the editors do.</summary>
   public class SourcePosition : LanguageModel.ISourcePosition
   {
      public SourcePosition(int nProjectHandle, Guid objectGuid, long nPositionId, short nPositionOffset, short nLength)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
         Position = nPositionId;
         PositionOffset = nPositionOffset;
         Length = nLength;
      }

      public int ProjectHandle { get; }

      public Guid ObjectGuid { get; }

      public long Position { get; }

      public short PositionOffset { get; }

      public short Length { get; }

      public long PositionCombination => (Position << 16) | (ushort)PositionOffset;
   }

   /// <summary>The messages and the code generator's data of a compiled expression, as the host's expressions hold them.</summary>
   public interface ICompiledExpressionData
   {
      int ScratchOffset { get; }

      void AddError(string stError);

      void AddWarning(string stWarning);
   }
}
