// Stand-in for what the safety online part (641) needs of the host: the installation maker's number values
// (IOEMCustomization.GetIntValue, which its monitoring timer reads).
namespace PELTELOR.ElreVia
{
   /// <summary>
   /// The installation maker's number values, as the safety online part (641) reads them (its monitoring interval), in a
   /// namespace that its files see without a using line.
   /// </summary>
   public static class OEMCustomizationIntValues
   {
      public static int GetIntValue(this PELTELOR.ElreVia.Core.IOEMCustomization customization, string stSection, string stKey) => System.Convert.ToInt32(customization.GetValue(stSection, stKey));
   }
}
