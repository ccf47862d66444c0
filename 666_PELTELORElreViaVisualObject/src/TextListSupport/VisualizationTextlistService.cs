/*
 * Refreshes text-list references in a project's visualizations and then its visualization
 * managers; an empty application guid covers all applications.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using System;

namespace PELTELOR.ElreVia.VisualObject.TextListSupport
{
  [TypeGuid("{8020DE3F-9347-4927-9B39-696FC92DA536}")]
  public class VisualizationTextlistService : IVisualizationTextlistService
  {
    public void UpdateTextIds(int projectHandle, Guid applicationGuid)
    {
      // Modifies and saves each visualization without replacing texts, so the old and new text
      // arguments go unused.
      TextlistUtilities.UpdateVisualizations(projectHandle, applicationGuid, true, false, "", "");
      // The null text list is never read when modifying.
      TextlistUtilities.UpdateVisualManagerObjects(projectHandle, applicationGuid, null, true);
    }
  }
}
