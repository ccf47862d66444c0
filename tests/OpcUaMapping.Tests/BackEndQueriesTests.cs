/*
 * Builds the mapping editor back end from the Main and Core node sets and a symbol configuration,
 * then maps a symbol to an information-model node through the web mapping queries. Map subscribes
 * to MappingAdded before it starts the operation and blocks on an event. WaitUntil polls for
 * effects that the back end reports later from its own thread. The first test checks the stored
 * item, the committed transaction, the validity check and the data-source change notice. The
 * second has the host refuse the transaction, then switches to online and checks that no node is
 * offered for mapping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DataSource.SymbolConfiguration;
using DataSource.SymbolConfiguration.Persistence;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels;
using Lanrovel.OpcUaModel.SymbolConfiguration.Project;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using Xunit;

namespace OpcUaMapping.Tests
{
    /// <summary>
    /// The mapping editor's back end (550) as its plug-in (626) creates it: the factory's project
    /// service opens the models from streams, the symbol configuration is its data source, and the
    /// web view's mapping queries map a symbol to a node of the information model.
    /// </summary>
    public class BackEndQueriesTests
    {
        /// <summary>
        /// Gives the temp folder as the default search path for required models, so no project
        /// folder is needed.
        /// </summary>
        private class SearchPath : IRequiredModelDefaultSearchPathProvider
        {
            public string GetRequiredModelDefaultSearchPath() => Path.GetTempPath();
        }

        /// <summary>
        /// Reads the whole file into a MemoryStream, so the back end gets a stream that holds no
        /// handle on the file.
        /// </summary>
        private static Stream Data(string name) => new MemoryStream(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Data", name)));

        internal static BackendData OpenBackEnd(IToolQueries toolQueries = null)
        {
            // The tool queries stay null unless a caller passes them in.
            var backendData = BackendFactory.CreateBackendData(new DataSourceQueriesSymbolConfig(), toolQueries, new SearchPath());
            // Main.xml is the main model and Core.xml the usable required model. The third stream
            // is empty here, where MappingTests passes mapping XML in that position.
            backendData.ProjectService.OpenFromStreams(
                new[] { new UaModelDataStream { FileName = "Main.xml", StreamNodeSet = Data("Main.xml") } },
                new[] { new UaModelDataStream { FileName = "Core.xml", CanBeUsed = true, StreamNodeSet = Data("Core.xml") } },
                new MemoryStream());
            // The imported symbol configuration becomes the data source. Its root is expected to
            // hold the single child "Main.fb", as the first test checks.
            backendData.ProjectService.ImportDataSourceProject(new SymbolConfigurationProject(new SymbolConfigurationPersistence().Import(SymbolConfigDataSourceTests.MethodSymbolConfiguration)));
            return backendData;
        }

        /// <summary>
        /// Maps one node pair and returns the event data of the mapping that was added. The result
        /// is read only after the event was seen, and its Id must match the Id the operation
        /// returned.
        /// </summary>
        private static NodeChangedEventArgs Map(BackendData backendData, string informationModelNodeId, string dataSourceNodeId)
        {
            NodeChangedEventArgs result = null;
            using (var done = new ManualResetEventSlim())
            {
                // Subscribing before the call means an event raised at once on another thread
                // cannot be missed. The handler stores the event data and then signals the waiting
                // test thread.
                backendData.BackEndQueries.MappingQueries.MappingAdded += (s, e) => { result = e; done.Set(); };
                string id = backendData.BackEndQueries.MappingQueries.PerformMappingOperation(new MappingOperationNodes { InformationModelSelectedNodeId = informationModelNodeId, DataSourceSelectedNodeId = dataSourceNodeId });
                // The 30-second limit turns a mapping that is never reported into a failed
                // assertion instead of a hung test.
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal(id, result.Id);
            }

            return result;
        }

        // The back end tells the result before it ends the transaction and reports the model change, on its own thread.
        private static void WaitUntil(Func<bool> condition)
        {
            // WaitUntil checks the condition, then the deadline, then sleeps 10 ms and repeats. A
            // condition that is already true returns without any sleep, and a test stops waiting
            // once 30 seconds have passed.
            var timeout = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < timeout);
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void SymbolMappedThroughTheWebQueriesIsStoredCheckedAndReported()
        {
            var backendData = OpenBackEnd();
            var hostQueries = (HostQueries)backendData.HostQueries;
            // Records the Commit flag of each end-of-transaction notice, in the order they arrive.
            var commits = new List<bool>();
            int mappingModelChanged = 0, dataSourceChanged = 0;
            hostQueries.OnEndTransactionModifyBackend += (s, e) => commits.Add(e.Commit);
            hostQueries.MappingModelChanged += (s, e) => mappingModelChanged++;
            backendData.BackEndQueries.DataSourceContainer.DataSourceChanged += (s, e) => dataSourceChanged++;

            Assert.Equal(new[] { "Main.fb" }, backendData.BackEndQueries.DataSourceContainer.GetSelectedDataSourceQueries().GetDataSourceRootNode().ChildrenIds);
            // Maps the node ns=1;i=7002 to the data-source node Main.fb.
            Assert.True(Map(backendData, "ns=1;i=7002", "Main.fb").IsOperationSuccessful);

            Assert.True(backendData.BackEndQueries.MappingQueries.IsMapped("ns=1;i=7002"));
            var item = backendData.ProjectService.MappingModelProject.MappingItems.Single();
            // The stored item is a Method mapping whose target name is "fb".
            Assert.Equal(MappingType.Method, item.MappingType);
            Assert.Equal("fb", item.TargetName);
            WaitUntil(() => mappingModelChanged > 0);
            // Exactly one transaction has ended, and it was committed.
            Assert.Equal(new[] { true }, commits);
            Assert.Equal(1, mappingModelChanged);
            // Any errors are joined into the assertion message, so a failing check shows its
            // reasons.
            Assert.True(hostQueries.CompilerCheckIfMappingIsValid(backendData.ProjectService.MappingModelProject.MappingModel, backendData.ProjectService.InformationModelProject,
                new List<IDataSourceProject> { backendData.ProjectService.DataSourceProject }, out string[] errors), string.Join("; ", errors));

            // Telling the web view that the symbol configuration changed raises DataSourceChanged
            // exactly once.
            hostQueries.InformWebViewSymbolConfigurationChanged();
            Assert.Equal(1, dataSourceChanged);
        }

        /// <summary>
        /// A mapping the host does not let start changes nothing and is rolled back; online the
        /// model is read-only and offers no node to map to.
        /// </summary>
        [Fact]
        public void MappingRefusedByTheHostOrOnlineChangesNothing()
        {
            var backendData = OpenBackEnd();
            var hostQueries = (HostQueries)backendData.HostQueries;
            var commits = new List<bool>();
            bool online = false;
            // The host refuses to start the modifying transaction.
            hostQueries.OnBeginTransactionModifyBackend += (s, e) => e.ResultIsModifyPossible = false;
            hostQueries.OnEndTransactionModifyBackend += (s, e) => commits.Add(e.Commit);
            // The handler reads the local online flag each time the event is raised, so setting it
            // later changes the next query.
            hostQueries.GetEnabledOperations += (s, e) => e.IsOnline = online;

            Assert.False(Map(backendData, "ns=1;i=7002", "Main.fb").IsOperationSuccessful);
            Assert.False(backendData.BackEndQueries.MappingQueries.IsMapped("ns=1;i=7002"));
            Assert.Empty(backendData.ProjectService.MappingModelProject.MappingItems);
            // The refused transaction still ends, with Commit false, that is, rolled back.
            WaitUntil(() => commits.Count > 0);
            Assert.Equal(new[] { false }, commits);

            // Offline, ns=1;i=7002 is among the nodes offered for Main.fb.
            Assert.Contains(backendData.BackEndQueries.MappingQueries.GetEligibleInformationModelNodesForMapping("Main.fb"), n => n.NodeId == "ns=1;i=7002");
            online = true;
            // Online, no node is offered at all.
            Assert.Empty(backendData.BackEndQueries.MappingQueries.GetEligibleInformationModelNodesForMapping("Main.fb"));
        }
    }
}
