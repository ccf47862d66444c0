using System;
using System.IO;
using System.Linq;
using ELREVIA.OpcUaInformationModelRepository;
using ELREVIA.OpcUaSymbolPublishing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectArchive;
using Moq;
using Xunit;

namespace OpcUaInfoModelRepo.Tests
{
   public class ArchiveCategoryTests
   {
      /// <summary>
      /// The host creates the project archive category by its type guid; it lists the model that a symbol
      /// publishing object of the project uses (with the model it requires), stores it as a zip, and after the
      /// model was uninstalled, extracting the stored item installs it again.
      /// </summary>
      [Fact]
      public void ModelOfAPublishingObjectIsArchivedAndExtractedAgain()
      {
         string root = Path.Combine(Path.GetTempPath(), "OpcUaInfoModelArchiveTests_" + Guid.NewGuid().ToString("N"));
         try
         {
            ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ArchiveCategoryTests).Assembly.Location));
            ComponentManager.SetRelativePlugInsFolder(".");
            var repository = ComponentManager.Singleton.GetSystemInstance<IOpcUaInformationModelRepository>();
            IRepositorySource source = repository.Sources.AddRepositorySource("ArchivedModels", root, false);
            IOpcUaInformationModel model = repository.InstallOpcUaInformationModel(source, Path.Combine(Path.GetDirectoryName(typeof(ArchiveCategoryTests).Assembly.Location), "Data", "Main.xml"));

            var objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            int nProjectHandle = objectManager.LoadProject(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Project/>")), "Project", null);
            var publishing = new Mock<IOpcUaSymbolPublishingObject>();
            publishing.Setup(p => p.InformationModelId).Returns(model.Identification);
            objectManager.AddObject(nProjectHandle, Guid.Empty, Guid.NewGuid(), publishing.Object, "Symbols", -1);

            var category = (IProjectArchiveCategory4)ComponentManager.Singleton.CreateInstance(new Guid("{93087F63-FE40-422D-BD88-D8E2B62B1769}"));
            string[] ids = category.GetArchiveItemIds(nProjectHandle).ToArray();
            // the required base model is in no repository: it is listed, but cannot be selected for saving
            Assert.Equal(2, ids.Length);
            string mainId = Assert.Single(ids, id => id.Contains("test.org&slash;Machine"));
            string requiredId = ids.Single(id => id != mainId);
            Assert.True(category.HandleArchiveItemSelectionChanging(mainId, true, true));
            Assert.False(category.HandleArchiveItemSelectionChanging(requiredId, true, true));
            Assert.NotNull(category.GetRequiredUserAttention(requiredId, true, true));

            var archived = new MemoryStream();
            category.SaveArchiveItem(nProjectHandle, mainId, archived);
            Assert.True(archived.Length > 0);

            repository.UninstallOpcUaInformationModel(source, model.Identification);
            Assert.Null(repository.FindInformationModel(model.Identification));
            archived.Position = 0;
            Assert.True(category.ExtractArchiveItem(null, mainId, archived, null));
            Assert.Equal("http://test.org/Machine/", repository.FindInformationModel(model.Identification).Identification.ModelUri);
         }
         finally
         {
            if (Directory.Exists(root))
               Directory.Delete(root, true);
         }
      }
   }
}
