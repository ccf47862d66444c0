using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace AlarmConfiguration.Tests
{
   /// <summary>The alarm configuration objects' event listener (019), a system instance the host creates.</summary>
   public class EventListenerTests
   {
      static EventListenerTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(EventListenerTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Once the host has all system instances, the listener follows the language model manager: before an
      /// application of the primary project compiles, the language models of its alarm configuration and of the
      /// configuration's alarm groups are put, the configuration first.
      /// </summary>
      [Fact]
      public void BeforeACompileTheListenerPutsTheLanguageModelsOfTheApplicationsAlarmConfiguration()
      {
         Guid gdGroup = AlarmEditorsTests.CreateAlarmGroup(out int nProject, out Guid gdClass);
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         Guid gdConfiguration = objectMgr.GetMetaObjectStub(nProject, gdGroup).ParentObjectGuid;
         Guid gdApplication = objectMgr.GetMetaObjectStub(nProject, gdConfiguration).ParentObjectGuid;
         AlarmTestProjectManager.TestPrimaryProject = Moq.Mock.Of<PELTELOR.ElreVia.Core.IProject>(project => project.Handle == nProject);
         try
         {
            var listener = ComponentManager.Singleton.GetSystemInstance<IProjectStructureEventListenerManager>();
            ((ISystemInstanceRequiresInitialization)listener).OnAllSystemInstancesAvailable();
            var languageModelMgr = (AlarmTestLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager22>();
            languageModelMgr.PutProviders.Clear();

            languageModelMgr.RaiseBeforeCompile(gdApplication);

            Assert.Equal(new[] { gdConfiguration, gdGroup }, languageModelMgr.PutProviders.Select(provider => ((IObject)provider).MetaObject.ObjectGuid));
         }
         finally
         {
            AlarmTestProjectManager.TestPrimaryProject = null;
         }
      }
   }
}
