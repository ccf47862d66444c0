/*
 * Shared helpers for the localization code. They cover path handling, reading a culture from a PO
 * file through PoParser, resolving the default localization file named in the options against the
 * files the LocalizationManager knows, and listing files in a root folder and its direct
 * subfolders. Helper is a lazily created TranslationHelper. Projects exposes the engine's project
 * collection as IProjects5.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Projects;

namespace PELTELOR.ElreVia.ProjectLocalization
{
        static internal class Common
        {

            #region Properties

            static internal ILocalizationHelper Helper
            {
                get { return s_LazyTranslationHelper.Value; }
            }
                        

            static internal IProjects5 Projects
            {
                // A direct cast, so it throws InvalidCastException if the engine's project
                // collection does not implement IProjects5.
                get { return (IProjects5)APEnvironment.Engine.Projects; }
            }

            #endregion

            #region Methods - Internal

            static internal string GetDirectory(string stPath)
            {
                return Path.GetDirectoryName(stPath);
            }

            static internal string GetProjectName(string stPath)
            {
                return Path.GetFileNameWithoutExtension(stPath);
            }

            static internal CultureInfo GetCultureFromFile(string stFilePath)
            {
                // Returns null when the file is missing; otherwise the culture comes from PoParser
                // reading the file's text.
                if (AuthFile.Exists(stFilePath))
                {
                    using (Stream fs = AuthFile.OpenRead(stFilePath))
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        return PoParser.ParseCultureFromFile(sr);
                    }
                }
                return null;
            }

            static internal string MakeRelativePath(string fromPath, string toPath)
            {
                // Cuts the full path of fromPath plus one separator character off the full path of
                // toPath, which assumes toPath lies under fromPath. Example: fromPath C:\loc and
                // toPath C:\loc\de.po give "de.po". A shorter toPath makes Substring throw
                // ArgumentOutOfRangeException.
                return System.IO.Path.GetFullPath(toPath).Substring(System.IO.Path.GetFullPath(fromPath).Length + 1);
            }

            /// <summary>
            /// Returns the display name of a localization.
            /// </summary>
            /// <param name="stLocalizationPath">file path of a localization.</param>
            static internal string GetLocalizationDisplayName(string stLocalizationPath)
            {
                try
                {
                    // The directory comes from the same path, so the result is normally the file
                    // name with its extension, e.g. C:\loc\de.po gives "de.po". If that step
                    // throws, for example because the path has no directory part, the fallback
                    // gives the name without extension, "de".
                    return MakeRelativePath(GetDirectory(stLocalizationPath), stLocalizationPath);
                }
                catch
                {
                    return GetProjectName(stLocalizationPath);
                }
            }

            /// <summary>
            /// Gets the default localization file of the current project.
            /// </summary>
            static internal string DefaultLocalizationFile
            {
                get
                {
                    // Stays empty when the option is unset or no known file matches;
                    // ToggleLocalizationCommand treats empty as disabled.
                    string stLocalizationFile = String.Empty;
                    if (!String.IsNullOrEmpty(OptionsHelper.DefaultLocalizationFile))
                    {
                        
                        // The first file in the manager's order that has a matching display name
                        // and exists on disk wins.
                        foreach (string stLocalizationPath in APEnvironment.LocalizationManager.GetAllLocalizationFiles())
                        {
                            string stLocalizationDisplayName = Common.GetLocalizationDisplayName(stLocalizationPath);
                            // if the file names maach
                            if (OptionsHelper.DefaultLocalizationFile.Equals(stLocalizationDisplayName,
                                                                             StringComparison.InvariantCultureIgnoreCase)
                                                                             && AuthFile.Exists(stLocalizationPath))
                            {
                                return stLocalizationPath;
                            }
                        }
                    }
                    return stLocalizationFile;
                }
            }
            #endregion

            /// <summary>
            /// Yields files matching searchPattern in root and in root's direct subfolders only,
            /// because subfolders are pushed only while the popped path equals root. A stack is
            /// used, so subfolders are visited in reverse of the order GetDirectories returns.
            /// Folders that cannot be listed are silently skipped. A null or empty root yields
            /// nothing. Nothing is read from disk until the caller starts enumerating.
            /// </summary>
            public static IEnumerable<string> GetFiles(string root, string searchPattern)
            {
                if (string.IsNullOrEmpty(root)) yield break;
                
                Stack<string> pending = new Stack<string>();
                pending.Push(root);
                while (pending.Count != 0)
                {
                    var path = pending.Pop();
                    string[] next = null;
                    try
                    {
                        next = Directory.GetFiles(path, searchPattern);
                    }
                    catch { }
                    if (next != null && next.Length != 0)
                        foreach (var file in next) yield return file;
                    try
                    {
                        // This test stops the descent after one level; comparing with root
                        // case-insensitively keeps deeper folders from being expanded.
                        if (path.Equals(root, StringComparison.InvariantCultureIgnoreCase))
                        {
                            next = Directory.GetDirectories(path);
                            foreach (var subdir in next) pending.Push(subdir);
                        }
                    }
                    catch { }
                }
            }

            /// <summary>
            /// The parameterless Lazy constructor creates the helper with its default constructor
            /// on the first read of Helper.
            /// </summary>
            private static readonly Lazy<TranslationHelper> s_LazyTranslationHelper = new Lazy<TranslationHelper>();

        }
}
