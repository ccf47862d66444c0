/*
 * Reads typed values from the engine's OEM customization store by section and key, and reports
 * whether an entry exists.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ELREVIA.Environment
{
  [TypeGuid("{3E1A744C-55E9-46E9-A1D2-4422CC94BD33}")]
  [SystemInterface("_3S.ELREVIA.Environment.IEnvironmentForCustomization")]
  public class EnvironmentForCustomization : IEnvironmentForCustomization
  {
    public bool TryGetValue<T>(String section, String key, out T result)
    {
      result = default(T);

      var hasIniEntry = APEnvironment.Engine.OEMCustomization.HasValue(section, key);

      if (hasIniEntry)
      {
        // The boxed value is cast straight to T, so a stored value of another type throws
        // InvalidCastException.
        result = (T) (Object) APEnvironment.Engine.OEMCustomization.GetValue(section, key);
      }

      return hasIniEntry;
    }
  }
}
