/*
 * Creates methods through the method object factory, found by its type guid, from batch arguments
 * given as a string array. It checks the interface text, the implementation and its owner, and the
 * abstract variant. The static constructor points the component manager at the test output folder,
 * so the plug-ins and the test host types there can be found.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace PouObject.Tests
{
   public class MethodObjectTests
   {
      private static readonly Guid POUMethodObjectFactoryTypeGuid = new Guid("{FE026DD4-7A8C-4957-8914-469AC267B966}");
      /// <summary>
      /// This matches the TypeGuid of TestImplementationObjectFactory, so the factory creates a
      /// TestImplementationObject as the method's implementation.
      /// </summary>
      private const string TestImplementationObjectFactoryTypeGuid = "{8D4F2A63-1C7B-4E95-A0D2-5B3E6F7A8C14}";

      static MethodObjectTests()
      {
         ComponentManager.SetRootFolder(System.IO.Path.GetDirectoryName(typeof(MethodObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      [Fact]
      public void FactoryCreatesAMethodOrAnAbstractMethodFromItsBatchArguments()
      {
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUMethodObjectFactoryTypeGuid);
         string stInterface = "METHOD M_Start : BOOL\nVAR_INPUT\n  nAxis : INT;\nEND_VAR";

         // Argument 0 is left empty, argument 1 is the interface text and argument 2 is the type
         // guid of the implementation factory.
         IObject obj = factory.Create(new[] { "", stInterface, TestImplementationObjectFactoryTypeGuid });

         var method = Assert.IsType<POUMethodObject>(obj);
         Assert.Equal(stInterface, Assert.IsAssignableFrom<ITextVarDeclObject>(method.Interface).TextDocument.Text);
         var implementation = Assert.IsType<TestImplementationObject>(method.Implementation);
         // The implementation's OwnerObject is the method itself, not a copy.
         Assert.Same(method, implementation.OwnerObject);

         // An abstract method gets its interface only.
         IObject abstractObj = factory.Create(new[] { "", stInterface, TestImplementationObjectFactoryTypeGuid, "true" });
         // A fourth argument "true" makes the factory return an AbstractPOUMethodObject, and only
         // its interface is checked.
         var abstractMethod = Assert.IsType<AbstractPOUMethodObject>(abstractObj);
         Assert.Equal(stInterface, ((ITextVarDeclObject)abstractMethod.Interface).TextDocument.Text);
      }
   }
}
