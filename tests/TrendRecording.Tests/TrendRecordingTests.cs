using System;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using System.Windows.Forms;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.XmlArchive;
using Xunit;
using _3S.ElreVia.ProjectCompare;

namespace TrendRecording.Tests
{
   public class TrendRecordingTests
   {
      private static readonly Guid CountRecordsLimitTypeGuid = new Guid("{C8240798-5E24-4ECB-BB4F-B7C7A766C414}");
      private static readonly Guid StorageSizeLimitTypeGuid = new Guid("{852D9F11-9705-4F18-A8B2-2505AFBD9BF1}");
      private static readonly Guid NoLimitTypeGuid = new Guid("{AE2496D7-9F83-4F98-820E-9A5FA48827B8}");
      private static readonly Guid TrendRecordingDiffViewerTypeGuid = new Guid("{54047696-57AE-453E-B304-1123894D3399}");
      private static readonly Guid TrendRecordingViewFactoryTypeGuid = new Guid("{B92DA5F2-BDE1-4AFC-9DE9-2BAA3E23CAD4}");
      private static readonly Guid TrendRecordingTypeGuid = new Guid("{ABF325DA-EDEF-4010-9B49-0DE4EC1BB653}");
      private static readonly Guid TrendStorageConfiguratorTypeGuid = new Guid("{B6A246FF-EA70-4361-80F0-F4ED65C5A4C3}");

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static TrendRecordingTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TrendRecordingTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static T SavedAndReadBack<T>(T obj) where T : IArchivable
      {
         var stream = new MemoryStream();
         IArchiveWriter writer = new XmlArchiveWriter();
         writer.Initialize(stream, Encoding.UTF8);
         writer.Save(obj);
         stream.Position = 0;
         IArchiveReader reader = new XmlArchiveReader();
         reader.Initialize(stream);
         return (T)reader.Load();
      }

      /// <summary>The host creates a trend storage's record-count limit by its type guid; the count a recording
      /// keeps is saved with the project archive and read back.</summary>
      [Fact]
      public void TheHostCreatesARecordCountLimitWhoseCountIsSavedAndReadBack()
      {
         var limit = Assert.IsAssignableFrom<ICountRecordsLimit>(ComponentManager.Singleton.CreateInstance(CountRecordsLimitTypeGuid));
         limit.CountRecords = 250000;

         var read = Assert.IsAssignableFrom<ICountRecordsLimit>(SavedAndReadBack((IArchivable)limit));

         Assert.NotSame(limit, read);
         Assert.Equal(250000UL, read.CountRecords);
         Assert.Equal(FileLimit.CountRecordsLimited, read.Type);
      }

      /// <summary>A storage-size limit starts in kilobytes; size and unit set for a recording come back from the
      /// archive, and each kind of limit tells its own kind.</summary>
      [Fact]
      public void AStorageSizeLimitKeepsItsSizeAndUnitAndEachLimitTellsItsKind()
      {
         var limit = Assert.IsAssignableFrom<IStorageSizeLimit>(ComponentManager.Singleton.CreateInstance(StorageSizeLimitTypeGuid));
         Assert.Equal(StorageSizeUnit.KB, limit.Unit);
         limit.Size = 12;
         limit.Unit = StorageSizeUnit.MB;

         var read = Assert.IsAssignableFrom<IStorageSizeLimit>(SavedAndReadBack((IArchivable)limit));

         Assert.Equal(12UL, read.Size);
         Assert.Equal(StorageSizeUnit.MB, read.Unit);
         Assert.Equal(FileLimit.SizeLimited, read.Type);
         var none = Assert.IsAssignableFrom<IFileLimit>(ComponentManager.Singleton.CreateInstance(NoLimitTypeGuid));
         Assert.Equal(FileLimit.NoLimit, none.Type);
      }

      /// <summary>The host creates the trend recording editor's (656) compare viewer factory by its type guid; it takes
      /// a trend recording compared on its own, and neither one with embedded objects nor another kind of object.</summary>
      [Fact]
      public void TheHostCreatesTheTrendRecordingCompareViewerWhichTakesATrendRecordingOnItsOwnOnly()
      {
         var factory = Assert.IsAssignableFrom<IEmbeddedDiffViewerFactory>(ComponentManager.Singleton.CreateInstance(TrendRecordingDiffViewerTypeGuid));

         Assert.True(factory.AcceptsObjectType(typeof(ITrendRecordingObject4), null));
         Assert.True(factory.AcceptsObjectType(typeof(ITrendRecordingObject4), new Type[0]));
         Assert.False(factory.AcceptsObjectType(typeof(ITrendRecordingObject4), new[] { typeof(IStorageSizeLimit) }));
         Assert.False(factory.AcceptsObjectType(typeof(ICountRecordsLimit), null));
      }

      /// <summary>The host creates the trend recording editor's (656) view factory by its type guid; it takes a trend
      /// recording, not another kind of object, and the view it creates opens in a window (under xvfb).</summary>
      [Fact]
      public void TheHostCreatesTheTrendRecordingViewFactoryWhoseViewOpensForATrendRecording()
      {
         var factory = Assert.IsAssignableFrom<IModelessEditorViewFactory>(ComponentManager.Singleton.CreateInstance(TrendRecordingViewFactoryTypeGuid));
         Assert.True(factory.AcceptsObjectType(typeof(ITrendRecordingObject4), null));
         Assert.False(factory.AcceptsObjectType(typeof(ICountRecordsLimit), null));

         var view = Assert.IsAssignableFrom<Control>(factory.Create());
         using (var form = new Form())
         {
            view.Dock = DockStyle.Fill;
            form.Controls.Add(view);
            form.Show();
            Application.DoEvents();

            Assert.True(view.IsHandleCreated);
            Assert.True(view.Visible);
            Assert.IsAssignableFrom<IViewSupportsBeforeClose>(view).BeforeClose();
         }
      }

      /// <summary>The trend storage dialog (656) works on a copy of the recording: a storage size typed in it and then
      /// cancelled leaves the recording's limit as it was (under xvfb).</summary>
      [Fact]
      public void ASizeTypedInTheTrendStorageDialogAndCancelledLeavesTheRecordingsLimitAsItWas()
      {
         var record = Assert.IsAssignableFrom<ITrendRecordingObject3>(ComponentManager.Singleton.CreateInstance(TrendRecordingTypeGuid));
         var limit = Assert.IsAssignableFrom<IStorageSizeLimit>(ComponentManager.Singleton.CreateInstance(StorageSizeLimitTypeGuid));
         limit.Size = 16;
         record.Limit = limit;
         var configurator = Assert.IsAssignableFrom<ITrendStorageConfigurator2>(ComponentManager.Singleton.CreateInstance(TrendStorageConfiguratorTypeGuid));
         configurator.Initialize((IObject)record);

         EventHandler typeAndCancel = null;
         typeAndCancel = (sender, e) =>
         {
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
            if (dialog == null)
               return;
            Application.Idle -= typeAndCancel;
            try
            {
               dialog.Controls.Find("_nudStorageSize", true).OfType<NumericUpDown>().Single().Value = 20;
            }
            finally
            {
               dialog.DialogResult = DialogResult.Cancel;
            }
         };
         Application.Idle += typeAndCancel;
         configurator.OpenTrendStorageDialog(null);

         Assert.Equal(16UL, ((IStorageSizeLimit)record.Limit).Size);
      }
   }
}
