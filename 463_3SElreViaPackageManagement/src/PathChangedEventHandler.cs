using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Delegate for the <see cref="_3S.ElreVia.PackageManagement.InstallItem.PathChanged"/> event.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedDelegateAttribute("3.5.0.0")]
    [System.Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
    public delegate void PathChangedEventHandler(object sender, PathChangedEventArgs e);
}
