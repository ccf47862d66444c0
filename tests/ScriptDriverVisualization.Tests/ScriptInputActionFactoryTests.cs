using System;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace ScriptDriverVisualization.Tests
{
   /// <summary>A script's input action factory asks the element model's creator factory (the host's, by type guid).</summary>
   public class ScriptInputActionFactoryTests
   {
      private static readonly Guid ObjectExtenderTypeGuid = new Guid("{6C003FF8-F9AD-481F-A6F0-0405DD57AC06}");

      static ScriptInputActionFactoryTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ScriptInputActionFactoryTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// The driver's object extender (created by the host) gives a visual object's script object its script form; its
      /// input action factory makes the frame selection action that shows the chosen index in a frame element made for
      /// the test, and the global one with the visualization and index expression given.
      /// </summary>
      [Fact]
      public void TheScriptFactoryMakesFrameSelectionActionsHoldingTheFrameChosen()
      {
         var factory = ScriptFactoryOfAVisualObject();
         Guid frameId = Guid.NewGuid();
         var frame = new Mock<IScriptVisualElement>();
         frame.Setup(e => e.ReadOnlyElement.Identification).Returns(frameId);

         var local = Assert.IsType<FrameSelectionChangeInputAction>(factory.create_switch_frame_visualization_locally(frame.Object, 2));
         var global = Assert.IsType<FrameSelectionChangeInputAction>(factory.create_switch_frame_visualization_globally(SwitchFrameVisualizationGloballyType.AssignmentExpression, "PLC_PRG.stVisu", "PLC_PRG.iIndex"));

         Assert.Equal(new object[] { FrameSelectionType.Local, frameId, 2 }, new object[] { local.Type, local.FrameElement, local.SelectedIndex });
         Assert.Equal(new object[] { FrameSelectionType.Global, GlobalAssignType.Expression, "PLC_PRG.stVisu", "PLC_PRG.iIndex" },
            new object[] { global.Type, global.GlobalAssignType, global.AssignExpression, global.IndexExpression });
      }

      /// <summary>The close dialog action of the script's factory closes the dialog named with the result given.</summary>
      [Fact]
      public void TheScriptFactoryMakesACloseDialogActionForTheDialogAndResult()
      {
         var action = Assert.IsType<InputCloseDialogAction>(ScriptFactoryOfAVisualObject().create_close_dialog("dlgConfirm", "OK"));
         Assert.Equal("dlgConfirm/OK", action.Dialog + "/" + action.Result);
      }

      private static IScriptInputActionFactory ScriptFactoryOfAVisualObject()
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         Guid visu = objectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IVisualObject>(), "Visu", -1);
         var scriptObject = Mock.Of<IScriptObject>(o => o.handle == nHandle && o.guid == visu);
         var extended = Mock.Of<IExtendedObject<IScriptObject>>(o => o.BaseObject == scriptObject);
         var extender = (IObjectExtender)ComponentManager.Singleton.CreateInstance(ObjectExtenderTypeGuid);
         var visualObject = Assert.IsType<ScriptVisualObject>(extender.GetExtensions(extended).Single());
         return visualObject.input_action_factory;
      }
   }
}
