using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using Xunit;
using TheVisualEditor = PELTELOR.ElreVia.VisualEditor.VisualEditor;

namespace VisualObject.Tests
{
   /// <summary>The visual editor (661) that the host creates for a visualization of the project.</summary>
   [Collection(VisualizationProjectFixture.Collection)]
   public class VisualEditorJobTests
   {
      private static readonly Guid VisualObjectTypeGuid = new Guid("{F18BEC89-9FEF-401d-9953-2F11739A6808}");
      private readonly VisualizationProjectFixture _project;

      public VisualEditorJobTests(VisualizationProjectFixture project)
      {
         _project = project;
      }

      /// <summary>A visualization added to the project and the editor the host opens for it: the factory found by its
      /// type guid creates the compound editor, which is given the object.</summary>
      internal static (CompoundVisualEditor editor, TheVisualEditor view, Guid gdVisu) OpenEditor(int nProject, string stName)
      {
         var visu = ComponentManager.Singleton.CreateInstance(VisualObjectTypeGuid);
         Guid gdVisu = ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(nProject, Guid.Empty, Guid.NewGuid(), (IObject)visu, stName, -1);
         var factory = Assert.IsAssignableFrom<IModelessEditorViewFactory>(ComponentManager.Singleton.CreateInstance(VisualEditorFactory.TypeGuid));
         Assert.True(factory.AcceptsObjectType(typeof(PELTELOR.ElreVia.VisualObject.IVisualObject), new Type[0]));
         var compound = Assert.IsType<CompoundVisualEditor>(factory.Create());
         compound.Editor.SetObject(nProject, gdVisu);
         return (compound, (TheVisualEditor)compound.VisualEditor, gdVisu);
      }

      private static Rectangle RectOf(IVisualElem elem)
      {
         Rectangle rect = Rectangle.Empty;
         elem.GetRect(ref rect, false, false);
         return rect;
      }

      /// <summary>The element's property row of the member with the given name.</summary>
      private static IPropertyViewNode PropertyNode(IVisualElem elem, string stMember)
      {
         var root = (IPropertyViewNode2)((IVisualElem6)elem).GetPropertyRootNode();
         for (int i = 0; i < root.ChildCount; i++)
         {
            IPropertyViewNode child = root.GetChild(i);
            if (((IVisualElem2)elem).GetTypeNodeByObject(child)?.Name == stMember)
               return child;
         }
         return null;
      }

      /// <summary>An installed rectangle added through the editor, moved and recoloured through its undoable actions,
      /// is in the visualization the editor modifies with its new place and colour (the editor's save stops at the
      /// offline painter, which the test profile cannot serve); one undo takes the move back and keeps the colour.</summary>
      [Fact]
      public void ARectangleAddedMovedAndRecolouredThroughTheEditorReachesTheVisualization()
      {
         var (_, view, _) = OpenEditor(_project.ProjectHandle, "EditedVisu");
         var repository = ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository>();
         var rectangle = repository.AllInstalledElements.Cast<IVisualElementIdentification>().Single(e => e.TypeName == VisualizationProjectFixture.RectangleTypeName);

         Assert.True(view.AddVisualElement(new VisualElementCreatorByName(rectangle.TypeName, rectangle.Name), null, false, true));
         IVisualElem elem = Assert.Single(view.CurrentVisualElemList.Cast<IVisualElem>());
         int nId = ((IVisualElem6)elem).Id;
         Rectangle before = RectOf(elem);
         IPropertyViewNode colour = PropertyNode(elem, "m_dwColor");
         Assert.NotNull(colour);
         view.PerformUndoActions(new IUndoableAction[] {
            new PropertiesChangedVisualElemAction(view, nId, new[] { colour }, new ArrayList { colour.Item.DataObject }, new ArrayList { 0xFF00FFu }, true) }, true);
         view.PerformUndoActions(new IUndoableAction[] {
            new MoveVisualElemAction(view, nId, before.Location, before.Location + new Size(30, 40)) }, true);
         var edited = Assert.IsType<PELTELOR.ElreVia.VisualObject.VisualObject>(view.CurrentVisualObject);
         Assert.Same(edited, view.CurrentVisualMetaObject.Object);
         var editedElem = Assert.IsType<GenericVisualElem>(Assert.Single(edited.VisualElemList.Cast<IVisualElem>()));
         Assert.Equal(before.Location + new Size(30, 40), RectOf(editedElem).Location);
         Assert.Equal(0xFF00FFu, Convert.ToUInt32(editedElem.GetVisualElemMember("m_dwColor").Value));

         view.UndoManager.Undo();
         Assert.Equal(before.Location, RectOf(view.FindElementById(nId)).Location);
         Assert.Equal(0xFF00FFu, Convert.ToUInt32(((GenericVisualElem)view.FindElementById(nId)).GetVisualElemMember("m_dwColor").Value));
      }
   }
}
