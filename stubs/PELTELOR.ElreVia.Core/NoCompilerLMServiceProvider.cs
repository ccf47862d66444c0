// Stand-in for the host's language model service provider (the compiler is not rebuilt), which the library manager
// (574, held by the version compatibility manager beside the visual styles editor 669 and the HTML5 control editor
// 505) asks for at its first idle: its services answer as a host with no compiler plug-in does, like the language
// model manager of NoCompilerServices.cs: nothing is cached, compiled or precompiled; building a language model is refused; its
// scanner reads IEC identifiers. Beside it, the host's project manager where the program opens no project file: it creates
// an empty project where a part asks for one.
// The service provider is a plug-in class with a type guid, not a system class: the component manager hands it out only where no system
// class (of a part or a test host) serves the interface. Called members only.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The language model services where no compiler plug-in is installed.</summary>
   [TypeGuid("{0B7C1E52-5C7F-4A0E-9B8E-3F1B2D6A9C41}")]
   public sealed class NoCompilerLMServiceProvider : ILMServiceProvider, ILMCachingService, ILMDownloadedApplicationService,
      ILMCreatorService, ILMPreCompileService, ILMCompileService, ILMLanguageModelProviderService, ILMPreCompileSmartCodingService
   {
      private static NotSupportedException NoCompiler() => new NotSupportedException("No compiler is installed");

      public ILMCachingService CachingService => this;
      public ILMDownloadedApplicationService DownloadedApplicationService => this;
      public ILMCreatorService CreatorService => this;
      public ILMPreCompileService PreCompileService => this;
      public ILMCompileService CompileService => this;
      public ILMLanguageModelProviderService LanguageModelProviderService => this;
      public ILMPreCompileSmartCodingService PreCompileSmartCodingService => this;

      // Caching: no language model is ever built, so there is none to store, and none is read back.
      public void StoreCachedLanguageModel(Stream stream) { }
      public bool LoadCachedLanguageModel(Stream stream) => false;

      // Creating: the scanner reads identifiers; a builder needs the compiler.
      public ILanguageModelBuilder CreateLanguageModelBuilder() => throw NoCompiler();
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new IecIdentifierScanner(stText);
      public ITypeInfo TypeInfo => throw NoCompiler();

      // Downloaded and compiled applications: none is compiled, none is ever up to date, nothing is added late.
      public event EventHandler<AddLanguageModelEventArgs> AddLateLanguageModel { add { } remove { } }
      public ILMCompiledApplicationTypification GetTypificator(Guid applicationGuid) => null;
      public ILMCompiledApplicationSet GetCompiledApplicationSet(Guid applicationGuid) => null;
      public ILMCompiledApplicationQuery QueryCompiledApplicationSet(Guid applicationGuid) => null;
      public bool IsUpToDate(Guid applicationGuid) => false;

      // Precompiling: no signature and no precompile set exist.
      public IEnumerable<ISignature> GetAllInterfaces(ISignature signature, Guid applicationGuid) => new ISignature[0];
      public ISignature2 GetBaseSignature(ISignature signature, Guid applicationGuid) => null;
      public bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags) => false;
      public ISignature GetSignatureForPrecompileID(int nId) => null;
      public ILMPouSet GetPrecompileSetOfSignature(ISignature signature) => null;
      public bool IsHiddenVariable(ISignature6 signature, IVariable variable, GUIHidingFlags flags) => false;
      public ISignature FindSignature(Guid guidObject, out ILMPreCompileSet set) { set = null; return null; }
      public IEnumerable<ISignature> AllPrecompiledSignatures(bool bApplications, bool bLibraries) => new ISignature[0];
      public ILMPreCompileSet GetPreCompileSet(Guid applicationGuid) => null;
      public ILMPreCompileSet GetLibraryPrecompileSet(string stLibrary) => null;
      public IEnumerable<ILMPreCompileSet> AllPreCompileSets(bool bApplications, bool bLibraries) => new ILMPreCompileSet[0];
      public IPrecompileScope CreatePrecompileScope(ILMPreCompileSet set, Guid guidObject) => throw NoCompiler();

      // Language model providers: putting one needs the compiler; an object never has one to remove; no library loads.
      public event EventHandler AfterLazyLibraryLoad { add { } remove { } }
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => throw NoCompiler();
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
      public bool DelayedLoaderWorking => false;

      // Smart coding: no expression is known at any position.
      public IExprement FindExpressionAtSourcePosition(ISourcePosition position, WhatToFind what, out ILMPreCompileSet set) { set = null; return null; }
   }
}

namespace PELTELOR.ElreVia.Core
{
   /// <summary>
   /// The host's project manager where the program opens no project file (the visual tools, 669 and 505, edit files, not
   /// projects; the library manager's idle work asks for the projects): a project is there only where a part creates one
   /// (505's control data model keeps the control's texts in a primary project it creates), empty, in the object manager.
   /// The stand-in's own system class: a part's or a test host's serves instead where there is one.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public sealed class StandaloneProjectManager : IProjectManager
   {
      private readonly List<IProject> _projects = new List<IProject>();

      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched;
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;

      public IProject PrimaryProject { get; private set; }

      public IProject[] Projects => _projects.ToArray();

      public IProject GetProjectByHandle(int nHandle) => _projects.Find(project => project.Handle == nHandle);

      /// <summary>
      /// Creates an empty project in the object manager (its storage in the folder, under the program's profile); with
      /// the primary attribute it becomes the primary project.
      /// </summary>
      public IProject CreateProject(string stFolder, string stName, Guid[] attributes)
      {
         var project = new CreatedProject(SystemInstances.ObjectMgr.CreateProject(stFolder), Path.Combine(stFolder, stName), attributes);
         _projects.Add(project);
         if (Array.IndexOf(attributes, ProjectAttributes.Primary) >= 0)
         {
            IProject oldProject = PrimaryProject;
            BeforePrimaryProjectSwitched?.Invoke(oldProject, project);
            PrimaryProject = project;
            PrimaryProjectSwitched?.Invoke(oldProject, project);
            AfterPrimaryProjectSwitched?.Invoke(oldProject, project);
         }
         return project;
      }
   }

   /// <summary>A project that the stand-in project manager created: its object manager handle, path and attributes.</summary>
   public sealed class CreatedProject : IProject
   {
      private readonly Guid[] _attributes;

      public CreatedProject(int nHandle, string stPath, Guid[] attributes)
      {
         Handle = nHandle;
         Path = stPath;
         Id = Guid.NewGuid().ToString();
         _attributes = attributes;
      }

      public int Handle { get; }
      public string Id { get; set; }
      public string Path { get; set; }
      public Guid ActiveApplication { get; set; }
      public ISVNode[] SelectedSVNodes { get; set; }
      public bool Library => false;

      // Nothing here selects, switches applications or moves the project.
      public event ProjectChangedEventHandler SelectionChanged { add { } remove { } }
      public event ActiveApplicationChangedEventHandler ActiveApplicationChanged { add { } remove { } }
      public event ProjectPathChangedHandler PathChanged { add { } remove { } }

      public bool HasAttribute(Guid attribute) => Array.IndexOf(_attributes, attribute) >= 0;

      public bool HasAttribute(ProjectAttributes attribute) => false;

      /// <summary>The program's profile, under which the object manager created the project.</summary>
      public bool GetProfile(out Profile profile, out string stProfileName)
      {
         var information = ComponentManager.Singleton.GetSystemInstance<IProfileInformation>();
         profile = information.Profile;
         stProfileName = information.ProfileName;
         return true;
      }
   }
}
