/*
 * Test the data source object without the editor. The tests cover its factories and parent checks,
 * a saved and reloaded LastBrowseResult, a type shared by two spellings, unique mapping ids, and
 * find and replace at text positions. SavedAndReadBack writes an object into an XML archive in
 * memory and loads it back, requiring the exact same type. SourceWithMapping gives each test a
 * data source with an INT scalar type and one top-level mapping that uses it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.XmlArchive;
using Xunit;
using static DataSources.Tests.BrowseResult;

namespace DataSources.Tests
{
   public class DataSourcesObjectTests
   {
      /// <summary>
      /// The same factory type guids as in the editor tests.
      /// </summary>
      private static readonly Guid DataSourcesFactoryTypeGuid = new Guid("{0AE28D25-4E4D-4F7E-A9F2-D73467F078D4}");
      private static readonly Guid DataSourceFactoryTypeGuid = new Guid("{E55383C9-2A31-4EE4-923E-25D4862D8F41}");

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static DataSourcesObjectTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(DataSourcesObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static T SavedAndReadBack<T>(T obj) where T : IArchivable
      {
         var stream = new MemoryStream();
         IArchiveWriter writer = new XmlArchiveWriter();
         writer.Initialize(stream, Encoding.UTF8);
         writer.Save(obj);
         // The stream is rewound after writing, because otherwise the reader would start at its
         // end.
         stream.Position = 0;
         IArchiveReader reader = new XmlArchiveReader();
         reader.Initialize(stream);
         return Assert.IsType<T>(reader.Load());
      }

      /// <summary>A data source created by its factory, with a top-level mapping of a scalar type.</summary>
      private static DataSourceObject SourceWithMapping(string stLocal, string stRemote)
      {
         var source = (DataSourceObject)((IObjectFactory)ComponentManager.Singleton.CreateInstance(DataSourceFactoryTypeGuid)).Create();
         source.Mapping.AddMappingType(source.Factory.CreateMappingTypeScalar("INT", "INT"));
         source.Mapping.ToplevelMappings.AddMapping(source.Factory.CreateMappingInstanceToplevel("INT", stLocal, stRemote, MapCreateType.CreateNew, BrowseAccess.ReadWrite, BrowseAccess.ReadWrite));
         return source;
      }

      [Fact]
      public void TheFactoriesCreateTheDataSourcesObjectAndADataSourceBelowIt()
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         var manager = Assert.IsType<DataSourcesObject>(((IObjectFactory)ComponentManager.Singleton.CreateInstance(DataSourcesFactoryTypeGuid)).Create());
         Guid gdManager = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), manager, "DatasourcesManager", -1);

         var source = Assert.IsType<DataSourceObject>(((IObjectFactory)ComponentManager.Singleton.CreateInstance(DataSourceFactoryTypeGuid)).Create());
         // CheckRelationships returns 0 for the data sources object as parent and -1 for another
         // data source as parent.
         Assert.Equal(0, source.CheckRelationships(manager, new IObject[] { source }));
         Assert.Equal(-1, source.CheckRelationships(source, new IObject[] { source }));
         Guid gdSource = objectMgr.AddObject(nProject, gdManager, Guid.NewGuid(), source, "Drive", -1);

         Assert.Contains(gdSource, objectMgr.GetObjectToRead(nProject, gdManager).SubObjectGuids);
      }

      [Fact]
      public void ABoundDataSourceListsTheReadableVariablesOfItsBrowseResultAlsoWhenReadBack()
      {
         // wSecret has no access at all, while rSpeed can be read and written.
         IDataType drive = Struct("ST_Drive", Var("rSpeed", Scalar("REAL"), BrowseAccess.ReadWrite), Var("wSecret", Scalar("WORD"), BrowseAccess.None));
         var source = SourceWithMapping("Speed", "GVL.stDrive.rSpeed");
         // GVL.xCommand can only be written, while GVL.stDrive and GVL.iCount can be read.
         source.LastBrowseResult = new BrowseResult(
            Var("GVL.stDrive", drive, BrowseAccess.Read),
            Var("GVL.xCommand", Scalar("BOOL"), BrowseAccess.Write),
            Var("GVL.iCount", Scalar("INT"), BrowseAccess.ReadWrite));

         var read = SavedAndReadBack(source);

         // The same checks run on the result just assigned and on the one read back, so the
         // filtering already happens when the result is assigned.
         foreach (var result in new[] { source.LastBrowseResult, read.LastBrowseResult })
         {
            // Variables that cannot be read are left out, at the top level and in structures.
            Assert.Equal(new[] { "GVL.stDrive", "GVL.iCount" }, result.ToplevelVariables.Select(v => v.Name));
            var readDrive = Assert.IsAssignableFrom<IStructuredType>(result.ToplevelVariables.First().Type);
            IVariable speed = Assert.Single(readDrive.Members);
            Assert.Equal("rSpeed", speed.Name);
            // Assert.Same requires that the member's type is the very object listed in DataTypes,
            // not an equal copy.
            Assert.Same(result.DataTypes.Single(t => t.Name == "REAL"), speed.Type);
            // A scalar type takes the size of its IEC type.
            Assert.Equal(2, result.ToplevelVariables.Last().Type.Size);
         }
         var mapping = Assert.IsAssignableFrom<IMappingInstanceToplevel>(Assert.Single(read.Mapping.ToplevelMappings.Mappings));
         Assert.Equal("Speed", mapping.LocalVariableName);
         Assert.Equal("GVL.stDrive.rSpeed", mapping.RemoteVariableName);
      }

      [Fact]
      public void TwoSpellingsOfOneTimeOfDayTypeShareOneTypeThatIsSavedOnce()
      {
         var source = SourceWithMapping("Start", "GVL.todStart");
         source.LastBrowseResult = new BrowseResult(
            Var("GVL.todStart", Scalar("TIMEOFDAY"), BrowseAccess.ReadWrite),
            Var("GVL.todStop", Scalar("TIME_OF_DAY"), BrowseAccess.ReadWrite));

         var read = SavedAndReadBack(source);

         // Both variables come back pointing to one type object, named "TIME_OF_DAY", which
         // DataTypes lists only once.
         IDataType tod = Assert.Single(read.LastBrowseResult.DataTypes);
         Assert.Equal("TIME_OF_DAY", tod.Name);
         Assert.All(read.LastBrowseResult.ToplevelVariables, v => Assert.Same(tod, v.Type));
      }

      [Fact]
      public void EachMappingTheFactoryCreatesGetsItsOwnId()
      {
         var source = (DataSourceObject)((IObjectFactory)ComponentManager.Singleton.CreateInstance(DataSourceFactoryTypeGuid)).Create();
         long[] ids =
         {
            source.Factory.CreateMappingTypeScalar("INT", "INT").Id,
            source.Factory.CreateMappingTypeStructured("ST", "ST", "ST", "ST", MapCreateType.CreateNew, false).Id,
            source.Factory.CreateMappingInstanceMember("INT", "a", "a", BrowseAccess.ReadWrite, BrowseAccess.ReadWrite).Id,
            source.Factory.CreateMappingInstanceToplevel("INT", "b", "b", MapCreateType.CreateNew, BrowseAccess.Read, BrowseAccess.ReadWrite).Id,
         };

         // The count of distinct ids equals the count of ids only if no two of the four created
         // items share an id.
         Assert.Equal(ids.Length, ids.Distinct().Count());
      }

      [Fact]
      public void FindAndReplaceChangesTheNameOfAMappingAtItsPosition()
      {
         var source = SourceWithMapping("DS_Speed", "GVL.rSpeed");
         IMappingInstanceBase mapping = source.Mapping.ToplevelMappings.Mappings.Single();

         // The searchable texts of a top-level mapping: its local name, its type and its remote name.
         SearchableTextBlock[] blocks = source.GetSearchableTextBlocks();
         // After the first three texts come three more "INT" texts, and all six are checked in
         // order.
         Assert.Equal(new[] { "DS_Speed", "INT", "GVL.rSpeed", "INT", "INT", "INT" }, blocks.Select(b => b.Text));
         // The local-name block and the remote-name block have different second position ids, so
         // each text can be addressed on its own.
         long localPosition = blocks[0].PositionIds[1];
         Assert.NotEqual(localPosition, blocks[2].PositionIds[1]);

         // CombinePosition joins a position id with a character offset, here offset 0.
         Assert.Equal(string.Format("{0}, {1}, Index: 0, Id: {2}", "Instance", "Local variable", mapping.Id), source.GetPositionText(PositionHelper.CombinePosition(localPosition, 0)));
         // Offset 3 with length 5 covers "Speed" in "DS_Speed". Replacing it with "Torque" gives
         // "DS_Torque".
         source.Replace(PositionHelper.CombinePosition(localPosition, 3), 5, "Torque");

         Assert.Equal("DS_Torque", mapping.LocalVariableName);
         long nPosition = PositionHelper.CombinePosition(blocks[2].PositionIds[1], 0);
         int nLength = 0;
         // At the remote-name position with length 0, the whole remote name "GVL.rSpeed" is
         // returned.
         Assert.Equal("GVL.rSpeed", source.GetContentString(ref nPosition, ref nLength, false));
      }
   }
}
