using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.ParameterEditor.Contracts;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeInstance;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;
using Moq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace ParameterEditor.Tests
{
   public class ParameterEditorTests
   {
      private static readonly Guid PragmaEditorFactoryGuid = new Guid("{9FDD0D10-97BC-418B-B926-143F21BB111F}");
      private const string Template = "Var=\"speed\", Index-Offset=\"5\", SubIndex=\"1\", DisplayName=\"Speed\"";
      private static readonly IObjectManager ObjectMgr;

      static ParameterEditorTests()
      {
         // The host loads the plug-in by its assembly name.
         Assembly.Load("Lanrovel.PlcDesigner.ParameterEditor.Plugin");
         ComponentManager.Singleton.CreateSystemInstances();
         ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
      }

      private static IConnector Connector(int moduleType) => Mock.Of<IConnector>(c => c.ModuleType == moduleType);

      // The host hands out the plug-in and creates the connector editor factory by type guid; a
      // connector of the parameter editor's module type gets its type and instance pages. Shown for
      // a device whose project holds a structure with a parameter set, the type page lists the
      // structure with its parameter; an index typed into the parameter's row reaches the parameter
      // and the structure's declaration, one that does not parse is marked and not written.
      [Fact]
      public void TheHostsEditorShowsAParameterSetAndAnEditedIndexReachesTheParameter()
      {
         Assert.IsType<PlugIn>(ComponentManager.Singleton.GetSystemInstance<IPragmaEditorPlugin>());
         var factory = (IConnectorEditorFactory)ComponentManager.Singleton.CreateInstance(PragmaEditorFactoryGuid);

         // The project: a PLC device and, outside any application, a structure whose declaration
         // carries the parameter set; the compiled signature gives the same attributes.
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         TestProjectManager.Primary = Mock.Of<IProject>(p => p.Handle == nHandle);
         var device = new Mock<IDeviceObject> { DefaultValue = DefaultValue.Mock };
         ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), device.Object, "Plc", -1);
         string declaration = "{attribute 'LanrovelParamExist' := ''}\n{attribute 'LanrovelParamTemplateExt_1' := '" + Template + "'}\nTYPE ST_Drive :\nSTRUCT\n speed : INT;\nEND_STRUCT\nEND_TYPE";
         var text = new Mock<ITextDocument>();
         text.SetupProperty(t => t.Text, declaration);
         var dut = new Mock<IDUTObject>();
         dut.Setup(d => d.Interface).Returns(Mock.Of<ITextVarDeclObject>(i => i.TextDocument == text.Object));
         dut.As<ICloneable>().Setup(d => d.Clone()).Returns(() => dut.Object);
         Guid dutGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), dut.Object, "ST_Drive", -1);

         var signature = new Mock<ISignature>();
         signature.Setup(s => s.ObjectGuid).Returns(dutGuid);
         signature.Setup(s => s.OrgName).Returns("ST_Drive");
         signature.Setup(s => s.Attributes).Returns(new[] { "LanrovelParamExist", "LanrovelParamTemplateExt_1" });
         signature.Setup(s => s.GetAttributeValue("LanrovelParamExist")).Returns("");
         signature.Setup(s => s.GetAttributeValue("LanrovelParamTemplateExt_1")).Returns(Template);
         TestLanguageModelManager.Context = Mock.Of<IPreCompileContext>(c => c.GetSignature(dutGuid) == signature.Object);
         TestLanguageModelUtilities.Utilities = Mock.Of<IPreCompileUtilities>();

         IConnector connector = Connector(33401);
         Assert.Equal(100, factory.GetMatch(device.Object, connector));
         IConnectorEditor editor = factory.Create(device.Object, connector, null);
         Assert.True(editor.HideGenericEditor);
         var typePage = Assert.IsType<PeTypeCtrl>(editor.Pages[0]);
         Assert.IsType<PeInstCtrl>(editor.Pages[1]);
         editor.ConnectorId = 2;
         var connector3 = new Mock<IConnector3>();
         connector3.Setup(c => c.GetHost()).Returns(device.Object);
         editor.ConnectorEditorFrame = Mock.Of<IConnectorEditorFrame>(f => f.GetConnector(2, false) == connector3.Object);

         using (var form = new Form())
         {
            form.Controls.Add(typePage.Control);
            form.Show();

            Assert.Equal(1, typePage.Model.GetRootCount());
            var structure = Assert.IsType<PeTypeNodeFbDut>(typePage.Model.GetRoot(0));
            var parameter = Assert.IsType<PeTypeNodeVar>(Assert.Single(structure.Children));
            Assert.Equal("speed", parameter.ParTemplExt.VariableName);
            Assert.Equal("5", parameter.ParTemplExt.IndexOffset);

            parameter.SetValue((int)PeTypeModel.ColTypeIndex.Index, "007");
            Assert.Equal("7", parameter.ParTemplExt.IndexOffset);
            Assert.Contains("Index-Offset=\"7\"", text.Object.Text);

            // An index that is no plain decimal number is marked wrong and not written.
            parameter.SetValue((int)PeTypeModel.ColTypeIndex.Index, "16#10");
            Assert.Equal(ResourcesEditor.ErrorWrongValue, parameter.ParTemplExt.IndexOffset);
            Assert.Contains("Index-Offset=\"7\"", text.Object.Text);
         }
      }

      // An instance picked for the instance page gets its pragma above its declaration line; the
      // rest of the program's declaration stays as it was, also beside an instance whose name ends
      // like this one's.
      [Fact]
      public void AnAddedInstanceGetsItsPragmaAndTheDeclarationStaysWhole()
      {
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         TestProjectManager.Primary = Mock.Of<IProject>(p => p.Handle == nHandle);
         var text = new Mock<ITextDocument>();
         text.SetupProperty(t => t.Text, "PROGRAM PLC_PRG\nVAR\n drive : FB_Drive;\n axis_drive : FB_Drive;\nEND_VAR");
         var pou = new Mock<IPOUObject>();
         pou.Setup(p => p.Interface).Returns(Mock.Of<ITextVarDeclObject>(i => i.TextDocument == text.Object));
         pou.As<ICloneable>().Setup(p => p.Clone()).Returns(() => pou.Object);
         Guid pouGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), pou.Object, "PLC_PRG", -1);
         var drive = Mock.Of<IVariable>(v => v.OrgName == "drive");
         TestLanguageModelManager.Context = Mock.Of<IPreCompileContext>(c => c.GetSignature(pouGuid) == Mock.Of<ISignature>(s => s.All == new[] { drive }));

         new LanrovelParamInst(pouGuid, "PLC_PRG", "drive", "FB_Drive").WriteNewPragma();

         Assert.Equal("PROGRAM PLC_PRG\nVAR\n {attribute 'LanrovelParamInst' := '' }\n drive : FB_Drive;\n axis_drive : FB_Drive;\nEND_VAR", text.Object.Text.TrimEnd('\n'));
      }

      // A variable added to a structure of the type page gets its pragma in the declaration and its
      // row under the structure, with the variable and the first free index.
      [Fact]
      public void AnAddedVariableGetsItsPragmaAndItsRow()
      {
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         TestProjectManager.Primary = Mock.Of<IProject>(p => p.Handle == nHandle);
         var text = new Mock<ITextDocument>();
         text.SetupProperty(t => t.Text, "TYPE ST_Drive :\nSTRUCT\n accel : INT;\nEND_STRUCT\nEND_TYPE");
         var dut = new Mock<IDUTObject>();
         dut.Setup(d => d.Interface).Returns(Mock.Of<ITextVarDeclObject>(i => i.TextDocument == text.Object));
         dut.As<ICloneable>().Setup(d => d.Clone()).Returns(() => dut.Object);
         Guid dutGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), dut.Object, "ST_Drive", -1);
         TestLanguageModelManager.Context = Mock.Of<IPreCompileContext>(c => c.GetSignature(dutGuid) == Mock.Of<ISignature>(s => s.ObjectGuid == dutGuid));
         var model = new PeTypeModel();
         var structure = new PeTypeNodeFbDut(model, PeTypeNodeFbDut.NodeType.Dut, new LanrovelParamExist("ST_Drive", dutGuid));
         model.AddRootNode(structure);

         Assert.True(LanrovelParamTemplateExt.WriteNewParamTemplateExtPragma(new TreeTableView { Model = model }, structure, ObjectMgr.GetObjectToRead(nHandle, dutGuid), "accel"));

         Assert.Contains("{attribute 'LanrovelParamTemplateExt_1' := 'Var=\"accel\", Index-Offset=\"0\", SubIndex=\"1\"", text.Object.Text);
         var parameter = Assert.IsType<PeTypeNodeVar>(Assert.Single(structure.Children));
         Assert.Equal("accel", parameter.ParTemplExt.VariableName);
         Assert.Equal("0", parameter.ParTemplExt.IndexOffset);
      }

      // Only connectors of the editor's module type get it; the factory creates nothing for others.
      [Fact]
      public void TheFactoryDeclinesOtherConnectors()
      {
         var factory = (IConnectorEditorFactory)ComponentManager.Singleton.CreateInstance(PragmaEditorFactoryGuid);
         Assert.Equal(-1, factory.GetMatch(Mock.Of<IDeviceObject>(), Connector(33400)));
         Assert.Equal(-1, factory.GetMatch(Mock.Of<IDeviceObject>(), null));
         Assert.Null(factory.Create(Mock.Of<IDeviceObject>(), Connector(15), null));
      }
   }
}
