/*
 * Declares the internal Strings class, which has no members here.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager {
  [SuppressMessage("SonarLint", "S2094", Justification = "Needed for resx")]
  internal class Strings
  {
  }
}
