/*
 * Tests the symbol publishing object that a component-manager factory creates for the Main.xml
 * model installed into a temporary repository source. Symbol configurations are simulated as GVL
 * variables of an application. SymbolService turns them into symbols, which are added to the
 * publishing object's symbol repository. The test checks that repeated variables are not added
 * twice and that instance names already in use are refused. A second test checks how the factory
 * handles a missing model URI and an unknown one.
 */
using System;
using System.IO;
using System.Linq;
using ELREVIA.OpcUaInformationModelRepository;
using ELREVIA.OpcUaSymbolPublishing;
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace OpcUaDataModel.Tests
{
   public class SymbolPublishingTests : IDisposable
   {
      /// <summary>
      /// The type Guid passed to CreateInstance to obtain the publishing object's factory.
      /// </summary>
      private static readonly Guid FactoryTypeGuid = new Guid("{048244E1-3D15-415A-9949-20DAE0B04F08}");
      private readonly string _root = Path.Combine(Path.GetTempPath(), "OpcUaSymbolPublishingTests_" + Guid.NewGuid().ToString("N"));
      private readonly IOpcUaInformationModelRepository _repository;
      private readonly IRepositorySource _source;

      public SymbolPublishingTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SymbolPublishingTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         _repository = ComponentManager.Singleton.GetSystemInstance<IOpcUaInformationModelRepository>();
         _source = _repository.Sources.AddRepositorySource("SymbolPublishingTests" + Guid.NewGuid().ToString("N"), _root, false);
         _repository.InstallOpcUaInformationModel(_source, Path.Combine(Path.GetDirectoryName(typeof(SymbolPublishingTests).Assembly.Location), "Data", "Main.xml"));
      }

      public void Dispose()
      {
         _repository.Sources.RemoveRepositorySource(_source, false);
         if (Directory.Exists(_root))
            Directory.Delete(_root, true);
      }

      /// <summary>The symbols of a symbol configuration made for the test: GVL variables of an application.</summary>
      private static IecSymbolSearchResult[] SymbolConfiguration(Guid application, params string[] variables) =>
         variables.Select(v => new IecSymbolSearchResult(new IecPrecompileVariableId(v, new IecPrecompileSignatureId("GVL", application, string.Empty)), "ns=1;i=7001")).ToArray();

      /// <summary>
      /// The publishing object that the component manager's factory creates for the installed model
      /// publishes the symbols of a symbol configuration; publishing the configuration again adds
      /// only its new variables, and the instance names that are in use are refused.
      /// </summary>
      [Fact]
      public void SymbolsOfAConfigurationArePublishedOnce()
      {
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(FactoryTypeGuid);
         var publishing = (OpcUaSymbolPublishingObject)factory.Create(new[] { "http://test.org/Machine/" });
         Assert.Equal("http://test.org/Machine/", publishing.InformationModelId.ModelUri);
         var application = Guid.NewGuid();
         // Symbols are added to the repository the publishing object owns, which
         // CreateMappedToExistingIecSymbols also receives as the set to compare against.
         var repository = publishing.SymbolRepository;

         // ToList finishes the creation before the first Add changes the repository that was
         // passed in.
         foreach (var symbol in SymbolService.Instance.CreateMappedToExistingIecSymbols(SymbolConfiguration(application, "Speed", "Running"), repository).ToList())
            repository.Add(symbol);
         // The second configuration repeats Speed and Running and adds Temperature, so only
         // Temperature is expected to come back as new.
         foreach (var symbol in SymbolService.Instance.CreateMappedToExistingIecSymbols(SymbolConfiguration(application, "Speed", "Running", "Temperature"), repository).ToList())
            repository.Add(symbol);

         Assert.Equal(new[] { "Speed", "Running", "Temperature" }, repository.AllMappedToExisting().Select(s => s.Name));
         // Each of the three symbols has its own Id as well as its own name.
         Assert.Equal(3, repository.AllMappedToExisting().Select(s => s.Id).Distinct().Count());
         var names = new OpcUaInstanceNameUniquenessAssurer(publishing);
         // Lower-case speed is refused even though Speed was the name published, so the check
         // ignores case, and the error text contains the rejected name.
         Assert.False(names.IsInstanceNameUnique("speed", out string stError));
         Assert.Contains("speed", stError);
         Assert.True(names.IsInstanceNameUnique("Pressure", out _));
      }

      /// <summary>The factory's batch creation needs the model URI.</summary>
      [Fact]
      public void BatchCreationWithoutModelUriIsRefused()
      {
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(FactoryTypeGuid);

         Assert.ThrowsAny<Exception>(() => factory.Create(new string[0]));
         // An unknown URI does not throw; the factory returns an object whose InformationModelId
         // is null.
         Assert.Null(((OpcUaSymbolPublishingObject)factory.Create(new[] { "http://test.org/Unknown/" })).InformationModelId);
      }
   }
}
