using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The chart's stored gradient (its conversion from and to the editor's gradient, and its copy) and
   /// the cycling selection of overlapping elements (Ctrl+Shift click).</summary>
   public class ChartGradientAndRingSelectionTests
   {
      private static readonly System.Type GradientHelper =
         typeof(VisualElemList).Assembly.GetType("PELTELOR.ElreVia.VisualElem.XYChart.GradientHelper", true);

      private static IXYGradientViewEx ToStored(GradientView gradient)
      {
         return (IXYGradientViewEx)GradientHelper.GetMethod("CreateGradientViewEx", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { gradient });
      }

      private static GradientView Gradient(Color brightness)
      {
         return new GradientView(new ColorOrNamedColor(Color.Black), new ColorOrNamedColor(Color.White), 45, new Point(), GradientLookType.axial, 1, 30,
            new ColorOrNamedColor(brightness), null);
      }

      /// <summary>A gradient whose brightness colour is not black keeps that colour when stored and read back.</summary>
      [Fact]
      public void AStoredGradientKeepsItsBrightnessColour()
      {
         IXYGradientViewEx stored = ToStored(Gradient(Color.Red));

         var back = (GradientView)GradientHelper.GetMethod("CreateGradientView", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { stored });

         Assert.Equal(Color.Red.ToArgb(), stored.ColorBrightness);
         Assert.Equal(Color.Red.ToArgb(), back.Color_Brightness.Color.Value.ToArgb());
      }

      /// <summary>A copy of a stored gradient is changed without changing the gradient it was copied from.</summary>
      [Fact]
      public void ChangingACopiedGradientLeavesTheOriginal()
      {
         IXYGradientViewEx original = ToStored(Gradient(Color.Black));

         IXYGradientViewEx copy = original.CloneInterface();
         copy.Angle = 90;

         Assert.NotSame(original, copy);
         Assert.Equal(45, original.Angle);
      }

      /// <summary>Ctrl+Shift click on a point where eleven elements overlap selects the first of them.</summary>
      [Fact]
      public void CtrlShiftClickOnElevenOverlappingElementsSelectsTheFirst()
      {
         var list = new VisualElemList();
         var elems = new Mock<IVisualElem>[11];
         for (int i = 0; i < elems.Length; i++)
         {
            elems[i] = new Mock<IVisualElem>();
            elems[i].Setup(e => e.IsClicked(10, 10)).Returns(true);
            list.Add(elems[i].Object);
         }

         using (var control = new Control())
         {
            Assert.True(list.Select(control, 10, 10, true, true));
         }
         elems[0].VerifySet(e => e.Selected = true);
      }
   }
}
