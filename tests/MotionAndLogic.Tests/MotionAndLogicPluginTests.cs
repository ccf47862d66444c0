using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Contracts;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

namespace MotionAndLogic.Tests
{
   /// <summary>
   /// The host creates the motion-and-logic plug-in (and the utilities plug-in it reads task properties
   /// through); its multicore rules run on tasks of a project made for the test.
   /// </summary>
   public class MotionAndLogicPluginTests
   {
      private static readonly IObjectManager ObjectMgr;

      static MotionAndLogicPluginTests()
      {
         // The host loads the plug-ins by their assembly names.
         Assembly.Load("Lanrovel.PlcDesigner.Utilities.Plugin");
         Assembly.Load("Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin");
         Assembly.Load("PELTELOR.ElreVia.BuildCommands");
         ComponentManager.Singleton.CreateSystemInstances();
         ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         // The IDE host's other services that the plug-in's dependency bag asks for (the host is not rebuilt):
         // a Moq double for each one that no loaded plug-in implements.
         Type bag = typeof(MulticoreTaskObjectProperties).Assembly.GetType("Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.DependencyBag");
         foreach (PropertyInfo property in bag.GetProperties())
         {
            Type service = property.PropertyType.IsGenericType ? property.PropertyType.GetGenericArguments()[0] : null;
            if (service != null && service.IsInterface && !ComponentManager.Singleton.HasImplementation(service))
               AddSystemInstance(service, ((Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(service))).Object);
         }
      }

      /// <summary>Nothing; touching it runs the static set-up.</summary>
      public static void Start() { }

      /// <summary>Makes the project the host's primary project, with the object selected in its navigator.</summary>
      public static void SelectInPrimaryProject(int nHandle, Guid objectGuid)
      {
         var node = new Mock<ISVNode>();
         node.SetupGet(n => n.ObjectGuid).Returns(objectGuid);
         var project = new Mock<IProject>();
         project.SetupGet(p => p.Handle).Returns(nHandle);
         project.SetupGet(p => p.SelectedSVNodes).Returns(new[] { node.Object });
         AddSystemInstance(typeof(IProjectManager), Mock.Of<IProjectManager>(m => m.PrimaryProject == project.Object));
      }

      private static void AddSystemInstance(Type service, object instance)
      {
         FieldInfo types = typeof(ComponentManager).GetField("_systemTypes", BindingFlags.Instance | BindingFlags.NonPublic);
         FieldInfo instances = typeof(ComponentManager).GetField("_systemInstances", BindingFlags.Instance | BindingFlags.NonPublic);
         ((Dictionary<string, Type>)types.GetValue(ComponentManager.Singleton))[service.FullName] = instance.GetType();
         ((Dictionary<Type, object>)instances.GetValue(ComponentManager.Singleton))[instance.GetType()] = instance;
      }

      private static ILanrovelMotionAndLogic PlugIn => ComponentManager.Singleton.GetSystemInstance<ILanrovelMotionAndLogic>();

      /// <summary>A task of a new project, with the multicore property given (none for null).</summary>
      private static ITaskObject Task(bool? isSyncTask)
      {
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         Guid guid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IObject>(), "MotionTask", -1);
         if (isSyncTask.HasValue)
         {
            IMetaObject toModify = ObjectMgr.GetObjectToModify(nHandle, guid);
            toModify.AddProperty(new MulticoreTaskObjectProperties(isSyncTask.Value));
            ObjectMgr.SetObject(toModify, true, null);
         }
         return Mock.Of<ITaskObject>(t => t.MetaObject == ObjectMgr.GetObjectToRead(nHandle, guid));
      }

      [Fact]
      public void TheHostCreatesThePlugInWhoseMulticoreRulesReadTheTasksSyncFlag()
      {
         ILanrovelMultiCore multiCore = PlugIn.MultiCore;

         Assert.True(multiCore.IsSyncTask(Task(true)));
         Assert.False(multiCore.IsSyncTask(Task(false)));
         // A task without the multicore property, and no task at all, are no sync tasks.
         Assert.False(multiCore.IsSyncTask(Task(null)));
         Assert.False(multiCore.IsSyncTask(null));
      }
   }
}
