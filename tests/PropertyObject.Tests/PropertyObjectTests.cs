/*
 * Checks a property object that the component manager creates from its type guid. Once it has a
 * meta object with a name and a declaration text, renaming it rewrites the name on the
 * declaration's first line. A position inside the declaration yields the word there, the word's
 * start and length, and a one-based line and column text. The static constructor sets the plug-in
 * folder before any test creates an instance.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace PropertyObject.Tests
{
   public class PropertyObjectTests
   {
      private static readonly Guid PropertyObjectTypeGuid = new Guid("{5a3b8626-d3e9-4f37-98b5-66420063d91e}");

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static PropertyObjectTests()
      {
         // A static constructor runs before the first test uses the class, so the component
         // manager looks for plug-ins in the folder of the test assembly; "." keeps the relative
         // plug-ins folder the same.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(PropertyObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IPropertyObject CreateProperty(string stDeclaration, string stName)
      {
         var property = (IPropertyObject)ComponentManager.Singleton.CreateInstance(PropertyObjectTypeGuid);
         ((PELTELOR.ElreVia.PropertyObject.PropertyObject)property).MetaObject = new MetaObject(1, Guid.NewGuid(), Guid.NewGuid(), stName, property, new IObjectProperty[0]);
         ((ITextVarDeclObject)property.Interface).TextDocument.Text = stDeclaration;
         return property;
      }

      [Fact]
      public void RenamedPropertyWritesItsNewNameIntoItsDeclaration()
      {
         // The host creates the property; the property has the host create its declaration object.
         IPropertyObject property = CreateProperty("PROPERTY PUBLIC Speed : INT\r\nVAR\r\nEND_VAR", "Velocity");
         var declaration = Assert.IsAssignableFrom<ITextVarDeclObject>(property.Interface);
         Assert.Same(property, declaration.OwnerObject);

         ((PELTELOR.ElreVia.PropertyObject.PropertyObject)property).HandleRenamed();

         // Only the name changes: Speed becomes the meta object's name Velocity, PUBLIC and INT
         // stay, and the next line is left as it was.
         Assert.Equal("PROPERTY PUBLIC Velocity : INT", declaration.TextDocument.GetLineText(0));
         Assert.Equal("VAR", declaration.TextDocument.GetLineText(1));
      }

      [Fact]
      public void PropertyGivesTheWordAndPlaceOfAPositionInItsDeclaration()
      {
         IPropertyObject property = CreateProperty("PROPERTY Speed : INT\r\nVAR\r\n  nLimit : INT;\r\nEND_VAR", "Speed");
         var document = ((ITextVarDeclObject)property.Interface).TextDocument;
         long nPosition = PositionHelper.CombinePosition(document.GetLineId(2), 4);
         int nLength = 0;

         string stWord = ((PELTELOR.ElreVia.PropertyObject.PropertyObject)property).GetContentString(ref nPosition, ref nLength, true);

         Assert.Equal("nLimit", stWord);
         Assert.Equal(6, nLength);
         Assert.Equal(PositionHelper.CombinePosition(document.GetLineId(2), 2), nPosition);
         Assert.Equal("Line 3, Column 3", ((PELTELOR.ElreVia.PropertyObject.PropertyObject)property).GetPositionText(nPosition));
      }
   }
}
