using System;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The element properties as the property view shows and stores them: names.</summary>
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
   }
}
