/*
 * Two factories make the cross-reference view and the call tree view available to the host. Each
 * returns a fixed type guid from Common, a localized name and description from Strings, an icon
 * loaded from an embedded resource, and a new view on every Create call.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>
    /// Creates the cross-reference list view; the frame opens it by this factory's guid (Common.GUID_CROSSREFERENCEVIEW).
    /// </summary>
    [TypeGuid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}")]
    public class CrossReferenceViewFactory : IViewFactory
    {
        public static Guid TypeGuid
        {
            get { return Common.GUID_CROSSREFERENCEVIEW; }
        }

        public string Name
        {
            get { return Strings.CrossRefViewFactoryName; }
        }

        public string Description
        {
            get { return Strings.CrossRefViewFactoryDescription; }
        }

        public Icon SmallIcon
        {
            // The icon is fetched through the host's resource manager on every get, passing this
            // factory's runtime type and the full embedded resource name, which must match the
            // .ico path in the assembly exactly.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico"); }
        }

        public Icon LargeIcon
        {
            // Both icon sizes come from the same small-icon lookup, which runs again on each get.
            get { return SmallIcon; }
        }

        public IView Create()
        {
            // No instance is cached, so two calls give two independent views.
            return new CrossReferenceView();
        }
    }

    /// <summary>
    /// Creates the call tree view; the frame opens it by this factory's guid (Common.GUID_CALLTREEVIEW).
    /// </summary>
    [TypeGuid("{06AACA20-35B4-45C6-A564-394BB9445F4D}")]
    public class CallTreeViewFactory : IViewFactory
    {
        public static Guid TypeGuid
        {
            get { return Common.GUID_CALLTREEVIEW; }
        }

        public string Name
        {
            get { return Strings.CallTreeViewFactoryName; }
        }

        public string Description
        {
            get { return Strings.CallTreeViewFactoryDescription; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CallTreeSmall.ico"); }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public IView Create()
        {
            return new CallTreeView();
        }
    }
}
