// Test helper: the host services that the data model's dependency bag asks for beside those of the
// repository's tests (the IDE host is not rebuilt); none of their members is reached by these jobs.
using System;
using ELREVIA.CommunicationManager;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace OpcUaDataModel.Tests
{
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider : ILMServiceProvider
   {
      ILMCachingService ILMServiceProvider.CachingService { get => throw new NotSupportedException(); }
      ILMDownloadedApplicationService ILMServiceProvider.DownloadedApplicationService { get => throw new NotSupportedException(); }
      ILMCreatorService ILMServiceProvider.CreatorService { get => throw new NotSupportedException(); }
      ILMPreCompileService ILMServiceProvider.PreCompileService { get => throw new NotSupportedException(); }
      ILMCompileService ILMServiceProvider.CompileService { get => throw new NotSupportedException(); }
      ILMLanguageModelProviderService ILMServiceProvider.LanguageModelProviderService { get => throw new NotSupportedException(); }
      ILMPreCompileSmartCodingService ILMServiceProvider.PreCompileSmartCodingService { get => throw new NotSupportedException(); }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.IBuildProperty2")]
   public class TestBuildProperty : IBuildProperty2
   {
      public bool EnableSystemCall { get; set; }
      public bool LinkAlways { get; set; }
      public bool ExcludeFromBuild { get; set; }
      public bool External { get; set; }
      public string CompilerDefines { get; set; }
   }

   [SystemInterface("ELREVIA.CommunicationManager.ICommunicationManager")]
   public class TestCommunicationManager : ICommunicationManager
   {
   }
}
