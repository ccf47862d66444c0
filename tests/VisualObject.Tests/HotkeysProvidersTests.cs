using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.Hotkeys;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The hotkey providers a device describes, and the providers that join the keys of several targets.</summary>
   public class HotkeysProvidersTests
   {
      private static readonly Guid DeviceBasedHotkeysProviderTypeGuid = new Guid("{C91FC5AA-1E38-43b2-9A05-C52CC5D7F5B6}");
      private static readonly Guid IntersectedHotkeysProviderTypeGuid = new Guid("{ECF4D8D9-6A53-486a-86F1-9294CB3C70B8}");

      static HotkeysProvidersTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(HotkeysProvidersTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static DeviceBasedHotkeysProvider DeviceProvider()
      {
         return Assert.IsType<DeviceBasedHotkeysProvider>(ComponentManager.Singleton.CreateInstance(DeviceBasedHotkeysProviderTypeGuid));
      }

      /// <summary>The host creates a device's hotkey provider: it offers the device's keys by their codes; a key
      /// added twice is found by its first code, and a removed key goes with all its entries.</summary>
      [Fact]
      public void ADeviceProviderOffersItsKeysAndForgetsARemovedOne()
      {
         DeviceBasedHotkeysProvider device = DeviceProvider();
         device.AddKey(250, "SOFTKEY1");
         device.AddKey(251, "SOFTKEY2");
         device.AddKey(252, "SOFTKEY1");

         Assert.Equal(new[] { "SOFTKEY1", "SOFTKEY2", "SOFTKEY1" }, device.AvailableKeys);
         Assert.Equal(250, device.GetKeyCodeByCanonicalKeyName("SOFTKEY1"));
         Assert.Equal(-1, device.GetKeyCodeByCanonicalKeyName("F5"));

         device.RemoveKey("SOFTKEY1");
         Assert.Equal(-1, device.GetKeyCodeByCanonicalKeyName("SOFTKEY1"));
         Assert.Equal(new[] { "SOFTKEY2" }, device.AvailableKeys);
      }

      /// <summary>Joined by intersection, the providers of several targets leave the keys all of them have with the
      /// same code, and the modifiers all of them allow.</summary>
      [Fact]
      public void TheIntersectionKeepsOnlyTheKeysEveryProviderHasWithTheSameCode()
      {
         DeviceBasedHotkeysProvider first = DeviceProvider();
         first.AddKey(65, "A");
         first.AddKey(66, "B");
         first.AddKey(67, "C");
         first.AvailableModifiers = HotkeyModifiers.AllKnownModifiers;
         DeviceBasedHotkeysProvider second = DeviceProvider();
         second.AddKey(65, "A");
         second.AddKey(99, "B");
         second.AvailableModifiers = HotkeyModifiers.Shift;

         var joined = Assert.IsAssignableFrom<IJoinableHotkeysProvider>(ComponentManager.Singleton.CreateInstance(IntersectedHotkeysProviderTypeGuid));
         joined.Join(first);
         joined.Join(second);

         var keys = (IAvailableHotkeysProvider)joined;
         Assert.Equal(new[] { "A" }, keys.AvailableKeys);
         Assert.Equal(HotkeyModifiers.Shift, keys.AvailableModifiers);
      }
   }
}
