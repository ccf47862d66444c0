/*
 * Concrete file item: it passes its allowed XML child elements and the 'TargetFolder' element name
 * to FileItemBase, which does all parsing, copying and deleting. This class supplies only the kind
 * texts and the online help target.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.PackageManagement;
    using PELTELOR.ElreVia.PackageManagement.Properties;
    using PELTELOR.ElreVia.Utilities;

    internal class FileItem : FileItemBase, IFileItem5, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// The element list passed here is everything the item XML may contain; any other child
        /// element makes the base constructor's check fail.
        /// </summary>
        internal FileItem(XmlElement element, Package package)
            : base(element, package, "TargetFolder",
                "TargetFolder", "Path", "IgnoreArchiveFolder", "Overwrite", "Annotation", "Id")
        {
        }

        /// <summary>
        /// Resolves through GetTargetDirectoryBase, using the folder text and id parsed by the base
        /// constructor.
        /// </summary>
        public override string GetTargetDirectory(IPackageInstallationContext context, bool bExpand)
        {
            return GetTargetDirectoryBase(context, bExpand, this.TargetDirectory, this.TargetDirectoryId);
        }

        public override ItemKind Kind
        {
            get { return ItemKind.File; }
        }

        public override string NativeKindText
        {
            get { return "File"; }
        }

        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return base.GetLocalizedKindTexts("FileItem"); }
        }

        public override string GetKindText()
        {
            return Resources.FileItem;
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_File.htm";
        }
    }
}
