/*
 * Creates and removes shell shortcuts (.lnk files) that start an executable, placed on the desktop
 * and in a start-menu folder obtained from Common.GetSetupInfo. The constructor expands
 * environment variables in the executable, arguments and icon once, using the given context.
 * CreateTarget chooses which shortcuts to write and hands off to CreateShortcut. DeleteTarget and
 * GetTargetChecksum rebuild the same file name and locations to remove or fingerprint them.
 * Elevation is always requested.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using PELTELOR.ElreVia.PackageManagement.Properties;
    using PELTELOR.ElreVia.Utilities;
    using vbAccelerator.Components.Shell;

    internal class LinkItem : AbstractItem, ILinkItem
    {
        /// <summary>
        /// TargetExecutable is required; Arguments stays null when absent, and both link flags
        /// default to false.
        /// </summary>
        internal LinkItem( XmlElement element, IPackageInstallationContext context )
        {
            XmlHelper.CheckAllowedElementsNoAttributes(element,
                "TargetExecutable", "CreateDesktopLink", "CreateStartMenuLink",
                "Annotation", "Arguments", "Icon", "DisplayName" );
            
            // Expansion happens during parsing, so later changes to the context do not affect the
            // stored paths.
            this.TargetExecutable = Common.ExpandEnvironmentVariables(
                XmlHelper.GetRequiredStringElement(element, "TargetExecutable"), context);
            string stArguments = XmlHelper.GetOptionalStringElement(element, "Arguments");
            this.Arguments = stArguments != null ?
                Common.ExpandEnvironmentVariables(stArguments, context) : null;
            string stIcon = XmlHelper.GetOptionalStringElement(element, "Icon");
            this.Icon = Common.ExpandEnvironmentVariables(stIcon, context);
            // DisplayName is kept unexpanded. When it is null, the link is named after the
            // executable's file name without its extension.
            this.DisplayName = XmlHelper.GetOptionalStringElement(element, "DisplayName");
            this.CreateDesktopLink = XmlHelper.GetOptionalBoolElement(element,
                "CreateDesktopLink", false);
            this.CreateStartMenuLink = XmlHelper.GetOptionalBoolElement(element,
                "CreateStartMenuLink", false);
        }

        public override ItemKind Kind
        {
            get { return ItemKind.Link; }
        }

        public override string NativeKindText
        {
            get { return "Link"; }
        }

        public override IEnumerable<string> LocalizedKindTexts 
        {
            get { return base.GetLocalizedKindTexts( "LinkItem" ); }
        }

        public string TargetExecutable { get; }
        public string Arguments { get; }
        public string Icon { get; }
        public string DisplayName { get; }
        public bool CreateStartMenuLink { get; }
        public bool CreateDesktopLink { get;  }

        /// <summary>
        /// The start-menu branch runs only when setup info is available with a non-null folder, and
        /// CreateShortcut then also writes the desktop link if that was requested. Otherwise only
        /// the desktop link is written, when CreateDesktopLink is set; if neither applies, nothing
        /// is created.
        /// </summary>
        public override void CreateTarget(IPackageInstallationContext context,
            out bool bNeedRestart)
        {
            string stStartMenuPrograms, stStartMenuFolder, stStartMenuLinkFileName;
            int? nFolderId;
            if (this.CreateStartMenuLink &&
                Common.GetSetupInfo(out stStartMenuPrograms, out stStartMenuFolder,
                out stStartMenuLinkFileName, out nFolderId) &&
                stStartMenuFolder != null)
            {
                CreateShortcut(stStartMenuFolder);
            }
            else if (this.CreateDesktopLink)
            {
                CreateShortcut(null);
            }
            bNeedRestart = this.RequiresRestart(context);
        }

        /// <summary>
        /// Desktop links go to the current user's Desktop special folder.
        /// </summary>
        string CreateDesktopLinkPath(string linkFileName)
        {
            return LongPath.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                linkFileName);
        }

        string CreateStartMenuLinkPath(string startMenuFolder, string linkFileName)
        {
            return LongPath.Combine(startMenuFolder, linkFileName);
        }

        /// <summary>
        /// Builds one ShellLink and saves it to each requested location. Example: DisplayName null
        /// and TargetExecutable C:\Tools\app.exe give the file name app.lnk.
        /// </summary>
        private void CreateShortcut(string startMenuFolder)
        {
            string stLinkFileName = string.Format("{0}.lnk",
                this.DisplayName != null ? this.DisplayName :
                LongPath.GetFileNameWithoutExtension(this.TargetExecutable));
            using (ShellLink shortcut = new ShellLink())
            {
                shortcut.Target = this.TargetExecutable;
                if (this.Arguments != null)
                {
                    shortcut.Arguments = this.Arguments;
                }
                // The working directory is the executable's folder, C:\Tools in the example above.
                shortcut.WorkingDirectory = LongPath.GetDirectoryName(this.TargetExecutable);
                shortcut.DisplayMode = ShellLink.LinkDisplayMode.edmNormal;
                // The icon is set only if its path exists on disk; otherwise the shortcut gets no
                // explicit icon.
                if (!string.IsNullOrEmpty(this.Icon) && LongPathFile.Exists(this.Icon))
                {
                    shortcut.IconPath = this.Icon;
                }
                if (this.CreateDesktopLink)
                {
                    string stDesktopLink = CreateDesktopLinkPath(stLinkFileName);
                    shortcut.Save(stDesktopLink);
                }
                // A null startMenuFolder, as passed for desktop-only links, skips this branch. The
                // start-menu folder is created if it is missing.
                if (this.CreateStartMenuLink && startMenuFolder != null)
                {
                    string stStartMenuLink = CreateStartMenuLinkPath(startMenuFolder, stLinkFileName);
                    if (!LongPathDirectory.Exists(startMenuFolder))
                    {
                        LongPathDirectory.CreateDirectory(startMenuFolder, true, false );
                    }
                    shortcut.Save(stStartMenuLink);
                }
            }
        }

        /// <summary>
        /// Removes both possible links whatever the flags say, ignoring every failure, so deleting
        /// links that were never created does not fail.
        /// </summary>
        public override void DeleteTarget(IPackageInstallationContext context,
            out bool bNeedRestart)
        {
            string stStartMenuPrograms, stStartMenuFolder, stStartMenuLinkFileName;
            int? nFolderId;

            string stLinkFileName = string.Format("{0}.lnk",
                this.DisplayName != null ? this.DisplayName :
                LongPath.GetFileNameWithoutExtension(this.TargetExecutable));
            // The start-menu link is only attempted when setup info returns a non-null folder.
            if (Common.GetSetupInfo(out stStartMenuPrograms, out stStartMenuFolder,
                out stStartMenuLinkFileName, out nFolderId) &&
                stStartMenuFolder != null)
            {
                string stStartMenuLink = LongPath.Combine(stStartMenuFolder, stLinkFileName);
                try
                {
                    DirectoryOperation.DeleteFileSync(stStartMenuLink);
                }
                catch { }

            }
            string stDesktopLink = LongPath.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Desktop), stLinkFileName);
            try
            {
               DirectoryOperation.DeleteFileSync(stDesktopLink);
            }
            catch { }
            bNeedRestart = this.RequiresRestart(context);
        }

        /// <summary>
        /// Identifies the link by the executable's file name, such as app.exe, not by the link
        /// path.
        /// </summary>
        public override string GetDataId( IPackageInstallationContext context )
        {
            return LongPath.GetFileName( this.TargetExecutable );
        }

        public override string GetDataText()
        {
            return LongPath.GetFileName( this.TargetExecutable );
        }

        public override string GetKindText()
        {
            return Resources.LinkItem;
        }

        /// <summary>
        /// Links have no source file, so the source checksum is always null.
        /// </summary>
        public override string GetSourceChecksum( IPackageInstallationContext context )
        {
            return null;
        }

        /// <summary>
        /// Hashes the desktop and start-menu link files. Both present give 'desktop-startmenu', one
        /// present gives that checksum alone, and none gives null. The start-menu path is built
        /// only when GetSetupInfo succeeds; otherwise null is passed to the checksum.
        /// </summary>
        public override string GetTargetChecksum( IPackageInstallationContext context )
        {
            string stProgramsFolder, stStartMenuFolderName, stStartMenuLinkName;
            int? nFolderId;
            string stStartMenuLink = null;

            string stLinkFileName = string.Format("{0}.lnk",
              this.DisplayName != null ? this.DisplayName : LongPath.GetFileNameWithoutExtension(this.TargetExecutable));
            if (Common.GetSetupInfo(out stProgramsFolder, out stStartMenuFolderName, out stStartMenuLinkName,
                out nFolderId))
            {
                stStartMenuLink = CreateStartMenuLinkPath(stStartMenuFolderName, stLinkFileName);
            }
            string stChecksum1 = Common.CalculateFileChecksum(CreateDesktopLinkPath(stLinkFileName));
            string stChecksum2 = Common.CalculateFileChecksum(stStartMenuLink);
            if (stChecksum1 != null && stChecksum2 != null) return stChecksum1 + "-" + stChecksum2;
            if (stChecksum1 != null) return stChecksum1;
            if (stChecksum2 != null) return stChecksum2;
            return null;
        }

        /// <summary>
        /// Overwriting simply runs CreateTarget again.
        /// </summary>
        public override void OverwriteTarget(IPackageInstallationContext context,
            out bool bNeedRestart)
        {
            this.CreateTarget( context, out bNeedRestart );
        }

        public override bool RequiresElevation( IPackageInstallationContext context )
        {
            // Reported for every link, whatever the context.
            return true;
        }

        public override bool RequiresRestart( IPackageInstallationContext context )
        {
            return false;
        }

        protected override bool NeedOptionProtection( IPackageInstallationContext context )
        {
            return false;
        }

       
    }
}
