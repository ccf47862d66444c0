using System;
using System.Collections;
using System.Drawing;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The element properties as the property view shows and stores them: names and colour values.</summary>
   public class PropertyViewValueTests
   {
      static PropertyViewValueTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(PropertyViewValueTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// A property of an element whose texts are kept by element id (no library id) and that has no translation keeps
      /// its own name.
      /// </summary>
      [Fact]
      public void AnElementPropertyWithoutTranslationKeepsItsName()
      {
         var node = new Mock<ITypeNode>();
         node.Setup(n => n.Name).Returns("Width");
         var node4 = node.As<ITypeNode4>();
         node4.Setup(n => n.IsLocalizable).Returns(true);
         node4.Setup(n => n.ElementId).Returns("MyHtml5Control");
         node4.Setup(n => n.DisplayTextId).Returns("WidthText");

         Assert.Equal("Width", new LocalizedPropertiesVisualRepository().GetName(node.Object));
      }

      /// <summary>A colour property given as a constant (with its expression) is read back as that constant.</summary>
      [Fact]
      public void AColorGivenAsConstantIsReadBack()
      {
         var constant = new Mock<IConstantWithOptionalExpression>().Object;
         var wrapper = new NamedColorPropertyWrapper(new ArrayList { constant }, new Mock<IVisualizationStyle>().Object);

         Assert.Same(constant, wrapper.StandardObject);
         wrapper.StandardObject = Color.Red;
         Assert.Equal(Color.Red, wrapper.StandardObject);
      }

      /// <summary>A gradient whose brightness colour is a named style colour is stored with all nine values, the name kept.</summary>
      [Fact]
      public void AGradientKeepsItsNamedBrightnessColor()
      {
         var gradient = new GradientView(new ColorOrNamedColor(Color.Black), new ColorOrNamedColor(Color.White), 0, new Point(), GradientLookType.axial, 1, 30,
            new ColorOrNamedColor(NamedColorHelper.CreateNamedColor(Color.Blue, "Element-Brightness", "Brightness")), null);

         ArrayList stored = GradientColourPropertyWrapper.ConvertToArrayObjectS(gradient);

         Assert.Equal(9, stored.Count);
         var brightness = Assert.IsAssignableFrom<INamedStyleColor>(stored[8]);
         Assert.Equal("Element-Brightness", brightness.CanonicalName);
      }
   }
}
