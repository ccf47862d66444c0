// The safety editors' colour and icon sets and the services that hand them and the editor's command
// handling out, written from their callers in 639 (its DefaultSafetyColorsProvider fills the sets, its
// EditorService carries the commands); and the safety version service the code writer asks for its version.
using System.Drawing;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Safety
{
   /// <summary>The colours the safety editors paint with.</summary>
   [ReleasedClass]
   public class SafetyColors
   {
      public Color SafetyColorLight { get; set; }
      public Color SafetyColorStandard { get; set; }
      public Color SafetyColorDark { get; set; }
      public Color SafetyColorDarkDark { get; set; }
      public Color SafetyColorInvalidAssignment { get; set; }
      public Color SafetyColorEditChanged { get; set; }
      public Color SafetyColorEditAdded { get; set; }
      public Color SafetyColorEditInserted { get; set; }
      public Color SafetyColorEditDeleted { get; set; }
      public Color SafetyColorWarning { get; set; }
      public Color SafetyColorOkay { get; set; }
      public Color SafetyColorOnlineDeviceStateSafe { get; set; }
      public Color SafetyColorOnlineDeviceStateUnsafe { get; set; }
   }

   /// <summary>The icons the safety objects and editors show.</summary>
   [ReleasedClass]
   public class SafetyIcons
   {
      public Icon SafetyIconLogic { get; set; }
      public Icon SafetyIconApplication { get; set; }
      public Icon SafetyIconApplicationLarge { get; set; }
      public Icon SafetyIconTask { get; set; }
      public Icon SafetyIconTaskLarge { get; set; }
      public Icon SafetyIconNWL { get; set; }
      public Icon SafetyIconNWLBasic { get; set; }
      public Icon SafetyIconNWLExtended { get; set; }
      public Icon SafetyIconPou { get; set; }
      public Icon SafetyIconPouLarge { get; set; }
      public Icon SafetyIconGvlIos { get; set; }
      public Icon SafetyIconGvl { get; set; }
      public Icon SafetyIconModule { get; set; }
      public Icon SafetyIconModuleLarge { get; set; }
      public Icon SafetyIconIoGroups { get; set; }
      public Icon SafetyIconInsertVariable { get; set; }
      public Icon SafetyIconNetVarReceiver { get; set; }
      public Icon SafetyIconNetVarSender { get; set; }
   }

   /// <summary>Hands out the safety colour and icon sets.</summary>
   [ReleasedInterface]
   public interface ISafetyColorsProvider
   {
      SafetyColors Colors { get; }

      SafetyIcons Icons { get; }
   }

   /// <summary>Carries the standard commands that the safety editors take over.</summary>
   [ReleasedInterface]
   public interface IEditorService
   {
      bool CommandIsVisible(bool bContextMenu, ICommand originalCommand);

      void CommandExecuteBatch(string[] arguments, ICommand originalCommand);
   }
}

namespace PELTELOR.ElreVia.SafetyVersion
{
   /// <summary>The version of the safety extension, as the code writer and the application object show it.</summary>
   [ReleasedInterface]
   public interface ISafetyVersionService
   {
      string GetPartialVersionString();

      string GetFullVersionString();
   }
}
