// Stand-in for the IDE platform's interfaces that the application object (part 122) names and that no part
// declares: compiler, language-model and manager versions, multiple-instance injection. The host is not rebuilt. Called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>Objects of this type are not stored with the project.</summary>
   [ReleasedInterface]
   public interface ITransientObject { }
   [ReleasedInterface]
   public partial interface IHiddenObjectAdorner { }
}

namespace PELTELOR.ElreVia.Core.Online
{
   [ReleasedInterface]
   public interface IOnlineManager6 : IOnlineManager
   {
      event AfterApplicationDownloadEventHandler AfterApplicationDownload;
      event BeforeApplicationLogoutEventHandler BeforeApplicationLogout;
      IOnlineApplication GetApplication(Guid guidApplication);
   }
}

namespace PELTELOR.ElreVia.Core.TargetSettings
{
   [ReleasedInterface]
   public interface ITargetSettingsManager2 : ITargetSettingsManager { }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public partial interface ICompilerVersionManager7 : ICompilerVersionManager6 { }
   [ReleasedInterface]
   public partial interface IPreCompileContext9 : IPreCompileContext { }
   [ReleasedInterface]
   public interface IPrecompileScope2 : IPrecompileScope, IScope
   {
      ISignature FindSignatureGlobal(IExpression nameExpression);
   }
   [ReleasedInterface]
   public partial interface ILanguageModel
   {
      ILMApplication LMApplication { get; }
   }
   [ReleasedInterface]
   public partial interface ILanguageModelBuilder
   {
      ILanguageModel CreateLanguageModelOfXml(string stXml, ILanguageModel baseModel);
   }
   [ReleasedInterface]
   public interface IStructuredLanguageModelProvider
   {
      /// <summary>The object's language model, built with the host's builder (as the compiler asks it).</summary>
      ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder);
   }
   [ReleasedInterface]
   public interface ILanguageModelProviderBuildPropertiesControl2 { }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   [ReleasedInterface]
   public partial interface ILanguageModelUtilities2 { }
}

namespace PELTELOR.ElreVia.Core
{
   /// <summary>A handler of a generic interface extension event.</summary>
   public delegate void GenericEventDelegate(string stEvent, System.Xml.XmlDocument eventData);
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public delegate void CompileEventHandler(object sender, CompileEventArgs e);

   /// <summary>Tells which application is compiled.</summary>
   public class CompileEventArgs : EventArgs
   {
      public CompileEventArgs(Guid applicationGuid)
      {
         ApplicationGuid = applicationGuid;
      }

      public Guid ApplicationGuid { get; }
   }
}
