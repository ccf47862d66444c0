/*
 * Reads a user-level switch for automatic cross-referencing from its own option sub key.
 */
using PELTELOR.ElreVia.Core.Options;

namespace _3S.ElreVia.CrossReferenceView
{
  internal abstract class SmartCodingOptionsHelper
  {
    private readonly static string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";
    private readonly static string ENABLE_AUTOCROSSREF = "EnableAutoCrossRef";

    public static bool EnableAutoCrossRef
    { 
      get
      {
        // True when no bool is stored under the key; otherwise the stored value.
        return !OptionKey.HasValue(ENABLE_AUTOCROSSREF, typeof(bool)) || (bool)OptionKey[ENABLE_AUTOCROSSREF];
      }
    }

    private static IOptionKey OptionKey
    {
      get
      { 
        return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
      }
    }
  }
}
