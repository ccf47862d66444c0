/*
 * Integration tests for the OPC UA information model repository and the services the component
 * manager creates over it. Each test instance adds its own repository source over a fresh
 * temporary folder, installs node set files through Install, and removes the source and folder in
 * Dispose. Node sets come from the Data folder beside the test assembly, from an import and export
 * round trip through the mapping editor's persistence, or from minimal XML built by NodeSet. The
 * tests load models by identification and check required models, namespaces, nodes, types, method
 * arguments, dependency order and the failure when a required model is absent.
 */
using System;
using System.IO;
using System.Linq;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaInformationModelRepository;
using OpcUaMappingEditor.Persistence.Implementation;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace OpcUaDataModel.Tests
{
   public class InformationModelTests : IDisposable
   {
      /// <summary>
      /// The Guid gives each test instance a separate folder, so runs do not share installed files;
      /// Dispose deletes it.
      /// </summary>
      private readonly string _root = Path.Combine(Path.GetTempPath(), "OpcUaDataModelTests_" + Guid.NewGuid().ToString("N"));
      private readonly IOpcUaInformationModelRepository _repository;
      private readonly IRepositorySource _source;

      public InformationModelTests()
      {
         // The plug-ins (this part and the parts it references) sit beside the tests.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(InformationModelTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         _repository = ComponentManager.Singleton.GetSystemInstance<IOpcUaInformationModelRepository>();
         // The source name also carries a new Guid, so each instance registers a distinct source
         // over its own folder.
         _source = _repository.Sources.AddRepositorySource("DataModelTests" + Guid.NewGuid().ToString("N"), _root, false);
      }

      public void Dispose()
      {
         // The source is unregistered before its folder is deleted.
         _repository.Sources.RemoveRepositorySource(_source, false);
         if (Directory.Exists(_root))
            Directory.Delete(_root, true);
      }

      private static string DataFile(string stName) => Path.Combine(Path.GetDirectoryName(typeof(InformationModelTests).Assembly.Location), "Data", stName);

      /// <summary>The node set as the mapping editor's persistence writes it (read and exported again).</summary>
      private string ExportedByMappingEditor(string stName, string stPublicationDate = "2024-01-01T00:00:00Z")
      {
         var persistence = new InformationModelPersistence();
         string stFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_" + stName);
         // Only the exact default PublicationDate attribute is rewritten, so with the default
         // argument the text stays unchanged. The edited XML is imported and exported again, so
         // the file that gets installed is the persistence's output and not the Data file itself.
         string stXml = File.ReadAllText(DataFile(stName)).Replace("PublicationDate=\"2024-01-01T00:00:00Z\"", "PublicationDate=\"" + stPublicationDate + "\"");
         File.WriteAllText(stFile, persistence.ExportUaNodeSet(persistence.ImportUaNodeSet(stXml)));
         return stFile;
      }

      private IOpcUaInformationModelIdentification Install(string stFile)
      {
         try
         {
            return _repository.InstallOpcUaInformationModel(_source, stFile).Identification;
         }
         finally
         {
            // Only copies under the temp folder are deleted, even when installing throws; Data
            // files beside the assembly are kept for the other tests.
            if (stFile.StartsWith(Path.GetTempPath()))
               File.Delete(stFile);
         }
      }

      /// <summary>
      /// A node set written by the mapping editor is installed into the repository and read back by the
      /// information model service the component manager creates: with its required core model, its
      /// object, the object's type, the method and its input argument.
      /// </summary>
      [Fact]
      public void ExportedNodeSetIsReadBackWithItsRequiredModel()
      {
         // Core.xml is installed first so that the machine model's required core model is found in
         // this source.
         Install(DataFile("Core.xml"));
         var machineModel = Install(ExportedByMappingEditor("Main.xml"));
         var service = (IInformationModelService)ComponentManager.Singleton.CreateInstanceOf(typeof(IInformationModelService));
         var types = (INodeTypeService)ComponentManager.Singleton.CreateInstanceOf(typeof(INodeTypeService));
         var expansion = (INodeExpansionService)ComponentManager.Singleton.CreateInstanceOf(typeof(INodeExpansionService));

         IInformationModel model = service.LoadForUri(machineModel);

         Assert.Equal("http://opcfoundation.org/UA/", Assert.Single(model.ReferencedModelIds).ModelUri);
         // Index 1 holds the machine namespace, so ns=1 further down refers to the same namespace
         // as the nsu= form used here.
         Assert.Equal("http://test.org/Machine/", model.NamespaceTable()[1]);
         var machine = model.NodeForId(model.ToNodeId("nsu=http://test.org/Machine/;i=7001"));
         Assert.Equal("Machine", machine.DisplayName);
         var machineType = types.TypeDefinitionOfNode(model, machine);
         Assert.Equal("MachineType", machineType.DisplayName);
         Assert.Equal(new[] { "BaseObjectType" }, types.BaseTypesOfNode(model, machineType).Select(t => t.DisplayName));
         // The machine object has exactly one component, the Start method.
         var start = Assert.Single(expansion.ComponentsOfObjectNodeFlat(model, machine));
         Assert.Equal("Start", start.DisplayName);
         // Node i=7003 in the machine namespace is used as the method's input argument node.
         var inputArguments = model.NodeForId("ns=1;i=7003");
         var speed = Assert.Single(expansion.ArgumentsOfMethod(model, inputArguments));
         Assert.Equal("Speed", speed.Name);
         // i=6 is the core Int32 data type id.
         Assert.Equal("i=6", speed.DataTypeIdFormatted);
      }

      /// <summary>Two models that require each other are listed once each, the required one first.</summary>
      [Fact]
      public void ModelsThatRequireEachOtherAreListedOnce()
      {
         var a = Install(NodeSet("http://test.org/A/", "http://test.org/B/"));
         Install(NodeSet("http://test.org/B/", "http://test.org/A/"));
         var service = (IInformationModelService)ComponentManager.Singleton.CreateInstanceOf(typeof(IInformationModelService));

         // Each model requires the other. The assertion expects each URI once, with B (required by
         // A) before A, so the cycle must not produce repeated entries.
         Assert.Equal(new[] { "http://test.org/B/", "http://test.org/A/" }, service.ReferencedModelsSortedByDepthDesc(a).Select(m => m.ModelUri));
      }

      private static string NodeSet(string stUri, string stRequiredUri)
      {
         string stFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
         // A minimal node set with one namespace URI and one model that requires the other URI,
         // both at version 1.0.0 with a fixed publication date.
         File.WriteAllText(stFile, "<UANodeSet xmlns=\"http://opcfoundation.org/UA/2011/03/UANodeSet.xsd\"><NamespaceUris><Uri>" + stUri +
            "</Uri></NamespaceUris><Models><Model ModelUri=\"" + stUri + "\" Version=\"1.0.0\" PublicationDate=\"2024-01-01T00:00:00Z\"><RequiredModel ModelUri=\"" +
            stRequiredUri + "\" Version=\"1.0.0\" PublicationDate=\"2024-01-01T00:00:00Z\" /></Model></Models></UANodeSet>");
         return stFile;
      }

      /// <summary>A model whose required model is in no repository source is not loaded.</summary>
      [Fact]
      public void ModelWithoutItsRequiredModelIsNotLoaded()
      {
         // Another publication than the other test's, which the service may still hold in its cache.
         var machineModel = Install(ExportedByMappingEditor("Main.xml", "2025-01-01T00:00:00Z"));
         var service = (IInformationModelService)ComponentManager.Singleton.CreateInstanceOf(typeof(IInformationModelService));

         // No Core.xml is installed into this test's source, so loading is expected to throw
         // rather than return the model.
         Assert.Throws<InformationModelLoadingException>(() => service.LoadForUri(machineModel));
      }
   }
}
