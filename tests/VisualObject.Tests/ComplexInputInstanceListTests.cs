using System;
using Moq;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The textual generator's complex input instances of a visualization's input function block.</summary>
   public class ComplexInputInstanceListTests
   {
      private static IVisualElem Element(Guid identification)
      {
         var elem = new Mock<IVisualElem>();
         elem.Setup(e => e.Identification).Returns(identification);
         return elem.Object;
      }

      private static IComplexInput Input(string stImplementation)
      {
         var input = new Mock<IComplexInput>();
         input.Setup(i => i.ImplementationName).Returns(stImplementation);
         return input.Object;
      }

      /// <summary>Elements with the same complex input share one array and take its next index; another
      /// implementation gets an array of its own; each element's instance is found again by its identification, and
      /// the declarations give each array the highest index as its bound. An element never added has none.</summary>
      [Fact]
      public void ElementsOfOneInputKindShareAnArrayAndAreDeclaredWithTheHighestIndex()
      {
         var list = new ComplexInputInstanceList(new UniqueIdentifierGenerator());
         Guid first = Guid.NewGuid(), second = Guid.NewGuid();

         string firstAccess = list.AddInstance(Element(first), "VisuInputs", Input("VisuFbTextInput"));
         string secondAccess = list.AddInstance(Element(second), "VisuInputs", Input("VisuFbTextInput"));
         string toggleAccess = list.AddInstance(Element(first), "VisuInputs", Input("VisuFbToggle"));

         string array = firstAccess.Substring(0, firstAccess.IndexOf('['));
         Assert.Equal(array + "[0]", firstAccess);
         Assert.Equal(array + "[1]", secondAccess);
         Assert.EndsWith("[0]", toggleAccess);
         Assert.False(toggleAccess.StartsWith(array + "["));

         Assert.Equal(secondAccess, list[second, "VisuFbTextInput"]);
         Assert.Equal(toggleAccess, list[first, "VisuFbToggle"]);
         Assert.Throws<ArgumentException>(() => list[Guid.NewGuid(), "VisuFbTextInput"]);

         string toggleArray = toggleAccess.Substring(0, toggleAccess.IndexOf('['));
         Assert.Equal(string.Join(Environment.NewLine, "VAR",
            array + " : ARRAY[0..1] OF VisuFbTextInput;",
            toggleArray + " : ARRAY[0..0] OF VisuFbToggle;",
            "END_VAR", ""), list.Declarations);
      }
   }
}
