using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts.Loader;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace Essential.Tests
{
   public class EssentialPluginTests
   {
      private static readonly Guid application = Guid.NewGuid();

      /// <summary>The plug-ins (this part and the parts it uses) sit beside the tests.</summary>
      static EssentialPluginTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(EssentialPluginTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static ILanrovelEssential Essential => ComponentManager.Singleton.GetSystemInstance<ILanrovelEssential>();

      private static DirectoryInfo NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Essential." + Path.GetRandomFileName()));

      private static string WriteFile(DirectoryInfo folder, string stName, string stContent)
      {
         string path = Path.Combine(folder.FullName, stName);
         File.WriteAllText(path, stContent);
         return path;
      }

      /// <summary>
      /// A file handler of a plug-in (cam tables, firmware, ...): its configuration file and
      /// files in the project folder, a safety variant where a file has one, and target names
      /// in the given directory.
      /// </summary>
      private static IFilesHandler FileHandler(string configFile, string[] files, Dictionary<string, string> safetyFiles)
      {
         var handler = new Mock<IFilesHandler>();
         handler.Setup(h => h.GetPlcProjectConfigurationFileName(application)).Returns(configFile);
         handler.Setup(h => h.GetAllFileNamesFromApplication(application)).Returns(() => files.Select(f => new FileInformation(Guid.Empty, f)).ToList());
         handler.Setup(h => h.GetFullTargetFileName(It.IsAny<string>(), It.IsAny<string>(), application))
            .Returns((string dir, string file, Guid _) => Path.Combine(dir, "Boot", "T_" + Path.GetFileName(file)));
         bool exists;
         handler.Setup(h => h.GetNewSafetyFileName(It.IsAny<string>(), out exists))
            .Returns(new SafetyFileName((string file, out bool safetyExists) =>
            {
               safetyExists = safetyFiles.TryGetValue(file, out string safety);
               return safety;
            }));
         return handler.Object;
      }

      private delegate string SafetyFileName(string file, out bool safetyExists);

      // The host creates the Essential plug-in as its system instance; a plug-in's file handler
      // hands its files to the plug-in's loader, which writes them into the boot project's folder
      // under their target names, a file's safety variant in its place.
      [Fact]
      public void TheHostCreatedLoaderWritesAHandlersFilesIntoTheBootProject()
      {
         Assert.Equal("Lanrovel.PlcDesigner.Essential.Plugin.plugin", Essential.GetType().FullName);
         DirectoryInfo project = NewFolder();
         DirectoryInfo boot = NewFolder();
         string config = WriteFile(project, "app.cfg", "config");
         string table = WriteFile(project, "table.dat", "table");
         string parameters = WriteFile(project, "para.dat", "parameters");
         string safeParameters = WriteFile(project, "para.safe", "safe parameters");

         IFilesHandler handler = FileHandler(config, new[] { table, parameters }, new Dictionary<string, string> { { parameters, safeParameters } });
         Assert.True(Essential.DownUploadManager.CreateFilesForBootProject(handler, application, null, boot.FullName, "Boot"));

         Assert.Equal("config", File.ReadAllText(Path.Combine(boot.FullName, "Boot", "T_app.cfg")));
         Assert.Equal("table", File.ReadAllText(Path.Combine(boot.FullName, "Boot", "T_table.dat")));
         Assert.Equal("safe parameters", File.ReadAllText(Path.Combine(boot.FullName, "Boot", "T_para.dat")));
      }

      // Without its configuration file a handler has nothing for the boot project: the folder is
      // made, but no file is written.
      [Fact]
      public void WithoutTheConfigurationFileNoBootProjectFileIsWritten()
      {
         DirectoryInfo project = NewFolder();
         DirectoryInfo boot = NewFolder();
         string table = WriteFile(project, "table.dat", "table");

         IFilesHandler handler = FileHandler(Path.Combine(project.FullName, "missing.cfg"), new[] { table }, new Dictionary<string, string>());
         Assert.False(Essential.DownUploadManager.CreateFilesForBootProject(handler, application, null, boot.FullName, "Boot"));

         Assert.Empty(Directory.GetFiles(Path.Combine(boot.FullName, "Boot")));
      }
   }
}
