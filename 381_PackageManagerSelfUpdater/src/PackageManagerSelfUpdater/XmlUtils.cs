/*
 * Turns manifest XML elements into the node objects the updater uses, each reached by an
 * XPathNavigator positioned on it. Each reader looks up child elements by relative path. Every
 * failure, whether a missing element, an unparsable value or an unexpected option, becomes an
 * ArgumentException carrying the manifest-read message, so callers see one error type for any
 * malformed entry.
 */
using System;
using System.IO;
using System.Xml.XPath;

namespace PackageManagerSelfUpdater
{
    internal static class XmlUtils
    {
        /// <summary>
        /// Reads a file node from the xml node
        /// </summary>
        public static FileNode GetFileNode(XPathNavigator navigator)
        {
            try
            {
                bool ignoreFolder;

                // A missing IgnoreArchiveFolder defaults to false; a present one must parse as a
                // boolean, and bool.TryParse accepts true or false in any letter case.
                if (!bool.TryParse(navigator.SelectSingleNode("./IgnoreArchiveFolder")?.Value ?? "false", out ignoreFolder))
                {
                    throw new Exception();
                }

                bool overwrite;
                // Option must be exactly Yes or No, letter case included. Any other value, or a
                // missing Overwrite/Option element whose null lookup throws, ends in the catch
                // below.
                if (navigator.SelectSingleNode("./Overwrite/Option").Value == "Yes")
                {
                    overwrite = true;
                }
                else if (navigator.SelectSingleNode("./Overwrite/Option").Value == "No")
                {
                    overwrite = false;
                }
                else
                {
                    throw new Exception();
                }
                // Path and TargetFolder are required; a missing one throws on .Value and is
                // reported as a read error.
                FileNode n = new FileNode() { SourcePath = navigator.SelectSingleNode("./Path").Value, TargetFolder = navigator.SelectSingleNode("./TargetFolder").Value, ShouldOverride = overwrite, IgnoreArchiveFolder = ignoreFolder };
                // Inserts x64\ just before the file name. Example: Bin\a.dll has length 9 and file
                // name length 5, so x64\ goes in at index 4, giving Bin\x64\a.dll; a bare a.dll
                // becomes x64\a.dll.
                n.SourcePathX64 = n.SourcePath.Insert(n.SourcePath.Length - Path.GetFileName(n.SourcePath).Length, @"x64\");
                return n;
            }
            catch (Exception)
            {
                // The original exception is discarded; only the generic manifest-read message
                // reaches the caller.
                throw new ArgumentException(Strings.ManifestReadError);
            }
        }

        /// <summary>
        /// Reads platform specific file node.
        /// </summary>
        public static PlatformSpecificFileNode GetPlatformSpecificFileNode(XPathNavigator navigator)
        {
            try
            {
                bool ignoreFolder;

                // Same defaulting and parsing rule for IgnoreArchiveFolder as for ordinary file
                // nodes.
                if (!bool.TryParse(navigator.SelectSingleNode("./IgnoreArchiveFolder")?.Value ?? "false", out ignoreFolder))
                {
                    throw new Exception();
                }

                bool overwrite;
                // Same strict Yes or No rule as for ordinary file nodes.
                if (navigator.SelectSingleNode("./Overwrite/Option").Value == "Yes")
                {
                    overwrite = true;
                }
                else if (navigator.SelectSingleNode("./Overwrite/Option").Value == "No")
                {
                    overwrite = false;
                }
                else
                {
                    throw new Exception();
                }
                // Both target folders are required, even though only one is used on a given
                // target; no x64 source variant is derived here.
                PlatformSpecificFileNode platformSpecificFileNode = new PlatformSpecificFileNode()
                {
                    SourcePath = navigator.SelectSingleNode("./Path").Value,
                    TargetFolder32 = navigator.SelectSingleNode("./TargetFolder32").Value,
                    TargetFolder64 = navigator.SelectSingleNode("./TargetFolder64").Value,
                    ShouldOverride = overwrite,
                    IgnoreArchiveFolder = ignoreFolder
                };
                return platformSpecificFileNode;
            }
            catch (Exception)
            {
                throw new ArgumentException(Strings.ManifestReadError);
            }
        }

        /// <summary>
        /// Reads the plugInNode from the source path
        /// </summary>
        public static PlugInNode GetPlugInNode(XPathNavigator navigator)
        {
            try
            {
                // Only Path is read; a missing one becomes a read error.
                PlugInNode n = new PlugInNode() { SourcePath = navigator.SelectSingleNode("./Path").Value };
                return n;
            }
            catch (Exception)
            {
                throw new ArgumentException(Strings.ManifestReadError);
            }
        }

        /// <summary>
        /// Reads the profile change node from the xml node
        /// </summary>
        public static ProfileChangeNode GetProfileChangeNode(XPathNavigator navigator)
        {
            try
            {
                Guid plugInGuid;
                Version version;
                if (!Guid.TryParse(navigator.SelectSingleNode("./PlugIn").Value, out plugInGuid) || !Version.TryParse(navigator.SelectSingleNode("./Version").Value, out version))
                {
                    throw new Exception();
                }
                // The version is kept as parsed; the updater compares it with installed versions
                // and writes it as the profile constraint.
                ProfileChangeNode n = new ProfileChangeNode() { PlugInGuid = plugInGuid, PlugInVersion = version };
                return n;
            }
            catch (Exception)
            {
                throw new ArgumentException(Strings.ManifestReadError);
            }
        }
    }
}
