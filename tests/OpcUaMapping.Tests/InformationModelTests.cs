/*
 * Builds an information model project from the Main node set with Core as a usable required model.
 * The first test checks the node tree, the type and method lists, and the arguments read from a
 * method's XML. The second exports a required model to XML and imports it again, and checks that
 * the file name, model URI and node count survive the round trip.
 */
using System;
using System.IO;
using System.Linq;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.InformationModelHelpers;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Lanrovel.OpcUaModel.InformationModel.Project;
using Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel.InformationModel;
using OpcUaMappingEditor.Persistence.Implementation;
using Xunit;

namespace OpcUaMapping.Tests
{
    public class InformationModelTests
    {
        /// <summary>
        /// Gives the temp folder as the required-model search path, so loading needs no project
        /// folder.
        /// </summary>
        private class SearchPath : IRequiredModelDefaultSearchPathProvider
        {
            public string GetRequiredModelDefaultSearchPath() => Path.GetTempPath();
        }

        /// <summary>
        /// Returns the file's text rather than a stream, because the node-set import here takes XML
        /// text.
        /// </summary>
        private static string Data(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name));

        private static InformationModelProject LoadProject()
        {
            var persistence = new InformationModelPersistence();
            // Main.xml becomes the main model, and Core.xml is added as a usable required model
            // before the project is built.
            var model = new UaInformationModel { MainUaModel = persistence.ImportUaNodeSet(Data("Main.xml")) };
            model.RequiredUaModels.Add(new RequiredUaModel { FileName = "Core.xml", CanBeUsed = true, UaNodeSet = persistence.ImportUaNodeSet(Data("Core.xml")) });
            return new InformationModelProject(model, new SearchPath());
        }

        [Fact]
        public void NodeTreeIsBuiltFromTheNodeSetsAndMethodArgumentsAreRead()
        {
            var project = LoadProject();

            // ns=1;i=7001 resolves to an object node of class Object.
            var machine = project.GetUaNodeModel("ns=1;i=7001");
            Assert.IsType<UaObjectModel>(machine);
            Assert.Equal(NodeClass.Object, machine.NodeClass);
            Assert.Contains(project.ObjectTypes, t => t.BrowseName.Name == "MachineType");
            Assert.Contains(project.Methods, m => m.BrowseName.Name == "Start");

            // The arguments of node ns=1;i=7003 are read from its XML. Exactly one, "Speed", is
            // expected, with data type identifier i=6.
            var arguments = InformationModelHelper.GetArgumentsFromXml(project.GetUaNodeModel("ns=1;i=7003"));
            Assert.Equal("Speed", arguments.Single().Name);
            Assert.Equal("i=6", arguments.Single().DataType.Identifier);
        }

        [Fact]
        public void RequiredModelsAreExportedAndImportedWithTheirNodeSets()
        {
            var persistence = new InformationModelPersistence();
            var core = persistence.ImportUaNodeSet(Data("Core.xml"));
            // One required model is exported to a single XML string.
            var xml = persistence.ExportRequiredUaModels(new[] { new RequiredUaModel { FileName = "Core.xml", CanBeUsed = true, UaNodeSet = core } });

            var loaded = persistence.ImportRequiredUaModels(xml).Single();
            Assert.Equal("Core.xml", loaded.FileName);
            Assert.Equal("http://opcfoundation.org/UA/", loaded.UaNodeSet.Models[0].ModelUri);
            // The imported node set has as many items as the original.
            Assert.Equal(core.Items.Length, loaded.UaNodeSet.Items.Length);
            // Whitespace-only input is rejected with an ArgumentException instead of yielding an
            // empty list.
            Assert.Throws<ArgumentException>(() => persistence.ImportRequiredUaModels(" "));
        }
    }
}
