/*
 * Turns manifest elements, given as XPath navigators positioned on them, into the node objects
 * that Updater collects. Child elements are read by relative paths. A missing required child makes
 * .Value fail on null, and each bad value is forced into an exception, so every failure inside a
 * method ends as an ArgumentException with the manifest-read-error message.
 */
using System;
using System.Xml.XPath;
using System.IO;
using _PackageManagerSelfUpdater.Properties;

namespace ELREVIA.PackageManagerSelfUpdater
{
    internal static class XmlUtils
    {
        public static FileNode GetFileNode(XPathNavigator navigator)
        {
            try
            {
                // IgnoreArchiveFolder is optional and defaults to false; when present,
                // bool.TryParse accepts true or false in any case, and anything else is thrown to
                // reach the catch.
                if (!bool.TryParse(navigator.SelectSingleNode("./IgnoreArchiveFolder")?.Value ?? "false", out bool ignoreArchiveFolder))
                {
                    throw new Exception();
                }

                bool shouldOverride;
                // Overwrite/Option must be exactly Yes or No, case-sensitive; any other text or a
                // missing element fails.
                if (navigator.SelectSingleNode("./Overwrite/Option").Value == "Yes")
                {
                    shouldOverride = true;
                }
                else if (navigator.SelectSingleNode("./Overwrite/Option").Value == "No")
                {
                    shouldOverride = false;
                }
                else
                {
                    throw new Exception();
                }
                var fileNode = new FileNode()
                {
                    SourcePath = navigator.SelectSingleNode("./Path").Value,
                    TargetFolder = navigator.SelectSingleNode("./TargetFolder").Value,
                    ShouldOverride = shouldOverride,
                    IgnoreArchiveFolder = ignoreArchiveFolder,
                };

                // A path without folders gets the prefix at its start, e.g. a.dll becomes
                // x64\a.dll.
                string sourcePath = fileNode.SourcePath;
                // Puts "x64\" before the file name, e.g. "bin\a.dll" becomes "bin\x64\a.dll".
                fileNode.SourcePathX64 = sourcePath.Insert(sourcePath.Length - Path.GetFileName(sourcePath).Length, "x64\\");
                return fileNode;
            }
            catch (Exception)
            {
                throw new ArgumentException(Strings.ManifestReadError);
            }
        }


        public static PlatformSpecificFileNode GetPlatformSpecificFileNode(XPathNavigator navigator)
        {
            try
            {
                // The optional IgnoreArchiveFolder and the Yes/No overwrite rules match
                // GetFileNode; both target folders are required, though Install reads only the one
                // for the target's bitness.
                if (!bool.TryParse(navigator.SelectSingleNode("./IgnoreArchiveFolder")?.Value ?? "false", out bool ignoreArchiveFolder))
                {
                    throw new Exception();
                }

                bool shouldOverride;
                if (navigator.SelectSingleNode("./Overwrite/Option").Value == "Yes")
                {
                    shouldOverride = true;
                }
                else if (navigator.SelectSingleNode("./Overwrite/Option").Value == "No")
                {
                    shouldOverride = false;
                }
                else
                {
                    throw new Exception();
                }
                var fileNode = new PlatformSpecificFileNode()
                {
                    SourcePath = navigator.SelectSingleNode("./Path").Value,
                    TargetFolder32 = navigator.SelectSingleNode("./TargetFolder32").Value,
                    TargetFolder64 = navigator.SelectSingleNode("./TargetFolder64").Value,
                    ShouldOverride = shouldOverride,
                    IgnoreArchiveFolder = ignoreArchiveFolder
                };
                return fileNode;
            }
            catch (Exception)
            {
                throw new ArgumentException(Strings.ManifestReadError);
            }
        }


        public static PlugInNode GetPlugInNode(XPathNavigator navigator)
        {
            try
            {
                // Only the Path child is read, and a PlugIn element without it fails.
                var pluginNode = new PlugInNode()
                {
                    SourcePath = navigator.SelectSingleNode("./Path").Value
                };
                return pluginNode;
            }
            catch (Exception)
            {
                throw new ArgumentException(Strings.ManifestReadError);
            }
        }


        public static ProfileChangeNode GetProfileChangeNode(XPathNavigator navigator)
        {
            try
            {
                if (!Guid.TryParse(navigator.SelectSingleNode("./PlugIn").Value, out Guid plugInGuid)
                    || !Version.TryParse(navigator.SelectSingleNode("./Version").Value, out Version plugInVersion))
                {
                    throw new Exception();
                }
                return new ProfileChangeNode()
                {
                    PlugInGuid = plugInGuid,
                    PlugInVersion = plugInVersion
                };
            }
            catch (Exception)
            {
                throw new ArgumentException(Strings.ManifestReadError);
            }
        }
    }
}
