using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Safety.POU;
using PELTELOR.ElreVia.Safety.VarDecl;
using Xunit;

namespace SafetyNwl.Tests
{
   /// <summary>The safety application (639) as the host makes it: the component manager creates the application object and
   /// its POU by their type guids, the host's object manager holds them in a project made for the test.</summary>
   public class SafetyApplicationJobTests
   {
      private static readonly Guid SafetyApplicationObjectTypeGuid = new Guid("{4E1BF013-712B-4565-8A68-46A3FFEFE3F0}");
      private static readonly Guid SafetyBasicPOUObjectTypeGuid = new Guid("{262C16AD-4AB7-401a-BCC3-153978DF921E}");
      private static readonly Guid NetworkTypeGuid = new Guid("{1049FE60-A863-49e9-BDB7-E395AF8B21EB}");
      private static readonly Guid BoxTreeOperandTypeGuid = new Guid("{C40C8C53-D061-4611-B830-313A150F6368}");
      private static readonly Guid BoxTreeBoxTypeGuid = new Guid("{F0E5C6F3-BAA1-4953-9A4E-8EE17C5447F0}");
      private static readonly Guid BoxTreeAssignTypeGuid = new Guid("{7EBC3E49-33CB-44ce-AC61-2A4680CEABDA}");
      private static readonly Guid OperandTypeGuid = new Guid("{834C5BC2-815C-439b-9342-FBD54D781713}");

      static SafetyApplicationJobTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SafetyApplicationJobTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static T Create<T>(Guid typeGuid) => (T)ComponentManager.Singleton.CreateInstance(typeGuid);

      private static IBoxTreeOperand OperandTree(string stOperand, long nId)
      {
         var tree = Create<IBoxTreeOperand>(BoxTreeOperandTypeGuid);
         tree.Operand.OperandExpr = stOperand;
         tree.Id = nId;
         return tree;
      }

      /// <summary>A project of the host's object manager with a safety application and, below it, a basic safety
      /// program whose network list holds the networks given and whose declarations are the entries given.</summary>
      private static AbstractSafetyPOUObject ProgramInAnApplication(ISafetyDeclarationTableEntry[] entries, params INetwork[] networks)
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "safety", Path.GetTempPath());
         TestProjectManager.Primary = new TestProject(nHandle);
         var application = Create<ISafetyApplicationObject>(SafetyApplicationObjectTypeGuid);
         Guid guidApplication = objectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), application, "SafetyApp", -1);

         var pou = Create<AbstractSafetyPOUObject>(SafetyBasicPOUObjectTypeGuid);
         pou.Interface.TableEntries.AddRange(entries);
         var implObj = (ISafetyNWLImplementationObject)pou.Implementation;
         foreach (INetwork network in networks)
            implObj.AppendNetwork(network);
         Guid guidPou = objectMgr.AddObject(nHandle, guidApplication, Guid.NewGuid(), pou, "SafetyPrg", -1);
         return (AbstractSafetyPOUObject)objectMgr.GetObjectToRead(nHandle, guidPou).Object;
      }

      /// <summary>A network "bOut := bA AND bB AND TRUE" with the ids given from 10 on.</summary>
      private static INetwork4 AndNetwork()
      {
         var box = Create<IBoxTreeBox>(BoxTreeBoxTypeGuid);
         box.BoxType = "AND";
         box.Id = 11;
         box.AppendInputItem(OperandTree("bA", 12));
         box.AppendInputItem(OperandTree("bB", 13));
         box.AppendInputItem(OperandTree("TRUE", 14));
         var assign = Create<IBoxTreeAssign>(BoxTreeAssignTypeGuid);
         assign.Id = 15;
         assign.RValue = box;
         var output = Create<IOperand>(OperandTypeGuid);
         output.OperandExpr = "bOut";
         output.Id = 16;
         assign.Outputs.AppendOutputItem(output);

         var network = Create<INetwork4>(NetworkTypeGuid);
         network.Id = 10;
         network.Title = "Release";
         network.Label = "lblRelease";
         network.AppendTree(assign);
         return network;
      }

      private static readonly ISafetyDeclarationTableEntry[] AndDeclarations =
      {
         new SafetyDeclarationTableEntry("VAR_INPUT", "bA", "SAFEBOOL", "", "", false),
         new SafetyDeclarationTableEntry("VAR_INPUT", "bB", "SAFEBOOL", "", "", false),
         new SafetyDeclarationTableEntry("VAR_OUTPUT", "bOut", "SAFEBOOL", "", "", false),
      };

      /// <summary>The POU's network code is generated (GenerateCode) and the POU rebuilt from it (BuildObjectFromCode, as
      /// on loading): the network comes back with its title, label, the assignment of the three-input AND and the items'
      /// ids.</summary>
      [Fact]
      public void APOUsNetworkCodeIsGeneratedAndReadBackIntoNetworks()
      {
         AbstractSafetyPOUObject pou = ProgramInAnApplication(AndDeclarations, AndNetwork());

         pou.GenerateCode();
         Assert.NotEmpty(pou.Code);
         pou.BuildObjectFromCode();

         INetwork[] networks = ((ISafetyNWLImplementationObject)pou.Implementation).NetworkList;
         INetwork network = Assert.Single(networks);
         Assert.Equal("Release", network.Title);
         Assert.Equal("lblRelease", network.Label);
         Assert.Equal(10, ((INWLItem)network).Id);
         var assign = Assert.IsAssignableFrom<IBoxTreeAssign>(network.GetTree(0));
         Assert.Equal(new[] { "bOut" }, assign.Outputs.List.Select(o => o.OperandExpr));
         var box = Assert.IsAssignableFrom<IBoxTreeBox>(assign.RValue);
         Assert.Equal("AND", box.BoxType);
         Assert.Equal(11, box.Id);
         Assert.Equal(new[] { "bA", "bB", "TRUE" }, box.InputItemList.Select(i => ((IBoxTreeOperand)i).Operand.OperandExpr));
         Assert.Equal(new long[] { 12, 13, 14 }, box.InputItemList.Select(i => i.Id));
         Assert.Equal(new[] { "bA", "bB", "bOut" }, pou.Interface.TableEntries.Select(e => e.Name));
      }
   }
}
