using System;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The named-styles helper, as the trend recording's code generation (657) gets it from the host.</summary>
   public class StylesNamedObjectsTests
   {
      static StylesNamedObjectsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(StylesNamedObjectsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IStylesNamedObjectsHelper Helper()
      {
         return Assert.IsAssignableFrom<IStylesNamedObjectsHelper>(ComponentManager.Singleton.GetSharedInstance(typeof(IStylesNamedObjectsHelper)));
      }

      /// <summary>The host hands out the helper for its contract; a style name becomes the identifier of its named
      /// object, characters an identifier cannot hold escaped by their codes, qualified by the named styles' list.</summary>
      [Fact]
      public void TheHostGivesTheHelperWhichEscapesAndQualifiesAStyleName()
      {
         IStylesNamedObjectsHelper helper = Helper();

         Assert.Equal("g__VisuStyle__NamedObject__LightESC32Red", helper.GetNamedObjectIdentifier("Light Red", false));
         Assert.Equal("Visu__NamedStyles.g__VisuStyle__NamedObject__LightESC32Red", helper.GetNamedObjectIdentifier("Light Red", true));
      }

      /// <summary>The language-model form: unqualified the identifier's variable, qualified a component access of
      /// the named styles' list to it, both built with the builder it is given.</summary>
      [Fact]
      public void TheExpressionFormIsTheVariableOrItsAccessThroughTheNamedStylesList()
      {
         var builder = new Mock<ILanguageModelBuilder>();
         var list = new Mock<IVariableExpression2>().Object;
         var identifier = new Mock<IVariableExpression2>().Object;
         var access = new Mock<ICompoAccessExpression2>().Object;
         builder.Setup(b => b.CreateVariableExpression(It.IsAny<IExprementPosition>(), "Visu__NamedStyles")).Returns(list);
         builder.Setup(b => b.CreateVariableExpression(It.IsAny<IExprementPosition>(), "g__VisuStyle__NamedObject__Blue")).Returns(identifier);
         builder.Setup(b => b.CreateCompoAccessExpression(It.IsAny<IExprementPosition>(), list, identifier)).Returns(access);

         Assert.Same(identifier, Helper().GetNamedObjectIdentifier(builder.Object, null, "Blue", false));
         Assert.Same(access, Helper().GetNamedObjectIdentifier(builder.Object, null, "Blue", true));
      }
   }
}
