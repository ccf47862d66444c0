using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The visual object's code generation, through the visualization and visual manager the host creates.</summary>
   public class CodeGenerationJobTests
   {
      private static readonly Guid VisualObjectFactoryTypeGuid = new Guid("{C351E8A2-C063-47de-A429-EE0BED555955}");
      private static readonly Guid VisualManagerObjectFactoryTypeGuid = new Guid("{03E744DB-FA4E-4651-A932-0696D74D306E}");
      private static readonly Guid TargetVisualizationObjectTypeGuid = new Guid("{BC63F5FA-D286-4786-994E-7B27E4F97BD5}");

      /// <summary>The plug-ins sit beside the tests; the host has registered its target settings and created the
      /// visual object's namespace mapping (a system instance).</summary>
      static CodeGenerationJobTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(CodeGenerationJobTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         VisualizationTargetSettings.Register();
         ((ISystemInstanceRequiresInitialization)ComponentManager.Singleton.GetSharedInstance(typeof(ProjectHandleToNamespaceMapping))).OnAllSystemInstancesAvailable();
      }

      private sealed class TestProject
      {
         public readonly IObjectManager ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         public readonly int Handle;
         public readonly Guid Application;
         public Guid Visualization;
         public Guid Manager;

         public TestProject(PELTELOR.ElreVia.Core.Device.IDeviceIdentification device = null)
         {
            Handle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
            Guid parent = device == null ? Guid.Empty
               : ObjectMgr.AddObject(Handle, Guid.Empty, Guid.NewGuid(), Mock.Of<PELTELOR.ElreVia.DeviceObject.IDeviceObject>(d => d.DeviceIdentification == device), "Device", -1);
            Application = ObjectMgr.AddObject(Handle, parent, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "Application", -1);
         }

         /// <summary>A visualization as the host makes it: its factory created by the component manager, the object
         /// added below the application.</summary>
         public TestProject WithVisualization(string stName)
         {
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(VisualObjectFactoryTypeGuid);
            Visualization = ObjectMgr.AddObject(Handle, Application, Guid.NewGuid(), factory.Create(), stName, -1);
            factory.ObjectCreated(Handle, Visualization);
            return this;
         }

         /// <summary>The visual manager from its factory (as the task updater adds it) with the start visualization,
         /// and, where asked, a target visualization client below it.</summary>
         public TestProject WithManager(string stStartVisu, bool bTargetClient)
         {
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(VisualManagerObjectFactoryTypeGuid);
            var manager = (IVisualManagerObject)factory.Create();
            manager.ViewSettings.StartVisu = stStartVisu;
            Manager = ObjectMgr.AddObject(Handle, Application, Guid.NewGuid(), (IObject)manager, "Visualization Manager", -1);
            if (bTargetClient)
            {
               ObjectMgr.AddObject(Handle, Manager, Guid.NewGuid(), (IObject)ComponentManager.Singleton.CreateInstance(TargetVisualizationObjectTypeGuid), "TargetVisu", -1);
            }
            return this;
         }

         public string LanguageModelOf(Guid guidObject) => ((ILanguageModelProvider)ObjectMgr.GetObjectToRead(Handle, guidObject).Object).GetLanguageModel();
      }

      private static XmlElement Parse(string stLanguageModel)
      {
         var doc = new XmlDocument();
         doc.LoadXml(stLanguageModel);
         return doc.DocumentElement;
      }

      /// <summary>
      /// The visual manager of an application whose visualization runs on the target (a target client below the
      /// manager) hands the language model its initialization program and its after-init program, in the application
      /// and under the manager's object guid; the after-init program runs after the global init slot and carries the
      /// visualization profile's version checks.
      /// </summary>
      [Fact]
      public void TheVisualManagerOfATargetVisualizationHandsTheLanguageModelItsInitPrograms()
      {
         var project = new TestProject().WithVisualization("Visu").WithManager("Visu", true);

         XmlElement model = Parse(project.LanguageModelOf(project.Manager));

         Assert.Equal("language-model", model.Name);
         Assert.Equal(project.Application.ToString(), model.GetAttribute("application-id"));
         Assert.Equal(project.Manager.ToString(), model.GetAttribute("object-id"));
         var pous = model.SelectNodes("pou").Cast<XmlElement>().ToDictionary(p => p.GetAttribute("name"));
         Assert.Contains("Visu__VisualManager__InitializationProgram", pous.Keys);
         XmlElement afterInit = pous["Visu__VisualManager__AfterInitProgram"];
         Assert.Contains("{attribute 'call_after_global_init_slot':='500'}", afterInit["interface"].InnerText);
         Assert.Contains("VisuProfileTooOldOrCompilerTooNew", afterInit["body"].InnerText);
         Assert.Contains("{messageguid '" + project.Manager + "'}", afterInit["body"].InnerText);
      }

      /// <summary>
      /// A device whose target settings limit the visualization clients (to two) below a manager that allows more (three):
      /// the after-init program carries the limit's compile error at the manager's advanced settings; within the limit
      /// it carries none.
      /// </summary>
      [Fact]
      public void AManagerAllowingMoreClientsThanTheDevicesLimitGetsTheLimitErrorInItsCode()
      {
         var device = Mock.Of<PELTELOR.ElreVia.Core.Device.IDeviceIdentification>(d => d.Type == 4096 && d.Id == "client limit" && d.Version == "1.0.0.0");
         var settings = new Mock<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings> { DefaultValue = DefaultValue.Mock };
         settings.Setup(ts => ts.GetIntValue("visualization\\targetsupport\\maximum_number_of_visualization_clients_limit", It.IsAny<int>())).Returns(2);
         var settingsList = (PELTELOR.ElreVia.Core.TargetSettings.TargetSettingsList)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager>().Settings;
         settingsList.Add(device, settings.Object);
         var project = new TestProject(device).WithVisualization("Visu").WithManager("Visu", true);
         var manager = (IVisualManagerObject)project.ObjectMgr.GetObjectToModify(project.Handle, project.Manager).Object;
         string stLimitError = string.Format(Strings.MaxVisuClientsLimit_Error, 2);

         ((IVisualManagerViewSettings6)manager.ViewSettings).MaxNumOfClients = 2;
         Assert.DoesNotContain(stLimitError, project.LanguageModelOf(project.Manager));

         ((IVisualManagerViewSettings6)manager.ViewSettings).MaxNumOfClients = 3;
         XmlElement afterInit = (XmlElement)Parse(project.LanguageModelOf(project.Manager)).SelectSingleNode("pou[@name='Visu__VisualManager__AfterInitProgram']");
         Assert.Contains("{error '" + stLimitError + "' show_compile}", afterInit["body"].InnerText);
      }

      /// <summary>A manager without a target or web client runs its visualizations in the development system
      /// (integrated mode): outside the compile it hands no language model.</summary>
      [Fact]
      public void AManagerWithoutClientsIsIntegratedAndHandsNoLanguageModel()
      {
         var project = new TestProject().WithVisualization("Visu").WithManager("Visu", false);

         Assert.Equal(string.Empty, project.LanguageModelOf(project.Manager));
      }

      /// <summary>
      /// The manager's registration block (as the manager's before-compile generation makes it for the collected
      /// visualizations and the image pools and text lists it instantiates): FB_VisuRegister holds one instance of each
      /// image pool or text list type, its FB_Init runs their init code and its FB_Exit their exit code; the
      /// visualization's instance stands in the qualified-only global list __VisuInitInstantiation_Gvl (the newest
      /// compiler), with the block's own instance.
      /// </summary>
      [Fact]
      public void TheRegistrationBlockInstantiatesTheVisualizationAndRunsTheInitAndExitCode()
      {
         var project = new TestProject().WithVisualization("Visu");
         IMetaObject visu = project.ObjectMgr.GetObjectToRead(project.Handle, project.Visualization);
         var visus = new VisuRegistrationCollection(new List<VisuRegistrationObject> { new VisuRegistrationObject(visu, VisualUsageType.Frame, project.Application) });
         var registration = new VisuRegistrationCodeGeneration(GenericFbDescription.CreateVisuRegisterDescription(), Guid.NewGuid(), visus, "{messageguid 'm'}",
            false, new[] { "TextList.Messages" }, new[] { "InitMessages();" }, new[] { "ExitMessages();" }, false, null, 0);

         XmlElement model = Parse("<language-model>" + registration.LanguageModelEntry + "</language-model>");

         string stBlock = model.SelectSingleNode("pou[@name='FB_VisuRegister']/interface").InnerText;
         Assert.Contains("FUNCTION_BLOCK FB_VisuRegister", stBlock);
         Assert.Contains("g__TextList_Messages : TextList.Messages;", stBlock);
         string stAll = model.OuterXml;
         Assert.Contains("InitMessages();", stAll.Substring(stAll.IndexOf("FB_Init"), stAll.IndexOf("FB_Exit") - stAll.IndexOf("FB_Init")));
         Assert.Contains("ExitMessages();", stAll.Substring(stAll.IndexOf("FB_Exit")));
         string stGvl = stAll.Substring(stAll.IndexOf("__VisuInitInstantiation_Gvl"));
         Assert.Contains("__VisuInitInstantiation_Instance : FB_VisuRegister;", stGvl);
         Assert.Contains(visus.VisusToRegister[0].InstanceName + " : " + visus.VisusToRegister[0].PouName + ";", stGvl);
      }

      /// <summary>Where the instance object asks for it, a visualization whose block is not defined is reported as an
      /// error with its name instead of instantiated.</summary>
      [Fact]
      public void AVisualizationWithoutItsBlockIsReportedInsteadOfInstantiated()
      {
         var project = new TestProject().WithVisualization("Missing");
         IMetaObject visu = project.ObjectMgr.GetObjectToRead(project.Handle, project.Visualization);
         var registrationObject = new VisuRegistrationObject(visu, VisualUsageType.Frame, project.Application);
         var registration = new VisuRegistrationCodeGeneration(GenericFbDescription.CreateVisuRegisterDescription(), Guid.NewGuid(), registrationObject, "{messageguid 'm'}",
            false, null, 0) { IncludeNotExistingError = true };

         string stEntry = registration.LanguageModelEntry;

         Assert.Contains("{IF defined(pou:" + registrationObject.PouName + ")}", stEntry);
         Assert.Contains(string.Format(Strings.VisualizationNotAvailable_Error, "Missing"), stEntry);
      }
   }
}
