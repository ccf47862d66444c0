// Stand-in for the IDE platform's online store view (the host is not rebuilt; it has no store):
// the factory contract whose presence the package manager asks before it shows its store controls.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
   /// <summary>
   /// Creates the view of the online store; only its presence is asked.
   /// </summary>
   [ReleasedInterface]
   public interface IStoreViewFactory
   {
   }
}
