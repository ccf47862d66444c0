/*
 * Builds a small project in a temporary folder through the object manager: a top-level device
 * "Plc", its PLC logic, application "App" and a symbol configuration below the application.
 * Compile contexts, signatures and variables are Moq objects that the symbol configuration reads.
 * CreatePlant must run first. Gvl then adds signatures to the plant's list, which the context and
 * scope read lazily, and Configure selects variables in the configuration. Each test then exports
 * XML or the language model and checks its text. Static state is shared between tests: the object
 * manager, the device counter, the registered contexts and the compiler version. The version test
 * restores the compiler version in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.SymbolConfigObject;
using Xunit;

namespace SymbolConfig.Tests
{
   public partial class SymbolConfigTests
   {
      /// <summary>
      /// Type GUID handed to ComponentManager.CreateInstance; both places that create the
      /// configuration cast the result to SymbolConfigObject, so an instance of another type would
      /// throw InvalidCastException there.
      /// </summary>
      private static readonly Guid SymbolConfigTypeGuid = new Guid("{21D4FE94-4123-4e23-9091-EAD220AFBD1F}");

      /// <summary>The device's target settings as its description sets them: values by path.</summary>
      private sealed class DeviceSettings : ITargetSettings
      {
         /// <summary>
         /// Filled by the tests. Each getter casts the stored object to the requested type, so a
         /// value stored with the wrong type throws InvalidCastException instead of falling back to
         /// the default.
         /// </summary>
         public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
         /// <summary>
         /// No sections at all; callers get null here, not an empty collection.
         /// </summary>
         public ITargetSectionCollection Sections => null;
         public bool GetBoolValue(string stPath, bool bDefault) => Values.TryGetValue(stPath, out object o) ? (bool)o : bDefault;
         public int GetIntValue(string stPath, int nDefault) => Values.TryGetValue(stPath, out object o) ? (int)o : nDefault;
         public string GetStringValue(string stPath, string stDefault) => Values.TryGetValue(stPath, out object o) ? (string)o : stDefault;
         /// <summary>
         /// Ignores the path and returns an empty string for every CDATA value.
         /// </summary>
         public string GetCDATAValue(string stPath) => string.Empty;
      }

      /// <summary>A project "Plant" in its own folder: device "Plc", its PLC logic, application "App" and the symbol configuration below it.</summary>
      private sealed class Plant
      {
         /// <summary>
         /// A fresh GUID in "N" format, 32 hex digits without dashes, keeps the folders of several
         /// plants apart within one temp directory.
         /// </summary>
         public readonly string Folder = Path.Combine(Path.GetTempPath(), "SymbolConfigTests" + Guid.NewGuid().ToString("N"));
         public readonly DeviceSettings Settings = new DeviceSettings();
         public readonly Mock<ICompileContext20> Context = new Mock<ICompileContext20>();
         public readonly Mock<IScope5> Scope = new Mock<IScope5>();
         public readonly List<ISignature> Signatures = new List<ISignature>();
         /// <summary>
         /// Project handle returned by ObjectMgr.LoadProject, used for every AddObject of this
         /// plant.
         /// </summary>
         public int Handle;
         public Guid Application;
         public SymbolConfigObject SymbolConfig;
         public Guid SymbolConfigGuid;
      }

      /// <summary>
      /// Set once in the static constructor and shared by all tests.
      /// </summary>
      private static readonly IObjectManager ObjectMgr;
      /// <summary>
      /// Incremented per plant so each device identification gets its own Id.
      /// </summary>
      private static int s_nextDevice;

      static SymbolConfigTests()
      {
         // Both loads come before CreateSystemInstances, so the assemblies are already loaded when
         // the system instances are created.
         System.Reflection.Assembly.Load("_3S.ElreVia.TargetSettings");   // the plug-in that keeps the known target settings
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.ScriptDriverSymbolConfigObject");   // the script driver that extends script objects
         ComponentManager.Singleton.CreateSystemInstances();
         ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
      }

      private static Plant CreatePlant()
      {
         var plant = new Plant();
         Directory.CreateDirectory(plant.Folder);
         // The project handle is not known until LoadProject returns, so Primary starts with
         // Handle 0 and the next step re-points the Handle setup to the real value.
         TestProjectManager.Primary = Mock.Of<IProject>(p => p.Path == Path.Combine(plant.Folder, "Plant.project") && p.Handle == 0);
         plant.Handle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", plant.Folder);
         Mock.Get(TestProjectManager.Primary).Setup(p => p.Handle).Returns(plant.Handle);

         // Gives ids "0000 1", "0000 2", and so on. The settings list is process-wide and keyed by
         // identification, so each plant registers its own DeviceSettings under a new id.
         string stId = "0000 " + (++s_nextDevice);
         var identification = Mock.Of<IDeviceIdentification>(i => i.Type == 4096 && i.Id == stId && i.Version == "3.5.10.0");
         var deviceMock = new Mock<IDeviceObject>();
         deviceMock.Setup(d => d.DeviceIdentification).Returns(identification);
         // As<IDeviceObject5> makes the same mock object answer DeviceIdentificationNoSimulation
         // with the same identification.
         deviceMock.As<IDeviceObject5>().Setup(d => d.DeviceIdentificationNoSimulation).Returns(identification);
         var device = deviceMock.Object;
         ((TargetSettingsList)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>().Settings).Add(identification, plant.Settings);
         // Matches the identification's Version string of the same device.
         plant.Settings.Values[@"runtime_identification\version"] = "3.5.10.0";
         // Guid.Empty as parent makes the device a top-level object of the project, the end of the
         // walk in TestDeviceManager.GetPlcDevice.
         Guid deviceGuid = ObjectMgr.AddObject(plant.Handle, Guid.Empty, Guid.NewGuid(), device, "Plc", -1);

         var plcLogic = new Mock<IPlcLogicObject>();
         plcLogic.Setup(p => p.DeviceName).Returns("Plc");
         Guid plcLogicGuid = ObjectMgr.AddObject(plant.Handle, deviceGuid, Guid.NewGuid(), plcLogic.Object, "Plc Logic", -1);
         // MetaObject can only be set up after AddObject, because the PLC logic's GUID exists only
         // once it has been added.
         plcLogic.Setup(p => p.MetaObject).Returns(ObjectMgr.GetObjectToRead(plant.Handle, plcLogicGuid));

         plant.Application = ObjectMgr.AddObject(plant.Handle, plcLogicGuid, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "App", -1);
         // The lambda runs on every call, so signatures that Gvl adds after CreatePlant has
         // returned are still returned.
         plant.Context.Setup(c => c.AllSignatures).Returns(() => plant.Signatures.ToArray());
         // Makes the same GUID returned here also the key in Contexts, so the configuration and
         // the manager agree on which application the context belongs to.
         plant.Context.Setup(c => c.ApplicationGuid).Returns(plant.Application);
         plant.Context.Setup(c => c.CreateGlobalIScope()).Returns(plant.Scope.Object);
         // Finds a signature by its ISignatureIds.Id and returns null for an unknown id. Every
         // signature from Gvl implements ISignatureIds, so the cast holds for them.
         plant.Scope.Setup(s => s[It.IsAny<int>()]).Returns((int id) => plant.Signatures.FirstOrDefault(s => ((ISignatureIds)s).Id == id));
         // Registers the context so TestLanguageModelManager.GetCompileContext returns it for this
         // application.
         TestLanguageModelManager.Contexts[plant.Application] = plant.Context.Object;

         plant.SymbolConfig = (SymbolConfigObject)ComponentManager.Singleton.CreateInstance(SymbolConfigTypeGuid);
         // Added below the application, so the walk up the parents reaches App, then Plc Logic,
         // then the device Plc.
         plant.SymbolConfigGuid = ObjectMgr.AddObject(plant.Handle, plant.Application, Guid.NewGuid(), plant.SymbolConfig, "Symbol Configuration", -1);
         return plant;
      }

      /// <summary>A compiled type of a simple class (INT, BOOL, ...).</summary>
      private static ICompiledType SimpleType(TypeClass typeClass, string stName, int nSize)
      {
         var type = new Mock<ICompiledType>();
         type.Setup(t => t.Class).Returns(typeClass);
         // The same Class value is returned whether a caller reads it through ICompiledType or
         // through IType.
         type.As<IType>().Setup(t => t.Class).Returns(typeClass);
         type.Setup(t => t.Size(It.IsAny<IScope>())).Returns(nSize);
         type.Setup(t => t.ToString()).Returns(stName);
         // No base type, so any lookup of a base type stops at this type.
         type.Setup(t => t.BaseType).Returns((ICompiledType)null);
         return type.Object;
      }

      /// <summary>A variable of a GVL as the compiler lists it (upper case name, declared name, type, offset).</summary>
      private static IVariable4 Variable(string stOrgName, ICompiledType type, int nOffset, int nId)
      {
         var variable = new Mock<IVariable4>();
         // The compiler's upper-case name, e.g. "rSpeed" gives "RSPEED", while OrgName keeps the
         // declared spelling that the exported XML shows.
         variable.Setup(v => v.Name).Returns(stOrgName.ToUpperInvariant());
         variable.Setup(v => v.OrgName).Returns(stOrgName);
         variable.Setup(v => v.CompiledType).Returns(type);
         variable.Setup(v => v.Type).Returns(type);
         variable.Setup(v => v.OriginalType).Returns(type);
         variable.Setup(v => v.Id).Returns(nId);
         // A null Address means the variable has no direct address; only DataLocation.Offset
         // places it.
         variable.Setup(v => v.Address).Returns((IDirectVariable)null);
         // Moq builds the intermediate DataLocation object automatically so that Offset returns
         // nOffset.
         variable.Setup(v => v.DataLocation.Offset).Returns(nOffset);
         return variable.Object;
      }

      /// <summary>A global variable list with the variables.</summary>
      private static ISignature6 Gvl(Plant plant, string stName, int nId, params IVariable[] variables)
      {
         var signature = new Mock<ISignature6>();
         signature.Setup(s => s.Name).Returns(stName.ToUpperInvariant());
         signature.Setup(s => s.OrgName).Returns(stName);
         signature.Setup(s => s.POUType).Returns(Operator.DUT);
         signature.Setup(s => s.LibraryPath).Returns(string.Empty);
         signature.Setup(s => s.All).Returns(variables);
         signature.As<ISignatureIds>().Setup(s => s.Id).Returns(nId);
         // -1 for the base and parent ids, a value that no signature built here uses as its Id.
         signature.Setup(s => s.BaseSignatureId).Returns(-1);
         signature.Setup(s => s.ParentSignatureId).Returns(-1);
         signature.Setup(s => s.ObjectGuid).Returns(Guid.NewGuid());
         // A CRC text derived from the id, e.g. nId 1 gives "1001", so different signatures give
         // different CRCs.
         signature.Setup(s => s.GetAttributeValue(CompileAttributes.ATTRIBUTE_SIGNATURE_CRC)).Returns((1000 + nId).ToString());
         // Adding the signature here makes it visible through AllSignatures and the scope indexer
         // of the plant's context.
         plant.Signatures.Add(signature.Object);
         return signature.Object;
      }

      /// <summary>Configures the signature's variables with the access in the symbol configuration, as its editor does.</summary>
      private static void Configure(Plant plant, string stSignature, params (string Name, string Type, SymbolAccess Access)[] variables)
      {
         // The signature is created in the configuration first, its variables are added to it, and
         // only then is it selected.
         ISymbolConfigSignature signature = plant.SymbolConfig.CreateSignature(stSignature, string.Empty, Guid.NewGuid());
         foreach (var v in variables)
            signature.Variables.Add(signature.CreateVariable(v.Name, v.Type, v.Access, SymbolAccess.ReadWrite, Operator.VAR_GLOBAL));
         plant.SymbolConfig.SelectedSignatures.Add(signature);
      }

      private static PELTELOR.ElreVia.Core.Messages.IMessage[] Messages()
      {
         // Only the messages of the symbol configuration category; the access test searches these
         // for its warning.
         return ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Messages.IMessageStorage3>().GetMessages(new SymbolconfigurationCategory());
      }

      /// <summary>Exports the symbol file into a folder of the plant and reads it back.</summary>
      private static XDocument ExportXml(Plant plant)
      {
         // Turns on the XML transfer setting of the device before generating.
         plant.Settings.Values[@"symbolconfiguration\transfer_xml"] = true;
         string export = Path.Combine(plant.Folder, "export");
         Directory.CreateDirectory(export);
         plant.SymbolConfig.GenerateXML(export);
         // The name joins the project, device and application: "Plant" + "Plc" + "App" gives
         // "Plant.Plc.App.xml".
         return XDocument.Load(Path.Combine(export, "Plant.Plc.App.xml"));
      }

      private static XElement Node(XDocument xml, string stPath)
      {
         XElement node = xml.Root.Element("NodeList");
         // E.g. "App.GVL.rSpeed" steps NodeList, then Node App, then GVL, then rSpeed. A missing
         // step gives null for the rest of the walk; two siblings with the same name make
         // SingleOrDefault throw.
         foreach (string stName in stPath.Split('.'))
            node = node?.Elements("Node").SingleOrDefault(n => (string)n.Attribute("name") == stName);
         return node;
      }

      // Each symbol set keeps its own selection: removing a set takes its entries only, and the
      // active set, renamed, stays active with its entries.
      [Fact]
      public void SymbolSetsAreRemovedAndRenamedByTheirOwnName()
      {
         // A standalone instance that is never added to a project, so no plant is needed.
         var config = (SymbolConfigObject)ComponentManager.Singleton.CreateInstance(SymbolConfigTypeGuid);
         config.SetSymbolSet("Service");
         config.SetSymbolSet("Operator");
         config.SymbolSetSelectedSignatures.Add(config.CreateSignature("GVL_Service", string.Empty, Guid.NewGuid(), "Service"));
         config.SymbolSetSelectedSignatures.Add(config.CreateSignature("GVL_Operator", string.Empty, Guid.NewGuid(), "Operator"));

         // After removing "Service", only the entry created for "Operator" remains.
         config.RemoveSymbolSet("Service");
         Assert.Equal(new[] { "GVL_Operator" }, config.SymbolSetSelectedSignatures.Select(s => s.Name));

         config.RenameSymbolSetName("Shift");
         Assert.Equal("Shift", config.SymbolSetName);
         Assert.Equal(new[] { "GVL_Operator" }, config.GetSelectedSignaturesForDrawing.Select(s => s.Name));
      }

      // The component manager creates the symbol configuration below an application; exporting its
      // XML generates the application's code, and after the code generation the configuration
      // writes the XML beside the project (and copies it to the export folder): the configured GVL
      // variables with their types and access, the others left out.
      [Fact]
      public void GenerateXmlWritesTheConfiguredVariablesOfTheApplication()
      {
         Plant plant = CreatePlant();
         Gvl(plant, "GVL", 1,
            Variable("rSpeed", SimpleType(TypeClass.INT, "INT", 2), 0, 1),
            Variable("xRun", SimpleType(TypeClass.BOOL, "BOOL", 1), 2, 2),
            Variable("nHidden", SimpleType(TypeClass.INT, "INT", 2), 4, 3));
         Configure(plant, "GVL", ("rSpeed", "INT", SymbolAccess.ReadWrite), ("xRun", "BOOL", SymbolAccess.Read));

         XDocument xml = ExportXml(plant);

         Assert.True(File.Exists(Path.Combine(plant.Folder, "Plant.Plc.App.xml")));
         Assert.Equal("Plc", (string)xml.Root.Element("Header").Element("ProjectInfo").Attribute("devicename"));
         Assert.Equal(new[] { "rSpeed", "xRun" }, Node(xml, "App.GVL").Elements("Node").Select(n => (string)n.Attribute("name")));
         // The exported type name adds "T_" in front of the simple type name "INT".
         Assert.Equal("T_INT", (string)Node(xml, "App.GVL.rSpeed").Attribute("type"));
         Assert.Equal("ReadWrite", (string)Node(xml, "App.GVL.rSpeed").Attribute("access"));
         Assert.Equal("Read", (string)Node(xml, "App.GVL.xRun").Attribute("access"));
         XElement intType = xml.Root.Element("TypeList").Elements("TypeSimple").Single(t => (string)t.Attribute("name") == "T_INT");
         // size, typeclass and swapsize of T_INT: 2 bytes as SimpleType gave it, class Int, swap
         // size 2.
         Assert.Equal(new[] { "2", "Int", "2" }, new[] { (string)intType.Attribute("size"), (string)intType.Attribute("typeclass"), (string)intType.Attribute("swapsize") });
         Directory.Delete(plant.Folder, true);
      }

      // What a variable allows limits what the editor configures: a constant configured for
      // writing is exported readable only, with a warning; 'none' in its 'symbol' attribute keeps
      // a configured variable out.
      [Fact]
      public void TheVariableLimitsTheConfiguredAccess()
      {
         Plant plant = CreatePlant();
         IVariable4 constant = Variable("nLimit", SimpleType(TypeClass.INT, "INT", 2), 0, 1);
         // A constant that the configuration asks to be writable.
         Mock.Get(constant).Setup(v => v.HasFlag(VarFlag.Constant)).Returns(true);
         IVariable4 blocked = Variable("nSecret", SimpleType(TypeClass.INT, "INT", 2), 2, 2);
         // The 'symbol' attribute "none" on a variable that is configured anyway.
         Mock.Get(blocked).Setup(v => v.GetAttributeValue("symbol")).Returns("none");
         Gvl(plant, "GVL_Limits", 1, constant, blocked);
         Configure(plant, "GVL_Limits", ("nLimit", "INT", SymbolAccess.ReadWrite), ("nSecret", "INT", SymbolAccess.ReadWrite));

         XDocument xml = ExportXml(plant);

         Assert.Equal("Read", (string)Node(xml, "App.GVL_Limits.nLimit").Attribute("access"));
         Assert.Null(Node(xml, "App.GVL_Limits.nSecret"));
         Assert.Contains(Messages(), m => m.Severity == PELTELOR.ElreVia.Core.Messages.Severity.Warning && m.Text.Contains("'nLimit'"));
         Directory.Delete(plant.Folder, true);
      }

      // With a compiler before 3.5.6.0 the configuration generated as an application of its own
      // builds the IecVarAccess code the old way: a type description per type and a namespace tree
      // whose leaves point at the configured variables.
      [Fact]
      public void OlderCompilersGetTheLegacyLanguageModel()
      {
         Version compiler = TestCompilerVersionManager.Version;
         TestCompilerVersionManager.Version = new Version(3, 5, 5, 0);
         try
         {
            Plant plant = CreatePlant();
            Gvl(plant, "GVL", 1,
               Variable("rSpeed", SimpleType(TypeClass.INT, "INT", 2), 0, 1),
               Variable("nHidden", SimpleType(TypeClass.INT, "INT", 2), 2, 2));
            Configure(plant, "GVL", ("rSpeed", "INT", SymbolAccess.ReadWrite));

            string model = plant.SymbolConfig.GetLanguageModel();

            Assert.Contains("T_INT : IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple;", model);
            // The size 2 of the INT type appears in the generated code.
            Assert.Contains("__Symbols.T_INT._dwSize := 2;", model);
            Assert.Contains("_ITypeDesc := __Symbols.T_INT;", model);
            Assert.Contains("_pAddress := ADR(GVL.rSpeed);", model);
            Assert.DoesNotContain("nHidden", model);
            Directory.Delete(plant.Folder, true);
         }
         finally
         {
            TestCompilerVersionManager.Version = compiler;
         }
      }
   }
}
