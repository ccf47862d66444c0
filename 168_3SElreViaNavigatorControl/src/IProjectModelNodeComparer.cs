/*
 * Declares a comparer for project model nodes whose ordering is tuned by two settable flags.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.NavigatorControl
{
  [ReleasedInterface]
  public interface IProjectModelNodeComparer : IComparer<IProjectModelNode>
  {
    bool SortByType { get; set; }
    bool SortAscending { get; set; }
  }
}
