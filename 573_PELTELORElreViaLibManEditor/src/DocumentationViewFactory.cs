using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManEditor.Documentation;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// The factory class for creating instances of the <see cref="DocumentationView" />. 
    /// </summary>
    /// <remarks>
    /// Register a new instance of this class via <see cref="IExtensionPointManager.RegisterExtension" />
    /// at <see cref="LibManEditorViewFactories.ExtensionPointGuid" />
    /// to add a new kind of view to the LibManEditor. The LibManEditor invokes the method <see cref="DocumentationViewFactory.CreateView(ILibManItem, int, Guid, ILibManEditor)"/>
    /// if <see cref="DocumentationViewFactory.AcceptsObject"/> returns true.
    /// </remarks>
    [TypeGuid("{6D8A06A8-188F-49ad-BD1C-C29ACDE9F49D}")]
    public class DocumentationViewFactory : ILibManEditorViewFactory2
    {
        #region Fields

        /// <summary>
        /// Store the reference to the one and only instance of <see cref="DocumentationView" />.
        /// </summary>
        private DocumentationView _view;

        #endregion

        #region ILibManEditorViewFactory Member

        /// <summary>
        /// Gets the name of the view.
        /// </summary>
        /// <returns>The name.</returns>
        public string Name
        {
            get
            {
                return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DocumentationViewFactory_Name");
            }
        }

        /// <summary>
        /// Gets a short description of the view.
        /// </summary>
        /// <returns>The description.</returns>
        public string Description
        {
            get
            {
                return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DocumentationViewFactory_Description");
            }
        }

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        /// <returns>The icon.</returns>
        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.HelpSmall.ico"); }
        }

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <returns>The icon.</returns>
        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        /// <summary>
        /// Tests, whether this factory object can create an editor view for this kind of object or not.
        /// </summary>
        /// <param name="item">The item, which is opened or is to be opened in the editor.</param>
        /// <param name="nProjectHandle">The handle of the project, in which the object resides.</param>
        /// <param name="objectGuid">The guid of the meta object, which should be displayed.</param>
        /// <returns><c>true</c>, if this factory can create a view from the specified item; <c>false</c>, otherwise.</returns>
        public bool AcceptsObject(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            string tmpObjName;
            bool tmpIsSystemLibrary;
            
            SignatureOrPropertyInfo info = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));
            // If there is neither a signature nor a property, then try if the object is
            // the root of a library and whether this library provides any documentation.
            if (info == null)
            {
                // A library root qualifies if it has a documentation property, or, even without
                // one, if it is a system library.
                return (Common.GetDocumentationProperty(nProjectHandle, objectGuid, out tmpObjName, out tmpIsSystemLibrary) != null) || tmpIsSystemLibrary;
            }
            
            if (info.Signature != null && info.Signature.HasAttribute(PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                // Every other signature, or a property info without a signature, is accepted.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="DocumentationView" />.
        /// </summary>
        /// <param name="item">The item, which is opened in the editor.</param>
        /// <param name="nProjectHandle">The handle of the project, in which the object resides.</param>
        /// <param name="objectGuid">The guid of the signature.</param>
        /// <param name="owner">The owner of the view, i.e the <see cref="ILibManEditor" />.</param>
        public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner)
        {
            bool bIsSystemLibrary, bIsManagedLibrary;
            IManagedLibrary managedLibrary = Common.GetManagedLibrary(item, out bIsSystemLibrary, out bIsManagedLibrary);

            DocFormat docFormat = DocFormat.Unknown;
            string libraryName = null;
            Version version = null;
            string projFilePath = item.FileReference.GetAbsolutePath(false);
            // A valid id means the library file is a compiled library, for which documentation is
            // not generated locally.
            var compiledLibId = APEnvironment.CompiledLibraryCreator.GetCompiledLibId(projFilePath);
            bool compiledLib = compiledLibId.Valid;

            if (managedLibrary != null)
            {
                libraryName = managedLibrary.DisplayName;
                version = managedLibrary.Version;
                IProjectInfoObject projInfo = managedLibrary.ProjectInfo;
                if (projInfo != null && projInfo.ContainsValue("DocFormat"))
                {
                    string sDocFormat = projInfo.GetValue("DocFormat") as string;
                    if (!string.IsNullOrEmpty(sDocFormat))
                    {
                        // Both spellings are compared in upper case, so any casing is accepted;
                        // any other value leaves the format Unknown.
                        if (sDocFormat.ToUpperInvariant() == "RESTRUCTUREDTEXT" || sDocFormat.ToUpperInvariant() == "REST")
                        {
                            docFormat = DocFormat.RestructuredText;
                        }
                    }
                }
            }

            // One view instance is reused across calls and only recreated after it was dropped
            // below.
            if (_view == null)
            {
                _view = new DocumentationView();
            }
            
            DocumentationInfoMode documentationInfoMode = DocumentationInfoMode.Normal;

            // Only reStructuredText libraries with a known name go through the documentation
            // provider; all others use the plain view below.
            if (libraryName != null && docFormat == DocFormat.RestructuredText)
            {
                ILibraryDocumentationProvider provider = Common.LibraryDocumentationProvider;
                bool installedLib = false;
                Version maxVersion;
                Uri documentationUri = null;

                if (provider is ILibraryDocumentationProvider2)
                {
                    // This provider variant returns documentation for the library's own version,
                    // so the highest version is taken as that version.
                    documentationUri = ((ILibraryDocumentationProvider2)provider).TryGetLibraryDocumentationSpecificVersion(libraryName, objectGuid, out installedLib);
                    maxVersion = version;
                }
                else
                {
                    documentationUri = provider.TryGetLibraryDocumentation(libraryName, objectGuid, out installedLib, out maxVersion);
                }

                // && binds tighter than ||, so this is true when no highest version is known, or
                // when the library is not compiled and its version is at least the highest one.
                bool installedLibUpToDate = maxVersion != null && !compiledLib && maxVersion <= version || maxVersion == null;
                bool generateDocumentation = false;

                // An uncompiled library newer than any installed documentation, or with none
                // known, gets generated documentation on demand.
                if (!compiledLib && (maxVersion == null || maxVersion < version))
                {
                    generateDocumentation = true;
                    documentationInfoMode = DocumentationInfoMode.OnDemand;
                }
                else if (installedLib)
                {
                    if (documentationUri == null)
                    {
                        documentationInfoMode = DocumentationInfoMode.NoDocumentation;
                    }
                    else if (documentationUri.IsFile)
                    {
                        string filepath = documentationUri.LocalPath;

                        // A URI with a fragment keeps it in the path; cutting after ".html" leaves
                        // just the file to check, as "a.html#b" becomes "a.html".
                        if (!filepath.EndsWith(".html"))
                        {
                            int i = filepath.LastIndexOf(".html#");
                            if (i != -1)
                            {
                                // i + 5 is the length up to and including ".html".
                                filepath = filepath.Substring(0, i + 5);
                            }
                        }

                        if (!LongPathFile.Exists(filepath))
                        {
                            // A missing file is only generated when the installed library is not
                            // behind; otherwise the view reports that an update is impossible.
                            if(installedLibUpToDate)
                            {
                                generateDocumentation = true;
                                documentationInfoMode = DocumentationInfoMode.OnDemand;
                            }
                            else
                            {
                                documentationInfoMode = DocumentationInfoMode.UpdateImpossibleNewerLibrary;
                            }

                        }
                        else
                        {  
                            DateTime lastmodHtmlDocFile = LongPathFile.GetLastWriteTime(filepath);
                            DateTime lastmodLibraryMainFile = item.FileReference.LastModification;

                            // HTML older than the library file is stale and is regenerated when
                            // allowed; otherwise the existing file is shown in Normal mode.
                            if (DateTime.Compare(lastmodHtmlDocFile, lastmodLibraryMainFile) < 0 )
                            {
                                if (installedLibUpToDate)
                                {
                                    generateDocumentation = true;
                                    documentationInfoMode = DocumentationInfoMode.OnDemand;
                                }
                            }
                        }
                    }
                }
                else if (!compiledLib)
                {
                    // Not installed and not compiled: the view is on demand but starts without
                    // generating.
                    generateDocumentation = false;
                    documentationInfoMode = DocumentationInfoMode.OnDemand;
                }

                // show file uri                
                if(documentationInfoMode == DocumentationInfoMode.OnDemand)
                {
                    // use compiledLibId to access this lib with other version or compileversion
                    _view.InitializeOnDemand(maxVersion, libraryName, objectGuid, provider, bIsSystemLibrary, generateDocumentation, compiledLibId);
                }
                else
                {
                    _view.Initialize(documentationInfoMode, maxVersion, libraryName, objectGuid, documentationUri, bIsSystemLibrary);
                }
                // Without a browser the instance is dropped, so the next call builds a new view,
                // while this call still returns the current one.
                if (!_view.BrowserAvailable)
                {
                    DocumentationView currentView = _view;
                    _view = null;
                    return currentView;
                }
            }
            else
            {
                SignatureOrPropertyInfo info = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));
                if (info != null)
                {
                    Guid applicationObjectGuid = Common.GetApplicationOfLibMan(owner);

                    // Signatures and properties are shown from their own documentation, without
                    // the provider.
                    _view.Initialize(info, bIsSystemLibrary, applicationObjectGuid);
                }
                else
                {
                    string tmp;
                    bool tmpIsSystemLibrary;
                    // A library root is shown from its documentation property; the name and system
                    // flag come from the same call.
                    IDocumentationProperty docProp = Common.GetDocumentationProperty(nProjectHandle, objectGuid, out tmp, out tmpIsSystemLibrary);
                    _view.Initialize(docProp, tmp, tmpIsSystemLibrary, bIsSystemLibrary);
                }
            }

            return _view;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="DocumentationView" />.
        /// </summary>
        /// <param name="item">The item, which is opened in the editor.</param>
        /// <param name="nProjectHandle">The handle of the project, in which the object resides.</param>
        /// <param name="objectGuid">The guid of the signature.</param>
        public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            // Treat no further specified owner as a null reference
            return CreateView(item, nProjectHandle, objectGuid, null);
        }

        #endregion
    }
}
