/*
 * Creates a POU through the POU object factory, found by its type guid, from batch arguments. It
 * then checks the declaration text and its owner, the implementation type and the level. The
 * static constructor must run before the factory is created, so the component manager looks for
 * plug-ins in the test output folder.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace PouObject.Tests
{
   public class PouObjectTests
   {
      private static readonly Guid POUObjectFactoryTypeGuid = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");
      /// <summary>
      /// This matches the TypeGuid of TestImplementationObjectFactory in the test host, so the
      /// implementation comes from that factory.
      /// </summary>
      private const string TestImplementationObjectFactoryTypeGuid = "{8D4F2A63-1C7B-4E95-A0D2-5B3E6F7A8C14}";

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static PouObjectTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(PouObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      [Fact]
      public void FactoryCreatesThePouFromItsBatchArguments()
      {
         // The host creates the factory; the factory has the host create the language's implementation.
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTypeGuid);
         string stInterface = "FUNCTION_BLOCK FB_Axis\nVAR_INPUT\n  bEnable : BOOL;\nEND_VAR";

         // Argument 1 is the implementation factory's guid, argument 3 the interface text and
         // argument 4 the POU level as the decimal text of its enum value. Arguments 0 and 2 are
         // left empty.
         IObject obj = factory.Create(new[] { "", TestImplementationObjectFactoryTypeGuid, "", stInterface, ((int)POULevel.Application).ToString() });

         var pou = Assert.IsType<POUObject>(obj);
         var declaration = Assert.IsAssignableFrom<ITextVarDeclObject>(pou.Interface);
         Assert.Equal(stInterface, declaration.TextDocument.Text);
         // The declaration's owner is the POU object that the factory returned.
         Assert.Same(pou, declaration.OwnerObject);
         Assert.IsType<TestImplementationObject>(pou.Implementation);
         Assert.Equal(POULevel.Application, pou.Level);
      }
   }
}
