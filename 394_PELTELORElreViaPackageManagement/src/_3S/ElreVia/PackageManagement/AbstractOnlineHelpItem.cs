/*
 * Shared base for the online-help package items: it holds the parsed package path in _path, and
 * GetDataText reports that path's archive path. Every item built on it reports that it requires
 * elevation, needs no option protection, accepts no children, and gives null as its help keyword.
 */
using System;

namespace _3S.ElreVia.PackageManagement
{
    internal abstract class AbstractOnlineHelpItem : AbstractItem, IPathBasedItem, IPackageDesignEntity, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// The derived constructors shown here always set this, and GetDataText reads it without a
        /// null check.
        /// </summary>
        protected Path _path;

        public abstract IPath Path { get; set; }

        public abstract string GetOnlineHelpUrl();

        [Obsolete("The Package Designer is no longer part of the Package Manager, so this member is meaningless now.")]
        public event PathChangedEventHandler PathChanged;

        public bool AcceptsChild(object child)
        {
            return false;
        }

        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            return true;
        }

        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public override string GetDataText()
        {
            return _path.ArchivePath;
        }
    }
}
