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
using _3S.ElreVia.Safety.Application;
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
      private static readonly Guid SafetyTaskObjectTypeGuid = new Guid("{6A1C3E52-7E0B-4F0C-9B52-3D1E4C7A9F21}");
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

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>A project of the host's object manager, the primary one, with a safety application in it.</summary>
      private static (int nHandle, Guid guidApplication) ProjectWithAnApplication()
      {
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "safety", Path.GetTempPath());
         TestProjectManager.Primary = new TestProject(nHandle);
         var application = Create<ISafetyApplicationObject>(SafetyApplicationObjectTypeGuid);
         return (nHandle, ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), application, "SafetyApp", -1));
      }

      /// <summary>A basic safety program below the application whose declarations and networks are the ones given.</summary>
      private static AbstractSafetyPOUObject AddProgram((int nHandle, Guid guidApplication) project, string stName,
         ISafetyDeclarationTableEntry[] entries, params INetwork[] networks)
      {
         var pou = Create<AbstractSafetyPOUObject>(SafetyBasicPOUObjectTypeGuid);
         pou.Interface.TableEntries.AddRange(entries);
         var implObj = (ISafetyNWLImplementationObject)pou.Implementation;
         foreach (INetwork network in networks)
            implObj.AppendNetwork(network);
         Guid guidPou = ObjectMgr.AddObject(project.nHandle, project.guidApplication, Guid.NewGuid(), pou, stName, -1);
         return (AbstractSafetyPOUObject)ObjectMgr.GetObjectToRead(project.nHandle, guidPou).Object;
      }

      private static AbstractSafetyPOUObject ProgramInAnApplication(ISafetyDeclarationTableEntry[] entries, params INetwork[] networks)
      {
         return AddProgram(ProjectWithAnApplication(), "SafetyPrg", entries, networks);
      }

      /// <summary>The POU's networks after its code was generated and the POU rebuilt from it, as on loading.</summary>
      private static INetwork[] RoundTrip(AbstractSafetyPOUObject pou)
      {
         pou.GenerateCode();
         pou.BuildObjectFromCode();
         return ((ISafetyNWLImplementationObject)pou.Implementation).NetworkList;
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

         INetwork network = Assert.Single(RoundTrip(pou));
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
      /// <summary>A function block call writes its inputs, instance, type and outputs between CallBegin and CallEnd: an
      /// empty input pin, a negated input and the outputs (one assigned, one empty) come back as the call had them; an
      /// outcommented network stays outcommented.</summary>
      [Fact]
      public void AFunctionBlockCallAndAnOutcommentedNetworkComeBackFromTheCode()
      {
         var call = Create<IBoxTreeBox>(BoxTreeBoxTypeGuid);
         call.BoxType = "SF_EmergencyStop";
         call.Instance.OperandExpr = "fbEStop";
         var activate = OperandTree("bActivate", 21);
         var estop = OperandTree("bEStopIn", 22);
         ((IFlags2)estop.Flags).Negation2 = true;
         var reset = OperandTree("", 23);
         ((ISafetyOperand)reset.Operand).EmptyPin = true;
         foreach (var (stParam, tree) in new[] { ("Activate", (IBoxTree)activate), ("S_EStopIn", estop), ("S_AutoReset", reset) })
         {
            ((PELTELOR.ElreVia.Safety.NWLImplementation.ParamList)call.InputParams).AppendParam(stParam, "SAFEBOOL");
            call.AppendInputItem(tree);
         }
         var ready = Create<IOperand>(OperandTypeGuid);
         ready.OperandExpr = "bReady";
         var error = Create<IOperand>(OperandTypeGuid);
         ((ISafetyOperand)error).EmptyPin = true;
         ((PELTELOR.ElreVia.Safety.NWLImplementation.ParamList)call.OutputParams).AppendParam("S_EStopOut", "SAFEBOOL");
         ((PELTELOR.ElreVia.Safety.NWLImplementation.ParamList)call.OutputParams).AppendParam("Error", "BOOL");
         call.Outputs.AppendOutputItem(ready);
         call.Outputs.AppendOutputItem(error);
         var network = Create<INetwork4>(NetworkTypeGuid);
         network.AppendTree(call);
         INetwork4 commented = AndNetwork();
         commented.OutCommented = true;
         var entries = AndDeclarations.Concat(new ISafetyDeclarationTableEntry[]
         {
            new SafetyDeclarationTableEntry("VAR", "fbEStop", "SF_EmergencyStop", "", "", false),
            new SafetyDeclarationTableEntry("VAR", "bActivate", "BOOL", "", "", false),
            new SafetyDeclarationTableEntry("VAR", "bEStopIn", "SAFEBOOL", "", "", false),
            new SafetyDeclarationTableEntry("VAR", "bReady", "SAFEBOOL", "", "", false),
         }).ToArray();

         INetwork[] networks = RoundTrip(ProgramInAnApplication(entries, network, commented));

         Assert.Equal(new[] { false, true }, networks.Select(n => n.OutCommented));
         var box = Assert.IsAssignableFrom<IBoxTreeBox>(networks[0].GetTree(0));
         Assert.Equal("SF_EmergencyStop", box.BoxType);
         Assert.Equal("fbEStop", box.Instance.OperandExpr);
         Assert.Equal(new[] { "Activate", "S_EStopIn", "S_AutoReset" }, box.InputParams.Names);
         IBoxTreeOperand[] inputs = box.InputItemList.Cast<IBoxTreeOperand>().ToArray();
         Assert.Equal("bActivate", inputs[0].Operand.OperandExpr);
         Assert.True(((IFlags2)inputs[1].Flags).Negation2);
         Assert.False(((IFlags2)inputs[0].Flags).Negation2);
         Assert.True(((ISafetyOperand)inputs[2].Operand).EmptyPin);
         Assert.Equal(new[] { "S_EStopOut", "Error" }, box.OutputParams.Names);
         Assert.Equal("bReady", box.Outputs.List[0].OperandExpr);
         Assert.True(((ISafetyOperand)box.Outputs.List[1]).EmptyPin);
         Assert.Equal("AND", ((IBoxTreeBox)((IBoxTreeAssign)networks[1].GetTree(0)).RValue).BoxType);
      }

      /// <summary>The task's job: the program below the application enters the task's list, and the task code written for
      /// the checked program is read back (as on loading) into the list's check state and the cycle time.</summary>
      [Fact]
      public void ATaskCallsAProgramOfItsApplicationAndReadsItBackFromItsCode()
      {
         var project = ProjectWithAnApplication();
         AddProgram(project, "SafetyPrg", AndDeclarations, AndNetwork());
         var task = Create<SafetyTaskObject>(SafetyTaskObjectTypeGuid);
         Guid guidTask = ObjectMgr.AddObject(project.nHandle, project.guidApplication, Guid.NewGuid(), task, "SafetyTask", -1);
         task = (SafetyTaskObject)ObjectMgr.GetObjectToRead(project.nHandle, guidTask).Object;

         task.UpdateTaskListEntries();
         ISafetyTaskListEntry entry = Assert.Single(task.TaskListEntries);
         Assert.Equal("SafetyPrg", entry.Program);
         Assert.False(entry.Checked);
         entry.Checked = true;
         task.CycleTime = 20;
         task.GenerateCode();
         byte[] code = task.Code;

         entry.Checked = false;
         task.CycleTime = 5;
         task.Code = code;

         Assert.True(task.IsProgramCheckedInTaskList("SafetyPrg"));
         Assert.Equal(20, task.CycleTime);
      }
      /// <summary>Pinning the application reads the pin's name and revision back from the pin just made.</summary>
      [Fact]
      public void PinningTheApplicationNamesItsPinFromTheNewPin()
      {
         var project = ProjectWithAnApplication();
         AddProgram(project, "SafetyPrg", AndDeclarations, AndNetwork()).GenerateCode();
         Guid guidTask = ObjectMgr.AddObject(project.nHandle, project.guidApplication, Guid.NewGuid(), Create<SafetyTaskObject>(SafetyTaskObjectTypeGuid), "SafetyTask", -1);
         var task = (SafetyTaskObject)ObjectMgr.GetObjectToRead(project.nHandle, guidTask).Object;
         task.UpdateTaskListEntries();
         task.TaskListEntries.Single().Checked = true;
         task.GenerateCode();
         var app = (PELTELOR.ElreVia.Safety.Application.SafetyApplicationObject)ObjectMgr.GetObjectToRead(project.nHandle, project.guidApplication).Object;
         app.GenerateCode();

         app.PinCurrentList("Pin1");

         Assert.Equal("Pin1", app.PinName);
         Assert.Equal(1u, app.GetPinRevision());
      }
      /// <summary>Code whose network code holds a line that is no instruction of the safety set does not rebuild the
      /// POU: loading it fails with the deserialization error (its text, named after its key, is the resource's).</summary>
      [Fact]
      public void APOUWhoseNetworkCodeHoldsAnUnknownInstructionDoesNotRebuild()
      {
         AbstractSafetyPOUObject pou = ProgramInAnApplication(AndDeclarations, AndNetwork());
         pou.GenerateCode();
         byte[] code = pou.Code;
         // The code section (tag 0x26 in the top byte) starts with the network's head: make it an unknown op code.
         int nSection = Enumerable.Range(0, code.Length / 4).Select(i => i * 4)
            .First(n => BitConverter.ToInt32(code, n) == 0x26000000);
         Assert.Equal(0x01, code[nSection + 11]);
         code[nSection + 11] = 0x7E;

         var error = Assert.Throws<SafetyException>(() => pou.BuildObjectFromCode());
         Assert.Equal("ErrorDeserialization0", error.Message);
      }
      /// <summary>The selection boxes: SEL (its three inputs) and MUX (its selector and the cases, PushVal 0, one MuxIf a
      /// case and MuxEnd) come back from the code as the boxes they were.</summary>
      [Fact]
      public void TheSelectionBoxesComeBackFromTheCode()
      {
         INetwork4 Assignment(string stBoxType, string stOutput, params string[] inputs)
         {
            var box = Create<IBoxTreeBox>(BoxTreeBoxTypeGuid);
            box.BoxType = stBoxType;
            foreach (string stInput in inputs)
               box.AppendInputItem(OperandTree(stInput, -1));
            var assign = Create<IBoxTreeAssign>(BoxTreeAssignTypeGuid);
            assign.RValue = box;
            var output = Create<IOperand>(OperandTypeGuid);
            output.OperandExpr = stOutput;
            assign.Outputs.AppendOutputItem(output);
            var network = Create<INetwork4>(NetworkTypeGuid);
            network.AppendTree(assign);
            return network;
         }

         INetwork[] networks = RoundTrip(ProgramInAnApplication(AndDeclarations,
            Assignment("SEL", "bOut", "bA", "bB", "TRUE"), Assignment("MUX", "nOut", "nK", "n0", "n1", "n2")));

         var boxes = networks.Select(n => (IBoxTreeBox)((IBoxTreeAssign)n.GetTree(0)).RValue).ToArray();
         Assert.Equal(new[] { "SEL", "MUX" }, boxes.Select(b => b.BoxType));
         Assert.Equal(new[] { "bA", "bB", "TRUE" }, boxes[0].InputItemList.Select(i => ((IBoxTreeOperand)i).Operand.OperandExpr));
         Assert.Equal(new[] { "nK", "n0", "n1", "n2" }, boxes[1].InputItemList.Select(i => ((IBoxTreeOperand)i).Operand.OperandExpr));
         Assert.Equal("nOut", ((IBoxTreeAssign)networks[1].GetTree(0)).Outputs.List[0].OperandExpr);
      }

      [Fact]
      public void AddedReceiversOfASafetyNVLSenderGetListIdentifiersOfTheirOwn()
      {
         var sender = new PELTELOR.ElreVia.Safety.NetVar.SafetyNVLSenderObject();
         Assert.Equal("1019", sender.ListIdentTo);

         sender.MaxNumberOfReceivers = 12;

         Assert.Equal("1023", sender.ListIdentTo);
      }
   }
}
