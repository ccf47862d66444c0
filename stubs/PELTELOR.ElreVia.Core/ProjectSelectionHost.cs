// Stand-in for the platform project's selection of structured-view nodes, as the EtherCAT plug-in
// (619) selects a master before running a command on it. The project that the host (or a test) hands
// out implements IProjectSVNodeSelection.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
   [ReleasedInterface]
   public interface IProjectSVNodeSelection
   {
      void SelectSVNode(ISVNode node, bool bAddToSelection);

      void DeselectSVNode(ISVNode node);
   }

   public static class ProjectSVNodeSelectionMembers
   {
      extension(IProject project)
      {
         public void SelectSVNode(ISVNode node, bool bAddToSelection) => ((IProjectSVNodeSelection)project).SelectSVNode(node, bAddToSelection);

         public void DeselectSVNode(ISVNode node) => ((IProjectSVNodeSelection)project).DeselectSVNode(node);
      }
   }
}
