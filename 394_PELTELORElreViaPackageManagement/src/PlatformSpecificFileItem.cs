/*
 * Describes a file item whose destination folder depends on the bitness of the running process.
 * The base class receives the TargetFolder32 element name and the full list of allowed child
 * elements, and this constructor reads the required TargetFolder64 element itself. At install time
 * GetTargetDirectory picks the 64-bit folder and id for a 64-bit process, or the base's folder and
 * id otherwise, and passes the chosen pair to GetTargetDirectoryBase.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// An item representing a platform specific file.
    /// </summary>
    internal class PlatformSpecificFileItem :
        FileItemBase, IPlatformSpecificFileItem
    {
        internal PlatformSpecificFileItem(XmlElement element, Package package)
            : base(
                element,
                package,
                "TargetFolder32",
                new string[] { "TargetFolder32", "TargetFolder64", "Path", "IgnoreArchiveFolder", "Overwrite", "Annotation", "Id" })
        {
            XmlElement targetFolder64 = XmlHelper.GetRequiredSingleElement(element, "TargetFolder64");
            // TargetFolder64 may hold only text: no child elements and no attributes.
            XmlHelper.CheckAllowedElementsNoAttributes(targetFolder64, new string[0]);
            TargetFolder64 = targetFolder64.InnerText;
            // A leading '$' marks a numeric reference to a target directory definition in the
            // package, so '$3' gives id 3. A non-numeric remainder makes int.Parse throw, and an
            // id that the package does not define raises XmlSchemaException.
            if (TargetFolder64.StartsWith("$"))
            {
                string stTargetFolder64NumericalId = TargetFolder64.Substring(1);
                TargetDirectoryId64 = int.Parse(stTargetFolder64NumericalId);
                if (package.FindTargetDirectoryDefinition(TargetDirectoryId64) == null)
                {
                    string stMessage = string.Format(Properties.Resources.UnresolvedTargetDirectoryDefinitionReference, TargetDirectoryId64);
                    throw new XmlSchemaException(stMessage);
                }
            }
            else
            {
                // -1 marks a literal folder path rather than a reference to a definition.
                TargetDirectoryId64 = -1;
            }
        }

        public string TargetFolder64 { get; private set; }
        public int TargetDirectoryId64 { get; private set; }

        public override ItemKind Kind
        {
            get { return ItemKind.PlatformSpecificFile; }
        }
        public override string NativeKindText
        {
            get { return "PlatformSpecificFile"; }
        }
        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return GetLocalizedKindTexts("PlatformSpecificFileItem"); }
        }

        public override string GetKindText()
        {
            return Properties.Resources.PlatformSpecificFileItem;
        }

        public override string GetTargetDirectory(IPackageInstallationContext context, bool bExpand)
        {
            string targetDirectory;
            int targetDirectoryId;
            // Bitness is read from ComponentManager.Singleton on every call, so the result is not
            // fixed at construction time.
            if (ComponentManager.Singleton.Is64BitProcess)
            {
                targetDirectory = TargetFolder64;
                targetDirectoryId = TargetDirectoryId64;
            }
            else
            {
                targetDirectory = TargetDirectory;
                targetDirectoryId = TargetDirectoryId;
            }
            return GetTargetDirectoryBase(context, bExpand, targetDirectory, targetDirectoryId);
        }
    }
}
