/*
 * Tests the interface object plug-in through the component manager. The factory is created from
 * its type guid, and Create with a guid string and the declaration text yields an interface whose
 * declaration is a text object the host creates. The tests cover the declaration's content, the
 * word found at a position, which parents are accepted, and how used ids survive storing and
 * restoring the id generator.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace InterfaceObject.Tests
{
   public class InterfaceObjectTests
   {
      /// <summary>
      /// Type guid under which the component manager creates the interface object factory.
      /// </summary>
      private static readonly Guid InterfaceObjectFactoryTypeGuid = new Guid("{BA500454-239A-4e1c-91E7-B63C8126B31B}");

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static InterfaceObjectTests()
      {
         // The static constructor runs before the first test, so CreateInstance below finds the
         // factory in the test assembly's folder.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(InterfaceObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IObjectFactory CreateFactory()
      {
         return (IObjectFactory)ComponentManager.Singleton.CreateInstance(InterfaceObjectFactoryTypeGuid);
      }

      [Fact]
      public void FactoryCreatesAnInterfaceWithTheDeclarationOfItsBatchArguments()
      {
         // The host creates the factory; the factory creates the interface, which has the host create its declaration object.
         var iface = (PELTELOR.ElreVia.InterfaceObject.InterfaceObject)CreateFactory().Create(new[] { Guid.Empty.ToString(), "INTERFACE ITF1 EXTENDS IBase\n" });

         var declaration = Assert.IsAssignableFrom<ITextVarDeclObject>(iface.Interface);
         Assert.Same(iface, declaration.OwnerObject);
         Assert.Equal("INTERFACE ITF1 EXTENDS IBase", declaration.TextDocument.GetLineText(0));
         Assert.Equal(new IEmbeddedObject[] { declaration }, iface.EmbeddedObjects);
      }

      [Fact]
      public void InterfaceGivesTheWordAndPlaceOfAPositionInItsDeclaration()
      {
         var iface = (PELTELOR.ElreVia.InterfaceObject.InterfaceObject)CreateFactory().Create(new[] { Guid.Empty.ToString(), "INTERFACE ITF1\r\nVAR\r\n  nLimit : INT;\r\nEND_VAR" });
         var document = ((ITextVarDeclObject)iface.Interface).TextDocument;
         // Line index 2 holds "  nLimit : INT;", and column 4 falls inside nLimit, which begins at
         // column 2.
         long nPosition = PositionHelper.CombinePosition(document.GetLineId(2), 4);
         int nLength = 0;

         // Returns the whole word and moves nPosition back to the word's first column, 2.
         Assert.Equal("nLimit", iface.GetContentString(ref nPosition, ref nLength, true));
         Assert.Equal(PositionHelper.CombinePosition(document.GetLineId(2), 2), nPosition);
         Assert.Equal("Line 3, Column 3", iface.GetPositionText(nPosition));
      }

      [Fact]
      public void InterfaceStandsAtTopLevelOrBelowAnApplicationOnly()
      {
         IObjectFactory factory = CreateFactory();
         var iface = (PELTELOR.ElreVia.InterfaceObject.InterfaceObject)factory.Create(new[] { Guid.Empty.ToString(), "INTERFACE ITF1\n" });
         var other = (PELTELOR.ElreVia.InterfaceObject.InterfaceObject)factory.Create(new[] { Guid.Empty.ToString(), "INTERFACE ITF2\n" });

         // Null stands for top level, which is accepted, while another interface is refused as a
         // parent.
         Assert.True(factory.AcceptsParentObject(null));
         Assert.False(factory.AcceptsParentObject(other));
         // 0 accepts and -1 refuses, for the same two parents as the factory check above.
         Assert.Equal(0, iface.CheckRelationships(null, new IObject[0]));
         Assert.Equal(-1, iface.CheckRelationships(other, new IObject[0]));
         // Without the leading guid string, one argument is too few.
         Assert.Throws<BatchTooFewArgumentsException>(() => factory.Create(new[] { "INTERFACE ITF3\n" }));
      }

      [Fact]
      public void UsedIdsOfTheInterfaceAreKeptInItsStoredState()
      {
         IObjectFactory factory = CreateFactory();
         var iface = (PELTELOR.ElreVia.InterfaceObject.InterfaceObject)factory.Create(new[] { Guid.Empty.ToString(), "INTERFACE ITF1\n" });
         // GetNext(true) hands out an id that the restored generator below must treat as used.
         long nId = iface.UniqueIdGenerator.GetNext(true);
         var restored = (PELTELOR.ElreVia.InterfaceObject.InterfaceObject)factory.Create(new[] { Guid.Empty.ToString(), "INTERFACE ITF1\n" });

         // Only the stored string carries the used ids from one generator to the other.
         restored.UniqueIdGenerator.RestoreFromString(iface.UniqueIdGenerator.StoreToString());

         Assert.True(restored.UniqueIdGenerator.IsUsed(nId));
         // Once restored, the generator does not hand out the same id again.
         Assert.NotEqual(nId, restored.UniqueIdGenerator.GetNext(true));
      }
   }
}
