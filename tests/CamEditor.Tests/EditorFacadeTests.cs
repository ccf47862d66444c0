using System;
using System.IO;
using System.Reflection;
using System.Text;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Model;
using Xunit;

namespace CamEditor.Tests
{
   public class EditorFacadeTests
   {
      // The host's program folder, where the build puts the facade beside the plug-in.
      static EditorFacadeTests()
      {
         CamEditorDefinitions.ApplicationPath = Path.GetDirectoryName(typeof(CamEditorView).Assembly.Location);
      }

      /// <summary>
      /// A track file in the layout the editor facade's parser reads: version and revision words,
      /// the header, the curve section (x 0..360 deg, y -10..50 mm, 21 segments, 100 points), the
      /// tappet section, and the CRC-32 (reflected polynomial, all-ones seed, no final inversion)
      /// of everything between the leading words and the checksum.
      /// </summary>
      internal static byte[] TrackFile(bool curve, bool tappet)
      {
         var stream = new MemoryStream();
         var writer = new BinaryWriter(stream);
         writer.Write(1u);
         writer.Write(0u);
         writer.Write(72u);
         writer.Write(Guid.NewGuid().ToByteArray());
         writer.Write(1700000000u);
         writer.Write(72u);
         writer.Write(Encoding.ASCII.GetBytes("Lift".PadRight(32, '\0')));
         writer.Write((curve ? 1u : 0u) | (tappet ? 2u : 0u));
         if (curve)
         {
            writer.Write(0.0);
            writer.Write(360.0);
            writer.Write(Encoding.ASCII.GetBytes("deg".PadRight(16, '\0')));
            writer.Write(-10.0);
            writer.Write(50.0);
            writer.Write(Encoding.ASCII.GetBytes("mm".PadRight(16, '\0')));
            writer.Write(1.5);
            writer.Write(1);
            writer.Write(Encoding.Unicode.GetBytes("Lift".PadRight(32, '\0')));
            writer.Write(1u);
            writer.Write(0u);
            writer.Write(1u);
            writer.Write(21u);
            writer.Write(100u);
         }
         if (tappet)
         {
            writer.Write(12u);
         }
         byte[] body = stream.ToArray();
         uint crc = 0xFFFFFFFFu;
         for (int i = 8; i < body.Length; i++)
         {
            crc ^= body[i];
            for (int bit = 0; bit < 8; bit++)
            {
               crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
         }
         writer.Write(crc);
         return stream.ToArray();
      }

      // The checker that 149's factory loads from the facade's file reads a track file whose
      // checksum holds, and refuses it once a byte under the checksum changes.
      [Fact]
      public void TheTrackFileCheckerAcceptsAGoodFileAndRefusesABrokenChecksum()
      {
         ITrackFileChecker checker = CamEditorFacadeFactory.CreateNewTrackFileChecker();
         Assert.Equal("Lanrovel.Motion.Implementations.EditorFacade.Data.TrackFileChecker", checker.GetType().FullName);

         checker.Read(TrackFile(curve: true, tappet: false));

         Assert.False(checker.ReadError);
         Assert.True(checker.IsCurveContentAvailable);
         Assert.False(checker.IsTappetContentAvailable);
         Assert.Equal(360.0, checker.Xmax);
         Assert.Equal("mm", checker.YUnit);
         Assert.True(checker.IsSegmentBased);
         Assert.Equal(21u, checker.SegmentCount);
         Assert.Equal(1700000000u, checker.TimeCode);

         byte[] broken = TrackFile(curve: true, tappet: false);
         broken[100] ^= 0x01;
         checker = CamEditorFacadeFactory.CreateNewTrackFileChecker();
         checker.Read(broken);
         Assert.True(checker.ReadError);
         Assert.False(checker.IsCurveContentAvailable);

         checker.Read(new byte[12]);
         Assert.True(checker.ReadError);
      }

      // A tappet track takes its tappet count from its file through the checker; a cam-only file
      // leaves its default.
      [Fact]
      public void ATappetTrackReadsItsTappetCountFromItsFile()
      {
         var withTappets = new TappetTrack();
         withTappets.FileContent = TrackFile(curve: false, tappet: true);
         withTappets.InitializeFromFileContent();
         Assert.Equal(12, withTappets.ActualAddedTappetCount);
      }

      // The plug-in's cam editor view gets its facade from 149's factory, which loads it from the
      // facade's file by its type name; the facade's status panel, where a cam opens, reads its text
      // from the facade's resources, whose names are hidden, so the opening stops there.
      [Fact]
      public void TheCamEditorViewGetsTheFacadeFromItsFile()
      {
         var view = new CamEditorView(MotionObjectType.Cam);
         var facade = (ICamEditorFacade)typeof(CamEditorView).GetField("editorFacade", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);

         Assert.Equal("Lanrovel.Motion.Implementations.EditorFacade.View.CamEditorFacade", facade.GetType().FullName);
         Assert.Equal(Path.Combine(CamEditorDefinitions.ApplicationPath, "Lanrovel.Motion.Implementations.EditorFacade.dll"), facade.GetType().Assembly.Location);
         Assert.NotNull(facade.CreateCamWrapperControl);
         Assert.False(facade.CamEditorPanelExists);
         Assert.True(facade.IsReloadPossible());
         var stop = Assert.Throws<InvalidOperationException>(() => facade.CreateInterimPanelIfNotExisting());
         Assert.StartsWith("Hidden string table missing", stop.Message);
      }

      // The PLC data check opens the cam in an editor session that the facade's session loader
      // creates from the presenter module the build lays out beside the facade: the track is loaded
      // from its storage in the PLC's axes and saved back as a track file that the checker reads
      // with the new ranges; a file whose checksum fails stops the check, and nothing is saved.
      [Fact]
      public void ThePlcDataCheckOpensTheCamInTheEditorSessionAndSavesItsTrackFile()
      {
         IDataFacade dataFacade = CamEditorFacadeFactory.CreateNewDataFacade();
         var storage = new CountingStorage(TrackFile(curve: true, tappet: false));

         IValidationHandle handle = Check(dataFacade, storage);
         dataFacade.SavePlcData(handle, TrackType.Cam, new IDataStorageHandler[] { storage });

         Assert.True(handle.ValidationResult);
         Assert.Equal(1, storage.Saves);
         ITrackFileChecker checker = CamEditorFacadeFactory.CreateNewTrackFileChecker();
         checker.Read(storage.Content);
         Assert.False(checker.ReadError);
         Assert.Equal(720.0, checker.Xmax);
         Assert.Equal(80.0, checker.Ymax);
         Assert.Equal("mm", checker.YUnit);
         Assert.Equal(21u, checker.SegmentCount);
         Assert.Equal((int)checker.TimeCode, storage.TimeCode);

         byte[] broken = TrackFile(curve: true, tappet: false);
         broken[100] ^= 0x01;
         var brokenStorage = new CountingStorage(broken);
         handle = Check(dataFacade, brokenStorage);
         dataFacade.SavePlcData(handle, TrackType.Cam, new IDataStorageHandler[] { brokenStorage });
         Assert.False(handle.ValidationResult);
         Assert.Equal(0, brokenStorage.Saves);

         // A cam without a file yet opens as an empty track; its first save writes its file.
         var newStorage = new CountingStorage(new byte[0]);
         handle = Check(dataFacade, newStorage);
         dataFacade.SavePlcData(handle, TrackType.Cam, new IDataStorageHandler[] { newStorage });
         checker.Read(newStorage.Content);
         Assert.False(checker.ReadError);
         Assert.Equal("deg", checker.XUnit);
         Assert.Equal(0u, checker.SegmentCount);
      }

      private static IValidationHandle Check(IDataFacade dataFacade, IDataStorageHandler storage)
      {
         return dataFacade.ValidatePlcData(true, TrackType.Cam, new[] { storage }, true, 1.0, 0, 720, "deg", -10, 80, "mm", DataModel.Segments, PointDistribution.Equidistant, 100, 20, 1, new System.Collections.Generic.List<string> { "Lift" }, new System.Collections.Generic.List<int>());
      }

      private sealed class CountingStorage : IDataStorageHandler
      {
         internal int Saves;
         internal byte[] Content;
         internal int TimeCode;
         internal CountingStorage(byte[] content) => Content = content;
         public void Save(byte[] data, int timeCode) { Saves++; Content = data; TimeCode = timeCode; }
         public void Save(byte[] data, int timeCode, int requiredPointsCount) => Save(data, timeCode);
         public byte[] Load() => Content;
         public void Flush() { }
         public int LastWrittenChecksum => 0;
         public int LastWrittenTimeCode => 0;
         public bool IsDataSavingAllowed => true;
         public IEditorDataObject EditorDataObject => null;
      }
   }
}
