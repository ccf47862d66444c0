/*
 * Checks the smart coding option page against values stored under a fixed sub-key of the current
 * user root. The page shows stored booleans, falls back to its default when a stored value has
 * another type, and enables dependent check boxes according to the box they depend on. On Save it
 * writes every flag back, together with a computed parallelism value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using Xunit;

namespace Options.Tests
{
   public class SmartCodingOptionsTests
   {
      public SmartCodingOptionsTests()
      {
         OptionStorageTests.LoadPlugIns();
      }

      private const string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";

      /// <summary>
      /// Walks the tree depth-first, listing each control before its children.
      /// </summary>
      private static IEnumerable<Control> AllControls(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));

      /// <summary>
      /// Single throws if no check box has the name, or if more than one does.
      /// </summary>
      private static CheckBox Box(Control control, string stName) => AllControls(control).OfType<CheckBox>().Single(c => c.Name == stName);

      /// <summary>
      /// Calls CreateSubKey on each access, so the reads after Save rely on it returning the
      /// existing key with its values.
      /// </summary>
      private static IOptionKey Key => ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.CurrentUser).CreateSubKey(SUB_KEY);

      [Fact]
      public void OptionPageShowsTheStoredOptionsAndSavesTheChangedOnes()
      {
         var editor = ComponentManager.Singleton.CreateInstance<IOptionEditor>(new Guid("{98815861-1B10-4dc6-817D-FFB624A48A79}"));
         Assert.IsType<PELTELOR.ElreVia.SmartCodingOptions.OptionEditor>(editor);
         Assert.Equal("Smart coding", editor.Name);
         Key["EnableAutoDeclare"] = false;
         Key["EnableIntelliSense"] = "not a flag";
         using (Control control = editor.CreateControl())
         {
            // Forces the handles of the page and its child controls to be created before they are
            // inspected.
            control.CreateControl();
            // stored false is shown, and the legacy dialog follows auto declare
            Assert.False(Box(control, "_enableAutoDeclareCheckBox").Checked);
            Assert.False(Box(control, "_enableLegacyAutoDeclareCheckBox").Enabled);
            // a value of another type counts as not stored: the default (on) is shown
            Assert.True(Box(control, "_enableIntelliSenseCheckBox").Checked);
            Assert.False(Box(control, "_enableCoolIntelliSenseCheckBox").Checked);

            Box(control, "_enableAutoDeclareCheckBox").Checked = true;
            Assert.True(Box(control, "_enableLegacyAutoDeclareCheckBox").Enabled);
            Box(control, "_enableIntelliSenseCheckBox").Checked = false;
            // Turning IntelliSense off disables the box that depends on it.
            Assert.False(Box(control, "_enableCoolIntelliSenseCheckBox").Enabled);
            string stMessage = null;
            Control failed = null;
            // Save returns true, and its values are then read back through Key below.
            Assert.True(editor.Save(control, ref stMessage, ref failed));
         }

         Assert.Equal(true, Key["EnableAutoDeclare"]);
         Assert.Equal(false, Key["EnableIntelliSense"]);
         Assert.Equal(false, Key["EnableCoolIntelliSense"]);
         // The page also writes a value the test never set: half the processor count minus one,
         // and at least 1. With 8 processors that is 8/2 − 1 = 3; with 2 processors the result 0
         // is raised to 1.
         Assert.Equal(Math.Max(1, Environment.ProcessorCount / 2 - 1), Key["MaxDegreeOfParallelism"]);
      }
   }
}
