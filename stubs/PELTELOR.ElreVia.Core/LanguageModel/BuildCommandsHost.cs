// Stand-in for the IDE platform's host interfaces that the build commands (177) and the project info
// editor (344) call: the engine, online manager, compile contexts, code pieces, build cleanup,
// C-extension exporters, printing and the informational profiles (the host that loads the plug-in
// parts is not rebuilt). Called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
   [ReleasedInterface]
   public interface IEngine4 : IEngine3
   {
      /// <summary>Told before and after all builds are cleaned, so the views drop what they show of them.</summary>
      void BeginCleanAll();

      void EndCleanAll();
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   [Flags]
   public enum AreaFlags
   {
      [ReleasedEnumMember]
      None = 0,
      /// <summary>The area that takes the boot project.</summary>
      [ReleasedEnumMember]
      Last = 0x8000,
      // Read by the browser commands (434) (a bit of its own)
      IEC_VAR = 0x0100
   }

   /// <summary>The area and the offset in it.</summary>
   [ReleasedInterface]
   public interface IDataLocation2 : LanguageModel.IDataLocation
   {
      int Area { get; }

      int Offset { get; }
   }

   [ReleasedInterface]
   public partial interface IOnlineManager3 : IOnlineManager
   {
      IOnlineApplication GetApplication(Guid guidApplication);

      IOnlineApplication[] GetLoggedInApplications(bool bIgnoreHidden);

      /// <summary>The gateways of the host's gateway configuration.</summary>
      IGateway[] GetGateways();

      IGateway GetGateway(Guid gatewayGuid);

      /// <summary>The gateway of the name; null where the configuration has none of that name.</summary>
      IGateway GetGateway(string stGatewayName);

      /// <summary>Adds a gateway reached through the driver with the parameters.</summary>
      IGateway AddGateway(string stName, Guid driverGuid, IGatewayParams driverParams);

      void RemoveGateway(Guid gatewayGuid);

      /// <summary>The gateway drivers the host's gateway client offers.</summary>
      IGatewayDriver[] GetGatewayDrivers();

      IGatewayDriver GetGatewayDriver(Guid driverGuid);

      /// <summary>The factory of the driver's own settings editor; null where the driver has none.</summary>
      IGatewayConfigEditorFactory GetGatewayConfigEditorFactory(Guid driverGuid);

      /// <summary>An online device for the device at the address behind the named gateway.</summary>
      IOnlineDevice CreateOnlineDevice(string stGatewayName, IDeviceAddress address);

      ITargetDescription CreateTargetDescription(IDeviceAddress address, IDeviceAddress parentAddress, string stName);

      ITargetDescription CreateTargetDescription(IDeviceAddress address, IDeviceAddress parentAddress, string stName, string stTypeName);

      ITargetDescription2 CreateTargetDescription2(IDeviceAddress address, IDeviceAddress parentAddress, uint nType, uint nId, uint nVersion, string stName, string stTypeName, string stVendorName);
   }
}

