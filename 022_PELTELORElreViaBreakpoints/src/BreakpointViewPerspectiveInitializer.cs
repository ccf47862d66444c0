/*
 * Ties the breakpoint view to the perspective named "Online": it opens when that perspective is
 * initialized or asked for its views, and only breakpoint and callstack views stay open there. For
 * any other or null perspective, nothing is opened and no view is kept open.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Breakpoints
{
    [TypeGuid("{9cbb7128-2ee2-4a67-985b-731dac86fcb6}")]
    public class BreakpointViewPerspectiveInitializer : IPerspectiveInitializer
    {
        public void InitializePerspective(IPerspective perspective, IViewInfo[] recentViewInfos)
        {
            if ((perspective != null) && perspective.Name == "Online")
            {
                APEnvironment.Engine.Frame.OpenView(BreakpointViewFactory.TypeGuid, null);
            }
        }

        public IEnumerable<IView> OpenViews(IPerspective perspective)
        {
            if ((perspective != null) && perspective.Name == "Online")
            {
                // Because this is an iterator, the view is not opened until the caller enumerates
                // the result.
                yield return APEnvironment.Engine.Frame.OpenView(BreakpointViewFactory.TypeGuid, null);
            }
        }


        public bool ShouldRemainOpen(IPerspective perspective, IView view)
        {
            if ((perspective != null) && perspective.Name == "Online")
            {
                return view is BreakpointView || view is CallstackView;
            }
            else
            {
                return false;
            }
        }
    }
}
