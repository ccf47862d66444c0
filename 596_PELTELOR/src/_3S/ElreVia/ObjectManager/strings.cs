using System.Diagnostics.CodeAnalysis;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.ObjectManager {
  [SuppressMessage("SonarLint", "S2094", Justification = "Needed for resx")]
  internal class Strings
  {
  }
}
