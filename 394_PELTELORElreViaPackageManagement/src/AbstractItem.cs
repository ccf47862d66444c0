/*
 * Base class for installable package items: subclasses supply kind texts, data ids, checksums and
 * the two-argument create, overwrite and delete operations. The three-argument overloads run the
 * two-argument version first and then ask NeedOptionProtection, so the protection flag is reported
 * only after the operation has returned without throwing. Two helpers are shared by subclasses:
 * localized kind texts for each culture in Common.CULTURES, and appending deferred copy operations
 * to the boot-strap file.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.PackageManagement.Properties;
    using PELTELOR.ElreVia.Utilities;

    internal abstract class AbstractItem : IItem4
    {
        public abstract bool RequiresElevation(IPackageInstallationContext context);

        public abstract bool RequiresRestart(IPackageInstallationContext context);

        protected abstract bool NeedOptionProtection(IPackageInstallationContext context);

        public abstract ItemKind Kind { get; }
        public abstract string NativeKindText { get; }
        public abstract IEnumerable<string> LocalizedKindTexts { get; }
        public abstract string GetKindText();
        public abstract string GetDataText();
        public abstract string GetDataId(IPackageInstallationContext context);
        public abstract string GetSourceChecksum(IPackageInstallationContext context);
        public abstract string GetTargetChecksum(IPackageInstallationContext context);

        public abstract void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart);

        /// <summary>
        /// Virtual, unlike its overwrite and delete counterparts, so a subclass can change how both
        /// flags are produced when creating.
        /// </summary>
        public virtual void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            CreateTarget(context, out bNeedRestart);
            bNeedOptionProtection = this.NeedOptionProtection(context);
        }

        public abstract void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart);

        public void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            this.OverwriteTarget(context, out bNeedRestart);
            bNeedOptionProtection = NeedOptionProtection(context);
        }

        public abstract void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart);

        public void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            this.DeleteTarget(context, out bNeedRestart);
            bNeedOptionProtection = NeedOptionProtection(context);
        }

 
        /// <summary>
        /// Lazily yields one resource string per culture in Common.CULTURES, in that order, for the
        /// resource named stName.
        /// </summary>
        protected IEnumerable<string> GetLocalizedKindTexts(string stName)
        {
            foreach (CultureInfo culture in Common.CULTURES)
            {
                yield return Resources.ResourceManager.GetString(stName, culture);
            }
        }

        /// <summary>
        /// Records a copy from source to dest as one 'source;dest' line appended to the boot-strap
        /// copy operations file; FileItemBase calls this when a direct copy fails.
        /// </summary>
        protected void WriteIntoBootStrapFile(string source, string dest)
        {
            string stSrcToBeWritten = source;
            // A source whose path contains 'TEMPORARY FILES' in any case is first copied into
            // DeferredInstallFolder\Temp\<hash of the path string>, and that copy is recorded
            // instead. The folder name comes from GetHashCode, so it can be negative.
            if (source.IndexOf("TEMPORARY FILES", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                string stTempDir = LongPath.Combine(ComponentManager.Singleton.DeferredInstallFolder,
                    LongPath.Combine("Temp", source.GetHashCode().ToString()));
                LongPathDirectory.CreateDirectory(stTempDir, true, false);
                stSrcToBeWritten = LongPath.Combine(stTempDir, LongPath.GetFileName(source));
                LongPathFile.Copy(source, stSrcToBeWritten, true);
            }
            string stTextToWrite = stSrcToBeWritten + ";" + dest;
            // Append mode keeps earlier entries, and FileShare.Read lets other readers open the
            // file while the line is written.
            using (var br = new StreamWriter(
                LongPathFile.Open(ComponentManager.Singleton.BootStrappedCopyOperationsFile,
                                  FileMode.Append,
                                  FileAccess.Write,
                                  FileShare.Read)))
            {
                br.WriteLine(stTextToWrite);
            }
        }
    }
}
