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

      /// <summary>
      /// A translation file in gettext form: escaped backslashes and quotes read back as one
      /// character, and a last line cut short after its first quote is left out.
      /// </summary>
      [Fact]
      public void LocalizeProjectCommandReadsEscapedTextsAndSkipsATruncatedLine()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(LocalizationManagerTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         string stDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
         Directory.CreateDirectory(stDir);
         TestProjectManager.ProjectPath = Path.Combine(stDir, "Test.project");
         string stFile = Path.Combine(stDir, "Test-de-DE.po");
         File.WriteAllText(stFile, "msgid \"\"\nmsgstr \"\"\n\"Language: de_DE\\n\"\n\nmsgid \"C:\\\\Data \\\"x\\\"\"\nmsgstr \"D:\\\\Daten \\\"x\\\"\"\n\nmsgid \"Stop\n");
         var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{05446CCF-CA2D-4812-8901-12C42B85B7F9}"));

         command.ExecuteBatch(new[] { stFile });

         ILocalizationManager manager = ComponentManager.Singleton.GetSystemInstance<ILocalizationManager>();
         Assert.Equal(@"D:\Daten ""x""", manager.GetLocalization(@"C:\Data ""x"""));
         Assert.Equal("Stop", manager.GetLocalization("Stop"));
         Directory.Delete(stDir, true);
      }
   }
}
