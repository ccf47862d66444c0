/*
 * Records one Mod per object, such as a network, for the diff builders to read back.
 */
using PELTELOR.ELREVIA.LadderObject.Diff;
using _3S.ELREVIA.LadderObjectAP.Util;
using System.Collections.Generic;

namespace PELTELOR.ELREVIA.LadderObjectAP.Compare
{
  internal sealed class Mods : IMods
  {
    private readonly Dictionary<object, Mod> _mods = new Dictionary<object, Mod>();
    public Mod GetMod(object obj)
    {
      ExceptionUtil.VerifyNotNull(obj, "obj");
      Mod mod;
      // Unknown objects yield the default Mod value.
      _mods.TryGetValue(obj, out mod);
      return mod;
    }

    public void Set(object o, Mod mod)
    {
      ExceptionUtil.VerifyNotNull(mod, "mod");
      if (o != null)
      {
        _mods[o] = mod;
      }
    }
  }
}
