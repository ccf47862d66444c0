using System;
using System.IO;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectLocalization;
using Xunit;

namespace ProjectLocalization.Tests
{
   public class LocalizationManagerTests
   {
      /// <summary>
      /// Job: "Localize project" with a translation file. The component manager creates the command by
      /// its type guid; it hands the file to the localization manager (the plug-in's system instance),
      /// which then answers the file's culture and translations.
      /// </summary>
      [Fact]
      public void LocalizeProjectCommandReadsTranslationFile()
      {
         // The plug-ins (this part and the parts it references) sit beside the tests.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(LocalizationManagerTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         string stDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
         Directory.CreateDirectory(stDir);
         TestProjectManager.ProjectPath = Path.Combine(stDir, "Test.project");
         string stFile = Path.Combine(stDir, "Test.de.po");
         File.WriteAllText(stFile, "msgid \"\"\nmsgstr \"\"\n\"Language: de_DE\\n\"\n\nmsgid \"Start\"\nmsgstr \"Anfang\"\n");
         var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{05446CCF-CA2D-4812-8901-12C42B85B7F9}"));

         command.ExecuteBatch(new[] { stFile });

         ILocalizationManager manager = ComponentManager.Singleton.GetSystemInstance<ILocalizationManager>();
         Assert.Equal("de-DE", manager.Culture.Name);
         Assert.Equal("Anfang", manager.GetLocalization("Start"));
         Assert.Equal("Stop", manager.GetLocalization("Stop"));
         Assert.True(manager.IsLocalizationActive);
         Directory.Delete(stDir, true);
      }
   }
}
