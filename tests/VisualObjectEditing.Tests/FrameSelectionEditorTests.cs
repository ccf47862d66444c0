using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor.Frameselection;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualObject.Tests
{
   [Collection(VisualizationProjectFixture.Collection)]
   public class FrameSelectionEditorTests
   {
      private static readonly Guid VisualObjectTypeGuid = new Guid("{F18BEC89-9FEF-401d-9953-2F11739A6808}");
      private readonly VisualizationProjectFixture _project;

      public FrameSelectionEditorTests(VisualizationProjectFixture project)
      {
         _project = project;
         // The host creates its system instances at its start: the visual object's namespace mapping among them.
         ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.VisualObject.ProjectHandleToNamespaceMapping>();
      }

      private Guid AddVisualization(string stName)
      {
         var visu = ComponentManager.Singleton.CreateInstance(VisualObjectTypeGuid);
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         return objectMgr.AddObject(_project.ProjectHandle, Guid.Empty, Guid.NewGuid(), (IObject)visu, stName, -1);
      }

      /// <summary>The frame's visualization selection (FrameSelectionEditor, created from its designer resources)
      /// with the frame's references: one to a visualization of the project, which its search finds and keeps with
      /// its reference, and one to a visualization the project does not hold, kept as not available by its name;
      /// the editor hands both back in their order.</summary>
      [Fact]
      public void TheEditorHandsBackTheReferencedVisualizations()
      {
         Guid gdFrame = AddVisualization("FrameVisu" + Guid.NewGuid().ToString("N"));
         string stTarget = "TargetVisu" + Guid.NewGuid().ToString("N");
         AddVisualization(stTarget);
         IVisualFrameReference found = PELTELOR.ElreVia.VisualEditor.Utilities.GetFrameReferenceObject(stTarget);
         IVisualFrameReference missing = PELTELOR.ElreVia.VisualEditor.Utilities.GetFrameReferenceObject("NoSuchVisu");
         using (var editor = new FrameSelectionEditor(_project.ProjectHandle, gdFrame, new[] { found, missing }, false))
         {
            var selected = editor.SelectedVisualizations.ToArray();
            Assert.Equal(2, selected.Length);
            Assert.Same(found, selected[0]);
            Assert.NotSame(missing, selected[1]);
            Assert.Equal("NoSuchVisu", selected[1].ReferencedVisualization);
         }
      }
   }
}
