using System;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>Element model jobs that stopped on a value the code itself allows for.</summary>
   [Collection(InstalledElementsFixture.Collection)]
   public class ElementModelFaultTests
   {
      private readonly InstalledElementsFixture _installed;

      public ElementModelFaultTests(InstalledElementsFixture installed)
      {
         _installed = installed;
      }

      /// <summary>A visualization node named outside a project (as a copied frame reference is) looks the visualization
      /// up by signature only, reads no object, and keeps the name.</summary>
      [Fact]
      public void AVisualizationNodeNamedOutsideAProjectIsCopiedWithItsName()
      {
         var node = new VisualizationNode();
         node.ReferencedVisualization = "visTarget";
         Assert.Equal("visTarget", ((VisualizationNode)node.FlatCopy).ReferencedVisualization);
      }

      /// <summary>The conversion cell's delete button on a plain variable (no conversion to clear) leaves the value as
      /// it is; the panel is laid out as the editor's BeginEdit lays it out.</summary>
      [Fact]
      public void TheConversionDeleteButtonOnAPlainVariableLeavesItAsItIs()
      {
         var editor = new ConversionForVariableEditorTreeTableViewEditor(_installed.ProjectHandle, Guid.Empty);
         var panel = new Panel { Tag = "PLC_PRG.rSpeed" };
         var delete = new Button { Tag = panel };
         panel.Controls.Add(new TextBox());
         panel.Controls.Add(delete);

         Assert.Same(panel, editor.PerformDeleteButtonClick(delete, delete));
         Assert.Equal("PLC_PRG.rSpeed", panel.Tag);
      }

      /// <summary>An element whose static text member holds no value takes the text set on it.</summary>
      [Fact]
      public void AnElementWhoseTextMemberHoldsNoValueTakesTheTextSet()
      {
         IVisualElementIdentification installed = ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository>()
            .FindInstalledElement(InstalledElementsFixture.LampTypeName);
         var elem = (GenericVisualElem)ComponentManager.Singleton.CreateInstance(new Guid("{F86C2928-8614-4cca-824B-E819AC4D58C4}"));
         elem.Init(Mock.Of<IVisualElemInitData5>(d => d.TypeName == installed.TypeName && d.Identifier == "Lamp"
            && d.ProjectHandle == _installed.ProjectHandle && d.OwningObjectGuid == Guid.Empty && d.InitByDefault));
         Assert.Equal(string.Empty, elem.Text);
         elem.GetVisualElemMember("m_StaticTexts.pstText").Value = null;

         elem.Text = "Start";

         Assert.Equal("Start", elem.Text);
      }
   }
}
