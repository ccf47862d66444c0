namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Carries out what the installer decides for an item: create, overwrite or delete its target.
    /// </summary>
    internal abstract class AbstractItemExecutor
    {
        internal abstract void CreateTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection);

        internal abstract void OverwriteTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection);

        internal abstract void DeleteTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection);
    }

    /// <summary>
    /// The executor of a real installation: each item changes its target itself.
    /// </summary>
    internal class ItemExecutor : AbstractItemExecutor
    {
        internal override void CreateTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            ((IItem2)item).CreateTarget(context, out bNeedRestart, out bNeedOptionProtection);
        }

        internal override void OverwriteTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            ((IItem2)item).OverwriteTarget(context, out bNeedRestart, out bNeedOptionProtection);
        }

        internal override void DeleteTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            ((IItem2)item).DeleteTarget(context, out bNeedRestart, out bNeedOptionProtection);
        }
    }

    /// <summary>
    /// The executor of a simulated installation: no target is touched; a plug-in only checks that its
    /// referenced assemblies can be found.
    /// </summary>
    internal class SimulatingItemExecutor : AbstractItemExecutor
    {
        internal override void CreateTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            bNeedRestart = false;
            bNeedOptionProtection = false;
            (item as PlugInItem)?.SimulateCreateTarget(context, out bNeedRestart);
        }

        internal override void OverwriteTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            CreateTarget(item, context, out bNeedRestart, out bNeedOptionProtection);
        }

        internal override void DeleteTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            bNeedRestart = false;
            bNeedOptionProtection = false;
        }
    }
}
