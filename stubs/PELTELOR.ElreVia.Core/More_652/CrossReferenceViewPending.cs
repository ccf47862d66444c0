// Stand-in, for this branch only, for part 404's cross-reference view contract (404 comes in on another branch):
// the task-configuration editor (652) opens the view and searches a variable in it. Once 404 is in, this file
// goes and 652's project references 404's.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CrossReferenceView
{
   [ReleasedInterface]
   public interface ICrossReferenceView
   {
      void PerformSearchForSymbol(string symbol);
   }
}
