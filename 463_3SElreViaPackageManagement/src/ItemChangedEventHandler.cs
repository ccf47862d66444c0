using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Event handler delegate that is raised when the item has been changed.
    /// </summary>
	[System.Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
	[ReleasedDelegate("3.5.0.0")]
    public delegate void ItemChangedEventHandler(object sender, EventArgs e);
}
