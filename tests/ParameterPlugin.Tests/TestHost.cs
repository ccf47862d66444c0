// Test helper: the host services the parameter plug-in's dependency bag asks for (the IDE host and the
// sibling plug-ins are not rebuilt): Moq doubles put into the stand-in component manager as system
// instances, a project in a folder of the test run, and the compiled application a test describes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace ParameterPlugin.Tests
{
   /// <summary>
   /// Static state shared by every test class of the run, since each one calls Start from its
   /// static constructor; projects, LES adapter set-ups and errors carry over between tests.
   /// </summary>
   internal static class TestHost
   {
      /// <summary>
      /// A new folder name for each run: "N" formats the guid as 32 hex digits with no hyphens.
      /// </summary>
      public static readonly string Folder = Path.Combine(Path.GetTempPath(), "ParameterPluginTests" + Guid.NewGuid().ToString("N"));
      /// <summary>
      /// Every error sent to the message service is appended here.
      /// </summary>
      public static readonly List<string> Errors = new List<string>();
      /// <summary>
      /// Tests and AddPlcWithApplication set GetLesDevice on this one mock; the latest set-up wins.
      /// </summary>
      public static readonly Mock<ILanrovelLesAdapter> LesAdapter = new Mock<ILanrovelLesAdapter>();
      public static readonly Mock<IDevDescCustomItemsPlc> DevDescPlc = new Mock<IDevDescCustomItemsPlc> { DefaultValue = DefaultValue.Mock };
      public static readonly Mock<ILanguageModelManager12> LanguageModel = new Mock<ILanguageModelManager12>();
      /// <summary>
      /// The same mock as LanguageModel, seen through a second interface so GetCompileContext can
      /// be set up on it.
      /// </summary>
      private static readonly Mock<ILanguageModelManager21> LanguageModel21 = LanguageModel.As<ILanguageModelManager21>();
      /// <summary>
      /// Replaced on each LoadProject; PrimaryProject reads it when called, not when set up.
      /// </summary>
      public static int ProjectHandle;

      static TestHost()
      {
         // Plug-ins are looked for in the folder of the test assembly itself.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TestHost).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         Directory.CreateDirectory(Folder);

         var messageService = new Mock<IMessageService>();
         messageService.Setup(m => m.Error(It.IsAny<string>())).Callback<string>(Errors.Add);
         var engine = new Mock<IEngine5>();
         engine.SetupGet(e => e.MessageService).Returns(messageService.Object);
         // As must come before Object is first used, so the one proxy implements both engine
         // interfaces and can be registered under both names.
         engine.As<IEngine10>();
         AddSystemInstance(engine.Object);
         AddSystemInstance((IEngine10)engine.Object);
         var projects = new Mock<IProjectManager>();
         // A new project mock on each read, with the current handle and Test.project in the run
         // folder.
         projects.SetupGet(p => p.PrimaryProject).Returns(() => Mock.Of<IProject>(p => p.Handle == ProjectHandle && p.Path == Path.Combine(Folder, "Test.project")));
         AddSystemInstance(projects.Object);

         var utilities = new Mock<ILanrovelUtilities> { DefaultValue = DefaultValue.Mock };
         // DefaultValue.Mock makes DevDesc a mock, which Mock.Get retrieves so both overloads can
         // return DevDescPlc.
         Mock.Get(utilities.Object.DevDesc).Setup(d => d.ReadDevDescCustomItemsPlc(It.IsAny<Guid>())).Returns(DevDescPlc.Object);
         Mock.Get(utilities.Object.DevDesc).Setup(d => d.ReadDevDescCustomItemsPlc(It.IsAny<IDeviceObject>())).Returns(DevDescPlc.Object);
         Mock.Get(utilities.Object.Messages).Setup(m => m.GetMessageCompilerCategory()).Returns((IMessageCategory)null);
         DevDescPlc.SetupGet(d => d.SupportsSoftPlcParameters).Returns(true);
         AddSystemInstance(utilities.Object);
         AddSystemInstance(LesAdapter.Object);
         // The provider reports no index parameter manager.
         AddSystemInstance(Mock.Of<IEngineeringSystemProvider>(p => p.IndexParameterManager == null));
         AddSystemInstance(Mock.Of<IOnlineManager>());
         var objectUtilities = new Mock<IObjectManagerUtilities>();
         // Any stub query returns an empty list.
         objectUtilities.Setup(u => u.GetAllMetaObjectStubs(It.IsAny<int>(), It.IsAny<Type>(), It.IsAny<Guid>())).Returns(new List<IMetaObjectStub>());
         AddSystemInstance(objectUtilities.Object);
         AddSystemInstance(LanguageModel.Object);
         var versions = new Mock<ICompilerVersionManager>();
         // Every compiler version check passes.
         versions.As<ICompilerVersionManager7>().Setup(v => v.CompilerVersionGreaterEq(It.IsAny<int>(), It.IsAny<int>(), It.IsAny<int>(), It.IsAny<int>())).Returns(true);
         AddSystemInstance(versions.Object);
      }

      public static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>Nothing; touching it runs the static set-up.</summary>
      public static void Start() { }

      /// <summary>
      /// Writes straight into the component manager's two private maps through reflection. The
      /// first map goes from the interface's full name to the instance's concrete type, and the
      /// second from that concrete type to the instance. Registering one object under two
      /// interfaces therefore adds two names but only one instance entry.
      /// </summary>
      public static void AddSystemInstance<T>(T instance)
      {
         FieldInfo types = typeof(ComponentManager).GetField("_systemTypes", BindingFlags.Instance | BindingFlags.NonPublic);
         FieldInfo instances = typeof(ComponentManager).GetField("_systemInstances", BindingFlags.Instance | BindingFlags.NonPublic);
         ((Dictionary<string, Type>)types.GetValue(ComponentManager.Singleton))[typeof(T).FullName] = instance.GetType();
         ((Dictionary<Type, object>)instances.GetValue(ComponentManager.Singleton))[instance.GetType()] = instance;
      }

      /// <summary>A project with a plc device and its application; the guid of the device.</summary>
      public static Guid AddPlcWithApplication(ICompileContext13 compileContext)
      {
         // Each call loads a fresh project, so a test sees only its own plc and application.
         ProjectHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Folder);
         var plc = new Mock<IDeviceObject> { DefaultValue = DefaultValue.Mock };
         // The plc sits at the top of the project (parent Guid.Empty).
         Guid guidPlc = ObjectMgr.AddObject(ProjectHandle, Guid.Empty, Guid.NewGuid(), plc.As<IObject>().Object, "PLC", -1);
         var application = new Mock<IObject>();
         // The application also implements IOnlineApplicationObject.
         application.As<IOnlineApplicationObject>();
         Guid guidApplication = ObjectMgr.AddObject(ProjectHandle, guidPlc, Guid.NewGuid(), application.Object, "Application", -1);
         // The compile context is handed out only for this application's guid.
         LanguageModel21.Setup(l => l.GetCompileContext(guidApplication)).Returns(compileContext);
         var controller = new Mock<ILesControllerDevice> { DefaultValue = DefaultValue.Mock };
         // The controller has no device in the engineering system; every guid resolves to it until
         // a test sets up GetLesDevice again.
         controller.Setup(c => c.GetDeviceFromLes()).Returns((Lanrovel.Model.Device.IDevice)null);
         LesAdapter.Setup(l => l.GetLesDevice(It.IsAny<Guid>())).Returns(controller.Object);
         return guidPlc;
      }

      /// <summary>A device of the project whose connector carries the soft plc parameter device item given.</summary>
      public static IDeviceObject AddDevice(string softPlcParameterDeviceItem)
      {
         // Like AddPlcWithApplication, this starts a new project and replaces ProjectHandle.
         ProjectHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Folder);
         Guid guid = Guid.NewGuid();
         var items = new Mock<ICustomItemList>();
         // The connector's only custom item is SoftPlcParameterDevice, carrying the given XML as
         // data; a new enumerator is built on each call.
         items.Setup(i => i.GetEnumerator()).Returns(() => new[] { Mock.Of<ICustomItem>(c => c.Name == "SoftPlcParameterDevice" && c.Data == softPlcParameterDeviceItem) }.GetEnumerator());
         var connector = Mock.Of<IConnector>(c => c.CustomItems == items.Object && c.HostParameterSet == Mock.Of<IParameterSet>());
         var connectors = new Mock<IConnectorCollection>();
         connectors.Setup(c => c.GetEnumerator()).Returns(() => new[] { connector }.GetEnumerator());
         var device = new Mock<IDeviceObject> { DefaultValue = DefaultValue.Mock };
         device.SetupGet(d => d.Connectors).Returns(connectors.Object);
         // The meta object reports the same handle and guid under which the device is added below.
         device.SetupGet(d => d.MetaObject).Returns(Mock.Of<IMetaObject>(m => m.ProjectHandle == ProjectHandle && m.ObjectGuid == guid));
         ObjectMgr.AddObject(ProjectHandle, Guid.Empty, guid, device.As<IObject>().Object, "AxisGroup", -1);
         return device.Object;
      }

      /// <summary>
      /// Attribute queries read the dictionary: HasAttribute tests the key, and GetAttributeValue
      /// gives null for a missing one. BaseSignatureId -1 gives no base signature. Id is set
      /// through ISignatureIds.
      /// </summary>
      public static Mock<ISignature> Signature(int id, string name, IDictionary<string, string> attributes, params IVariable[] variables)
      {
         var sign = new Mock<ISignature>();
         sign.As<ISignatureIds>().SetupGet(s => s.Id).Returns(id);
         sign.SetupGet(s => s.Name).Returns(name);
         sign.SetupGet(s => s.OrgName).Returns(name);
         sign.SetupGet(s => s.BaseSignatureId).Returns(-1);
         sign.SetupGet(s => s.Attributes).Returns(attributes.Keys.ToArray());
         sign.Setup(s => s.HasAttribute(It.IsAny<string>())).Returns<string>(attributes.ContainsKey);
         sign.Setup(s => s.GetAttributeValue(It.IsAny<string>())).Returns<string>(a => attributes.TryGetValue(a, out string v) ? v : null);
         sign.SetupGet(s => s.All).Returns(variables);
         return sign;
      }

      public static IVariable Variable(string name, ICompiledType type, IDictionary<string, string> attributes, int offset)
      {
         var variable = new Mock<IVariable>();
         // Name is the upper-case form and OrgName the form given, e.g. "nSpeed" gives "NSPEED".
         variable.SetupGet(v => v.Name).Returns(name.ToUpperInvariant());
         variable.SetupGet(v => v.OrgName).Returns(name);
         variable.SetupGet(v => v.CompiledType).Returns(type);
         variable.SetupGet(v => v.OriginalType).Returns(type);
         variable.SetupGet(v => v.Attributes).Returns(attributes.Keys.ToArray());
         variable.Setup(v => v.HasAttribute(It.IsAny<string>())).Returns<string>(attributes.ContainsKey);
         variable.Setup(v => v.GetAttributeValue(It.IsAny<string>())).Returns<string>(a => attributes.TryGetValue(a, out string v) ? v : null);
         // A relative location in area 1 at the given offset.
         variable.SetupGet(v => v.DataLocation).Returns(Mock.Of<IDataLocation>(l => l.Area == 1 && l.Offset == offset && l.IsRelativ == true));
         return variable.Object;
      }

      public static ICompiledType Type(TypeClass typeClass)
      {
         var type = new Mock<ICompiledType>();
         type.SetupGet(t => t.Class).Returns(typeClass);
         // The type is its own base type.
         type.SetupGet(t => t.BaseType).Returns(() => type.Object);
         return type.Object;
      }

      public static ICompiledType UserdefType(int signatureId)
      {
         var type = new Mock<ICompiledType>();
         type.SetupGet(t => t.Class).Returns(TypeClass.USERDEF);
         // The signature id must match an id passed to Signature, as 10 does for FB_AXISPAR.
         type.As<IUserdefType>().SetupGet(t => t.SignatureId).Returns(signatureId);
         return type.Object;
      }
   }
}
