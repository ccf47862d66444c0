// Stand-in for the IDE platform's host interfaces: engine, managers and storages that the system
// instances answer (the host that loads the plug-in parts is not rebuilt). Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
   [ReleasedInterface]
   public partial interface IEngine
   {
      Views.IFrame Frame { get; }

      IMessageService MessageService { get; }

      IResourceManager ResourceManager { get; }
   }

   /// <summary>
   /// The engine with the installation's customization, the primary thread and its end.
   /// </summary>
   [ReleasedInterface]
   public interface IEngine3 : IEngine
   {
      IOEMCustomization OEMCustomization { get; }

      object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool async);

      event ExitingEventHandler Exiting;
   }

   [ReleasedDelegate]
   public delegate void ExitingEventHandler();

   /// <summary>
   /// The values that the installation's maker sets, by section and key.
   /// </summary>
   [ReleasedInterface]
   public interface IOEMCustomization
   {
      bool HasValue(string stSection, string stKey);

      object GetValue(string stSection, string stKey);
   }

   /// <summary>
   /// Hands out the resources that the plug-in assemblies embed.
   /// </summary>
   [ReleasedInterface]
   public partial interface IResourceManager
   {
      System.Drawing.Icon GetIcon(Type type, string stResourceName);
   }

   [ReleasedInterface]
   public partial interface IProgressCallback
   {
   }
}

namespace PELTELOR.ElreVia.Core.Views
{
   [ReleasedInterface]
   public interface IToolbarItemBase
   {
   }

   [ReleasedInterface]
   public interface ISeparatorToolbarItem : IToolbarItemBase
   {
   }

   [ReleasedInterface]
   public interface ISeparatorMenuItem : IMenuItemBase
   {
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface ILanguageModelManager
   {
   }

   [ReleasedInterface]
   public interface ICompilerVersionManager
   {
   }
}

namespace PELTELOR.ElreVia.Core.Messages
{
   [ReleasedInterface]
   public partial interface IMessageStorage
   {
   }

   public enum Severity
   {
      [ReleasedEnumMember]
      FatalError,
      [ReleasedEnumMember]
      Error,
      [ReleasedEnumMember]
      Warning,
      [ReleasedEnumMember]
      Information,
      [ReleasedEnumMember]
      Text,
      [ReleasedEnumMember]
      Comment,
      [ReleasedEnumMember]
      OverflowMessages,
      [ReleasedEnumMember]
      None,
      [ReleasedEnumMember]
      Exception,
      [ReleasedEnumMember]
      Log,
      [ReleasedEnumMember]
      StructureError,
      [ReleasedEnumMember]
      Abort,
      [ReleasedEnumMember]
      All,
      [ReleasedEnumMember]
      OptionalError,
      // The detail lines the GVL object (413) adds below a message.
      DetailedInfo,
      CustomSeverity,
      // Read by the cross-reference view (404).
      Informational = Information,
      // The names the safety checker (637) reports under: the same severities.
      FATAL = FatalError, Fatal = FatalError, ERROR = Error, WARNING = Warning,
      // The plain debug message of the safety online part (641).
      Mesg = Text,
      // The severity of the safety device's application messages (641).
      Application = 7400,
      // Named by the visual element repository (665).
      Info = Information,
   }
}

namespace PELTELOR.ElreVia.Core.Options
{
   [ReleasedInterface]
   public partial interface IOptionStorage
   {
   }

   [ReleasedInterface]
   public partial interface IFeatureSettingsManager
   {
   }

   [ReleasedInterface]
   public partial interface IOptionKey
   {
   }
}

namespace PELTELOR.ElreVia.Core.TargetSettings
{
   [ReleasedInterface]
   public partial interface ITargetSettingsManager
   {
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   [ReleasedInterface]
   public partial interface IOnlineManager
   {
   }
}

namespace PELTELOR.ElreVia.Core.Commands
{
   /// <summary>
   /// Metadata of a command line switch: a command line option without a value.
   /// </summary>
   [ReleasedInterface]
   public interface ICommandLineSwitchDescription : ICommandLineDescription
   {
   }
}
