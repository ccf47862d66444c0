// DependencyBag's member that names the visual object's named-styles helper (666's IStylesNamedObjectsHelper),
// moved here unchanged.
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
  internal partial class DependencyBag
  {
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IStylesNamedObjectsHelper> StylesNamedObjectsHelperImplProvider { get; private set; }
  }
}
