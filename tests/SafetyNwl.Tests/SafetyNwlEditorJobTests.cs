using System;
using System.IO;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.SafetyNWLEditor;
using PELTELOR.ElreVia.ToolBox;
using Xunit;

namespace SafetyNwl.Tests
{
   /// <summary>The safety NWL editor (640) as the host makes it: by its type guid, through the component manager, its
   /// dependency bag served by the host's plug-ins (639's network list and items among them).</summary>
   public class SafetyNwlEditorJobTests
   {
      private static readonly Guid NWLEditorTypeGuid = new Guid("{B0304E91-5611-4b45-B847-B92AF7911903}");
      private static readonly Guid SafetyNWLImplementationObjectTypeGuid = new Guid("{CF2CFCE8-D0F1-4ec1-8159-87ED6EC03282}");
      private static readonly Guid NetworkTypeGuid = new Guid("{1049FE60-A863-49e9-BDB7-E395AF8B21EB}");
      private static readonly Guid BoxTreeOperandTypeGuid = new Guid("{C40C8C53-D061-4611-B830-313A150F6368}");

      private const long NetworkId = 100;

      static SafetyNwlEditorJobTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SafetyNwlEditorJobTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static T Create<T>(Guid typeGuid) => (T)ComponentManager.Singleton.CreateInstance(typeGuid);

      /// <summary>The editor as its safety POU's editor sets it up: a project of the host's object manager holds the
      /// POU, whose network list (639's) holds one network with the operand given.</summary>
      private static NWLEditor EditorOfAPOU(string stOperand)
      {
         var implObj = Create<ISafetyNWLImplementationObject>(SafetyNWLImplementationObjectTypeGuid);
         var network = Create<INetwork4>(NetworkTypeGuid);
         network.Id = NetworkId;
         var tree = Create<IBoxTreeOperand>(BoxTreeOperandTypeGuid);
         tree.Operand.OperandExpr = stOperand;
         network.AppendTree(tree);
         implObj.AppendNetwork(network);
         var pou = Mock.Of<ISafetyPOUObject>(p => p.Implementation == implObj && p.POUType == "PROGRAM" && p.POULevel == "Basic"
            && p.CheckPresentationBaseConsistency()
            && p.Interface == Mock.Of<ISafetyVarDeclObject>(d => d.TableEntries == new System.Collections.Generic.List<ISafetyDeclarationTableEntry>()));
         implObj.OwnerObject = pou;

         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         Guid guidPou = objectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), pou, "SafetyPrg", -1);
         var pouEditor = Mock.Of<ISafetyPOUEditorExtension>(e => e.ProjectHandle == nHandle && e.ObjectGuid == guidPou
            && e.GetObjectToRead() == objectMgr.GetObjectToRead(nHandle, guidPou) && e.GetObjectToModify() == objectMgr.GetObjectToModify(nHandle, guidPou));

