/*
 * Builds small in-memory target setting trees from list-backed section and setting collections. It
 * hands them to the visualization's target settings readers through a Moq ITargetSettings and
 * checks the keyboard keys, modifiers and restricted element properties that come back. The static
 * constructor runs once, before the first test, and prepares the component manager and the
 * settings catalogue. Each test builds its own root, so no tree is shared between tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using _3S.ElreVia.TargetSettings;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.Hotkeys;
using TargetSettingsProvider = _3S.ElreVia.TargetSettings.TargetSettingsProvider;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>What a device's target settings say to the visualization: its keyboard and the element properties it restricts.</summary>
   public class TargetSettingsTests
   {
      /// <summary>The host's target settings provider (178) registers its catalogue (the keyboard usage settings among
      /// them) at the host's start.</summary>
      static TargetSettingsTests()
      {
         // Plug-ins are loaded from the test assembly's own folder, because the relative plug-ins
         // folder "." keeps them there.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TargetSettingsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // The catalogue is registered with a fresh settings manager under the current user's
         // option root.
         var provider = (TargetSettingsProvider)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>();
         provider.RegisterAllSettings(new TargetSettingsManager(), ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.HKCU));
      }

      /// <summary>
      /// A collection that can be looked up by name, kept as a plain list so the Add helpers can
      /// append to it.
      /// </summary>
      private sealed class Sections : List<ITargetSection>, ITargetSectionCollection
      {
         /// <summary>
         /// Find returns the first section whose name matches exactly, with case counting, or null
         /// when none matches.
         /// </summary>
         public ITargetSection this[string stName] => Find(s => s.Name == stName);
      }

      private sealed class Settings : List<ITargetSetting>, ITargetSettingCollection
      {
         /// <summary>
         /// Same lookup as for sections: the first setting with the exact name, or null.
         /// </summary>
         public ITargetSetting this[string stName] => Find(s => s.Name == stName);
      }

      /// <summary>
      /// A settable section whose subsection and setting collections are created once as the list
      /// types above, so the Add helpers' casts succeed.
      /// </summary>
      private sealed class Section : ITargetSection
      {
         public string Name { get; set; }
         public ITargetSectionCollection SubSections { get; } = new Sections();
         public ITargetSettingCollection Settings { get; } = new Settings();
      }

      /// <summary>
      /// Appends a named section to a parent and returns it, so calls nest: Add(Add(root,
      /// "visualization").SubSections, "keyboardusage") builds visualization\keyboardusage. A
      /// parent that is not a Sections list makes the cast throw InvalidCastException.
      /// </summary>
      private static Section Add(ITargetSectionCollection parent, string stName)
      {
         var section = new Section { Name = stName };
         ((Sections)parent).Add(section);
         return section;
      }

      /// <summary>
      /// Adds a Moq setting whose Name, Type and DefaultValue return the given values; the section
      /// must come from this class for the cast to hold.
      /// </summary>
      private static void Add(Section section, string stName, SettingType type, object value)
      {
         ((Settings)section.Settings).Add(Mock.Of<ITargetSetting>(s => s.Name == stName && s.Type == type && s.DefaultValue == value));
      }

      /// <summary>The keyboard of a device: no base keys, its own keys (integer settings with valid names) less
      /// the ones it does not have, and the modifiers it names.</summary>
      [Fact]
      public void TheParserTakesTheDevicesOwnKeysAndModifiers()
      {
         var root = new Sections();
         Section keyboard = Add(Add(root, "visualization").SubSections, "keyboardusage");
         Section additional = Add(keyboard.SubSections, "additionalkeys");
         Add(additional, "SOFTKEY1", SettingType.Integer, 250);
         Add(additional, "SOFTKEY2", SettingType.Integer, 251);
         // "NOT A KEY" contains spaces and SOFTKEY3 is a string setting, so neither appears among
         // the keys expected below.
         Add(additional, "NOT A KEY", SettingType.Integer, 252);
         Add(additional, "SOFTKEY3", SettingType.String, "253");
         // SOFTKEY2 is a valid integer key, but listing it here as not available is expected to
         // remove it.
         Add(Add(keyboard.SubSections, "notavailablekeys"), "SOFTKEY2", SettingType.Boolean, true);
         var ts = new Mock<ITargetSettings>();
         ts.Setup(t => t.Sections).Returns(root);
         // Paths join section names with backslashes; "none" adds no base keys, which leaves only
         // the device's own keys.
         ts.Setup(t => t.GetStringValue(@"visualization\keyboardusage\basekeys", It.IsAny<string>())).Returns("none");
         // WIN is named here, yet only Shift and Alt are expected as modifiers.
         ts.Setup(t => t.GetStringValue(@"visualization\keyboardusage\availablemodifiers", It.IsAny<string>())).Returns("SHIFT,ALT,WIN");

         // The device identification is an empty Moq object.
         DeviceBasedHotkeysProvider keys = new TargetsettingsHotkeysParser(ts.Object, Mock.Of<IDeviceIdentification>()).ParseTargetSettings();

         // Traced: SOFTKEY1 (integer 250) is kept, SOFTKEY2 is dropped by notavailablekeys, and
         // "NOT A KEY" and SOFTKEY3 are rejected, which leaves one key.
         Assert.Equal(new[] { "SOFTKEY1" }, keys.AvailableKeys);
         Assert.Equal(250, keys.GetKeyCodeByCanonicalKeyName("SOFTKEY1"));
         Assert.Equal(HotkeyModifiers.Shift | HotkeyModifiers.Alt, keys.AvailableModifiers);
      }

      /// <summary>The element properties a light target visualization restricts: the string settings of the
      /// subsections of its TargetVisualElementProperties section, by name.</summary>
      [Fact]
      public void TheRestrictedElementPropertiesAreTheStringSettingsOfTheSection()
      {
         var root = new Sections();
         Section constraints = Add(Add(root, "visualization").SubSections, "TargetConstraints");
         Section properties = Add(constraints.SubSections, "TargetVisualElementProperties");
         Section notSupported = Add(properties.SubSections, "NotSupportedElementProperties");
         // Two string settings are expected in the table; center-x, an integer, must not be.
         Add(notSupported, "font_variables_flags", SettingType.String, "null");
         Add(notSupported, "font_variables_color", SettingType.String, "null");
         Add(notSupported, "center-x", SettingType.Integer, 0);

         // The table maps each setting's name to its value.
         Hashtable restricted = new VisualizationTargetsettings(Mock.Of<ITargetSettings>(t => t.Sections == root)).NotSupportedElementProperties;

         Assert.Equal(2, restricted.Count);
         Assert.Equal("null", restricted["font_variables_flags"]);
         Assert.True(restricted.ContainsKey("font_variables_color"));
         // Without any visualization section the result is null rather than an empty table.
         Assert.Null(new VisualizationTargetsettings(Mock.Of<ITargetSettings>(t => t.Sections == new Sections())).NotSupportedElementProperties);
      }

      /// <summary>A device whose target constraints have a fonts section but no TargetVisualElementProperties
      /// section restricts no element property.</summary>
      [Fact]
      public void ConstraintsWithoutThePropertiesSectionRestrictNothing()
      {
         var root = new Sections();
         Section constraints = Add(Add(root, "visualization").SubSections, "TargetConstraints");
         // Only a TargetFonts section sits under the constraints, with no
         // TargetVisualElementProperties beside it.
         Add(Add(constraints.SubSections, "TargetFonts"), "Arial", SettingType.String, "12");

         Assert.Null(new VisualizationTargetsettings(Mock.Of<ITargetSettings>(t => t.Sections == root)).NotSupportedElementProperties);
      }
   }
}
