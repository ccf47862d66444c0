/*
 * Gathers the extra files a web visualization download needs from three sources. The first is
 * extension files named by installed visual elements through their
 * "includewebvisualizationextensions" attribute. The second is extensions listed in the target
 * settings of the visualization manager's device. The third is the additional files of HTML5
 * controls the visualization uses. Visual and device references are resolved by access path to
 * external file objects in the project or its libraries, while HTML5 control files are read from
 * disk under each element's root path. All sources are lazy sequences, so their warnings appear
 * only while CollectExtensions enumerates them, renames each file and records it in the caller's
 * list.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using PELTELOR.ElreVia.VisualObject.NativeElement;
using PELTELOR.ElreVia.VisualObject.NativeElement.Html5ModificationDetection;
using VisualMessage = PELTELOR.ElreVia.VisualElem.VisualMessage;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class WebvisuExtensionsDownload
    {
        readonly VisualManagerObject _vmo;
        /// <summary>
        /// Lazy, so the namespace searcher is only created once FindFileObject first resolves a
        /// path.
        /// </summary>
        readonly System.Lazy<NamespacesSearcher> _namespaceSearcher;


        public WebvisuExtensionsDownload(VisualManagerObject visualManagerObject, System.Lazy<NamespacesSearcher> namespaceProvider)
        {
            Debug.Assert(visualManagerObject != null, "visualManagerObject != null");
            Debug.Assert(namespaceProvider != null, "namespaceProvider != null");
            _vmo = visualManagerObject;
            _namespaceSearcher = namespaceProvider;
        }

        /// <summary>
        /// Renames every collected file in place and appends a copy of its content to
        /// memoryDataFiles. The same file objects are returned, so the names in both lists match. A
        /// file that raises FileReferenceException is skipped with a warning instead of ending the
        /// collection.
        /// </summary>
        internal IEnumerable<WebvisuDownloadFile> CollectExtensions(List<MemoryDataFile> memoryDataFiles)
        {
            Debug.Assert(memoryDataFiles != null, "memoryDataFiles != null");
            var counter = 0;
            var references = new List<WebvisuDownloadFile>();
            // Union drops items equal under the file type's own equality, and enumerating here
            // runs the lazy collectors, including their warning messages.
            foreach (var file in CollectExtensionsReferencedByVisu()
                    .Union(CollectExtensionsReferencedByDevice())
                    .Union(CollectHtml5Controls()))
            {
                try
                {
                    // Example: "my'file.js" cleans to "myfile.js". With counter 0 the new name is
                    // "myfile" + "0" + ".js" = "myfile0.js". The extension is taken from the
                    // uncleaned name, and the counter keeps names distinct when two sources supply
                    // the same one.
                    var fileName = CheckFileName(file.FileName);
                    file.FileName = string.Format("{0}{1}{2}",
                        Path.GetFileNameWithoutExtension(fileName), counter++, Path.GetExtension(file.FileName));
                    memoryDataFiles.Add(new MemoryDataFile(file.FileName, file.FileContent));
                    references.Add(file);
                }
                catch (FileReferenceException e)
                {
                    // The warning names the access path and the exception text; the file is left
                    // out of both lists.
                    var text = string.Format(Strings.WebvisuExtensionAccessFailed, file.AccessPath, e.Message);
                    Common.AddVisualMessage(new VisualMessage(_vmo.MetaObject, text, Severity.Warning));
                }
            }
            return references;
        }

        /// <summary>
        /// Round-trips through ASCII, which turns every non-ASCII character into '?'. Quotes, angle
        /// brackets and '?' are then removed, so "für.js" becomes "f?r.js" and then "fr.js". Null
        /// is passed through unchanged.
        /// </summary>
        static string CheckFileName(string stNameToCheck)
        {
            if (stNameToCheck == null) { return stNameToCheck; }
            return string.Join("", Encoding.ASCII.GetChars(Encoding.ASCII.GetBytes(stNameToCheck)))
                .Replace("'", "").Replace("\"", "").Replace("<", "").Replace(">", "").Replace("?", "");
        }

        IEnumerable<WebvisuDownloadFile> CollectExtensionsReferencedByVisu()
        {
            return CheckedReturnExtensions(CollectElementReferencedExtensions());
        }

        IEnumerable<WebvisuDownloadFile> CollectHtml5Controls()
        {
            var downloader = new Html5ControlDownload(_vmo);
            return downloader.CollectControls();
        }

        private IEnumerable<WebvisuDownloadFile> CollectExtensionsReferencedByDevice()
        {
            var settings = new VisualizationTargetsettings(_vmo.MetaObject);
            return CheckedReturnExtensions(settings.WebvisuExtensions);
        }

        /// <summary>
        /// Scans every installed element, not just those placed in this visualization. Elements
        /// that lack the IVisualElementIdentification5 interface or the attribute are skipped. Each
        /// attribute value may name several extensions, which SplitWebvisuExtensionInclude
        /// separates into access paths.
        /// </summary>
        IEnumerable<string> CollectElementReferencedExtensions()
        {
            foreach (var element in APEnvironment.VisualElementRepository.AllInstalledElements)
            {
                var element5 = element as IVisualElementIdentification5;
                if (element5 == null || !element5.HasAttribute("includewebvisualizationextensions"))
                {
                    continue;
                }
                var attributeValue = element5.GetAttributeValue("includewebvisualizationextensions");
                foreach (var fileName in Utilities.SplitWebvisuExtensionInclude(attributeValue))
                {
                    yield return fileName;
                }
            }
        }

        /// <summary>
        /// Resolves each access path to a file object. A found object is yielded as a
        /// WebvisuExtension; an unresolved path only adds a warning and produces nothing.
        /// </summary>
        IEnumerable<WebvisuDownloadFile> CheckedReturnExtensions(IEnumerable<string> extensionReferences)
        {
            foreach (var accessPath in extensionReferences)
            {
                var foundFile = FindFileObject(accessPath);
                if (foundFile != null)
                {
                    yield return new WebvisuExtension(accessPath, foundFile);
                    continue;
                }
                var text = string.Format(Strings.WebvisuExtensionNotFound, accessPath);
                Common.AddVisualMessage(new VisualMessage(_vmo.MetaObject, text, Severity.Warning));
            }
        }

        /// <summary>
        /// Searches from the visualization manager's parent object within its project, using the
        /// library cache. The object is then opened for reading through the found library handle
        /// and root guid; null means not found.
        /// </summary>
        IExternalFileObject FindFileObject(string fileObjectPath)
        {
            int libHandle;
            System.Guid rootGuid;
            var found = ObjectUtils.FindObject<IExternalFileObject>(fileObjectPath,
                _vmo.MetaObject.ProjectHandle, _vmo.MetaObject.ParentObjectGuid,
                _namespaceSearcher.Value.LibInfoCache, false, out libHandle, out rootGuid);
            return found ? (IExternalFileObject)APEnvironment.ObjectMgr.GetObjectToRead(libHandle, rootGuid).Object : null;
        }

        class Html5ControlDownload
        {
            readonly VisualManagerObject _vmo;

            internal Html5ControlDownload(VisualManagerObject vmo)
            {
                Debug.Assert(vmo != null, "vmo != null");
                _vmo = vmo;
            }

            internal IEnumerable<WebvisuDownloadFile> CollectControls()
            {
                // Chains the used-and-unmodified control lookup with reading each control's files
                // from disk.
                return CheckedReturnHtml5Controls(CollectElementReferencedHtml5ControlIdentifications());
            }

            /// <summary>
            /// A file is yielded only if it exists and its bytes could be read. A missing file or a
            /// null read produces a warning with the full path, and the remaining files of the same
            /// control are still processed.
            /// </summary>
            IEnumerable<Html5Control> CheckedReturnHtml5Controls(IEnumerable<IHtml5VisualElementIdentification> referencedHtml5Controls)
            {
                foreach (var html5Element in referencedHtml5Controls)
                {
                    foreach (var referencePath in CollectReferencedHtml5ControlFiles(html5Element))
                    {
                        if (AuthFile.Exists(referencePath))
                        {
                            var content = AuthFile.ReadAllBytes(referencePath);
                            if (content != null)
                            {
                                yield return new Html5Control(html5Element, referencePath, content);
                                continue;
                            }
                        }
                        var text = string.Format(Strings.Html5ControlNotFound, referencePath);
                        Common.AddVisualMessage(new VisualMessage(_vmo.MetaObject, text, Severity.Warning));
                    }
                }
            }

            /// <summary>
            /// Builds absolute paths by joining each additional file name to the element's root
            /// path. Rejected names produce a warning naming the element root path rather than the
            /// file.
            /// </summary>
            private IEnumerable<string> CollectReferencedHtml5ControlFiles(IHtml5VisualElementIdentification elemHtml)
            {
                foreach (var fileName in elemHtml.AdditionalFiles)
                {
                    if (ContainsLeadingDot(fileName))
                    {
                        var text = string.Format(Strings.Html5ControlFilesStartingWithDotNotallowed, elemHtml.ElementRootPath);
                        Common.AddVisualMessage(new VisualMessage(_vmo.MetaObject, text, Severity.Warning));
                    }
                    else
                    {
                        yield return Path.Combine(elemHtml.ElementRootPath, fileName);
                    }
                }
            }

            /// <summary>
            /// Splits on both separator characters and checks each trimmed segment. For example,
            /// "lib/.hidden/x.js" and "../x.js" are both rejected, because ".hidden" and ".." start
            /// with a dot.
            /// </summary>
            private bool ContainsLeadingDot(string relPath)
            {
                var splittedPath = relPath.Split(new[] {Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar});
                return splittedPath.Any(s => s.Trim().StartsWith("."));
            }

            /// <summary>
            /// Takes the HTML5 controls the constraint checker cache records as used and handles
            /// each type name once. A control is yielded only if it is installed in the project and
            /// the verifier reports its content unmodified. Modified ones are reported through
            /// VisuMsgHandler.
            /// </summary>
            IEnumerable<IHtml5VisualElementIdentification> CollectElementReferencedHtml5ControlIdentifications()
            {
                var visualConstraintCheckerCache = (IVisualConstraintCheckerCache7)VisualObjectEventWatcher.GetVisualConstraintCheckerCache(_vmo.MetaObject);
                var controlRefs = visualConstraintCheckerCache.UsedHtml5Controls;
                var used = new HashSet<string>();
                var hashHelper = new Html5ElementReferencesHelper(_vmo.MetaObject.ProjectHandle);
                var msgHandler = new VisuMsgHandler();
                var verifier = new Html5ElementVerifier(hashHelper, msgHandler);

                foreach (var controlRef in controlRefs)
                {
                    if (used.Contains(controlRef.TypeName))
                    {
                        continue;
                    }
                    used.Add(controlRef.TypeName);
                    var installedElem = Html5Utilities.GetInstalledElement(_vmo.MetaObject.ProjectHandle, controlRef.TypeName);
                    if (installedElem != null && ElementContentIsUnmodified(verifier, installedElem))
                    {
                        yield return installedElem.Html5VisualElementIdentification;
                    }
                }
            }

            bool ElementContentIsUnmodified(Html5ElementVerifier verifier, Html5InstalledElem installedElem)
            {
                Debug.Assert(verifier != null, "verifier != null");
                Debug.Assert(installedElem != null, "installedElem != null");
                return verifier.VerifyElementUnmodified(installedElem);
            }

            /// <summary>
            /// Only a changed hash produces a message: an error not bound to any object. The other
            /// three verification callbacks deliberately report nothing.
            /// </summary>
            private class VisuMsgHandler : IHtml5ElementVerificationMessageHandler
            {
                public void ErrorChangedHash(Html5InstalledElem installedElem, IHtml5ControlHashValue hash)
                {
                    var msg = new VisualMessage(VisuUtilities.MessageConstants.IrrelevantObjectGuid,
                        -1, string.Format(Strings.Html5ControlModifiedDownload_Error, installedElem.DisplayName), Severity.Error);
                    Common.AddVisualMessage(msg);
                }

                public void ChangedSignatureHash(Html5InstalledElem installedElem, VerificationResult result, string hash, IHtml5ControlHashValue elemHash)
                {
                }

                public void WarnMissingHash(Html5InstalledElem installedElem, IHtml5ControlHashValue hash)
                {
                }

                public void MissingSignatureHash(Html5InstalledElem installedElem, VerificationResult result, string hash, IHtml5ControlHashValue elemHash)
                {
                }
            }
        }
    }
}
