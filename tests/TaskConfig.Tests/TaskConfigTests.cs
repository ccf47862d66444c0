/*
 * Drives two plug-ins through the real object manager with mocked objects: the OPC UA tag licence
 * metrics, and the utilities that add tasks to a task configuration. The static constructor loads
 * the plug-in assemblies before creating the system instances. Each test then loads its own
 * in-memory project and builds an object tree by nesting Add calls. The licence provider is
 * initialized with a project handle and a device, and the task utilities with a handle and an
 * object under an application.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ELREVIA.CommunicationManager;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online.OnlineManager;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigUtilities;
using Xunit;

namespace TaskConfig.Tests
{
   public class TaskConfigTests
   {
      /// <summary>
      /// Shared by every test; it is set once in the static constructor, after the system instances
      /// exist.
      /// </summary>
      private static readonly IObjectManager ObjectMgr;

      static TaskConfigTests()
      {
         // the plug-ins the host loads from its plug-in folder
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.ObjectManagerUtilities");
         System.Reflection.Assembly.Load("ELREVIA.CommunicationManager.Infrastructure");
         System.Reflection.Assembly.Load("_3S.ElreVia.TaskConfigUtilities");
         // Runs only after the assemblies above are loaded, so that components they contain can be
         // picked up.
         ComponentManager.Singleton.CreateSystemInstances();
         ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
      }

      private static int NewProject()
      {
         // Loads a minimal project document from memory and returns its handle, which every later
         // object-manager call in the test passes on. The temp path serves as the project folder.
         return ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
      }

      private static Guid Add(int nHandle, Guid parent, IObject obj, string stName)
      {
         // Adds obj under parent with a fresh GUID and returns that GUID, so calls can be nested
         // to build a tree. Top-level objects are added with Guid.Empty as parent.
         return ObjectMgr.AddObject(nHandle, parent, Guid.NewGuid(), obj, stName, -1);
      }

      private static IObject TagObject(ulong nTags, bool bRelevant)
      {
         // A plain IObject mock that also implements the tag-metrics interface through As,
         // reporting the given tag count and relevance.
         var mock = new Mock<IObject>();
         var tags = mock.As<IOpcUaTagLicensedSoftwareMetricsProvider>();
         tags.Setup(p => p.TagCount).Returns(nTags);
         tags.Setup(p => p.IsRelevantObject).Returns(bRelevant);
         return mock.Object;
      }

      [Fact]
      public void TheTagLicenceCountsTheRelevantTagObjectsOfTheDevicesApplications()
      {
         // Dev > App > DataSources (5 tags), Symbols (7 tags, not relevant); Other > App > 11 tags.
         int nHandle = NewProject();
         Guid dev = Add(nHandle, Guid.Empty, Mock.Of<IObject>(), "Dev");
         Guid app = Add(nHandle, dev, Mock.Of<IApplicationObject>(), "App");
         Guid dataSources = Add(nHandle, app, TagObject(5, true), "DataSources");
         Add(nHandle, app, TagObject(7, false), "Symbols");
         Guid other = Add(nHandle, Guid.Empty, Mock.Of<IObject>(), "Other");
         Add(nHandle, Add(nHandle, other, Mock.Of<IApplicationObject>(), "App"), TagObject(11, true), "DataSources");

         // as the host's licence overview finds the providers, one per device
         var provider = (ILicensedSoftwareMetricProvider2)((ILicensedSoftwareMetricProvider)ComponentManager.Singleton.GetSharedInstances(typeof(ILicensedSoftwareMetricProvider)).Single()).Duplicate();
         // Only Dev's subtree counts here. Other's 11 tags are left out, and Symbols is skipped as
         // not relevant, so Size is 5.
         provider.Initialize(nHandle, dev);

         Assert.Equal("OPC UA tags", provider.Description);
         Assert.NotNull(provider.Icon);
         Assert.True(provider.Available);
         Assert.Equal(5UL, provider.Size);
         // There is one metric per application, with that application's relevant tag objects as
         // its sub-metrics.
         ILicensedSoftwareMetric appMetric = provider.Metrics.Single();
         Assert.Equal("App", appMetric.Description);
         Assert.Equal(new[] { "DataSources" }, appMetric.SubMetrics.Select(m => m.Description));

         // the download check counts every tag object below the application
         var download = ComponentManager.Singleton.GetSharedInstances(typeof(ILicensedSoftwareMetricCheckableDuringDownloadProvider))
            .Cast<ILicensedSoftwareMetricCheckableDuringDownloadProvider>().Single().GetMetricForApplication(nHandle, app);
         // Unlike Size, the download metric ignores relevance: App's two tag objects give 5 + 7 =
         // 12.
         Assert.Equal(12L, download.Value);
         Assert.Equal((int)provider.ProductCode, download.ProductCode);

         // Removing the only counted object reports a change and brings Size back to 0.
         Assert.True(provider.ObjectRemoved(dataSources));
         Assert.Equal(0UL, provider.Size);
      }

      [Fact]
      public void APlugInsPouCallGetsOneCyclicTaskInANewTaskConfigurationAndIsRemovedAgain()
      {
         int nHandle = NewProject();
         Guid app = Add(nHandle, Guid.Empty, Mock.Of<IApplicationObject>(), "App");
         Guid child = Add(nHandle, app, Mock.Of<IObject>(), "Datasources");

         // as the plug-ins' dependency bags create it
         var tcu = (ITaskConfigUtilities3)ComponentManager.Singleton.CreateInstanceOf(typeof(ITaskConfigUtilities3));
         tcu.Initialize(nHandle, child);
         // The task configuration is created under the application, not under the object the
         // utilities were initialized with.
         tcu.AddTask("Datasources.Datasources_PRG", "DatasourcesTask", "datasources", 50, false);
         // The differing case still matches the existing call, so neither OtherTask nor its 20 ms
         // interval appears below.
         tcu.AddTask("DATASOURCES.Datasources_PRG", "OtherTask", "datasources", 20, false);   // called already: skipped

         // Finds the task configuration among the application's children by object type; Single
         // requires exactly one of them.
         IMetaObjectStub mosTc = ObjectMgr.GetMetaObjectStub(nHandle, app).SubObjectGuids
            .Select(g => ObjectMgr.GetMetaObjectStub(nHandle, g)).Single(m => typeof(ITaskConfigObject).IsAssignableFrom(m.ObjectType));
         Assert.Equal("Task configuration", mosTc.Name);
         IMetaObject moTask = ObjectMgr.GetObjectToRead(nHandle, mosTc.SubObjectGuids.Single());
         Assert.Equal("DatasourcesTask", moTask.Name);
         var task = (ITaskObject)moTask.Object;
         Assert.Equal(KindOfTask.Cyclic, task.KindOf);
         Assert.Equal("50", task.Interval);
         Assert.Equal("ms", task.IntervalUnit);
         Assert.Equal("0", task.Priority);
         Assert.Equal(new[] { "Datasources.Datasources_PRG" }, task.POUs.Cast<IPouObject>().Select(p => p.Name));

         // POU names are compared without regard to case. The lower-case name removes the call and
         // returns true, and a second removal finds nothing and returns false.
         Assert.True(tcu.RemovePou("datasources.datasources_prg", false));
         Assert.Empty(task.POUs);
         Assert.False(tcu.RemovePou("Datasources.Datasources_PRG", false));
      }
   }
}
