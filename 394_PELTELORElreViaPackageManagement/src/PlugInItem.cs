/*
 * Package item for a plug-in assembly. By default installation is deferred: it remembers the
 * returned info so the target checksum can be compared before the plug-in is really present, and
 * it sets the global Common.DeferredPackageInstallation flag. The alternative is to hand the file
 * to the component manager directly. Source information is loaded lazily from the extracted file
 * and supplies the data id, the source checksum and the name used to find and uninstall the
 * installed plug-in. Install, overwrite, uninstall and simulation all report that a restart is
 * needed. Elevation is needed when the plug-in folder is not writable.
 */
using System;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    internal class PlugInItem : AbstractFileBasedItem, IPlugInItem
    {
        private PlugInInformation _plugInInfoTarget = null;
        private IPath _pathX64;
        /// <summary>
        /// The setter casts to the concrete Path class, so any other IPath implementation throws
        /// InvalidCastException.
        /// </summary>
        public IPath PathX64
        {
            get {
                return this._pathX64;
            }
            set { this._pathX64 = (Path)value; }
        }

        internal PlugInItem(System.Xml.XmlElement element, Package package)
            : base(element, package)
        {
        }

        protected override void CheckAllowedElements(System.Xml.XmlElement element)
        {
            XmlHelper.CheckAllowedElementsNoAttributes(element, "Path", "Annotation");
        }

        #region IItem Members

        public override ItemKind Kind
        {
            get
            {
                return ItemKind.PlugIn;
            }
        }

        public override string NativeKindText
        {
            get
            {
                return "Plug-in";
            }
        }

        public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts
        {
            get
            {
                return GetLocalizedKindTexts("PlugInItem");
            }
        }

        public override string GetKindText()
        {
            return global::PELTELOR.ElreVia.PackageManagement.Properties.Resources.PlugInItem;
        }
        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Gets the online help URL.
        /// </summary>
        /// <returns></returns>
        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_PlugIn.htm";
        }
        #endregion

        #region IPackageEntity Members


        public override string GetDataId(IPackageInstallationContext context)
        {
            return SourcePlugInInfo.PlugInInformation.Name.ToString();
        }

        /// <summary>
        /// Source and target use the same flags, so checksums computed for them stay comparable.
        /// Linker version differences are ignored.
        /// </summary>
        private static readonly CalculateChecksumFlags CALCULATE_CHECKSUM_FLAGS = CalculateChecksumFlags.CalculateFileChecksums | CalculateChecksumFlags.IgnoreLinkerVersion;

        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            return SourcePlugInInfo.PlugInInformation.CalculateChecksum(CALCULATE_CHECKSUM_FLAGS);
        }

        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            // Lookup order: stored target info, then the plug-in cache by source name, then the
            // info returned by a deferred install still pending in this item. If none is found,
            // null is returned.
            PlugInInformation targetInfo = _plugInInfoTarget ?? ComponentManager.Singleton.PlugInCache.GetPlugInInformation(SourcePlugInInfo.PlugInInformation.Name);
            if (targetInfo == null && _deferredInstallationActive)
                targetInfo = _localInfo;
            if (targetInfo == null)
                return null;
            return targetInfo.CalculateChecksum(CALCULATE_CHECKSUM_FLAGS);
        }

        /// <summary>
        /// Executes the installation, replacing files in local file system if existing.
        /// </summary>
        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Contexts that do not implement IPackageInstallationContext8 always defer.
            bool bDefer = true;
			if (context is IPackageInstallationContext8) {
                bDefer = !((IPackageInstallationContext8)context).AvoidDeferredInstallation;
                // A ".info.xml" file next to the plug-in forces an immediate install; for "X.dll"
                // that file is "X.info.xml".
                if (AuthFile.Exists(System.IO.Path.ChangeExtension(this.Path.ExtractedLocalPath, ".info.xml")))
                    bDefer = false;
            }
            if (bDefer) {
                // _localInfo is kept so GetTargetChecksum can report a checksum before the
                // deferred install has really happened.
                _localInfo = ComponentManager.Singleton.DeferInstallPlugIn(this.Path.ExtractedLocalPath, SourcePlugInInfo);
                _deferredInstallationActive = true;
                Common.DeferredPackageInstallation = true;
            } else {
                ComponentManager.Singleton.InstallPlugIn(this.Path.ExtractedLocalPath);
            }
            bNeedRestart = RequiresRestart(context);
		}

		/// <summary>
		/// Executes the installation, replacing files in local file system if existing.
		/// </summary>
		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
            CreateTarget(context, out bNeedRestart);
		}

		/// <summary>
		/// Uninstalls this plug-in
		/// </summary>
		/// <param name="context">The package installation context</param>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
            // If uninstalling is refused with UnauthorizedAccessException, the source information
            // is disposed later instead. A restart is still reported.
            try
            {
                ComponentManager.Singleton.UninstallPlugIn(SourcePlugInInfo.PlugInInformation.Name);
            }
            catch (UnauthorizedAccessException)
            {
                SourcePlugInInfo.PlugInInformation.DisposeLater();
            }
            bNeedRestart = RequiresRestart(context);
        }

        /// <summary>
        /// Installs nothing. It resolves the plug-in's referenced assemblies and collects the
        /// explanation of every reference that failed, or failed but exists in the GAC. It then
        /// throws one ApplicationException listing them, one per line. With no failures it reports
        /// a restart, like a real install.
        /// </summary>
        public void SimulateCreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            System.Collections.Generic.ICollection<string> unresolvedAssemblies;
            var referencedAssemblies = ComponentManager.Singleton.ResolvePluginDependencies(this.Path.ExtractedLocalPath, out unresolvedAssemblies);
            var prerequisitesFault = new StringBuilder();
            foreach (var asm in referencedAssemblies)
            {
                if (asm.ResolutionType == ComponentManager.ReferencedAssembly.AssemblyResolutionType.Failed
                    || asm.ResolutionType == ComponentManager.ReferencedAssembly.AssemblyResolutionType.FailButExistInGac
                )
                {
                    prerequisitesFault.AppendLine(asm.Explanation);
                }
            }
            if (prerequisitesFault.Length > 0)
                throw new ApplicationException(prerequisitesFault.ToString());
            bNeedRestart = RequiresRestart(context);
        }

        /// <summary>
        /// Built from the extracted file on first read and cached for all later calls.
        /// </summary>
        internal PlugInInformationContext SourcePlugInInfo
        {
            get
            {
                if (this._sourcePlugInInfo == null)
                {
                    this._sourcePlugInInfo = ComponentManager.Singleton.GetPlugInformationContext(this.Path.ExtractedLocalPath);
                }
                System.Diagnostics.Debug.Assert(this._sourcePlugInInfo != null);
                System.Diagnostics.Debug.Assert(this._sourcePlugInInfo.PlugInInformation != null);
                return this._sourcePlugInInfo;
            }
        }
        PlugInInformationContext _sourcePlugInInfo = null;
        PlugInInformation _localInfo = null;
        bool _deferredInstallationActive = false;

        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            // The additional plug-ins folder is checked when it is set; otherwise the main
            // plug-ins folder is checked.
            return !Common.WriteAccess(ComponentManager.Singleton.AdditionalPlugInsFolder
                ?? ComponentManager.Singleton.PlugInsFolder);
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            // Every plug-in change needs a restart.
            return true;
        }
        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Returns the problem instead of throwing it. A 64-bit process with a package that does
        /// not implement IPackage6, or is not 64-bit compatible, yields
        /// AttemptToInstall32BitPackageInto64BitEnvironmentException. A null context throws.
        /// </summary>
        public Exception AssertEnvironmentPrerequisites(IPackageInstallationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            var pm2 = context.Package as _3S.ElreVia.PackageManagement.IPackage6;
            bool target64 = pm2 != null ? pm2.Is64BitCompatible : false;
            if (ComponentManager.Singleton.Is64BitProcess && !target64)
                return new AttemptToInstall32BitPackageInto64BitEnvironmentException();
            return null;
        }
        /// <summary>
        /// The overload without a context always returns null.
        /// </summary>
        public Exception AssertEnvironmentPrerequisites()
        {
            return null;
        }
    }
}
