/*
 * Turns a sequence of delayed-installation contexts into the delimited argument strings used to
 * uninstall or install packages. ExtractArgForUninstall writes one "Id,Version" pair per context.
 * ExtractArgsForInstall walks the contexts once and hands each one to four appenders, one per
 * output list. Each appender has its own builder and first-entry flag, and the flag is passed by
 * ref across loop iterations so that a separator goes only between entries that were actually
 * written to that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _3S.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagement;

// PRQA S 4002
namespace _3S.ElreVia.PackageManager
{
    internal static class DelayedInstallationHelper
    {
		/// <summary>
		/// Pairs are separated by "|". For Id "X" with Version "1.0" followed by "Y" with "2.0",
		/// the result is "X,1.0|Y,2.0". An empty sequence yields an empty string.
		/// </summary>
		internal static string ExtractArgForUninstall(IEnumerable<IDelayedInstallationContext> contexts)
		{
			StringBuilder sbArguments = new StringBuilder();

			bool firstEntry = true;
			foreach (var packageToUninstall in contexts)
			{
				if (firstEntry == true)
				{
					firstEntry = false;
				}
				else
				{
					sbArguments.Append("|");
				}

				sbArguments.Append(packageToUninstall.Id + "," + packageToUninstall.Version);
			}

			return sbArguments.ToString();
		}

        /// <summary>
        /// Package paths are joined with ";". In the other three outputs, values within one context
        /// are joined with ";" and contexts are separated by "|". Example: a.pkg with components 1
        /// and 2, then b.pkg with component 3, gives stInstall "a.pkg;b.pkg" and stComponents
        /// "1;2|3".
        /// </summary>
        internal static void ExtractArgsForInstall(IEnumerable<IDelayedInstallationContext> contexts, out string stInstall, out string stComponents, out string stTargetProfiles, out string stTargetDirectories)
        {
            StringBuilder sbPackageFiles = new StringBuilder();
            StringBuilder sbComponents = new StringBuilder();
            StringBuilder sbTargetProfiles = new StringBuilder();
            StringBuilder sbTargetDirectories = new StringBuilder();
            bool firstContext = true;
            bool firstComponent = true;
            bool firstTargetDirectory = true;
            bool firstTargetProfile = true;

            foreach (IDelayedInstallationContext context in contexts)
            {
                AddPackageFile(context, sbPackageFiles, ref firstContext);
                AddComponents(context, sbComponents, ref firstComponent);
                AddTargetProfiles(context, sbTargetProfiles, ref firstTargetProfile);
                AddTargetDirectories(context, sbTargetDirectories, ref firstTargetDirectory);
            }

            stInstall = sbPackageFiles.ToString();
            // stInstall is an empty string when there are no contexts, but these three come back
            // null whenever no context supplied any values.
            stComponents = sbComponents.Length > 0 ? sbComponents.ToString() : null;
            stTargetProfiles = sbTargetProfiles.Length > 0 ? sbTargetProfiles.ToString() : null;
            stTargetDirectories = sbTargetDirectories.Length > 0 ? sbTargetDirectories.ToString() : null;
        }

        private static void AddPackageFile(IDelayedInstallationContext context, StringBuilder sbPackageFiles, ref bool firstContext)
        {
            // Every context contributes a path, so this list has one entry per context, in
            // enumeration order.
            if (firstContext == true)
            {
                firstContext = false;
            }
            else
            {
                sbPackageFiles.Append(";");
            }

            sbPackageFiles.Append(context.PackagePath);
        }

        private static void AddComponents(IDelayedInstallationContext context, StringBuilder sbComponents, ref bool firstComponent)
        {
            int[] iSelectedComponents = context.GetSelectedComponents();
            // A null or empty selection adds nothing, not even a separator. As a result, the nth
            // "|" segment belongs to the nth context that had components, not to the nth package.
            if (iSelectedComponents != null && iSelectedComponents.Any())
            {
                if (firstComponent == true)
                {
                    firstComponent = false;
                }
                else
                {
                    sbComponents.Append("|");
                }

                string stSelectedComponents = string.Join(";", iSelectedComponents);
                sbComponents.Append(stSelectedComponents);
            }
        }

        private static void AddTargetProfiles(IDelayedInstallationContext context, StringBuilder sbTargetProfiles, ref bool firstTargetProfile)
        {
            string[] targetProfiles = context.GetTargetProfiles();
            if (targetProfiles != null && targetProfiles.Any())
            {
                if (firstTargetProfile == true)
                {
                    firstTargetProfile = false;
                }
                else
                {
                    sbTargetProfiles.Append("|");
                }

                string stSelectedProfiles = string.Join(";", targetProfiles);
                sbTargetProfiles.Append(stSelectedProfiles);
            }
        }

        private static void AddTargetDirectories(IDelayedInstallationContext context, StringBuilder sbTargetDirectories, ref bool firstTargetDirectory)
        {
            string[] targetDirectories = context.GetTargetDirectories();
            // The same rule applies here: contexts without directories leave no segment.
            if (targetDirectories != null && targetDirectories.Any())
            {
                if (firstTargetDirectory == true)
                {
                    firstTargetDirectory = false;
                }
                else
                {
                    sbTargetDirectories.Append("|");
                }

                string stTargetDirectories = string.Join(";", targetDirectories);
                sbTargetDirectories.Append(stTargetDirectories);
            }
        }
    }
}
