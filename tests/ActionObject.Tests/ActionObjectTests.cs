/*
 * Tests the action object through the component host. The factory, found by type guid, builds an
 * action around the implementation named in its string argument. The language option falls back
 * from the POU key to the action key. The action's id generator round-trips through a string. The
 * static constructor points the component manager at the test assembly's folder before any test
 * asks it for instances.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using Xunit;

namespace ActionObject.Tests
{
   public class ActionObjectTests
   {
      private static readonly Guid ActionObjectFactoryTypeGuid = new Guid("{00393DE5-D8B3-4ff3-845F-37AAB59A22C5}");
      /// <summary>
      /// Given to Create as a string. The implementation built from it is asserted to be
      /// PouObject.Tests.TestImplementationObject.
      /// </summary>
      private const string TestImplementationObjectFactoryTypeGuid = "{8D4F2A63-1C7B-4E95-A0D2-5B3E6F7A8C14}";

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static ActionObjectTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ActionObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      [Fact]
      public void FactoryCreatesTheActionInTheLanguageOfItsBatchArgument()
      {
         // The host creates the factory; the factory has the host create the language's implementation.
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(ActionObjectFactoryTypeGuid);

         IObject obj = factory.Create(new[] { TestImplementationObjectFactoryTypeGuid });

         var action = Assert.IsType<PELTELOR.ElreVia.ActionObject.ActionObject>(obj);
         var implementation = Assert.IsType<PouObject.Tests.TestImplementationObject>(action.Implementation);
         // The implementation's OwnerObject is the very action the factory returned, not a copy.
         Assert.Same(action, implementation.OwnerObject);
      }

      [Fact]
      public void LanguageFallsBackToThePousUntilTheActionsOwnIsStored()
      {
         var storage = (IOptionStorage)ComponentManager.Singleton.GetSharedInstance(typeof(IOptionStorage));
         IOptionKey root = storage.GetRootKey(OptionRoot.AskAlways);
         // The language is written only under this key. While the action's own key holds none,
         // OptionsHelper.Language reads this value.
         root.CreateSubKey("{91F4EF55-61BF-4caf-982C-521337499789}")["Language"] = "pou-language";
         Assert.Equal("pou-language", OptionsHelper.Language);

         OptionsHelper.Language = "action-language";

         Assert.Equal("action-language", OptionsHelper.Language);
         // Setting the property stores the value under this key, and the getter now returns it
         // instead of the value under the first key.
         Assert.Equal("action-language", root.CreateSubKey("{48028425-E3F6-4a59-A820-FD01AF5444C2}")["Language"]);
      }

      [Fact]
      public void UsedIdsOfAnActionSurviveStoreAndRestore()
      {
         IUniqueIdGenerator generator = new PELTELOR.ElreVia.ActionObject.ActionObject().UniqueIdGenerator;
         // GetNext(true) hands out an id and marks it as used.
         long nId = generator.GetNext(true);

         IUniqueIdGenerator restored = new PELTELOR.ElreVia.ActionObject.ActionObject().UniqueIdGenerator;
         // The restored generator belongs to a separate action, so it learns about nId only
         // through StoreToString and RestoreFromString.
         restored.RestoreFromString(generator.StoreToString());

         Assert.True(restored.IsUsed(nId));
         // After the restore, the next id differs from nId, so the restored generator does not
         // hand it out again.
         Assert.NotEqual(nId, restored.GetNext(true));
      }
   }
}
