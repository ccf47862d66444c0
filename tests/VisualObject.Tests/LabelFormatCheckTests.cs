using Moq;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The additional label format check that code generation runs for an element's "additionalcheck" attribute.</summary>
   public class LabelFormatCheckTests
   {
      /// <summary>A value below one shown with a plain float format ("%f", no precision given) is a valid label: the
      /// check reports nothing instead of failing the element's code generation.</summary>
      [Fact]
      public void AFloatFormatWithoutPrecisionForAValueBelowOneIsAccepted()
      {
         var value = new Mock<IVisualElemMember>();
         value.Setup(m => m.Value).Returns(0.5f);
         var format = new Mock<IVisualElemMember>();
         format.Setup(m => m.Value).Returns("%f");
         var elem = new Mock<IVisualElem>();
         elem.Setup(e => e.GetVisualElemMember("m_Value")).Returns(value.Object);
         elem.Setup(e => e.GetVisualElemMember("m_Format")).Returns(format.Object);

         var check = new VisualElemAdditionalCheck();
         check.Initialize("{A7CCE5CD-EEC4-4B62-A86D-052812932673};m_Value;m_Format", elem.Object, null);

         Assert.Null(check.Check());
      }
   }
}
