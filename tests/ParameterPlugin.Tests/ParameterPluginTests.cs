using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using Xunit;
using CallContexts = Lanrovel.PlcDesigner.Utilities.Contracts.CallContextDef.CallContexts;

namespace ParameterPlugin.Tests
{
   public class ParameterPluginTests
   {
      static ParameterPluginTests() => TestHost.Start();

      [Fact]
      public void TheHostCreatesThePlugInThatNamesSoftPlcParameters()
      {
         var plugIn = ComponentManager.Singleton.GetSystemInstance<ILanrovelParameter>();

         Assert.Equal("0x5100:003", plugIn.CreateSoftPlcParameterId(0x5100, 3).IdString);
         Assert.Same(plugIn.LxdGenerator, plugIn.LxdGenerator);
         Assert.True(plugIn.SoftPlcParamDeviceManager.IsSoftPlcParameter(0x5200));
      }

      /// <summary>
      /// A function block with one parameter template, its instance at base index 16#2000 in the
      /// program: the generator collects it and writes the lxd with the object at 16#2001.
      /// </summary>
      [Fact]
      public void TheGenerationJobWritesTheParametersOfTheApplicationIntoTheLxd()
      {
         var speed = TestHost.Variable("nSpeed", TestHost.Type(TypeClass.INT), new Dictionary<string, string>(), 4);
         var fb = TestHost.Signature(10, "FB_AXISPAR", new Dictionary<string, string>
         {
            ["LanrovelParamExist"] = "MenuItem='0:Speeds'",
            ["LanrovelParamTemplateExt_1"] = "Var='nSpeed', Index-Offset='1', Subindex='2', DisplayName='Speed', Value='7'"
         }, speed);
         var instance = TestHost.Variable("fbPar", TestHost.UserdefType(10), new Dictionary<string, string> { ["LanrovelParamInst"] = "BaseIndex='16#2000'" }, 100);
         var program = TestHost.Signature(20, "PLC_PRG", new Dictionary<string, string>(), instance);
         var context = new Mock<ICompileContext>();
         var context13 = context.As<ICompileContext13>();
         context13.SetupGet(c => c.AllSignatures).Returns(new[] { fb.Object, program.Object });
         context.Setup(c => c.GetSignatureById(10)).Returns(fb.Object);
         context.Setup(c => c.GetSignatureById(20)).Returns(program.Object);
         Guid guidPlc = TestHost.AddPlcWithApplication(context13.Object);

         Assert.True(LxdGenerator.Instance.GenerateAll(guidPlc));
         Assert.True(LxdGenerator.Instance.CreateFiles(guidPlc, false, CallContexts.Compile), string.Join("\n", TestHost.Errors));
         string ldp = Path.Combine(TestHost.Folder, "SoftPlcParameter.ldp");
         string lxd = Path.Combine(TestHost.Folder, "SoftPlcParameter.lxd");
         Assert.True(LxdGenerator.Instance.WriteProjectFiles(ldp, lxd));

         XElement obj = XDocument.Load(lxd).Descendants("Object").Single(o => (string)o.Attribute("Index") == "2001");
         Assert.Contains("Speed", obj.ToString());
         Assert.True(File.Exists(ldp));
      }
   }
}
