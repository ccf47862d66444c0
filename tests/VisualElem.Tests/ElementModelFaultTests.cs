using System;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>Issue 50: element model jobs that stopped on a value the code itself allows for.</summary>
   [Collection(InstalledElementsFixture.Collection)]
   public class ElementModelFaultTests
   {
      private readonly InstalledElementsFixture _installed;

      public ElementModelFaultTests(InstalledElementsFixture installed)
      {
         _installed = installed;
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
   }
}
