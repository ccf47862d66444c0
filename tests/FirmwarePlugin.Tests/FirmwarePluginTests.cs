using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using Lanrovel.PlcDesigner.Essential.Contracts.Loader;
using Lanrovel.PlcDesigner.Firmware.Contracts;
using Lanrovel.PlcDesigner.Firmware.Plugin.FileHandler;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace FirmwarePlugin.Tests
{
   public class FirmwarePluginTests
   {
      // The host hands out the firmware plug-in as ILanrovelFirmware; the LES device editor takes its
      // firmware page and its combined firmware/parameter-set page from it.
      [Fact]
      public void TheHostFindsTheFirmwarePlugInAndItHandsOutTheFirmwarePages()
      {
         ILanrovelFirmware firmware = ComponentManager.Singleton.GetSystemInstance<ILanrovelFirmware>();

         Assert.Equal("Firmware", firmware.GetFirmwareSelectionCtrl(null).PageName);
         Assert.Equal("Firmware/Parameter set", firmware.GetFirmwareParSetSelectionCtrl(null).PageName);
      }

      // Before a download the file handler reads the controller's firmware config file: only the
      // project's firmware files that the controller does not list are queued.
      [Fact]
      public void OnlyFirmwareFilesTheControllersConfigFileDoesNotListAreQueuedForDownload()
      {
         IFilesHandler handler = new FirmwareFiles();
         var project = new List<FileInformation> { new FileInformation(Guid.NewGuid(), "FwA.bin"), new FileInformation(Guid.NewGuid(), "FwB.tar.gz.pkg") };
         var download = new FilesDownloadInformation();

         handler.GetFileNamesForDownloading(ConfigFile("FwA.bin"), "FwDlConfig.cfrm", project, download, new List<ushort>());

         Assert.Equal(new[] { "FwB.tar.gz.pkg" }, download.FileNamesForDownload.ConvertAll(f => f.FileName));
         Assert.Equal(FileInformation.FileChangedType.NewFile, download.FileNamesForDownload[0].ChangedType);
      }

      // A firmware package (.tar.gz) holds the .pkg that goes to the controller; its path inside the
      // package is what the device keeps as its firmware file.
      [Fact]
      public void ThePkgInsideAFirmwarePackageIsFound()
      {
         string folder = Path.Combine(Path.GetTempPath(), "PD7Tests" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(folder);
         string package = Path.Combine(folder, "FwX.tar.gz");
         using (var tar = new TarOutputStream(new GZipOutputStream(File.Create(package)), Encoding.UTF8))
         {
            foreach (string name in new[] { "readme.txt", "FwX.pkg" })
            {
               byte[] content = Encoding.ASCII.GetBytes("firmware " + name);
               TarEntry entry = TarEntry.CreateTarEntry(name);
               entry.Size = content.Length;
               tar.PutNextEntry(entry);
               tar.Write(content, 0, content.Length);
               tar.CloseEntry();
            }
         }

         Assert.Equal(Path.Combine("FwX.tar.gz", "FwX.tar", "FwX.pkg"), FirmwareFiles.GetPkgPath(package));
         Directory.Delete(folder, true);
      }

      /// <summary>A firmware config file as the controller keeps it, one entry per file name.</summary>
      private static MemoryStream ConfigFile(params string[] fileNames)
      {
         var stream = new MemoryStream();
         var writer = new BinaryWriter(stream);
         writer.Write(1u);
         writer.Write(0u);
         writer.Write((uint)fileNames.Length);
         ushort node = 1;
         foreach (string fileName in fileNames)
         {
            writer.Write((ushort)(16 + fileName.Length + 1));
            writer.Write((ushort)3);
            writer.Write((ushort)1);
            writer.Write((uint)node++);
            foreach (ushort part in new ushort[] { 1, 2, 3, 4 })
               writer.Write(part);
            writer.Write(Encoding.ASCII.GetBytes(fileName));
            writer.Write((byte)0);
         }
         return stream;
      }
   }
}
