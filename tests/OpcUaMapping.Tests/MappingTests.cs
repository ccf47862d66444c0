/*
 * Exercises MappingModelProject directly and through the persistence classes. Adding an item with
 * a node id that is already stored replaces the old item, while event-type-member items for one
 * node are kept once per event type. Data types are checked for compatibility between symbol types
 * and UA data type ids. A mapping model exported to XML loads back through ProjectPersistence,
 * even with no node sets given.
 */
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.OpcUaModel.Mapping.Contracts.Project;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using OpcUaMappingEditor.Persistence.Implementation;
using Xunit;

namespace OpcUaMapping.Tests
{
    public class MappingTests
    {
        [Fact]
        public void MappingProjectReplacesItemsByNodeIdAndKeepsEventTypeMembersPerEventType()
        {
            var project = new MappingModelProject(new MappingModel { ConfigurationName = "cfg" });
            project.AddItem(new MappingItem { UaNodeId = "ns=1;i=7001", MappingType = MappingType.Variable, SymbolPath = "Main.a" });
            // Same node id as the item before it, so this item replaces the "Main.a" mapping.
            project.AddItem(new MappingItem { UaNodeId = "ns=1;i=7001", MappingType = MappingType.Variable, SymbolPath = "Main.b" });
            project.AddItem(new MappingItem { UaNodeId = "ns=1;i=7002", MappingType = MappingType.EventTypeMember, EventTypeNodeId = "e1" });
            // Same node as the line above but a different event type, so both items are kept. The
            // count is then 1 + 2 = 3.
            project.AddItem(new MappingItem { UaNodeId = "ns=1;i=7002", MappingType = MappingType.EventTypeMember, EventTypeNodeId = "e2" });

            Assert.Equal("Main.b", project.FindItem("ns=1;i=7001").SymbolPath);
            Assert.Equal(3, project.MappingItems.Count);

            // Removes only the member for the pair (ns=1;i=7002, e1), leaving the e2 item.
            project.DeleteNotifierMappingItem("ns=1;i=7002", "e1");
            Assert.Equal("e2", project.MappingItems.Single(q => q.UaNodeId == "ns=1;i=7002").EventTypeNodeId);
        }

        [Fact]
        public void TypeCompatibilityAcceptsStandardExtendedAndSizedStringTypes()
        {
            var project = new MappingModelProject();
            // TIME is compatible with the type id i=294.
            Assert.True(project.IsTypeCompatible("TIME", "i=294"));
            // A string with a size, string(80), is still accepted against i=12.
            Assert.True(project.IsTypeCompatible("string(80)", "i=12"));
            Assert.False(project.IsTypeCompatible("DINT", "i=7"));
            // The lookup accepts lower-case "dint" and gives i=6.
            Assert.Equal("i=6", project.GetCompatibleUaDataType("dint"));
        }

        [Fact]
        public void MappingIsSavedAndLoadedThroughPersistence()
        {
            var persistence = new MappingModelPersistence();
            var model = new MappingModelProject();
            // The name set on the project shows up in the model it exports, as the check at the
            // end confirms.
            model.ConfigurationName = "Symbols";
            model.AddItem(new MappingItem { UaNodeId = "ns=1;i=7001", MappingType = MappingType.Method, SymbolPath = "Main.fb.M" });

            var xml = persistence.Export(model.MappingModel);
            // No node sets are given; only the mapping XML is passed as the third stream.
            var loadedThroughProject = new ProjectPersistence(new InformationModelPersistence(), persistence)
                .LoadFromStreams(new UaModelDataStream[0], new UaModelDataStream[0], new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            var item = loadedThroughProject.MappingModel.MappingItems.Single();
            Assert.Equal("Symbols", loadedThroughProject.MappingModel.ConfigurationName);
            Assert.Equal(MappingType.Method, item.MappingType);
            Assert.Equal("Main.fb.M", item.SymbolPath);
            // Null input gives a model with no items instead of an exception.
            Assert.Empty(persistence.Import(null).MappingItems);
        }
    }
}
