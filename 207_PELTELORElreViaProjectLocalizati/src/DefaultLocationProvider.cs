/*
 * Maps a project file path to the gettext files kept beside it: the .po files in the project's
 * directory whose names begin with the project name, a per-culture .po path to write, and a .pot
 * template path. Every method takes the directory and name from Common.GetDirectory and
 * Common.GetProjectName, so all of them look in the same folder with the same name prefix. Reading
 * matches by the culture found inside each file, while the write paths are built from the culture
 * name alone.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using System.IO;
using System.Globalization;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    internal class DefaultLocationProvider : ILocalizationLocationProvider
    {
        #region ILocalizationLocationProvider Members

        /// <summary>
        /// Returns null for an empty path, otherwise a list that may be empty. The match is a
        /// case-insensitive prefix test on the file name, so for a project named Demo both
        /// Demo-de-DE.po and Demo2.po are kept.
        /// </summary>
        public IEnumerable<string> GetAllLocalizations(string stProjectPath)
        {
            if (string.IsNullOrEmpty(stProjectPath))
                return null;
            LList<string> result = new LList<string>();
            // Any exception, such as denied directory access, is swallowed, and the files
            // collected up to that point are returned.
            try
            {
                string stPath = Common.GetDirectory(stProjectPath);
                string stProject = Common.GetProjectName(stProjectPath);
                if (Directory.Exists(stPath))
                {
                    IEnumerable<string> localizationFiles = Common.GetFiles(stPath, "*.po");
                    if (localizationFiles != null)
                    {
                        foreach (string stLocalizationFile in localizationFiles)
                        {
                            if (!Path.GetFileName(stLocalizationFile).StartsWith(stProject, StringComparison.InvariantCultureIgnoreCase))
                                continue;
                            result.Add(stLocalizationFile);
                        }
                    }
                }
            }
            catch
            {
                //.....................................................................
                // !nearly no change when directory access is denied ...
                //
            }
            return result;
        }

        /// <summary>
        /// Picks among the project's own files by the Language header inside each file; the first
        /// matching file wins.
        /// </summary>
        public string GetLocalizationToRead(string stProjectPath, CultureInfo culture)
        {
            // With no path or no culture, the input path comes back unchanged. When no file
            // matches, the result is an empty string, not null.
            if (string.IsNullOrEmpty(stProjectPath) || culture == null)
                return stProjectPath;
            string stDirectory;
            stDirectory = Common.GetDirectory(stProjectPath);
            string stProject = Common.GetProjectName(stProjectPath);
            IEnumerable<string> stFiles = Common.GetFiles(stDirectory, "*.po");
            if (stFiles != null)
            {
                foreach (string stFile in stFiles)
                {
                    if (AuthFile.Exists(stFile))
                    {
                        string stName = Path.GetFileName(stFile);
                        // This test is stricter than in GetAllLocalizations: for a project named
                        // Demo only Demo.po or names starting with Demo- qualify, so Demo2.po is
                        // skipped here.
                        if (!stName.Equals(stProject + ".po", StringComparison.InvariantCultureIgnoreCase)
                            && !stName.StartsWith(stProject + "-", StringComparison.InvariantCultureIgnoreCase))
                            continue;
                        CultureInfo culturePO = Common.GetCultureFromFile(stFile);
                        if (culturePO != null && culturePO.Equals(culture))
                            return stFile;
                    }
                }
            }

            return string.Empty;
        }

        public string GetLocalizationToWrite(string stProject, CultureInfo culture)
        {
            // The name fits the read filter above: project Demo with culture de-DE gives
            // Demo-de-DE.po in the project directory, and a null culture gives Demo.po.
            if (string.IsNullOrEmpty(stProject))
                return stProject;
            string stDirectory;
            stDirectory = Common.GetDirectory(stProject);
            string stProjectName = Common.GetProjectName(stProject);
            string stResult = string.Empty;
            if (culture != null)
                stResult = Path.Combine(stDirectory, string.Format("{0}-{1}.po", stProjectName, culture.Name));
            else
                stResult = Path.Combine(stDirectory, string.Format("{0}.po", stProjectName));
            return stResult;

        }

        public string GetTemplateToWrite(string stProject)
        {
            // An empty input is returned as is; otherwise project Demo gives Demo.pot in the
            // project directory.
            if (string.IsNullOrEmpty(stProject))
                return stProject;
            string stDirectory;
            stDirectory = Common.GetDirectory(stProject);
            string stProjectName = Common.GetProjectName(stProject);
            return Path.Combine(stDirectory, string.Format("{0}.pot", stProjectName));
        }

        #endregion
    }
}
