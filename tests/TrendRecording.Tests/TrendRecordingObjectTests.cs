using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.XmlArchive;
using Xunit;

namespace TrendRecording.Tests
{
   public class TrendRecordingObjectTests
   {
      private static readonly Guid TrendRecordingManagerFactoryTypeGuid = new Guid("{34AD0A92-5D7A-49E3-B702-9FBCDE8DCCD5}");
      private static readonly Guid TrendRecordingFactoryTypeGuid = new Guid("{C0276A0A-2E1D-4017-8519-63C88BE435FB}");

      static TrendRecordingObjectTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TrendRecordingObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // As at the host's start, the target settings provider is told that all system instances are there: it then
         // registers the settings it knows.
         ((ISystemInstanceRequiresInitialization)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>()).OnAllSystemInstancesAvailable();
      }

      private static IObjectFactory Factory(Guid typeGuid) => Assert.IsAssignableFrom<IObjectFactory>(ComponentManager.Singleton.CreateInstance(typeGuid));

      /// <summary>The trend record list goes below an application made for the test, once; a trend record below the
      /// list (and nowhere else); the record's recording settings come back from the project archive.</summary>
      [Fact]
      public void ATrendRecordBelowItsListUnderAnApplicationKeepsItsRecordingSettings()
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         var application = new TestApplication();
         Guid gdApplication = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), application, "Application", -1);

         IObjectFactory listFactory = Factory(TrendRecordingManagerFactoryTypeGuid);
         Assert.True(listFactory.AcceptsParentObject(objectMgr.GetObjectToRead(nProject, gdApplication).Object));
         var list = Assert.IsAssignableFrom<ITrendRecordingManagerObject>(listFactory.Create());
         Guid gdList = objectMgr.AddObject(nProject, gdApplication, Guid.NewGuid(), list, "TrendRecordList", -1);
         // One list per application.
         Assert.False(listFactory.AcceptsParentObject(objectMgr.GetObjectToRead(nProject, gdApplication).Object));

         IObjectFactory recordFactory = Factory(TrendRecordingFactoryTypeGuid);
         Assert.False(recordFactory.AcceptsParentObject(objectMgr.GetObjectToRead(nProject, gdApplication).Object));
         Assert.True(recordFactory.AcceptsParentObject(objectMgr.GetObjectToRead(nProject, gdList).Object));
         // Created as a batch or script creates it (the wizard's creation names the trace packet, whose class, 663's,
         // is out for now).
         var record = Assert.IsAssignableFrom<ITrendRecordingObject4>(recordFactory.Create(new string[0]));
         // A new record keeps 10 variables, in a storage of 16 MB.
         Assert.Equal(10, record.MaxNumberOfVariables);
         record.RecordingMode = ETrendRecordingMode.interval;
         record.IntervalTimeValue = 250;
         record.IntervalTimeUnit = ETimeUnits.Milliseconds;
         record.MeasureSlowdownFactor = "PLC_PRG.iFactor";
         Guid gdRecord = objectMgr.AddObject(nProject, gdList, Guid.NewGuid(), record, "Trend", -1);

         var stored = Assert.IsAssignableFrom<ITrendRecordingObject4>(objectMgr.GetObjectToRead(nProject, gdRecord).Object);
         var stream = new MemoryStream();
         IArchiveWriter writer = new XmlArchiveWriter();
         writer.Initialize(stream, Encoding.UTF8);
         writer.Save((IArchivable)stored);
         stream.Position = 0;
         IArchiveReader reader = new XmlArchiveReader();
         reader.Initialize(stream);
         var read = Assert.IsAssignableFrom<ITrendRecordingObject4>(reader.Load());

         Assert.Equal("PLC_PRG.iFactor", read.MeasureSlowdownFactor);
         Assert.Equal(ETrendRecordingMode.interval, read.RecordingMode);
         Assert.Equal(250U, read.IntervalTimeValue);
         Assert.Equal(ETimeUnits.Milliseconds, read.IntervalTimeUnit);
         Assert.Equal(10, read.MaxNumberOfVariables);
         var limit = Assert.IsAssignableFrom<IStorageSizeLimit>(read.Limit);
         Assert.Equal(16UL, limit.Size);
         Assert.Equal(StorageSizeUnit.MB, limit.Unit);
      }
   }
}
