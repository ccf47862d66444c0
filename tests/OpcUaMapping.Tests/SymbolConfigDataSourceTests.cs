/*
 * Builds the editor's back-end repository by hand and queries the symbol-configuration data source
 * over it. The repository holds three projects: a main nodeset and the core nodeset read from the
 * Data folder of the test output, an empty mapping project, and a symbol configuration parsed from
 * inline XML. The shared XML declares one function block instance, Main.fb, whose type derives
 * from the method-call base type and has the members Speed and Done. The first test walks the data
 * source tree and the model nodes offered for Main.fb, then checks the mapping item created for
 * ns=1;i=7002. The second test cuts ns=1;i=7004 from the nodeset and Done from the symbol
 * configuration, and expects the mapping to stay valid.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DataSource.SymbolConfiguration;
using DataSource.SymbolConfiguration.Persistence;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Services;
using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Lanrovel.OpcUaModel.InformationModel.Project;
using Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels;
using Lanrovel.OpcUaModel.Mapping.Contracts.Project;
using Lanrovel.OpcUaModel.SymbolConfiguration.Project;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel.InformationModel;
using OpcUaMappingEditor.Persistence.Implementation;
using Xunit;

namespace OpcUaMapping.Tests
{
    public class SymbolConfigDataSourceTests
    {
        // The three projects the editor's back end hands to its data source.
        private class Repository : IRepository
        {
            /// <summary>
            /// Each Import method below only stores the project it is given. Each getter returns
            /// the last imported project, or null before any import.
            /// </summary>
            public InformationModelProject InformationModelProject { get; private set; }
            public MappingModelProject MappingModelProject { get; private set; }
            public IDataSourceProject DataSourceProject { get; private set; }
            public void ImportInformationModelProject(InformationModelProject project) => InformationModelProject = project;
            public void ImportMappingItems(MappingModelProject project) => MappingModelProject = project;
            public void ImportDataSourceProject(IDataSourceProject project) => DataSourceProject = project;
        }

        /// <summary>
        /// Sends the search for required models to the system temp folder. The tests attach the
        /// core model themselves through RequiredUaModels.
        /// </summary>
        private class SearchPath : IRequiredModelDefaultSearchPathProvider
        {
            public string GetRequiredModelDefaultSearchPath() => Path.GetTempPath();
        }

        /// <summary>
        /// Reads a file from the Data folder next to the test assembly. It throws if the file or
        /// the folder is absent.
        /// </summary>
        private static string Data(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name));

        // A function block instance Main.fb whose type is a method call with one input and one output.
        internal const string MethodSymbolConfiguration = "<Symbolconfiguration>"
                + "<TypeList><TypeSimple name=\"T_DINT\" size=\"4\" typeclass=\"Int\" iecname=\"DINT\" /><TypeSimple name=\"T_BOOL\" size=\"1\" typeclass=\"Bool\" iecname=\"BOOL\" />"
                + "<TypeUserDef name=\"T_L_IOSP_MethodCall\" pouclass=\"FUNCTION_BLOCK\" />"
                + "<TypeUserDef name=\"T_START\" pouclass=\"FUNCTION_BLOCK\" basetype=\"T_L_IOSP_MethodCall\">"
                + "<UserDefElement iecname=\"Speed\" type=\"T_DINT\" vartype=\"VAR\" /><UserDefElement iecname=\"Done\" type=\"T_BOOL\" vartype=\"VAR\" /></TypeUserDef></TypeList>"
                + "<NodeList><Node name=\"Main\"><Node name=\"fb\" type=\"T_START\" /></Node></NodeList>"
                + "</Symbolconfiguration>";

        [Fact]
        public void MethodSymbolIsBrowsedOfferedAndMappedToTheModelMethodWithItsArguments()
        {
            const string xml = MethodSymbolConfiguration;
            var persistence = new InformationModelPersistence();
            // The main model comes from Main.xml, and Core.xml is attached beside it as a required
            // model with CanBeUsed set.
            var model = new UaInformationModel { MainUaModel = persistence.ImportUaNodeSet(Data("Main.xml")) };
            model.RequiredUaModels.Add(new RequiredUaModel { FileName = "Core.xml", CanBeUsed = true, UaNodeSet = persistence.ImportUaNodeSet(Data("Core.xml")) });
            var repository = new Repository();
            repository.ImportInformationModelProject(new InformationModelProject(model, new SearchPath()));
            repository.ImportMappingItems(new MappingModelProject());
            repository.ImportDataSourceProject(new SymbolConfigurationProject(new SymbolConfigurationPersistence().Import(xml)));
            // The data source reaches all three projects only through its Repository property.
            var dataSource = new DataSourceQueriesSymbolConfig { Repository = repository };

            // The root has exactly one child, the dotted path Main.fb that joins the two nested
            // Node names. Main is not listed as a child of its own.
            Assert.Equal(new[] { "Main.fb" }, dataSource.GetDataSourceRootNode().ChildrenIds);
            // Children follow the order of the UserDefElement entries, so Speed comes before Done.
            Assert.Equal(new[] { "Main.fb.Speed", "Main.fb.Done" }, dataSource.GetDataSourceSpecificNode("Main.fb").ChildrenIds);
            // Model node ns=1;i=7002 must be among the nodes offered for mapping to this symbol.
            Assert.Contains(dataSource.GetEligibleInformationModelNodesForMapping("Main.fb"), n => n.NodeId == "ns=1;i=7002");

            var item = new MappingItem();
            // Fills the item passed by ref from the model node id and the symbol path.
            dataSource.CreateMappingItem(ref item, "ns=1;i=7002", "Main.fb");
            Assert.Equal(MappingType.Method, item.MappingType);
            // Single() fails the test unless there is exactly one input argument.
            var argument = item.MethodInputArguments.Single();
            Assert.Equal("Speed", argument.TargetName);
            // Speed is declared with T_DINT and must carry the data type node id i=6.
            Assert.Equal("i=6", argument.UaModelDataTypeNodeId);
            Assert.Equal("Done", item.MethodOutputArguments.Single().TargetName);
            // The validator's error text is passed as the assertion message, so a failure shows
            // the reason.
            Assert.True(dataSource.CheckIfSingleMappingItemIsValid(item, out string error), error);
        }

        [Fact]
        public void MethodWithOnlyInputArgumentsIsOfferedAndValid()
        {
            // With Singleline, .*? can span line breaks, and because the match is lazy it stops at
            // the first closing UAVariable tag. Only the element for ns=1;i=7004 is cut, and the
            // Replace after it removes the Reference entry that points to that node.
            string nodeSet = Regex.Replace(Data("Main.xml"), "<UAVariable NodeId=\"ns=1;i=7004\".*?</UAVariable>", string.Empty, RegexOptions.Singleline)
                .Replace("<Reference ReferenceType=\"i=46\">ns=1;i=7004</Reference>", string.Empty);
            // Dropping the Done element leaves T_START with Speed as its only member.
            string xml = MethodSymbolConfiguration.Replace("<UserDefElement iecname=\"Done\" type=\"T_BOOL\" vartype=\"VAR\" />", string.Empty);
            var persistence = new InformationModelPersistence();
            var model = new UaInformationModel { MainUaModel = persistence.ImportUaNodeSet(nodeSet) };
            model.RequiredUaModels.Add(new RequiredUaModel { FileName = "Core.xml", CanBeUsed = true, UaNodeSet = persistence.ImportUaNodeSet(Data("Core.xml")) });
            var repository = new Repository();
            repository.ImportInformationModelProject(new InformationModelProject(model, new SearchPath()));
            repository.ImportMappingItems(new MappingModelProject());
            repository.ImportDataSourceProject(new SymbolConfigurationProject(new SymbolConfigurationPersistence().Import(xml)));
            var dataSource = new DataSourceQueriesSymbolConfig { Repository = repository };

            Assert.Contains(dataSource.GetEligibleInformationModelNodesForMapping("Main.fb"), n => n.NodeId == "ns=1;i=7002");
            var item = new MappingItem();
            dataSource.CreateMappingItem(ref item, "ns=1;i=7002", "Main.fb");
            Assert.True(dataSource.CheckIfSingleMappingItemIsValid(item, out string error), error);
        }
    }
}
