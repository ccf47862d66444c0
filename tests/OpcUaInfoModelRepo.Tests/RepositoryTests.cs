using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ELREVIA.OpcUaInformationModelRepository;
using ELREVIA.OpcUaInformationModelRepository.DetailsDialog;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace OpcUaInfoModelRepo.Tests
{
   public class RepositoryTests
   {
      /// <summary>
      /// A node set file is installed into a repository source in a temp folder by the repository that the
      /// component manager hands out, then listed, found with its required model, and uninstalled again.
      /// </summary>
      [Fact]
      public void NodeSetIsInstalledListedAndUninstalled()
      {
         string root = Path.Combine(Path.GetTempPath(), "OpcUaInfoModelRepoTests_" + Guid.NewGuid().ToString("N"));
         try
         {
            // The plug-ins (this part and the parts it references) sit beside the tests.
            ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(RepositoryTests).Assembly.Location));
            ComponentManager.SetRelativePlugInsFolder(".");
            var repository = ComponentManager.Singleton.GetSystemInstance<IOpcUaInformationModelRepository>();
            IRepositorySource source = repository.Sources.AddRepositorySource("TestModels", root, false);
            string file = Path.Combine(Path.GetDirectoryName(typeof(RepositoryTests).Assembly.Location), "Data", "Main.xml");

            IOpcUaInformationModel installed = repository.InstallOpcUaInformationModel(source, file);

            var ident = Assert.Single(repository.GetAllInformationModels(source));
            Assert.Equal("http://test.org/Machine/", ident.ModelUri);
            Assert.Equal("test.org", ident.Publisher);
            Assert.Equal(new DateTime(2024, 1, 1), ident.PublicationDate.ToUniversalTime().Date);
            Assert.Equal("http://opcfoundation.org/UA/", Assert.Single(installed.RequiredModels).ModelUri);
            Assert.NotNull(repository.FindInformationModel(ident));

            repository.UninstallOpcUaInformationModel(source, ident);
            Assert.Empty(repository.GetAllInformationModels(source));
         }
         finally
         {
            if (Directory.Exists(root))
               Directory.Delete(root, true);
         }
      }

      /// <summary>
      /// A listed model whose file is gone gives no content (no endless search for a newer version).
      /// </summary>
      [Fact]
      public void ListedModelWithoutItsFileGivesNoContent()
      {
         string root = Path.Combine(Path.GetTempPath(), "OpcUaInfoModelRepoTests_" + Guid.NewGuid().ToString("N"));
         try
         {
            ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(RepositoryTests).Assembly.Location));
            ComponentManager.SetRelativePlugInsFolder(".");
            var repository = ComponentManager.Singleton.GetSystemInstance<IOpcUaInformationModelRepository>();
            IRepositorySource source = repository.Sources.AddRepositorySource("MissingFile", root, false);
            repository.InstallOpcUaInformationModel(source, Path.Combine(Path.GetDirectoryName(typeof(RepositoryTests).Assembly.Location), "Data", "Main.xml"));
            var ident = Assert.Single(repository.GetAllInformationModels(source));

            File.Delete(source.GetFilePath(ident));

            Assert.Null(repository.GetInformationModelContent(source, ident));
         }
         finally
         {
            if (Directory.Exists(root))
               Directory.Delete(root, true);
         }
      }

      /// <summary>
      /// The user cancels the file selection of the details dialog's install link: no documentation
      /// install is reported back.
      /// </summary>
      [Fact]
      public void CancelledDocumentationInstallIsNotReported()
      {
         var facade = new Mock<ELREVIA.OpcUaInformationModelRepository.DetailsDialog.IAPEnvironmentFacade>();
         facade.Setup(f => f.GetDocumentationFilesToInstall(null)).Returns(new string[0]);
         Type type = typeof(EDocumentationAction).Assembly.GetType("ELREVIA.OpcUaInformationModelRepository.DetailsDialog.InformationModelDetailsDialogController");
         object controller = Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { new Mock<IInformationModelDetailsDialogModelListener>().Object, facade.Object }, null);

         type.GetMethod("InstallDocumentation").Invoke(controller, new object[] { null });

         Assert.Equal(EDocumentationAction.None, type.GetProperty("PerformedDocumentationAction").GetValue(controller));
      }
   }
}