namespace PELTELOR.ElreVia.Core.FeatureConfiguration
{
   /// <summary>The properties of the device that a check of all pool objects compiles for.</summary>
   [ReleasedInterface]
   public interface IDeviceSpecificProperties
   {
      int PointerSize { get; }
   }

}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>Hands the device properties to the check of all pool objects; null where none apply.</summary>
   [ReleasedInterface]
   public interface ICheckAllPoolObjectsConfigurationProvider
   {
      FeatureConfiguration.IDeviceSpecificProperties DeviceSpecificProperties { get; }
   }

   /// <summary>Cleans what a plug-in keeps of an application's build.</summary>
   [ReleasedInterface]
   public interface IBuildCleanupProvider
   {
      void Clean(Guid guidApplication);

      void CleanAll();
   }

   /// <summary>The memory of one download area and how much of it the code takes.</summary>
   [ReleasedInterface]
   public interface IMemoryManager
   {
      int Size { get; }

      int SizeAllocated { get; }
   }

   /// <summary>A code generator that can also show its code as assembler text.</summary>
   [ReleasedInterface]
   public interface IDisassembler
   {
      // The members the x86-64 compiler-version proxy (264) forwards.
      bool DisassembleCode(ICompiledCode2 code, IBreakpointList2 bplist, ICompiledPOU5 cpou, System.IO.TextWriter textwriter);
   }

   [ReleasedInterface]
   public interface ICompileContext6 : ICompileContext
   {
      IMemoryManager GetMemoryManager(ushort usArea);
   }

   [ReleasedInterface]
   public interface ICompileContext12 : ICompileContext6, ICompileContext10
   {
      object Codegenerator { get; }

      /// <summary>The objects changed since the last compile, null where the context does not know.</summary>
      System.Collections.Generic.IList<string> FindChangedObjects();
   }

   [ReleasedInterface]
   public interface ICompileContext13 : ICompileContext12
   {
      ISignature[] AllSignatures { get; }

      ICompiledPOU GetCompiledPOUById(int nId);

      string GetDisassembly(ICompiledPOU cpou);
   }

   [ReleasedInterface]
   public interface ICompileContext14 : ICompileContext13
   {
      bool ContainsOnlineChangeCode { get; }
   }

   /// <summary>The signatures and their inner signatures (methods, actions) by id.</summary>
   [ReleasedInterface]
   public interface ISignatureIds
   {
      int Id { get; }

      ISignature[] SubSignatures { get; }
   }

   /// <summary>The code of a compiled POU and where it lies.</summary>
   [ReleasedInterface]
   public interface ICompiledCode
   {
      IDataLocation Location { get; }
   }

   /// <summary>The flags of a memory area of the device.</summary>
   [Flags]
   public enum DataSegmentFlags
   {
      None = 0,
      ReadWrite = 0x1,
      RetainedData = 0x2,
      Initialized = 0x4,
      Code = 0x8,
      Flat = 0x10,
      /// <summary>The area that takes the boot project (as AreaFlags.Last).</summary>
      Last = 0x8000,
      // The area of the function block instances, which the x86-64 generator V351410 (264) looks for (a bit of its own).
      INSTANCE = 0x20,
      // The default data area of V351400 (264): the read-write one.
      DEFAULTDATAAREA = ReadWrite
   }

   /// <summary>A memory area of the device that code is downloaded to.</summary>
   [ReleasedInterface]
   public interface IArea
   {
      int Index { get; }

      int StartAddress { get; }

      int Size { get; }

      DataSegmentFlags Flags { get; }
   }

   /// <summary>The code pieces, areas and locations of a download.</summary>
   [ReleasedInterface]
   public interface IDownloadInfo2 : IDownloadInfo
   {
      Guid CodeId { get; }

      Guid DataId { get; }

      ICodePiece[] CodePieces { get; }

      IArea[] Areas { get; }

      IExternalReference[] ExternalReferences { get; }

      IDataLocation CodeInitLocation { get; }

      IDataLocation DownloadPOUPointerLocation { get; }

      IDataLocation GlobalExitPointerLocation { get; }

      IDataLocation GlobalInitPointerLocation { get; }

      IDataLocation RelocCodeLocation { get; }

      IDataLocation TargetInformationLocation { get; }
   }

   [ReleasedInterface]
   public interface ICodeLocation
   {
      int Offset { get; }

      ushort Area { get; }
   }

   [ReleasedInterface]
   public interface ICompiledPOU2 : ICompiledPOU
   {
      // Set by the code generators (268, 264).
      ICompiledCode CompiledCode { get; set; }
   }

   /// <summary>A piece of generated code and the place it is downloaded to.</summary>
   [ReleasedInterface]
   public interface ICodePiece2 : ICodePiece
   {
      /// <summary>The length of the code, kept so that it need not be counted again.</summary>
      int Length { get; }
   }

   /// <summary>The language model's build jobs for an application.</summary>
   [ReleasedInterface]
   public interface ILanguageModelBuild
   {
      bool Compile(Guid guidApplication);

      bool GenerateCode(Guid guidApplication, bool bOnlineChange, bool bKeepCompileInfo);

      void ClearAll();

      IDownloadInfo GetDownloadInfo(Guid guidApplication, bool bOnlineChange, bool bCreateBootProject);

      void CheckAllApplicationObjects(Guid guidApplication);

      Messages.IMessage[] CheckLibraryCompatibility(IPreCompileContext newContext, IPreCompileContext oldContext, bool bShowMessages);

      void ProcessQueuedLibraryPreCompileContexts(bool bWait);
   }

   public enum ECheckAllPoolObjectsTargetPointerSize
   {
      [ReleasedEnumMember]
      TargetCheckAllPoolObjectsPointerSizeAll = 0,
      [ReleasedEnumMember]
      TargetCheckAllPoolObjectsPointerSize32 = 4,
      [ReleasedEnumMember]
      TargetCheckAllPoolObjectsPointerSize64 = 8
   }

   [ReleasedInterface]
   public interface ILMLibraryDevelopmentOptions2
   {
      ECheckAllPoolObjectsTargetPointerSize CheckAllPoolObjectsTargetPointerSize { get; }
   }

   [ReleasedInterface]
   public interface ILMConfigurationService
   {
      object LibraryDevelopmentOptions { get; }

      /// <summary>The compile options of the language model (read by property name, e.g. UTF8Encoding).</summary>
      object CompileOptions { get; }
   }

   [ReleasedInterface]
   public interface ILMServiceProvider3 : ILMServiceProvider
   {
      ILMConfigurationService ConfigurationService { get; }

      ITaskLMService TaskLMService { get; }
   }

   /// <summary>Exports an application's signatures as a C extension of the runtime system.</summary>
   [ReleasedInterface]
   public interface IRTSComponentExporter
   {
      string ProjectDirectory { get; set; }

      string ProjectName { get; set; }

      string Namespace { get; set; }

      bool GenerateM4 { get; set; }

      bool GenerateC { get; set; }

      bool UseCAAGuidelines { get; set; }

      uint LibVersion { get; set; }

      Messages.IMessageCategory MessageCategory { get; set; }

      void Run(ICompileContext context, ISignature[] signatures);
   }

   [ReleasedInterface]
   public interface IRTSComponentExporter3 : IRTSComponentExporter
   {
      string Placeholder { get; set; }
   }

   [ReleasedInterface]
   public interface IRTSComponentExporter4 : IRTSComponentExporter3
   {
      bool UseOriginalTypeNames { get; set; }
   }

   [ReleasedInterface]
   public interface IRTSComponentExporter5 : IRTSComponentExporter4
   {
      IList<ISignature> FilterSignatures(ISignature[] signatures);
   }

   [ReleasedInterface]
   public interface IRTSComponentExporter6 : IRTSComponentExporter5
   {
      bool ExportLibTypes { get; set; }
   }

   [ReleasedInterface]
   public interface IProjectDirty
   {
      void SetDirty();
   }

   [ReleasedInterface]
   public interface IEditorList
   {
      Objects.IEditor[] GetEditors();
   }

   [ReleasedInterface]
   public interface IEditorSave
   {
      void Save(bool bSilent);
   }

   /// <summary>The members above on the host interfaces that other parts implement or declare.</summary>
   public static class BuildCommandsHostMembers
   {
      extension(ILanguageModelManager21 manager)
      {
         public bool Compile(Guid guidApplication) => ((ILanguageModelBuild)manager).Compile(guidApplication);

         public bool GenerateCode(Guid guidApplication, bool bOnlineChange, bool bKeepCompileInfo) => ((ILanguageModelBuild)manager).GenerateCode(guidApplication, bOnlineChange, bKeepCompileInfo);

         public void ClearAll() => ((ILanguageModelBuild)manager).ClearAll();

         public IDownloadInfo GetDownloadInfo(Guid guidApplication, bool bOnlineChange, bool bCreateBootProject) => ((ILanguageModelBuild)manager).GetDownloadInfo(guidApplication, bOnlineChange, bCreateBootProject);

         public void CheckAllApplicationObjects(Guid guidApplication) => ((ILanguageModelBuild)manager).CheckAllApplicationObjects(guidApplication);

         public Messages.IMessage[] CheckLibraryCompatibility(IPreCompileContext newContext, IPreCompileContext oldContext, bool bShowMessages) => ((ILanguageModelBuild)manager).CheckLibraryCompatibility(newContext, oldContext, bShowMessages);

         public void ProcessQueuedLibraryPreCompileContexts(bool bWait) => ((ILanguageModelBuild)manager).ProcessQueuedLibraryPreCompileContexts(bWait);
      }

      extension(ICompileContext context)
      {
         public ISignature[] AllSignatures => ((ICompileContext13)context).AllSignatures;
      }

      extension(ISignature signature)
      {
         public int Id => ((ISignatureIds)signature).Id;

         public ISignature[] SubSignatures => ((ISignatureIds)signature).SubSignatures;
      }

      extension(ICompiledPOU pou)
      {
         public ICompiledCode CompiledCode
         {
            get => ((ICompiledPOU2)pou).CompiledCode;
            set => ((ICompiledPOU2)pou).CompiledCode = value;
         }
      }

      extension(ILMServiceProvider provider)
      {
         public ILMConfigurationService ConfigurationService => ((ILMServiceProvider3)provider).ConfigurationService;
      }

      extension(IDownloadInfo info)
      {
         public ICodePiece[] CodePieces => ((IDownloadInfo2)info).CodePieces;

         public IArea[] Areas => ((IDownloadInfo2)info).Areas;

         public IExternalReference[] ExternalReferences => ((IDownloadInfo2)info).ExternalReferences;

         public Guid CodeId => ((IDownloadInfo2)info).CodeId;

         public Guid DataId => ((IDownloadInfo2)info).DataId;

         public IDataLocation CodeInitLocation => ((IDownloadInfo2)info).CodeInitLocation;

         public IDataLocation DownloadPOUPointerLocation => ((IDownloadInfo2)info).DownloadPOUPointerLocation;

         public IDataLocation GlobalExitPointerLocation => ((IDownloadInfo2)info).GlobalExitPointerLocation;

         public IDataLocation GlobalInitPointerLocation => ((IDownloadInfo2)info).GlobalInitPointerLocation;

         public IDataLocation RelocCodeLocation => ((IDownloadInfo2)info).RelocCodeLocation;
      }

      extension(IDataLocation location)
      {
         public int Area => ((Online.IDataLocation2)location).Area;

         public int Offset => ((Online.IDataLocation2)location).Offset;
      }

      extension(IProject project)
      {
         public void SetDirty() => ((IProjectDirty)project).SetDirty();
      }

      extension(IEditorManager manager)
      {
         public Objects.IEditor[] GetEditors() => ((IEditorList)manager).GetEditors();
      }

      /// <summary>Saves the editor's pending changes into its object.</summary>
      public static void Save(this Objects.IEditor editor, bool bSilent) => ((IEditorSave)editor).Save(bSilent);

      /// <summary>Whether the compiler is the given version or newer, any patch.</summary>
      public static bool CompilerVersionGreaterEq(this ICompilerVersionManager6 manager, int nMajor, int nMinor, int nServicePack) => manager.CompilerVersionGreaterEq(nMajor, nMinor, nServicePack, 0);
   }
}

namespace PELTELOR.ElreVia.Core.Printing
{
   /// <summary>Paints a printout page by page (for the project info editor, 344).</summary>
   [ReleasedInterface]
   public interface IPrintPainter
   {
      /// <summary>Paints the next page into the rectangle; true while more pages follow.</summary>
      bool PrintPage(System.Drawing.Graphics g, System.Drawing.Rectangle pageRect, out int nConsumedHeight);
   }

   /// <summary>A view that can be printed.</summary>
   [ReleasedInterface]
   public interface IPrintable
   {
      IPrintPainter CreatePrintPainter(long nPosition, int nLength);
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class ComponentManager
   {
      /// <summary>
      /// The profiles that are known only to describe projects of other installations (for the project
      /// info editor, 344): the "Informational" folder in the profiles folder.
      /// </summary>
      public ProfileList InformationalProfileList
      {
         get { return new ProfileList(System.IO.Path.Combine(ProfilesFolder, "Informational")); }
      }
   }
}
