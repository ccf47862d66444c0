/*
 * Registers three COM classes under HKEY_CLASSES_ROOT, asks the component manager for the ActiveX
 * input assistant category by its type guid, and checks which of the three it lists under its
 * single root. The static constructor points the component manager at the test assembly's folder
 * before any component is created. The keys that Register writes are deleted in the finally block
 * whether or not the assertions pass.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using Xunit;

namespace VisualEditor.Tests
{
   public class ActiveXInputAssistantCategoryTests
   {
      private static readonly Guid ActiveXCategoryTypeGuid = new Guid("{72904BDF-D9AF-44e1-8434-BFA9FCB29345}");
      /// <summary>
      /// Classes registered under this category are expected under the "Controls" root. The third
      /// registration uses a fresh guid, so it stays out.
      /// </summary>
      private static readonly Guid ControlCategory = new Guid("40FC6ED4-2438-11CF-A3DB-080036F12502");

      static ActiveXInputAssistantCategoryTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ActiveXInputAssistantCategoryTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Writes CLSID\{guid} with the category as a subkey of "Implemented Categories" and, given a
      /// ProgID, a ProgID key whose default value is that name. It returns the key path so the
      /// caller can delete the whole tree afterwards.
      /// </summary>
      private static string Register(Guid clsid, string stProgId, Guid category)
      {
         string stKey = "CLSID\\" + clsid.ToString("B").ToUpperInvariant();
         using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(stKey))
         {
            key.CreateSubKey("Implemented Categories\\" + category.ToString("B").ToUpperInvariant()).Close();
            if (stProgId != null)
               key.CreateSubKey("ProgID").SetValue(null, stProgId);
         }
         return stKey;
      }

      /// <summary>The host creates the ActiveX category by its type guid; it lists one root "Controls" whose items are
      /// the classes registered as controls, by their ProgIDs; a control without a ProgID and a class of another
      /// category are left out.</summary>
      [Fact]
      public void TheCategoryListsTheRegisteredControlsByProgId()
      {
         var keys = new[]
         {
            Register(Guid.NewGuid(), "Ed5Test.Gauge", ControlCategory),
            Register(Guid.NewGuid(), null, ControlCategory),
            Register(Guid.NewGuid(), "Ed5Test.NoControl", Guid.NewGuid()),
         };
         try
         {
            var category = Assert.IsAssignableFrom<IInputAssistantCategory>(ComponentManager.Singleton.CreateInstance(ActiveXCategoryTypeGuid));

            IInputAssistantItem root = Assert.Single(category.GetItems(false, 1, Guid.NewGuid()));
            Assert.Equal("Controls", root.Name);
            Assert.False(root.Selectable);
            // Only names with the test prefix are kept, because classes already registered on the
            // machine may also appear under the root.
            IInputAssistantItem[] controls = root.GetItems().Where(i => i.Name.StartsWith("Ed5Test.")).ToArray();
            Assert.Equal("Ed5Test.Gauge", Assert.Single(controls).Name);
            Assert.True(controls[0].Selectable);
         }
         finally
         {
            // With false, DeleteSubKeyTree does not throw for a key that is already gone.
            foreach (string stKey in keys)
               Registry.ClassesRoot.DeleteSubKeyTree(stKey, false);
         }
      }
   }
}
