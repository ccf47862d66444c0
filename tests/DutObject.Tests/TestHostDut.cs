using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Core.Components;

namespace DutObject.Tests
{
   /// <summary>The array type dialog of part 021 (not built; not used by these jobs).</summary>
   [TypeGuid("{5E2A9C71-3B84-4D6F-8A10-C7E94B2D6F35}")]
   public class TestArrayTypeDialogService : IArrayTypeDialogService
   {
      public string Invoke(IWin32Window owner, string stType) => throw new NotSupportedException();
   }
}

namespace DutObject.Tests
{
   /// <summary>The host's feature settings: a plain IEC setup without the extended programming features.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager")]
   public class TestFeatureSettingsManager : PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager
   {
      public bool GetFeatureSettingValue(string stGroup, string stId, bool bDefault) => stId == "support-extended-programming-features" ? false : bDefault;
   }
}
