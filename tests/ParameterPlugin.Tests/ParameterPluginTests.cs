/*
 * Tests lxd generation by the plug-in from a mocked compiled application. Application builds
 * FB_AXISPAR (signature id 10), which holds nSpeed, and PLC_PRG (id 20), which holds the instance
 * fbPar. The instance's user type points back at id 10. Application then registers the compile
 * context under a new plc in a fresh project. The attribute strings from Fb, Inst and the program
 * dictionary decide whether the LxdGenerator singleton's GenerateAll, CreateFiles and
 * WriteProjectFiles succeed.
 */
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
      /// <summary>
      /// Offset 1 and subindex 2 from a base index of 16#2000 give object 16#2001, subindex 2,
      /// named Speed, with default 7, as the lxd test asserts.
      /// </summary>
      private const string Template = "Var='nSpeed', Index-Offset='1', Subindex='2', DisplayName='Speed', Value='7'";

      /// <summary>
      /// Makes TestHost's static set-up run before any test of this class.
      /// </summary>
      static ParameterPluginTests() => TestHost.Start();

      /// <summary>
      /// A plc whose application has the function block FB_AXISPAR (its LanrovelParamExist and
      /// template attributes given) and the program PLC_PRG with the instance fbPar (its
      /// attributes given); further program attributes (e.g. TA defaults) as given.
      /// </summary>
      private static Guid Application(IDictionary<string, string> fbAttributes, IDictionary<string, string> instanceAttributes, IDictionary<string, string> programAttributes = null)
      {
         var speed = TestHost.Variable("nSpeed", TestHost.Type(TypeClass.INT), new Dictionary<string, string>(), 4);
         var fb = TestHost.Signature(10, "FB_AXISPAR", fbAttributes, speed);
         // The user type's signature id 10 is what ties fbPar to FB_AXISPAR.
         var instance = TestHost.Variable("fbPar", TestHost.UserdefType(10), instanceAttributes, 100);
         var program = TestHost.Signature(20, "PLC_PRG", programAttributes ?? new Dictionary<string, string>(), instance);
         var context = new Mock<ICompileContext>();
         // AllSignatures belongs to ICompileContext13 and GetSignatureById to ICompileContext; As
         // makes one mock serve both.
         var context13 = context.As<ICompileContext13>();
         context13.SetupGet(c => c.AllSignatures).Returns(new[] { fb.Object, program.Object });
         context.Setup(c => c.GetSignatureById(10)).Returns(fb.Object);
         context.Setup(c => c.GetSignatureById(20)).Returns(program.Object);
         return TestHost.AddPlcWithApplication(context13.Object);
      }

      /// <summary>
      /// LanrovelParamExist is always set; templates are numbered from 1, so Fb(a, b) gives
      /// LanrovelParamTemplateExt_1 = a and _2 = b.
      /// </summary>
      private static Dictionary<string, string> Fb(params string[] templates)
      {
         var attributes = new Dictionary<string, string> { ["LanrovelParamExist"] = "MenuItem='0:Speeds'" };
         for (int i = 0; i < templates.Length; i++)
            attributes["LanrovelParamTemplateExt_" + (i + 1)] = templates[i];
         return attributes;
      }

      private static Dictionary<string, string> Inst(string value) => new Dictionary<string, string> { ["LanrovelParamInst"] = value };

      [Fact]
      public void TheHostCreatesThePlugInThatNamesSoftPlcParameters()
      {
         var plugIn = ComponentManager.Singleton.GetSystemInstance<ILanrovelParameter>();

         // The id string is the hex index followed by the subindex padded to three digits: 0x5100
         // and 3 give "0x5100:003".
         Assert.Equal("0x5100:003", plugIn.CreateSoftPlcParameterId(0x5100, 3).IdString);
         // Each read of LxdGenerator returns the same object.
         Assert.Same(plugIn.LxdGenerator, plugIn.LxdGenerator);
         Assert.True(plugIn.SoftPlcParamDeviceManager.IsSoftPlcParameter(0x5200));
      }

      /// <summary>
      /// The instance at base index 16#2000 of a function block with one template at offset 1:
      /// the generator collects it and writes the lxd with the object at 16#2001.
      /// </summary>
      [Fact]
      public void TheGenerationJobWritesTheParametersOfTheApplicationIntoTheLxd()
      {
         Guid guidPlc = Application(Fb(Template), Inst("BaseIndex='16#2000'"));

         Assert.True(LxdGenerator.Instance.GenerateAll(guidPlc));
         // The order is GenerateAll, CreateFiles, then WriteProjectFiles; on failure the collected
         // error messages become the assertion text.
         Assert.True(LxdGenerator.Instance.CreateFiles(guidPlc, false, CallContexts.Compile), string.Join("\n", TestHost.Errors));
         string ldp = Path.Combine(TestHost.Folder, "SoftPlcParameter.ldp");
         string lxd = Path.Combine(TestHost.Folder, "SoftPlcParameter.lxd");
         Assert.True(LxdGenerator.Instance.WriteProjectFiles(ldp, lxd));

         // The Index attribute is written as hex digits with no prefix, so 16#2001 appears as
         // "2001".
         XElement obj = XDocument.Load(lxd).Descendants("Object").Single(o => (string)o.Attribute("Index") == "2001");
         XElement subObject = obj.Descendants("SubObject").Single();
         Assert.Equal("2", (string)subObject.Attribute("SubIndex"));
         Assert.Equal("Speed", subObject.Element("Name").Value);
         Assert.Equal("7", (string)subObject.Element("Default").Attribute("Value"));
         Assert.True(File.Exists(ldp));
      }

      /// <summary>
      /// An instance needs exactly one of base index and base index offset, in decimal or 16#hex;
      /// the base index 8192 is 16#2000.
      /// </summary>
      [Theory]
      [InlineData("InstName='Axis'", false)]
      [InlineData("BaseIndex='16#2000', BaseIndexOffset='1'", false)]
      [InlineData("BaseIndex='16#20G0'", false)]
      [InlineData("BaseIndex='8192'", true)]
      public void AnInstanceWithoutOneValidIndexFailsTheGeneration(string instance, bool ok)
      {
         Guid guidPlc = Application(Fb(Template), Inst(instance));

         Assert.Equal(ok, LxdGenerator.Instance.GenerateAll(guidPlc));
         // Files are only created after a successful generation.
         if (ok)
         {
            Assert.True(LxdGenerator.Instance.CreateFiles(guidPlc, false, CallContexts.Compile));
         }
      }

      [Fact]
      public void TwoTemplatesAtOneIndexOffsetAndSubindexFailTheGeneration()
      {
         // Same variable, offset and subindex as Template; only the display name differs.
         Guid guidPlc = Application(Fb(Template, "Var='nSpeed', Index-Offset='1', Subindex='2', DisplayName='Speed2'"), Inst("BaseIndex='16#2000'"));

         Assert.False(LxdGenerator.Instance.GenerateAll(guidPlc));
         // CreateFiles also reports failure once generation has failed.
         Assert.False(LxdGenerator.Instance.CreateFiles(guidPlc, false, CallContexts.Compile));
      }

      /// <summary>
      /// A TA default needs index, subindex and value; a second one for the same parameter fails.
      /// </summary>
      [Theory]
      [InlineData("Index='16#2001', SubIndex='2', Value='5'", null, true)]
      [InlineData("Index='16#2001', Value='5'", null, false)]
      [InlineData("Index='16#2001', SubIndex='2', Value='5'", "Index='8193', SubIndex='2', Value='6'", false)]
      public void TaDefaultsNeedAllItemsAndOneValuePerParameter(string first, string second, bool ok)
      {
         // Program defaults are numbered from 1, like the templates.
         var program = new Dictionary<string, string> { ["LanrovelParamDefault_1"] = first };
         if (second != null)
            program["LanrovelParamDefault_2"] = second;
         Guid guidPlc = Application(Fb(Template), Inst("BaseIndex='16#2000'"), program);

         Assert.Equal(ok, LxdGenerator.Instance.GenerateAll(guidPlc));
      }
   }
}
