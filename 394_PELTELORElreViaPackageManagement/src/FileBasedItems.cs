/*
 * Defines the package items that install a library profile, run external programs, or place
 * interface, resource, plug-in satellite and global assembly cache files, along with the process
 * call and exit-code descriptions that external calls use. Each item is built from its manifest
 * XmlElement, whose allowed child elements are checked. Each item reports a data id, a source
 * checksum and a target checksum, and implements CreateTarget, OverwriteTarget and DeleteTarget,
 * each of which reports through an out flag whether a restart is needed. ExternalCallItem owns up
 * to two ProcessInfo objects, and each ProcessInfo owns an array of ProcessExit rules that decide
 * whether a finished process counts as failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Globalization;
using System.Reflection;
using System.ComponentModel;

using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;

using PELTELOR.ElreVia.PackageManagement.Properties;


namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Implements a library profile XML file item
    /// </summary>
    internal class LibraryProfileItem : AbstractFileBasedItem, ILibraryProfileItem, IHasAssociatedOnlineHelpTopic
    {
        internal LibraryProfileItem(XmlElement element, Package package)
            : base(element, package)
        {
        }

        /// <summary>
        /// Only Path and Annotation child elements are allowed, and no attributes.
        /// </summary>
        protected override void CheckAllowedElements(XmlElement element)
        {
            XmlHelper.CheckAllowedElementsNoAttributes(element, "Path", "Annotation");
        }

        public override ItemKind Kind
        {
            get { return ItemKind.LibraryProfile; }
        }

        public override string NativeKindText
        {
            get { return "LibraryProfile"; }
        }

        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return this.GetLocalizedKindTexts("LibraryProfileItem"); }
        }

        public override string GetKindText()
        {
            return Resources.LibraryProfileItem;
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_LibraryProfile.htm";
        }

        #region Common interfaces

        /// <summary>
        /// The data id is the extracted file's name without its last extension, so "Foo.profile"
        /// gives "Foo".
        /// </summary>
        public override string GetDataId(IPackageInstallationContext context)
        {
            return LongPath.GetFileNameWithoutExtension(this.Path.ExtractedLocalPath);
        }

        /// <summary>
        /// The source checksum is a constant, so GetTargetChecksum alone decides whether the two
        /// match, by returning "1" or null.
        /// </summary>
        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            return "1";
        }

        /// <summary>
        /// Returns "1" when there is no repository, or when every resolution key of the package
        /// profile already appears in the profile of repository 0. Returns null when any key is
        /// missing or when opening or parsing either stream throws. For example, source keys {A, B}
        /// against target keys {A, B, C} give "1", while against {A} they give null.
        /// </summary>
        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            if (((IManagedLibraryManager)APEnvironment.ManagedLibraryMgr).RepositoryCount > 0)
            {
                IManagedLibraryRepository defaultRepository = ((IManagedLibraryManager)APEnvironment.ManagedLibraryMgr).GetRepository(0);
                try
                {
                    // cmpSchedulerSysEvents.library.profile can be:
                    //   PLK_V2.profile
                    //   System.V3.libman.profile
                    using (AuthFileStream srcStream = new AuthFileStream(this.Path.ExtractedLocalPath, FileMode.Open))
                    using (Stream targetStream = ((IManagedLibraryRepository3)defaultRepository).OpenLibraryProfileStream())
                    {
                        // Target keys are collected into a list first, because the target stream
                        // is read only once while every source key is looked up in it.
                        List<string> targetList = new List<string>();
                        targetList.AddRange(LoadProfile(targetStream));

                        // Extra entries on the target side are ignored, so only the source keys
                        // have to be a subset of the target keys.
                        foreach (string srcString in LoadProfile(srcStream))
                        {
                            if (targetList.Contains(srcString) == false)
                            {
                                return null;
                            }
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }
            return "1";
        }

        /// <summary>
        /// Imports the package profile into the library profile manager. The callback answers true
        /// for every conflict between an existing entry and a new entry.
        /// </summary>
        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            using (AuthFileStream srcStream = new AuthFileStream(this.Path.ExtractedLocalPath, FileMode.Open))
            {
                ((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr.Import(srcStream, delegate(ILibraryProfileEntry existingEntry, ILibraryProfileEntry newEntry) { return true; });
            }

            // RequiresRestart is constant false for this item, so bNeedRestart is always false
            // here.
            bNeedRestart = this.RequiresRestart(context);
        }

        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            this.CreateTarget(context, out bNeedRestart);
        }

        /// <summary>
        /// Deletion leaves the repository profile untouched and only reports the restart flag.
        /// </summary>
        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            bNeedRestart = this.RequiresRestart(context);
        }

        /// <summary>
        /// Turns a profile stream into one key string per Resolution element. Returns an empty
        /// array for a null or zero-length stream.
        /// </summary>
        private static string[] LoadProfile(Stream stream)
        {
            List<string> profileList = new List<string>();
            if (stream != null && stream.Length > 0)
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, no external DTDs or entities are fetched while the profile
                // loads.
                doc.XmlResolver = null;
                doc.Load(stream);

                // Only direct children of the root element are examined, so Resolution elements
                // nested deeper are skipped.
                foreach (var node in doc.DocumentElement.ChildNodes)
                {
                    XmlElement resolutionElement = node as XmlElement;
                    if (resolutionElement != null && resolutionElement.Name == "Resolution")
                    {
                        string sPlaceholderName = resolutionElement.GetAttribute("PlaceholderName");
                        string sCompilerVersion = resolutionElement.GetAttribute("CompilerVersion");
                        string sGroupName = resolutionElement.GetAttribute("GroupName");
                        string sEffectiveResolution = resolutionElement.InnerText;
                        // Missing attributes give empty strings from GetAttribute. PlaceholderName
                        // "P", text "Lib, 1.0", CompilerVersion "3.5" and GroupName "G" give the
                        // key "P Lib, 1.0 3.5 G".
                        string sKey = string.Format("{0} {1} {2} {3}", sPlaceholderName, sEffectiveResolution, sCompilerVersion, sGroupName);

                        profileList.Add(sKey);
                    }
                }
            }
            return profileList.ToArray();
        }

        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            return false;
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            return false;
        }

        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }

        #endregion
    }


    /// <summary>
    /// Runs an external program at install time and/or uninstall time instead of copying a file, so
    /// it derives from AbstractItem and has no Path.
    /// </summary>
    internal class ExternalCallItem : AbstractItem, IExternalCallItem2, IItemShouldBeExecutedUnconditionally, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Installation and Uninstallation are both optional, and either or both may stay null.
        /// Only the Installation, Uninstallation and Annotation child elements are allowed.
        /// </summary>
        internal ExternalCallItem(XmlElement element, Package package)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            XmlHelper.CheckAllowedElementsNoAttributes(element, "Installation", "Uninstallation", "Annotation");

            XmlElement installationElement = XmlHelper.GetOptionalSingleElement(element, "Installation");
            if (installationElement != null)
                this.Installation = new ProcessInfo(installationElement, package);

            XmlElement uninstallationElement = XmlHelper.GetOptionalSingleElement(element, "Uninstallation");
            if (uninstallationElement != null)
                this.Uninstallation = new ProcessInfo(uninstallationElement, package);
        }

        /// <summary>
        /// Gets or sets the installation external call.
        /// </summary>
        public IProcessInfo Installation { get; set; }

        /// <summary>
        /// Gets or sets the uninstallation external call.
        /// </summary>
        public IProcessInfo Uninstallation { get; set; }


        public override ItemKind Kind
        {
            get { return ItemKind.ExternalCall; }
        }

        /// <summary>
        /// Always answers true for the unconditional-execution interface.
        /// </summary>
        public bool ShouldBeExecutedUnconditionally()
        {
            return true;
        }

        public override string NativeKindText
        {
            get { return "External call"; }
        }

        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return this.GetLocalizedKindTexts("ExternalCallItem"); }
        }

        public override string GetKindText()
        {
            return Resources.ExternalCallItem;
        }

        /// <summary>
        /// Shows the file name of the installation program, or of the uninstallation program when
        /// there is no installation call, or an empty string when neither exists.
        /// </summary>
        public override string GetDataText()
        {
            if (this.Installation != null)
                return LongPath.GetFileName(this.Installation.FileName);
            
            if (this.Uninstallation != null)
                return LongPath.GetFileName(this.Uninstallation.FileName);

            return string.Empty;
        }

        public bool AcceptsChild(object child)
        {
            return false;
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // With ProcessInfo values, which implement the help-topic interface, a present
            // Installation selects the installation topic ahead of the uninstallation topic.
            if (this.Installation != null && this.Installation is IHasAssociatedOnlineHelpTopic)
                return "ELREVIA_Package_Designer.chm::/PD_Installation.htm";
            
            if (this.Uninstallation != null && this.Uninstallation is IHasAssociatedOnlineHelpTopic)
                return "ELREVIA_Package_Designer.chm::/PD_Uninstallation.htm";

            return null;
        }

        #region Common interfaces

        /// <summary>
        /// Combines both calls into one id. FileName "setup.exe" with Arguments "/q", plus an
        /// uninstall "un.exe" with empty arguments, gives `INSTALLATION: "setup.exe" /q;
        /// UNINSTALLATION: "un.exe" ` with a trailing space.
        /// </summary>
        public override string GetDataId(IPackageInstallationContext context)
        {
            StringBuilder dataIdBuilder = new StringBuilder();

            if (this.Installation != null)
                dataIdBuilder.AppendFormat("INSTALLATION: \"{0}\" {1}", this.Installation.FileName, this.Installation.Arguments);

            if (this.Uninstallation != null)
            {
                if (dataIdBuilder.Length > 0)
                    dataIdBuilder.Append("; ");

                dataIdBuilder.AppendFormat("UNINSTALLATION: \"{0}\" {1}", this.Uninstallation.FileName, this.Uninstallation.Arguments);
            }

            return dataIdBuilder.ToString();
        }

        /// <summary>
        /// Source "1" and target "0" can never be equal, so the checksums of this item never match.
        /// </summary>
        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            return "1";
        }

        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            return "0";
        }

        /// <summary>
        /// Makes the package path the process-wide current directory for the duration of the
        /// installation call, so the child process, which gets no explicit working directory,
        /// inherits it. The switch only happens when the old directory is known and the context is
        /// IPackageInstallationContext6 with a non-empty PackagePath.
        /// </summary>
        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            string sOldCurrentDirectory = LongPathDirectory.GetCurrentDirectory();
            IPackageInstallationContext6 context6 = context as IPackageInstallationContext6;
            if (!string.IsNullOrEmpty(sOldCurrentDirectory) && context6 != null && !string.IsNullOrEmpty(context6.PackagePath))
            {
                LongPathDirectory.SetCurrentDirectory(context6.PackagePath);
            }
            try
            {
                this.Execute(this.Installation, context);
                bNeedRestart = this.RequiresRestart(context);
            }
            finally
            {
                // Restoring happens in finally, so a failed or throwing call still leaves the
                // original current directory in place.
                if (!string.IsNullOrEmpty(sOldCurrentDirectory))
                {
                    LongPathDirectory.SetCurrentDirectory(sOldCurrentDirectory);
                }
            }
        }

        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            this.CreateTarget(context, out bNeedRestart);
        }

        /// <summary>
        /// Unlike CreateTarget, the uninstallation call runs in the current directory unchanged. A
        /// null Uninstallation makes this a no-op.
        /// </summary>
        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            this.Execute(this.Uninstallation, context);
            bNeedRestart = this.RequiresRestart(context);
        }

        /// <summary>
        /// Starts the process and blocks until it exits, then maps its exit code through the
        /// configured exits. Failure is reported by throwing PackageExternalCallFailedException.
        /// </summary>
        private void Execute(IProcessInfo processInfo, IPackageInstallationContext context)
        {
            if (processInfo == null)
                return;

            var processStartInfo = new System.Diagnostics.ProcessStartInfo();

            // FileName and Arguments are both expanded against the context before the start, so
            // variables in them resolve per installation.
            processStartInfo.Arguments = Common.ExpandEnvironmentVariables(processInfo.Arguments, context);
            processStartInfo.CreateNoWindow = processInfo.CreateNoWindow;
            foreach (var envVar in processInfo.EnvironmentVariables)
            {
                // Assigning by key overrides any inherited variable of the same name with the
                // configured value.
                processStartInfo.EnvironmentVariables[envVar.Key] = envVar.Value;
            }
            processStartInfo.ErrorDialog = false;
            processStartInfo.FileName = Common.ExpandEnvironmentVariables(processInfo.FileName, context);
            // With shell execution off, the program is started directly, without the shell's file
            // associations.
            processStartInfo.UseShellExecute = false;

            System.Diagnostics.Process process = System.Diagnostics.Process.Start(processStartInfo);
            process.WaitForExit();
            int processExitCode = process.ExitCode;

            // We always expect exit codes to be 0 on success or something else on error.
            // But actually the exit codes could be everything without any meaning.
            // We could get warnings or some other non-error exit codes.
            // Therefore, everything is program specific.

            // *) First search for a set exit code that is exactly the same as the process exit code
            // **) If found and [IsError] is set
            // ***) We want to abort that installation and throw an exception with the particular message
            // **) Otherwise simply return then we asume success
            // *) If no matching exit code was found, search for a default (no-exit-code) exit code
            // **) If found and [IsError] is set
            // ***) We want to abort that installation and throw an exception with the particular message
            // **) Otherwise simply return then we asume success
            // *) If no matching exit was found simply return and assume success.

            IProcessExit defaultExit = null;
            // An exact code match decides at once, even when a code-less exit appears later in the
            // list. If several code-less exits exist, the last one becomes the default. For
            // example, exits {Code 0, not error} and {no code, error} return on exit code 0 and
            // throw on exit code 3.
            foreach (IProcessExit exit in processInfo.Exits)
            {
                if (exit.Code.HasValue)
                {
                    if (exit.Code.Value == processExitCode)
                    {
                        if (exit.IsError)
                        {
                            string sMessage;
                            if (exit.Message != null && !string.IsNullOrEmpty(exit.Message.LocalizedString))
                                sMessage = exit.Message.LocalizedString;
                            else
                                sMessage = string.Format(Properties.Resources.ExternalCallError, processInfo.FileName, processInfo.Arguments, processExitCode);

                            // AbortOnError is only read from exits implementing IProcessExit2, and
                            // is false for any other IProcessExit.
                            bool abortOnError = (exit as IProcessExit2)?.AbortOnError ?? false;
                            throw new PackageExternalCallFailedException(abortOnError, sMessage);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {
                    defaultExit = exit;
                }
            }

            // Reaching this point with no default exit, or with a default that is not an error,
            // returns normally, so an unlisted exit code counts as success.
            if (defaultExit != null && defaultExit.IsError)
            {
                string sMessage;
                if (defaultExit.Message != null && !string.IsNullOrEmpty(defaultExit.Message.LocalizedString))
                    sMessage = defaultExit.Message.LocalizedString;
                else
                    sMessage = string.Format(Properties.Resources.ExternalCallError, processInfo.FileName, processInfo.Arguments, processExitCode);

                bool abortOnError = (defaultExit as IProcessExit2)?.AbortOnError ?? false;
                throw new PackageExternalCallFailedException(abortOnError, sMessage);
            }
        }

        /// <summary>
        /// Requires elevation when Common.ExecuteAccess reports false for the expanded program path
        /// of either configured call.
        /// </summary>
        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            if (this.Installation != null && !Common.ExecuteAccess(Common.ExpandEnvironmentVariables(this.Installation.FileName, context)))
                return true;

            if (this.Uninstallation != null && !Common.ExecuteAccess(Common.ExpandEnvironmentVariables(this.Uninstallation.FileName, context)))
                return true;

            return false;
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            return false;
        }

        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }

        #endregion
    }


    /// <summary>
    /// Base class for resource file items.
    /// </summary>
    internal abstract class AbstractResourceFileItem : AbstractFileBasedItem, IResourceFileItem
    {
        /// <summary>
        /// Read from the required Culture element. Subclasses use its Name as a folder level in
        /// target paths.
        /// </summary>
        protected CultureInfo _culture;

        protected AbstractResourceFileItem(XmlElement element, Package package)
            : base(element, package)
        {
            _culture = XmlHelper.GetRequiredCultureInfoElement(element, "Culture");
        }

        /// <summary>
        /// Leaves _culture null, so Culture must be set before anything that reads _culture.Name,
        /// such as subclass target paths.
        /// </summary>
        protected AbstractResourceFileItem() : base()
        {
        }

        /// <summary>
        /// The backing delegate field is kept out of serialization, so subscribers are not
        /// serialized with a Serializable subclass.
        /// </summary>
        [field: NonSerialized]
        internal event CultureChangedEventHandler CultureChanged;

        /// <summary>
        /// Gets or sets the culture of the resource file.
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                return _culture;
            }
            // The event fires after every assignment, including one that does not change the
            // value.
            set
            {
                _culture = value;

                if (this.CultureChanged != null)
                    CultureChanged(this, new EventArgs());
            }
        }

        internal delegate void CultureChangedEventHandler(object sender, EventArgs e);

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        #region Common interfaces

        /// <summary>
        /// The data id is the computed target path. The base GetTargetPath returns an empty string
        /// unless a subclass overrides it.
        /// </summary>
        public override string GetDataId(IPackageInstallationContext context)
        {
            return this.GetTargetPath();
        }

        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            return Common.CalculateFileChecksum(this.Path.ExtractedLocalPath);
        }

        /// <summary>
        /// Hashes the file at the target path, so a match with the source checksum means the
        /// installed copy equals the packaged one.
        /// </summary>
        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            return Common.CalculateFileChecksum(this.GetTargetPath());
        }
        #endregion


        #region AbstractFileBasedItem: Overrides

        /// <summary>
        /// Overwriting reuses CreateTarget, so both follow the same install path.
        /// </summary>
        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            this.CreateTarget(context, out bNeedRestart);
        }

        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            return true;
        }

        protected virtual string GetTargetPath()
        {
            return string.Empty;
        }
        #endregion

        #region IItem: Overrides

        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            return true;
        }

        #endregion
    }


    /// <summary>
    /// Implements a plug-in file item.
    /// </summary>
    internal class PlugInResourceFileItem : AbstractResourceFileItem, IPlugInResourceFileItem, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Identifies the plug-in whose satellite assembly this is. It is combined with _version
        /// into the PlugInName used to install and to uninstall.
        /// </summary>
        private Guid _plugInGuid;
        private Version _version;

        /// <summary>
        /// The PlugIn and Version elements are both required, in addition to the Culture element
        /// read by the base constructor.
        /// </summary>
        internal PlugInResourceFileItem(XmlElement element, Package package)
            : base(element, package)
        {
            _plugInGuid = XmlHelper.GetRequiredGuidElement(element, "PlugIn");
            _version = XmlHelper.GetRequiredVersionElement(element, "Version");
        }

        protected override void CheckAllowedElements(XmlElement element)
        {
            XmlHelper.CheckAllowedElementsNoAttributes(element, "PlugIn", "Version", "Culture", "Path", "Annotation");
        }

        #region IPlugInResourceFile

        /// <summary>
        /// Gets or sets the plug-in identifier.
        /// </summary>
        public Guid PlugInGuid
        {
            get
            {
                return _plugInGuid;
            }
            set
            {
                _plugInGuid = value;
            }
        }

        /// <summary>
        /// Gets or sets the plug-in version.
        /// </summary>
        public Version Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }
        #endregion

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            return true;
        }

        #region IItemEx Members

        public override ItemKind Kind
        {
            get { return ItemKind.PlugInResourceFile; }
        }

        public override string NativeKindText
        {
            get { return "PlugIn resource file"; }
        }

        #endregion

        #region IMultiLanguageObject Members

        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return this.GetLocalizedKindTexts("PlugInResourceFileItem"); }
        }

        #endregion

        #region IItem Members

        public override string GetKindText()
        {
            return Resources.PlugInResourceFileItem;
        }

        #endregion

        #region IHasOnlineHelpTopic Members

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_PlugInResourceFile.htm";
        }

        #endregion

        #region ItemBase Members

        /// <summary>
        /// Hands the extracted file to the component manager as the satellite assembly for this
        /// plug-in and culture. bNeedRestart is true, since RequiresRestart is constant true.
        /// </summary>
        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            PlugInName plugInName = new PlugInName(_plugInGuid, _version);

            ComponentManager.Singleton.InstallPlugInSatelliteAssembly(this.Path.ExtractedLocalPath, plugInName, _culture);

            bNeedRestart = this.RequiresRestart(context);
        }

        /// <summary>
        /// Unlike the other resource and interface items here, deletion does remove the satellite
        /// assembly, found again by the same plug-in name and culture.
        /// </summary>
        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            PlugInName plugInName = new PlugInName(_plugInGuid, _version);

            ComponentManager.Singleton.UninstallPlugInSatelliteAssembly(plugInName, _culture);

            bNeedRestart = this.RequiresRestart(context);
        }

        /// <summary>
        /// Builds PlugInsFolder\guid\version\culture\file. For example, a version of 1.2, culture
        /// "de-DE" and archive file "x.resources.dll" give ...\{guid}\1.2\de-DE\x.resources.dll,
        /// with the Guid in its default hyphenated form.
        /// </summary>
        protected override string GetTargetPath()
        {
            // get the file name
            string fileName = LongPath.GetFileName(this.Path.ArchivePath);

            // glue everything together
            string path = LongPath.Combine(LongPath.Combine(LongPath.Combine(LongPath.Combine(
                ComponentManager.Singleton.PlugInsFolder, _plugInGuid.ToString()),
                _version.ToString()), _culture.Name), fileName);

            return path;
        }

        #endregion
    }


    /// <summary>
    /// Installs a compatibility interface file through the component manager. Its data id and
    /// target checksum come from the file's place in the compatibility interfaces folder.
    /// </summary>
    internal class CompatibilityInterfaceFileItem : AbstractFileBasedItem, ICompatibilityInterfaceFileItem, IHasAssociatedOnlineHelpTopic
    {
        internal CompatibilityInterfaceFileItem(XmlElement element, Package package)
            : base(element, package)
        {
        }

        protected override void CheckAllowedElements(XmlElement element)
        {
            XmlHelper.CheckAllowedElementsNoAttributes(element, "Path", "Annotation");
        }

        public override ItemKind Kind
        {
            get { return ItemKind.CompatibilityInterfaceFile; }
        }

        public override string NativeKindText
        {
            get { return "Compatibility interface file"; }
        }

        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return this.GetLocalizedKindTexts("CompatibilityInterfaceFileItem"); }
        }

        #region Common interfaces

        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Should not be called now as there is no context file for this item yet.
            // Should the context start to support these kind of items the following
            // functions must be changed to respect some protection options.
            // In either case the compatibility data of dependent items must be updated.

            ComponentManager.Singleton.InstallCompatibilityInterface(this.Path.ExtractedLocalPath);

            bNeedRestart = true;
        }

        /// <summary>
        /// Deletion does nothing and needs no restart.
        /// </summary>
        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            bNeedRestart = false;
        }

        /// <summary>
        /// The data id is the full target path in the compatibility interfaces folder.
        /// </summary>
        public override string GetDataId(IPackageInstallationContext context)
        {
            return this.GetTargetPath();
        }

        public override string GetKindText()
        {
            return Resources.CompatibilityInterfaceFileItem;
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_CompatibilityInterfaceFile.htm";
        }

        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            return Common.CalculateFileChecksum(this.Path.ExtractedLocalPath);
        }

        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            return Common.CalculateFileChecksum(this.GetTargetPath());
        }

        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            this.CreateTarget(context, out bNeedRestart);
        }

        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            return true;
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            return true;
        }
        #endregion

        #region AbstractItem: Overrides

        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }
        #endregion

        #region Private

        /// <summary>
        /// The target is the archive entry's file name placed directly in
        /// CompatibilityInterfacesFolder.
        /// </summary>
        private string GetTargetPath()
        {
            // get the file name
            string fileName = LongPath.GetFileName(this.Path.ArchivePath);

            // glue everything together
            string path = LongPath.Combine(ComponentManager.Singleton.CompatibilityInterfacesFolder, fileName);

            return path;
        }
        #endregion
    }


    /// <summary>
    /// Copies an interface assembly into the common folder, without downgrading an installed copy
    /// whose assembly version is higher.
    /// </summary>
    internal class InterfaceFileItem : AbstractFileBasedItem, IInterfaceFileItem, IHasAssociatedOnlineHelpTopic
    {
        internal InterfaceFileItem(XmlElement element, Package package)
            : base(element, package)
        {
        }

        internal InterfaceFileItem()
            : base()
        {
        }

        protected override void CheckAllowedElements(XmlElement element)
        {
            XmlHelper.CheckAllowedElementsNoAttributes(element, "Path", "Annotation");
        }

        [Browsable(false)]
        public override ItemKind Kind
        {
            get { return ItemKind.InterfaceFile; }
        }

        [Browsable(false)]
        public override string NativeKindText
        {
            get { return "Interface file"; }
        }

        [Browsable(false)]
        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return this.GetLocalizedKindTexts("InterfaceFileItem"); }
        }

        #region Common interfaces

        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            string sourceFile = this.Path.ExtractedLocalPath;
            string targetFile = this.GetTargetPath();

            bool canOverride = true;
            if (LongPathFile.Exists(sourceFile) && LongPathFile.Exists(targetFile))
            {
                var localVersion = AssemblyName.GetAssemblyName(sourceFile).Version;
                var targetVersion = AssemblyName.GetAssemblyName(targetFile).Version;

                if (targetVersion > localVersion)
                    canOverride = false;
            }

            try
            {
                if (canOverride)
                    LongPathFile.Copy(sourceFile, targetFile, true);
            }
            // handle exception in case the ElreVia installed in Program Files (removed from the write permission in the folder by the ACLs)
            catch (System.IO.IOException)
            {
                if (!LongPathFile.Exists(ComponentManager.Singleton.BootStrappedCopyOperationsFile))
                {
                    throw;
                }
                WriteIntoBootStrapFile(sourceFile, targetFile);
            }
            // A restart is reported even when the copy was skipped because the installed version
            // is newer.
            bNeedRestart = true;
        }

        /// <summary>
        /// Deletion leaves the installed interface file in place and needs no restart.
        /// </summary>
        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            bNeedRestart = false;
        }

        public override string GetDataId(IPackageInstallationContext context)
        {
            return this.GetTargetPath();
        }

        public override string GetKindText()
        {
            return Resources.InterfaceFileItem;
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_InterfaceFile.htm";
        }

        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            return Common.CalculateFileChecksum(this.Path.ExtractedLocalPath);
        }

        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            return Common.CalculateFileChecksum(this.GetTargetPath());
        }

        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            this.CreateTarget(context, out bNeedRestart);
        }

        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            return true;
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            return true;
        }
        #endregion

        #region AbstractFileBasedItem: Overrides

        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }
        #endregion

        #region Private

        /// <summary>
        /// The target is the archive entry's file name placed directly in CommonFolder.
        /// </summary>
        private string GetTargetPath()
        {
            // get the file name
            string fileName = LongPath.GetFileName(this.Path.ArchivePath);

            // glue everything together
            string path = LongPath.Combine(ComponentManager.Singleton.CommonFolder, fileName);

            return path;
        }
        #endregion
    }


    /// <summary>
    /// Implements a interface resource file item.
    /// </summary>
    [Serializable]
    internal class InterfaceResourceFileItem : AbstractResourceFileItem, IInterfaceResourceFileItem, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Only the Culture element is read, by the base constructor. Path handling is inherited.
        /// </summary>
        internal InterfaceResourceFileItem(XmlElement element, Package package)
            : base(element, package)
        {
        }

        protected override void CheckAllowedElements(XmlElement element)
        {
            XmlHelper.CheckAllowedElementsNoAttributes(element, "Culture", "Path", "Annotation");
        }

        #region IInterfaceResourceFile Members

        #endregion

        #region IItemEx Members

        public override ItemKind Kind
        {
            get { return ItemKind.InterfaceResourceFile; }
        }

        public override string NativeKindText
        {
            get { return "Interface resource file"; }
        }

        #endregion

        #region IMultiLanguageObject Members

        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return this.GetLocalizedKindTexts("InterfaceResourceFileItem"); }
        }

        #endregion

        #region IItem Members

        public override string GetKindText()
        {
            return Resources.InterfaceResourceFileItem;
        }

        #endregion

        #region IHasOnlineHelpTopic Members

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_InterfaceResourceFile.htm";
        }

        #endregion

        #region ItemBase Members

        /// <summary>
        /// Passes the extracted file and culture to the component manager and always asks for a
        /// restart.
        /// </summary>
        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            ComponentManager.Singleton.InstallInterfaceSatelliteAssembly(this.Path.ExtractedLocalPath, _culture);

            bNeedRestart = true;
        }

        /// <summary>
        /// Deletion leaves the installed satellite assembly in place.
        /// </summary>
        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            bNeedRestart = false;
        }

        /// <summary>
        /// Builds CommonFolder\culture\file, so culture "de" and archive file "x.resources.dll"
        /// give ...\de\x.resources.dll.
        /// </summary>
        protected override string GetTargetPath()
        {
            // get the file name
            string fileName = LongPath.GetFileName(this.Path.ArchivePath);
            string path = LongPath.Combine(LongPath.Combine(ComponentManager.Singleton.CommonFolder, _culture.Name), fileName);

            return path;
        }
        #endregion
    }


    /// <summary>
    /// Implements a GAC resource file item.
    /// </summary>
    internal class GACResourceFileItem : AbstractFileBasedItem, IGACResourceFileItem, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Installs an assembly into the global assembly cache through the component manager. No
        /// installed copy is located, so no target checksum is computed.
        /// </summary>
        internal GACResourceFileItem(XmlElement element, Package package)
            : base(element, package)
        {
        }

        protected override void CheckAllowedElements(XmlElement element)
        {
            XmlHelper.CheckAllowedElementsNoAttributes(element, "Path", "Annotation");
        }

        #region IItemEx Members

        public override ItemKind Kind
        {
            get { return ItemKind.InterfaceResourceFile; }
        }

        public override string NativeKindText
        {
            get { return "Interface resource file"; }
        }

        #endregion

        #region IMultiLanguageObject Members

        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return this.GetLocalizedKindTexts("InterfaceResourceFileItem"); }
        }

        #endregion

        #region IItem Members

        /// <summary>
        /// The data id is only the archive entry's file name, since this item has no target path.
        /// </summary>
        public override string GetDataId(IPackageInstallationContext context)
        {
            return LongPath.GetFileName(this.Path.ArchivePath);
        }

        public override string GetKindText()
        {
            return Resources.InterfaceResourceFileItem;
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_GACResourceFile.htm";
        }

        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            return Common.CalculateFileChecksum(this.Path.ExtractedLocalPath);
        }

        /// <summary>
        /// Returns an empty string rather than hashing an installed copy.
        /// </summary>
        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            return string.Empty;
        }
        #endregion

        #region ItemBase Members

        /// <summary>
        /// Gives the extracted file to the component manager for global assembly cache installation
        /// and always asks for a restart.
        /// </summary>
        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            ComponentManager.Singleton.InstallGACAssembly(this.Path.ExtractedLocalPath);

            bNeedRestart = true;
        }

        /// <summary>
        /// Deletion does nothing and needs no restart.
        /// </summary>
        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            bNeedRestart = false;
        }

        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            this.CreateTarget(context, out bNeedRestart);
        }

        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            return true;
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            return true;
        }

        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }
        #endregion

        #region IGACResourceFile Members

        #endregion
    }


    /// <summary>
    /// Implements a process info item.
    /// </summary>
    internal class ProcessInfo : IProcessInfo2, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// The backing fields are exposed one-to-one through the IProcessInfo properties.
        /// </summary>
        private string _stFileName;
        private string _stArguments;
        private bool _bCreateNoWindow;
        private IDictionary<string, string> _environmentVariables;

        /// <summary>
        /// FileName is required. Arguments defaults to an empty string and CreateNoWindow defaults
        /// to true. Exits keep document order, which matters because Execute takes the first exit
        /// matching the code and the last exit without a code.
        /// </summary>
        internal ProcessInfo(XmlElement element, Package package)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            XmlHelper.CheckAllowedElementsNoAttributes(element, "FileName", "Arguments", "CreateNoWindow", "EnvironmentVariable", "Exit");

            this.FileName = XmlHelper.GetRequiredSingleElement(element, "FileName").InnerText;

            XmlElement argumentsElement = XmlHelper.GetOptionalSingleElement(element, "Arguments");
            if (argumentsElement != null)
                this.Arguments = argumentsElement.InnerText;
            else
                this.Arguments = string.Empty;

            this.CreateNoWindow = XmlHelper.GetOptionalBoolElement(element, "CreateNoWindow", true);

            // Each Exit element becomes a ProcessExit, which needs the package for its string
            // table.
            IProcessExit[] exitElements = Array.ConvertAll(
                XmlHelper.GetOptionalMultipleElements(element, "Exit"),
                el => new ProcessExit(el, package));

            this.Exits = exitElements;

            // A fresh Dictionary is stored, which satisfies the cast in the EnvironmentVariables
            // getter.
            this.EnvironmentVariables = new Dictionary<string, string>();
            foreach (XmlElement el in XmlHelper.GetOptionalMultipleElements(element, "EnvironmentVariable"))
            {
                // Each EnvironmentVariable element may carry only Name and Value attributes and
                // may have no child elements.
                XmlHelper.CheckAllowedAttributes(el, "Name", "Value");
                XmlHelper.CheckAllowedElements(el);

                string name = XmlHelper.GetRequiredStringAttribute(el, "Name");
                string val = XmlHelper.GetRequiredStringAttribute(el, "Value");

                // Assigning by key means a repeated Name keeps the value from its last occurrence.
                this.EnvironmentVariables[name] = val;
            }
        }

        #region IProcessInfo

        public string FileName
        {
            get { return _stFileName; }
            set { _stFileName = value; }
        }

        public string Arguments
        {
            get { return _stArguments; }
            set { _stArguments = value; }
        }

        public bool CreateNoWindow
        {
            get { return _bCreateNoWindow; }
            set { _bCreateNoWindow = value; }
        }

        public IDictionary<string, string> EnvironmentVariables
        {
            // The getter casts to Dictionary, so the setter must receive a Dictionary<string,
            // string> or a later read throws InvalidCastException.
            get { return (Dictionary<string, string>)_environmentVariables; }
            set { _environmentVariables = value; }
        }

        public IProcessExit[] Exits { get; set; }
        #endregion

        public bool AcceptsChild(object child)
        {
            return false;
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_Innstallation.htm";
        }

    }


    /// <summary>
    /// Implements a process exit item.
    /// </summary>
    internal class ProcessExit : IProcessExit2
    {
        /// <summary>
        /// Both arguments are required. Only the Code, IsError, Message and AbortOnError child
        /// elements are allowed.
        /// </summary>
        public ProcessExit(XmlElement element, Package package)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            if (package == null)
                throw new ArgumentNullException("package");

            XmlHelper.CheckAllowedElementsNoAttributes(element, "Code", "IsError", "Message", "AbortOnError");

            // The helper's fallback value is compared right after the read, so a missing Code
            // element yields a null Code, which makes this exit a default exit in
            // ExternalCallItem.Execute.
            int code = XmlHelper.GetOptionalIntElement(element, "Code", -4711);
            if (code != -4711)
                this.Code = code;
            else
                this.Code = null;

            // IsError defaults to true, so an Exit element that gives only a Code marks that code
            // as a failure.
            this.IsError = XmlHelper.GetOptionalBoolElement(element, "IsError", true);

            // Message defaults to an empty localized string, and Execute then uses the formatted
            // ExternalCallError resource text instead.
            this.Message = XmlHelper.GetOptionalLocalizedStringElement(element, "Message", string.Empty, package.StringTable);

            // AbortOnError defaults to false and is passed into PackageExternalCallFailedException
            // when this exit triggers a failure.
            this.AbortOnError = XmlHelper.GetOptionalBoolElement(element, "AbortOnError", false);
        }

        #region IProcessExit Members

        public int? Code { get; set; }

        public bool IsError { get; set; }

        public ILocalizedString Message { get; set; }

        public bool AbortOnError { get; set; }

        #endregion
    }
}