         var editor = Create<NWLEditor>(NWLEditorTypeGuid);
         editor.Initialize(pouEditor, Mock.Of<ISafetyNWLImplementationObjectProvider>(p => p.GetSafetyNWLImplementationObject(pou) == implObj));
         return editor;
      }

      [Fact]
      public void TheEditorOffersTheSafetyToolBoxItems()
      {
         IToolBoxItem[] items = EditorOfAPOU("bEStopOk").ToolBoxItems;

         Assert.Contains(NWLToolBoxItem.SF_TON, items);
         Assert.Contains(NWLToolBoxItem.SF_EmergencyStop, items);
      }

      /// <summary>Normalising a network after an edit drops its lone operand and the branches that have no source, also
      /// two in a row.</summary>
      [Fact]
      public void NormalizingANetworkRemovesTwoBranchesInARowThatHaveNoSource()
      {
         NWLEditor editor = EditorOfAPOU("bA");
         INetwork network = ((ISafetyNWLImplementationObject)editor.GetImplementationObject(false)).GetNetwork(0);
         foreach (int nVarId in new[] { 7, 8 })
         {
            var sink = APEnvironment.CreateBoxTreeDemux();
            sink.VarId = nVarId;
            network.AppendTree(sink);
         }

         editor.NormalizeNetwork(network);

         Assert.Equal(0, network.NetworkItemCount);
      }

      /// <summary>The insert-network command's job as the editor runs it: its arguments are the direction and then the
      /// editor's selection (none here); the POU gets a new network beside the one it had.</summary>
      [Fact]
      public void TheEditorInsertsANetworkIntoThePOU()
      {
         NWLEditor editor = EditorOfAPOU("bEStopOk");
         var implObj = (ISafetyNWLImplementationObject)editor.GetImplementationObject(false);
         INetwork first = implObj.GetNetwork(0);

         editor.InsertNetwork(editor.GetSelectionAsArgument(new PELTELOR.ElreVia.Utilities.LList<string> { "Down" }, false));

         Assert.Equal(2, implObj.NetworkList.Length);
         Assert.Contains(first, implObj.NetworkList);
      }

      /// <summary>The toggle-comment command's job for the network the selection names (its arguments: the focused
      /// network, the focused element, the selected networks, the selected elements), undone as one step.</summary>
      [Fact]
      public void TheEditorCommentsTheSelectedNetworkOutAndUndoesIt()
      {
         NWLEditor editor = EditorOfAPOU("bEStopOk");
         var implObj = (ISafetyNWLImplementationObject)editor.GetImplementationObject(false);

         editor.ToggleNetworkOutCommentState(new[] { NetworkId.ToString(), NetworkId + ",None", NetworkId.ToString(), "" });
         Assert.True(implObj.GetNetwork(0).OutCommented);

         editor.UndoManager.Undo();
         Assert.False(implObj.GetNetwork(0).OutCommented);
      }

      /// <summary>The insert-label command's job: the selected network gets the label "Label", but one it has stays.</summary>
      [Fact]
      public void TheEditorLabelsTheSelectedNetworkUnlessItHasALabel()
      {
         NWLEditor editor = EditorOfAPOU("bEStopOk");
         var implObj = (ISafetyNWLImplementationObject)editor.GetImplementationObject(false);
         string[] args = { NetworkId.ToString(), NetworkId + ",None", NetworkId.ToString(), "" };

         editor.InsertLabel(args);
         Assert.Equal("Label", implObj.GetNetwork(0).Label);

         implObj.GetNetwork(0).Label = "Start";
         editor.InsertLabel(args);
         Assert.Equal("Start", implObj.GetNetwork(0).Label);
      }

      private static IBoxTreeAssign Assign(string stOutput, IBoxTree rValue)
      {
         var assign = APEnvironment.CreateBoxTreeAssign();
         var output = APEnvironment.CreateOperand();
         output.OperandExpr = stOutput;
         assign.Outputs.AppendOutputItem(output);
         assign.RValue = rValue;
         return assign;
      }

      /// <summary>The delete job on the main connector of a nested assignment (y := bA AND (x := bB)): the assignment
      /// goes, its value takes its own input of the box, and the box's other input stays.</summary>
      [Fact]
      public void DeletingANestedAssignmentPutsItsValueAtItsOwnInputOfTheBox()
      {
         NWLEditor editor = EditorOfAPOU("bA");
         var implObj = (ISafetyNWLImplementationObject)editor.GetImplementationObject(false);
         var box = APEnvironment.CreateBoxTreeBox();
         var first = APEnvironment.CreateBoxTreeOperand();
         var value = APEnvironment.CreateBoxTreeOperand();
         first.Operand.OperandExpr = "bA";
         value.Operand.OperandExpr = "bB";
         IBoxTreeAssign nested = Assign("x", value);
         nested.Id = 4;
         box.AppendInputItem(first);
         box.AppendInputItem(nested);
         implObj.GetNetwork(0).SetTree(0, Assign("y", box));
         string stMainConnector = (4L | 5L << 44).ToString();

         editor.Adapter.TrySpecificDelete(new NWLCurrentSelection(new[] { NetworkId.ToString(), stMainConnector + ",None", NetworkId.ToString(), "" }, 0, implObj, false));

         Assert.Equal(new IBoxTree[] { first, value }, box.InputItemList);
      }

      /// <summary>An assignment whose right side, an AND of one empty OR, normalizes to nothing gets TRUE there.</summary>
      [Fact]
      public void AnAssignmentWhoseRightSideNormalizesAwayGetsTrue()
      {
         IBoxTreeBox and = APEnvironment.CreateBoxTreeBox(), or = APEnvironment.CreateBoxTreeBox();
         and.BoxType = "AND";
         or.BoxType = "OR";
         and.AppendInputItem(or);
         IBoxTreeAssign assign = APEnvironment.CreateBoxTreeAssign();
         assign.RValue = and;

         EditorOfAPOU("bEStopOk").NormalizeBoxTree(assign);

         Assert.Equal("TRUE", Assert.IsAssignableFrom<IBoxTreeOperand>(assign.RValue).Operand.OperandExpr);
      }
   }
}
