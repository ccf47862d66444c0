/*
 * Checks three platform parts against the test engine: the common icons provider, customization
 * lookups through the environment, and the simulation runtime starter's check.
 */
using _3S.ELREVIA.Environment;
using PELTELOR.ElreVia.CommonIcons;
using PELTELOR.ElreVia.Simulation;
using Xunit;

namespace Platform.Tests
{
   public class PlatformPartsTests
   {
      [Fact]
      public void TheCommonIconsProviderHandsOutTheNamedIconThroughTheEngine()
      {
         ICommonIconsProvider provider = new CommonIconsImplementation();

         Assert.NotNull(provider.GetIcon(CommonIconNames.FOLDER_SMALL));
         // An unknown icon name gives null, not an exception.
         Assert.Null(provider.GetIcon("NoSuchIcon"));
      }

      [Fact]
      public void TheCustomizationIsReadThroughTheEngine()
      {
         // The key uses TestEngine's "section/key" form; the static dictionary keeps the value for
         // later tests.
         TestEngine.Customization["Features/Timeout"] = 30;
         IEnvironmentForCustomization environment = new EnvironmentForCustomization();

         // The stored object 30 comes back as an int through the out parameter.
         Assert.True(environment.TryGetValue("Features", "Timeout", out int timeout));
         Assert.Equal(30, timeout);
         Assert.False(environment.TryGetValue("Features", "Missing", out int missing));
      }

      [Fact]
      public void ASimulationRuntimeThatCannotBeLoadedFailsTheCheck()
      {
         // No SimulationRts.dll lies in the common folder.
         var starter = new SimulationRuntimeStarter();

         // The load failure is wrapped, with the original error kept as InnerException, and the
         // starter stays not running.
         var e = Assert.Throws<SimulationRuntimeException>(() => starter.Check());
         Assert.NotNull(e.InnerException);
         Assert.False(starter.Running);
      }
   }
}
