/*
 * Tests saving trace objects to an XML archive and reading them back. One case is a trace made by
 * its factory in a project, with a configured record, variables and a diagram. Another is a trace
 * made without its wizard page. A record archive has newer values stripped to check the defaults
 * for older archives, and a legacy plotting table is turned into appearance settings.
 * SavedAndReadBack is the shared path: it writes with XmlArchiveWriter, removes elements from the
 * XML through XPath, and reads back with XmlArchiveReader.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.XmlArchive;
using _3S.ElreVia.TraceObject;
using Xunit;
using Trace = PELTELOR.ElreVia.TraceObject.TraceObject;

namespace TraceObject.Tests
{
   public class TraceObjectTests
   {
      private static readonly Guid TraceObjectFactoryTypeGuid = new Guid("{8AAB342B-2B2B-47c1-8735-10E4CF3C6D8E}");

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static TraceObjectTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TraceObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>Writes the object to an archive and reads it back; the omitted values are left out, as older versions wrote.</summary>
      private static T SavedAndReadBack<T>(T obj, params string[] stOmittedValues) where T : IArchivable
      {
         var stream = new MemoryStream();
         IArchiveWriter writer = new XmlArchiveWriter();
         writer.Initialize(stream, Encoding.UTF8);
         writer.Save(obj);
         // Rewound because XmlDocument.Load reads from the stream's current position, which is the
         // end after writing.
         stream.Position = 0;
         var archive = new XmlDocument();
         archive.Load(stream);
         foreach (string stValue in stOmittedValues)
            foreach (XmlNode node in archive.SelectNodes("//*[@Name='" + stValue + "']"))
               node.ParentNode.RemoveChild(node);
         var oldStream = new MemoryStream();
         archive.Save(oldStream);
         // Rewound for the same reason before the reader reads the edited XML.
         oldStream.Position = 0;
         IArchiveReader reader = new XmlArchiveReader();
         reader.Initialize(oldStream);
         return Assert.IsType<T>(reader.Load());
      }

      [Fact]
      public void TheFactoryCreatesATraceWhoseConfigurationIsSavedAndReadBack()
      {
         // The host creates the factory, shows its wizard page, creates the object and adds it to the project.
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(TraceObjectFactoryTypeGuid);
         Assert.NotNull(factory.WizardPage);
         var created = Assert.IsType<Trace>(factory.Create(new string[0]));
         // Added at the project root. "SpeedTrace" is expected back as the record name.
         Guid gdTrace = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), created, "SpeedTrace", -1);
         factory.ObjectCreated(nProject, gdTrace);

         var trace = (Trace)objectMgr.GetObjectToRead(nProject, gdTrace).Object;
         // The record is changed in memory on the object returned by GetObjectToRead and then
         // archived below.
         var record = (TraceRecord)trace.Record;
         record.stTaskName = "MainTask";
         record.uiBufferEntries = 500;
         record.uiEveryNCycles = 2;
         record.stTriggerVariable = "PLC_PRG.bStart";
         record.teTriggerEdge = TriggerEdge.Rising;
         record.RecordCondition = "PLC_PRG.bRecord";
         record.Resolution = EResolution.Microseconds;
         foreach (string stName in new[] { "PLC_PRG.rSpeed", "PLC_PRG.rTorque" })
         {
            ITraceVariable variable = trace.CreateTraceVariable();
            variable.stVariableName = stName;
            record.VariableList.Add(variable);
         }
         // Diagram 0 gets a variable made from VariableList[1], the torque variable. After
         // reading, GetVariable resolves it against the record again.
         record.Diagrams[0].Variables.Add(((TraceDiagramVariableCollection)record.Diagrams[0].Variables).CreateVar(record.VariableList[1]));

         var read = SavedAndReadBack(trace);

         var readRecord = (TraceRecord)read.Record;
         Assert.Equal("SpeedTrace", readRecord.stRecordName);
         Assert.Equal("MainTask", readRecord.stTaskName);
         Assert.Equal(500u, readRecord.uiBufferEntries);
         Assert.Equal(2u, readRecord.uiEveryNCycles);
         Assert.Equal("PLC_PRG.bStart", readRecord.stTriggerVariable);
         Assert.Equal(TriggerEdge.Rising, readRecord.teTriggerEdge);
         // Only the trigger variable bit is compared. The test set a variable and a rising edge
         // but no flags, and the bit is expected to be set after reading.
         Assert.Equal(TriggerFlags.TriggerVariable, readRecord.tfTriggerFlags & TriggerFlags.TriggerVariable);
         // Set through RecordCondition and read through stCondition; both carry the same condition
         // text.
         Assert.Equal("PLC_PRG.bRecord", readRecord.stCondition);
         Assert.Equal(EResolution.Microseconds, readRecord.Resolution);
         Assert.Equal(new[] { "PLC_PRG.rSpeed", "PLC_PRG.rTorque" }, readRecord.VariableList.Cast<ITraceVariable>().Select(v => v.stVariableName));
         ITraceDiagram diagram = Assert.Single(readRecord.Diagrams);
         // The single diagram has the default name "Diagram 1".
         Assert.Equal("Diagram 1", diagram.Name);
         Assert.Equal("PLC_PRG.rTorque", Assert.Single(diagram.Variables).GetVariable(readRecord).stVariableName);
      }

      [Fact]
      public void TheFactoryCreatesATraceInABatchWithoutShowingItsWizardPage()
      {
         // A batch or script command creates the object without the wizard page ever being shown.
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(TraceObjectFactoryTypeGuid);

         // WizardPage is never touched here, unlike the test above.
         var created = Assert.IsType<Trace>(factory.Create(new string[0]));
         Guid gdTrace = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), created, "BatchTrace", -1);
         factory.ObjectCreated(nProject, gdTrace);

         var record = (TraceRecord)((Trace)objectMgr.GetObjectToRead(nProject, gdTrace).Object).Record;
         // The record name comes from the name given to AddObject.
         Assert.Equal("BatchTrace", record.stRecordName);
         Assert.Equal("Diagram 1", Assert.Single(record.Diagrams).Name);
      }

      [Fact]
      public void ARecordOfAnOlderVersionGetsItsTriggerFlagAndPostTriggerSamples()
      {
         // Versions before 3.4.2 stored no samples after the trigger, versions before 3.5.1 no trigger
         // flags: a trigger variable without an edge is no active trigger.
         var record = new TraceRecord("Old") { stTriggerVariable = "PLC_PRG.bStart", teTriggerEdge = TriggerEdge.None, uiBufferEntries = 500, byTriggerPosition = 20 };

         // The version markers and the two newer values are removed, so the reader sees the
         // archive without them.
         var read = SavedAndReadBack(record, "WrittenWithVersionGE_V3420", "WrittenWithVersionGE_V3510", "TriggerFlags", "PostTriggerSamples");

         // Without stored flags and with edge None, the trigger variable bit stays clear.
         Assert.Equal(TriggerFlags.None, read.tfTriggerFlags & TriggerFlags.TriggerVariable);
         // With PostTriggerSamples removed, the reader supplies the value itself; for 500 entries
         // and trigger position 20, 100 is expected.
         Assert.Equal(100u, read.uiPostTriggerSamples);
      }

      [Fact]
      public void TheOldPlottingConfigurationOfARecordBecomesItsAppearance()
      {
         // An older version kept the axes in the plotting component's table.
         var source = new TraceRecord("Old");
         // One record's appearance is set here and turned into the legacy table by
         // GetLegacyPlotLibConfig, which a fresh trace's record then holds.
         IAxisSettings timeAxis = source.Appearance.TimeAxis;
         timeAxis.Mode = EAxisScaleMode.Automatic;
         timeAxis.MaxVal = 5000;
         timeAxis.GridColor = Color.Green;
         IAxisSettings yAxis = source.Appearance.YAxisCommon;
         yAxis.Mode = EAxisScaleMode.FixedSize;
         yAxis.MinVal = -100;
         yAxis.MaxVal = 100;
         yAxis.Description = "rpm";
         source.Appearance.Diagram = new DiagramSettings(Color.Black, Color.Beige);
         var trace = new Trace();
         trace.Record.htPlotLib = source.GetLegacyPlotLibConfig();

         var read = SavedAndReadBack(trace);

         IAppearanceSettings appearance = ((TraceRecord)read.Record).Appearance;
         Assert.Equal(EAxisScaleMode.Automatic, appearance.TimeAxis.Mode);
         Assert.Equal(5000, appearance.TimeAxis.MaxVal);
         Assert.Equal(Color.Green.ToArgb(), appearance.TimeAxis.GridColor.ToArgb());
         Assert.Equal(EAxisScaleMode.FixedSize, appearance.YAxisCommon.Mode);
         Assert.Equal(-100, appearance.YAxisCommon.MinVal);
         // Range 200 is MaxVal 100 minus MinVal -100.
         Assert.Equal(200, appearance.YAxisCommon.Range);
         Assert.Equal("rpm", appearance.YAxisCommon.Description);
         // Compared as ARGB, because Color equality also compares whether a color is named, so
         // Color.Black and a color read back from numbers would not be equal.
         Assert.Equal(Color.Black.ToArgb(), appearance.Diagram.BgColor.ToArgb());
         // After reading, the legacy table is empty, its content now living in the appearance
         // settings.
         Assert.Empty(read.Record.htPlotLib);
      }
   }
}
