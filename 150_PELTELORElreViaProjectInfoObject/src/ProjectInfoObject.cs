using System;
using System.Globalization;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
    /// <summary>
    /// Project-level object that stores the information values and owns the generated info POUs; it
    /// accepts no parent and no children, and AcceptsTopLevel lets at most one of its kind be added
    /// per project.
    /// </summary>
    [TypeGuid("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}")]
    [StorageVersion("3.3.0.0")]
    public class ProjectInfoObject :
       GenericObject2,
       IProjectInfoObject4
    {
        // ===== creation =====

        public ProjectInfoObject()
            : base()
        {
            // nothing to do here
        }

        #region incremental properties

        /// <summary>
        /// Backing table for every value, keyed by name; values are strings, IVersion, decimals,
        /// ints or booleans, and each generator below picks only the entries of the type it
        /// handles.
        /// </summary>
        [DefaultSerialization("Properties")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        private Hashtable _properties = new Hashtable();

        /// <summary>
        /// Removing a key also drops the cached key list so the next Keys read rebuilds it;
        /// removing a missing key does nothing to the table.
        /// </summary>
        public void RemoveValue(string stKey)
        {
            _properties.Remove(stKey);
            _cachedKeys = null;
        }

        /// <summary>
        /// "Project" always counts as present, because GetValue computes it from the project path
        /// rather than reading the table.
        /// </summary>
        public bool ContainsValue(string stKey)
        {
            return _properties.ContainsKey(stKey) || stKey == "Project";
        }

        // The well-known values, read under the keys of their names.
        string IProjectInfoObject.Title { get { return GetValue("Title") as string; } }
        /// <summary>
        /// Returns null when no "Version" entry exists or the stored value is not an IVersion; the
        /// three string properties below behave the same way for non-string values.
        /// </summary>
        IVersion IProjectInfoObject.Version { get { return GetValue("Version") as IVersion; } }
        string IProjectInfoObject.Company { get { return GetValue("Company") as string; } }
        string IProjectInfoObject.Author { get { return GetValue("Author") as string; } }
        string IProjectInfoObject.Description { get { return GetValue("Description") as string; } }

        /// <summary>
        /// Every key except "Project" is a plain table read; the Hashtable indexer yields null for
        /// a missing key, which callers treat as "no value".
        /// </summary>
        public object GetValue(string stKey)
        {
            // "Project" ignores any stored entry and is derived each time from the owning
            // project's file path, so the value follows a renamed or moved project.
            if (stKey == "Project")
            {
                // Falls back to an empty string when there is no meta object or no project matches
                // the handle.
                string pathAsProjectName = string.Empty;
                if (MetaObject != null)
                {
                    int projectHandle = MetaObject.ProjectHandle;
                    var project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
                    // Only the file name is kept: a project path ending in Plant.prj yields
                    // "Plant".
                    if (project != null) pathAsProjectName = System.IO.Path.GetFileNameWithoutExtension(project.Path);
                }

                return pathAsProjectName;
            }

            return _properties[stKey];
        }

        /// <summary>
        /// Adds or overwrites the entry; the cached key list is dropped because the set of keys may
        /// have grown.
        /// </summary>
        public void PutValue(string stKey, object value)
        {
            _properties[stKey] = value;
            _cachedKeys = null;
        }

        /// <summary>
        /// Sorted key list, rebuilt only after PutValue or RemoveValue invalidate it; the sort
        /// makes the branch order of the generated lookup functions stable.
        /// </summary>
        public string[] Keys
        {
            get
            {
                if (_cachedKeys == null)
                {
                    // The getter writes an empty "Project" entry into the table when none exists,
                    // so "Project" is always listed and the text lookups generated from Keys
                    // include a branch for the project name.
                    if (!_properties.ContainsKey("Project"))
                        _properties["Project"] = string.Empty;

                    // Sized from the count taken after the possible "Project" insert, so CopyTo
                    // fills the array exactly.
                    _cachedKeys = new string[_properties.Count];
                    _properties.Keys.CopyTo(_cachedKeys, 0);
                    Array.Sort<string>(_cachedKeys);
                }
                return _cachedKeys;
            }
        }

        /// <summary>
        /// Null means stale; set to null by every change to the table.
        /// </summary>
        private string[] _cachedKeys;

        #endregion

        #region information functions

        /// <summary>
        /// GUID of the generated GetCompany POU, and also the switch for the whole project set:
        /// GenerateProjectInfoFunctions reports true exactly when this field is not empty.
        /// </summary>
        [DefaultSerialization("GetCompanyGUID")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Ignore)]
        private Guid _getCompanyGuid = Guid.Empty;

        [DefaultSerialization("GetTitleGUID")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Ignore)]
        private Guid _getTitleGuid = Guid.Empty;

        [DefaultSerialization("GetVersionGUID")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Ignore)]
        private Guid _getVersionGuid = Guid.Empty;

        /// <summary>
        /// Project-set GUID fields stay Guid.Empty until RegenerateInfoFunction creates a GUID for
        /// them, and go back to empty when RemoveInfoFunction deletes the POU.
        /// </summary>
        [DefaultSerialization("GetTextPropertyGUID")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Ignore)]
        private Guid _getTextPropertyGuid = Guid.Empty;

        [DefaultSerialization("GetTextProperty2GUID")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Ignore)]
        private Guid _getTextProperty2Guid = Guid.Empty;

        [DefaultSerialization("GetNumberPropertyGUID")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Ignore)]
        private Guid _getNumberPropertyGuid = Guid.Empty;

        [DefaultSerialization("GetBooleanPropertyGUID")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Ignore)]
        private Guid _getBooleanPropertyGuid = Guid.Empty;

        [DefaultSerialization("GetVersionPropertyGUID")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Ignore)]
        private Guid _getVersionPropertyGuid = Guid.Empty;

        /// <summary>
        /// Library-set GUIDs are kept as strings, null meaning "not generated"; a non-null value
        /// here makes GenerateLibraryInfoFunctions report true.
        /// </summary>
        [DefaultSerialization("GetLibVersionGUID")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Ignore)]
        [StorageDefaultValue(null)]
        private string _getLibVersionGuid = null;

        [DefaultSerialization("GetLibVersionNumberGUID")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Ignore)]
        [StorageDefaultValue(null)]
        private string _getLibVersionNumberGuid = null;

        [DefaultSerialization("IsLibReleasedGUID")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Ignore)]
        [StorageDefaultValue(null)]
        private string _isLibReleasedGuid = null;

        /// <summary>
        /// Fixed GUIDs of the two folder nodes that hold the generated POUs, so the folders are
        /// found again by GUID rather than by name.
        /// </summary>
        private static readonly Guid GUID_PROJECTINFOFOLDEROBJECT = new Guid("{401DF53A-9A9A-46ed-A364-915901325EDA}");
        private static readonly Guid GUID_LIBRARYINFOFOLDEROBJECT = new Guid("{C8706B13-1F28-4097-8C35-C12AA6824251}");

        /// <summary>
        /// Alias of GenerateProjectInfoFunctions, read and written through it.
        /// </summary>
        public bool GeneratePropertyAccessorFunctions
        {
            get { return this.GenerateProjectInfoFunctions; }
            set { this.GenerateProjectInfoFunctions = value; }
        }

        /// <summary>
        /// Reading this checks only the company GUID. Setting true creates or updates all eight
        /// project functions, and setting false deletes them and then the empty folder.
        /// </summary>
        public bool GenerateProjectInfoFunctions
        {
            get { return _getCompanyGuid != Guid.Empty; }
            set
            {
                // Taken from ProjectHandle, which falls back to the primary project when no meta
                // object is attached.
                IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(ProjectHandle);
                try
                {
                    // Grouping every create, update or delete in one compound action lets the
                    // whole switch be undone as a single step.
                    undoManager.BeginCompoundAction(string.Empty);

                    if (value)
                    {
                        this.RegenerateProjectInfoFunctions();
                    }
                    else
                    {
                        this.RemoveProjectInfoFunctions();
                    }
                }
                finally
                {
                    // Runs even when regeneration or removal throws, so the compound action is
                    // always closed before the exception leaves the setter.
                    undoManager.EndCompoundAction();
                }
            }
        }

        /// <summary>
        /// Same pattern as the project switch but for the three library functions; the state is
        /// read from the GetLibVersion GUID string alone.
        /// </summary>
        public bool GenerateLibraryInfoFunctions
        {
            get { return _getLibVersionGuid != null; }
            set
            {
                IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(ProjectHandle);
                try
                {
                    undoManager.BeginCompoundAction(string.Empty);

                    if (value)
                    {
                        this.RegenerateLibraryInfoFunctions();
                    }
                    else
                    {
                        this.RemoveLibraryInfoFunctions();
                    }
                }
                finally
                {
                    undoManager.EndCompoundAction();
                }
            }
        }

        /// <summary>
        /// Each call records only the first failure in exception and carries on, so one bad POU
        /// does not stop the others being generated; the first failure is rethrown after all eight
        /// have run.
        /// </summary>
        private void RegenerateProjectInfoFunctions()
        {
            Exception exception = null;
            RegenerateInfoFunction(ref _getCompanyGuid, "GetCompany", GetCompanyDecl(), GetCompanyImpl(), FolderType.ProjectInformation, ref exception);
            RegenerateInfoFunction(ref _getTitleGuid, "GetTitle", GetTitleDecl(), GetTitleImpl(), FolderType.ProjectInformation, ref exception);
            RegenerateInfoFunction(ref _getVersionGuid, "GetVersion", GetVersionDecl(), GetVersionImpl(), FolderType.ProjectInformation, ref exception);
            RegenerateInfoFunction(ref _getTextPropertyGuid, "GetTextProperty", GetTextPropertyDecl(), GetTextPropertyImpl(), FolderType.ProjectInformation, ref exception);
            RegenerateInfoFunction(ref _getTextProperty2Guid, "GetTextProperty2", GetTextProperty2Decl(), GetTextProperty2Impl(), FolderType.ProjectInformation, ref exception);
            RegenerateInfoFunction(ref _getNumberPropertyGuid, "GetNumberProperty", GetNumberPropertyDecl(), GetNumberPropertyImpl(), FolderType.ProjectInformation, ref exception);
            RegenerateInfoFunction(ref _getBooleanPropertyGuid, "GetBooleanProperty", GetBooleanPropertyDecl(), GetBooleanPropertyImpl(), FolderType.ProjectInformation, ref exception);
            RegenerateInfoFunction(ref _getVersionPropertyGuid, "GetVersionProperty", GetVersionPropertyDecl(), GetVersionPropertyImpl(), FolderType.ProjectInformation, ref exception);

            // Throwing here, after all calls, means every GUID field that did get assigned is
            // kept.
            if (exception != null)
                throw exception;
        }

        /// <summary>
        /// Library counterpart of RegenerateProjectInfoFunctions; the bodies read "Version" and
        /// "Released" and go to the library folder.
        /// </summary>
        private void RegenerateLibraryInfoFunctions()
        {
            Exception exception = null;
            RegenerateInfoFunction(ref _getLibVersionGuid, "GetLibVersion", GetLibVersionDecl(), GetLibVersionImpl(), FolderType.LibraryInformation, ref exception);
            RegenerateInfoFunction(ref _getLibVersionNumberGuid, "GetLibVersionNumber", GetLibVersionNumberDecl(), GetLibVersionNumberImpl(), FolderType.LibraryInformation, ref exception);
            RegenerateInfoFunction(ref _isLibReleasedGuid, "IsLibReleased", IsLibReleasedDecl(), IsLibReleasedImpl(), FolderType.LibraryInformation, ref exception);

            if (exception != null)
                throw exception;
        }

        /// <summary>
        /// Lazy iterator over the GUIDs of all generated POUs of both sets; empty GUIDs are
        /// skipped, and a library GUID string that is null or does not parse is skipped as well.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Guid> RetrieveInfoFunctionGuids()
        {
            if (_getCompanyGuid != Guid.Empty)
                yield return _getCompanyGuid;

            if (_getTitleGuid != Guid.Empty)
                yield return _getTitleGuid;

            if (_getVersionGuid != Guid.Empty)
                yield return _getVersionGuid;

            if (_getTextPropertyGuid != Guid.Empty)
                yield return _getTextPropertyGuid;

            if (_getTextProperty2Guid != Guid.Empty)
                yield return _getTextProperty2Guid;

            if (_getNumberPropertyGuid != Guid.Empty)
                yield return _getNumberPropertyGuid;

            if (_getBooleanPropertyGuid != Guid.Empty)
                yield return _getBooleanPropertyGuid;

            if (_getVersionPropertyGuid != Guid.Empty)
                yield return _getVersionPropertyGuid;

            Guid libGuid;
            // One local holds each parsed library GUID in turn; each value is yielded before the
            // next TryParse overwrites it.
            if (_getLibVersionGuid != null && Guid.TryParse(_getLibVersionGuid, out libGuid))
                yield return libGuid;

            if (_getLibVersionNumberGuid != null && Guid.TryParse(_getLibVersionNumberGuid, out libGuid))
                yield return libGuid;

            if (_isLibReleasedGuid != null && Guid.TryParse(_isLibReleasedGuid, out libGuid))
                yield return libGuid;
        }

        /// <summary>
        /// Guid.Empty never matches, even if some field were empty; otherwise this is a linear
        /// search over the at most eleven stored GUIDs.
        /// </summary>
        public bool IsInfoFunction(Guid guid)
        {
            return guid != Guid.Empty && RetrieveInfoFunctionGuids().Any(g => g == guid);
        }

        public bool IsPropertyAccessor(Guid guid)
        {
            return this.IsInfoFunction(guid);
        }

        /// <summary>
        /// Creates the POU behind one info function or brings an existing one up to date. guid is
        /// both input and output: an empty value is replaced by a name-based GUID when possible,
        /// and the first exception is handed back through exception instead of being thrown.
        /// </summary>
        private void RegenerateInfoFunction(ref Guid guid, string stName, string stDecl, string stImpl, FolderType folderType, ref Exception exception)
        {
            // The previous flag value is saved so a nested call restores it rather than clearing
            // it.
            bool bOldProcessingState = s_bDuringImplicitModification;
            IMetaObject metaObject = null;

            int nProjectHandle = MetaObject.ProjectHandle;
            try
            {
                // While set, OnObjectRemoving and OnObjectModificationRequested let this code
                // change the protected POU.
                s_bDuringImplicitModification = true;
                
                if (guid == Guid.Empty)
                {
                    // A new GUID is assigned only when this info object is itself open for
                    // modification. Otherwise nothing is created, and the finally block still
                    // restores the flag.
                    if (this.MetaObject.IsToModify)
                    {
                        // The derived GUID depends only on this type's GUID and the function name,
                        // so regenerating after a removal gives the POU the same GUID again.
                        guid = this.CreateInfoPouGuidFor(stName);
                    }
                    else
                    {
                        return;
                    }
                }
                
                // A GUID can be stored while its object is missing, for example after the POU was
                // removed elsewhere; then the POU is built anew under the same GUID.
                if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
                {
                    IPOUObject pou = APEnvironment.CreatePOUObject();
                    ISTImplementationObject impl = APEnvironment.CreateSTImplementationObject();
                    // The declaration is written as text into the POU's interface, and the body
                    // into a freshly attached ST implementation.
                    ITextVarDeclObject itf = (ITextVarDeclObject)pou.Interface;
                    pou.Implementation = impl;
                    itf.TextDocument.Text = stDecl;
                    impl.TextDocument.Text = stImpl;

                    // Selects the folder from the set: project functions go under the project-info
                    // folder named after this object's display name, and library functions under
                    // the library-info folder with a localized name.
                    Guid projectInfoPouGuid = folderType == FolderType.ProjectInformation ? GUID_PROJECTINFOFOLDEROBJECT : GUID_LIBRARYINFOFOLDEROBJECT;
                    string projectInfoPouFolderName = (folderType == FolderType.ProjectInformation ? this.LocalizedDisplayName : APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibraryInformation"));

                    IProjectStructure projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle);
                    IPSNode nodeFolder = projectStructure.FindNode(projectInfoPouGuid, false);
                    // The folder is created on first use under its fixed GUID, so later calls find
                    // and reuse it.
                    if (nodeFolder == null)
                    {
                        IFolderObject folder = APEnvironment.CreateFolderObject();
                        nodeFolder = projectStructure.AddNode(projectInfoPouGuid, folder, projectInfoPouFolderName);
                    }

                    // Position -1 is passed for the new child node of the folder.
                    nodeFolder.AddNode(guid, pou, stName, -1);

                    // Reopened for modification after it was added so the build property can be
                    // attached; the finally block commits this instance.
                    metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guid);

                    IBuildProperty buildProperty = APEnvironment.CreateBuildProperty();
                    // The generated POUs get a build property with EnableSystemCall set.
                    buildProperty.EnableSystemCall = true;
                    metaObject.AddProperty(buildProperty);
                }
                else
                {
                    // Meta object already existing => simply update declaration and implementation if necessary

                    metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);

                    // Cheap read first; the object is opened for modification only when its text
                    // actually differs, so unchanged functions are not rewritten.
                    IPOUObject pou = metaObject.Object as IPOUObject;
                    ITextVarDeclObject itf = pou != null ? pou.Interface as ITextVarDeclObject : null;
                    ISTImplementationObject impl = pou != null ? pou.Implementation as ISTImplementationObject : null;
                    if (itf != null && impl != null)
                    {
                        if (itf.TextDocument.Text != stDecl || impl.TextDocument.Text != stImpl)
                        {
                            metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guid);

                            // The interface and implementation are fetched again from the editable
                            // instance, because the ones read above belong to the read-only copy.
                            pou = metaObject.Object as IPOUObject;
                            itf = pou != null ? pou.Interface as ITextVarDeclObject : null;
                            impl = pou != null ? pou.Implementation as ISTImplementationObject : null;

                            itf.TextDocument.Text = stDecl;
                            impl.TextDocument.Text = stImpl;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the first failure is kept; later ones from the sibling calls are dropped.
                if (exception == null)
                    exception = e;
            }
            finally
            {
                // Commits whatever was opened for modification, on success and also after a
                // failure part-way through.
                if (metaObject != null && metaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(metaObject, true, null);

                s_bDuringImplicitModification = bOldProcessingState;
            }
        }

        /// <summary>
        /// Name-based GUID (version 5 over SHA-1) with this type's TypeGuid as namespace: the same
        /// name always gives the same GUID.
        /// </summary>
        private Guid CreateInfoPouGuidFor(string stName)
        {
            return GuidHelper.CreateNameBasedGuid(TypeGuidAttribute.FromObject(this).Guid, stName, GuidHelper.UUIDVersion.FivePerSHA1);
        }

        /// <summary>
        /// String-field wrapper: a null or unparsable string counts as empty, and afterwards the
        /// field holds the resulting GUID in default string form, or null if none was assigned.
        /// </summary>
        private void RegenerateInfoFunction(ref string guidString, string stName, string stDecl, string stImpl, FolderType folderType, ref Exception exception)
        {
            Guid guid;
            if (guidString == null || !Guid.TryParse(guidString, out guid))
            {
                guid = Guid.Empty;
            }

            this.RegenerateInfoFunction(ref guid, stName, stDecl, stImpl, folderType, ref exception);

            if (guid != Guid.Empty)
            {
                guidString = guid.ToString();
            }
            else
            {
                guidString = null;
            }
        }

        /// <summary>
        /// Project getters: the name doubles as the function name and the assignment target in the
        /// body, and only the lookup variants take the stKey input.
        /// </summary>
        private string GetCompanyDecl()
        {
            return GetDecl("GetCompany", "WSTRING", false, true);
        }

        private string GetTitleDecl()
        {
            return GetDecl("GetTitle", "WSTRING", false, true);
        }

        private string GetVersionDecl()
        {
            return GetDecl("GetVersion", "VERSION", false, true);
        }

        private string GetTextPropertyDecl()
        {
            return GetDecl("GetTextProperty", "WSTRING", true, true);
        }

        private string GetTextProperty2Decl()
        {
            return GetDecl("GetTextProperty2", "POINTER TO WSTRING", true, true);
        }

        private string GetNumberPropertyDecl()
        {
            return GetDecl("GetNumberProperty", "DINT", true, true);
        }

        private string GetBooleanPropertyDecl()
        {
            return GetDecl("GetBooleanProperty", "BOOL", true, true);
        }

        private string GetVersionPropertyDecl()
        {
            return GetDecl("GetVersionProperty", "VERSION", true, true);
        }

        /// <summary>
        /// Library functions are declared without the attribute lines that the project functions
        /// get.
        /// </summary>
        private string GetLibVersionDecl()
        {
            return GetDecl("GetLibVersion", "VERSION", false, false);
        }

        private string GetLibVersionNumberDecl()
        {
            return GetDecl("GetLibVersionNumber", "DWORD", false, false);
        }

        private string IsLibReleasedDecl()
        {
            return GetDecl("IsLibReleased", "BOOL", false, false);
        }

        /// <summary>
        /// Picks the target folder and its name in RegenerateInfoFunction.
        /// </summary>
        private enum FolderType { LibraryInformation, ProjectInformation };

        /// <summary>
        /// Builds the function header as text. For GetTitle it yields a comment line, the two
        /// attribute lines, then "FUNCTION GetTitle : WSTRING", "VAR_INPUT", an indented blank line
        /// and "END_VAR"; with bKeyParam the indented line is "stKey: WSTRING;".
        /// </summary>
        private string GetDecl(string stName, string stType, bool bKeyParam, bool includeAttributes)
        {
            string attributes = string.Empty;
            if (includeAttributes)
            {
                // Doubled braces are literal braces in string.Format; the value written is 1 <<
                // 30, that is 1073741824.
                attributes = string.Format("{{attribute '{0}' := '{1}'}}\n",
                    PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                    1 << 30);
                attributes += "{attribute 'register_in_runtime'}\n";
            }

            return "// This function has been automatically generated from the project information.\n" +
                attributes +
                string.Format("FUNCTION {0} : {1}\nVAR_INPUT\n\t{2}\nEND_VAR",
                    stName,
                    stType,
                    bKeyParam ? "stKey: WSTRING;" : string.Empty);
        }

        /// <summary>
        /// Body is a single assignment of the escaped company string; a missing or non-string value
        /// gives "".
        /// </summary>
        private string GetCompanyImpl()
        {
            string stCompany = this.GetValue("Company") as string;
            if (stCompany == null)
                stCompany = string.Empty;

            return "GetCompany := \"" + EscapeWString(stCompany) + "\";\n";
        }

        private string GetTitleImpl()
        {
            string stTitle = this.GetValue("Title") as string;
            if (stTitle == null)
                stTitle = string.Empty;

            return "GetTitle := \"" + EscapeWString(stTitle) + "\";\n";
        }

        /// <summary>
        /// Copies the four parts of "Version" into the result structure, each cast to ushort and
        /// written with invariant digits; without a version every field is set to 0.
        /// </summary>
        private string GetVersionImpl()
        {
            StringBuilder result = new StringBuilder();
            IVersion version = this.GetValue("Version") as IVersion;
            if (version != null)
            {
                result.AppendFormat("GetVersion.uiMajor := {0};\n", ((ushort)version.Major).ToString(CultureInfo.InvariantCulture));
                result.AppendFormat("GetVersion.uiMinor := {0};\n", ((ushort)version.Minor).ToString(CultureInfo.InvariantCulture));
                result.AppendFormat("GetVersion.uiServicePack := {0};\n", ((ushort)version.Build).ToString(CultureInfo.InvariantCulture));
                result.AppendFormat("GetVersion.uiPatch := {0};\n", ((ushort)version.Revision).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                result.Append("GetVersion.uiMajor := 0;\n");
                result.Append("GetVersion.uiMinor := 0;\n");
                result.Append("GetVersion.uiServicePack := 0;\n");
                result.Append("GetVersion.uiPatch := 0;\n");
            }
            return result.ToString();
        }

        /// <summary>
        /// Emits an IF/ELSIF chain over the sorted keys for string values only. For keys Author="A"
        /// and Project the result is IF stKey = "Author" THEN GetTextProperty := "A"; ELSIF stKey =
        /// "Project" THEN the project file name; ELSE GetTextProperty := ""; END_IF.
        /// </summary>
        private string GetTextPropertyImpl()
        {
            string[] saKeys = this.Keys;
            System.Diagnostics.Debug.Assert(saKeys != null);

            StringBuilder result = new StringBuilder();
            bool bIfClause = false;
            foreach (string key in saKeys)
            {
                string val = this.GetValue(key) as string;
                if (val != null)
                {
                    // The first matching key opens with IF and every later one with ELSIF;
                    // bIfClause tracks whether a branch has been written yet.
                    result.AppendFormat("{0} stKey = \"{1}\" THEN\n", bIfClause ? "ELSIF" : "IF", EscapeWString(key));
                    result.AppendFormat("\tGetTextProperty := \"{0}\";\n", EscapeWString(val));
                    bIfClause = true;
                }
            }
            // With no string value at all, the body is only the default assignment to "" and no IF
            // block.
            if (bIfClause)
                result.Append("ELSE\n\t");

            result.Append("GetTextProperty := \"\";\n");
            if (bIfClause)
                result.Append("END_IF\n");

            return result.ToString();
        }

        /// <summary>
        /// Same chain as GetTextPropertyImpl, but each branch returns ADR of the literal, matching
        /// the POINTER TO WSTRING return type.
        /// </summary>
        private string GetTextProperty2Impl()
        {
            string[] saKeys = this.Keys;
            System.Diagnostics.Debug.Assert(saKeys != null);

            StringBuilder result = new StringBuilder();
            bool bIfClause = false;
            foreach (string key in saKeys)
            {
                string val = this.GetValue(key) as string;
                if (val != null)
                {
                    result.AppendFormat("{0} stKey = \"{1}\" THEN\n", bIfClause ? "ELSIF" : "IF", EscapeWString(key));
                    result.AppendFormat("\tGetTextProperty2 := ADR(\"{0}\");\n", EscapeWString(val));
                    bIfClause = true;
                }
            }
            if (bIfClause)
                result.Append("ELSE\n\t");

            result.Append("GetTextProperty2 := ADR(\"\");\n");
            if (bIfClause)
                result.Append("END_IF\n");

            return result.ToString();
        }

        /// <summary>
        /// Lookup over numeric values: ints are used as they are, decimals are rounded to int, and
        /// other types are skipped so they never get a branch.
        /// </summary>
        private string GetNumberPropertyImpl()
        {
            string[] saKeys = this.Keys;
            System.Diagnostics.Debug.Assert(saKeys != null);

            StringBuilder result = new StringBuilder();
            bool bIfClause = false;
            foreach (string key in saKeys)
            {
                object value = this.GetValue(key);
                if (value != null)
                {
                    int nValue;
                    if (value is System.Decimal)
                    {
                        // Math.Round on a decimal rounds halves to even (2.5 gives 2, 3.5 gives
                        // 4); a decimal outside the int range makes the cast throw
                        // OverflowException.
                        nValue = (int)Math.Round((Decimal)value);
                    }
                    else if (value is System.Int32)
                    {
                        nValue = (int)value;
                    }
                    else
                    {
                        continue;
                    }

                    // Keys are inserted here without EscapeWString, unlike the string lookups.
                    result.AppendFormat("{0} stKey = \"{1}\" THEN\n", bIfClause ? "ELSIF" : "IF", key);
                    result.AppendFormat("\tGetNumberProperty := {0};\n", nValue.ToString(CultureInfo.InvariantCulture));
                    bIfClause = true;
                }
            }
            if (bIfClause)
                result.Append("ELSE\n\t");

            result.Append("GetNumberProperty := 0;\n");
            if (bIfClause)
                result.Append("END_IF\n");

            return result.ToString();
        }

        /// <summary>
        /// Lookup over boolean values only, written as TRUE or FALSE, with FALSE for any other key;
        /// this chain ends with END_IF and no line break.
        /// </summary>
        private string GetBooleanPropertyImpl()
        {
            string[] saKeys = this.Keys;
            System.Diagnostics.Debug.Assert(saKeys != null);

            StringBuilder result = new StringBuilder();
            bool bIfClause = false;
            foreach (string key in saKeys)
            {
                object val = this.GetValue(key);
                if (val != null && val is Boolean)
                {
                    result.AppendFormat("{0} stKey = \"{1}\" THEN\n", bIfClause ? "ELSIF" : "IF", key);
                    result.AppendFormat("\tGetBooleanProperty := {0};\n", (bool)val ? "TRUE" : "FALSE");
                    bIfClause = true;
                }
            }
            if (bIfClause)
                result.Append("ELSE\n\t");

            result.Append("GetBooleanProperty := FALSE;\n");
            if (bIfClause)
                result.Append("END_IF");

            return result.ToString();
        }

        /// <summary>
        /// Lookup over IVersion values: each branch sets the four fields, and the fallback sets all
        /// four to 0, either inside ELSE or unconditionally when no version value exists.
        /// </summary>
        private string GetVersionPropertyImpl()
        {
            string[] saKeys = this.Keys;
            System.Diagnostics.Debug.Assert(saKeys != null);

            StringBuilder result = new StringBuilder();
            bool bIfClause = false;
            foreach (string key in saKeys)
            {
                IVersion val = this.GetValue(key) as IVersion;
                if (val != null)
                {
                    result.AppendFormat("{0} stKey = \"{1}\" THEN\n", bIfClause ? "ELSIF" : "IF", key);
                    result.AppendFormat("\tGetVersionProperty.uiMajor := {0};\n", ((ushort)val.Major).ToString(CultureInfo.InvariantCulture));
                    result.AppendFormat("\tGetVersionProperty.uiMinor := {0};\n", ((ushort)val.Minor).ToString(CultureInfo.InvariantCulture));
                    result.AppendFormat("\tGetVersionProperty.uiServicePack := {0};\n", ((ushort)val.Build).ToString(CultureInfo.InvariantCulture));
                    result.AppendFormat("\tGetVersionProperty.uiPatch := {0};\n", ((ushort)val.Revision).ToString(CultureInfo.InvariantCulture));
                    bIfClause = true;
                }
            }
            if (bIfClause)
            {
                result.Append("ELSE\n");
                result.Append("\tGetVersionProperty.uiMajor := 0;\n");
                result.Append("\tGetVersionProperty.uiMinor := 0;\n");
                result.Append("\tGetVersionProperty.uiServicePack := 0;\n");
                result.Append("\tGetVersionProperty.uiPatch := 0;\n");
                result.Append("END_IF");
            }
            else
            {
                result.Append("\tGetVersionProperty.uiMajor := 0;\n");
                result.Append("\tGetVersionProperty.uiMinor := 0;\n");
                result.Append("\tGetVersionProperty.uiServicePack := 0;\n");
                result.Append("\tGetVersionProperty.uiPatch := 0;\n");
            }

            return result.ToString();
        }

        /// <summary>
        /// Same body as GetVersionImpl, assigning to GetLibVersion instead.
        /// </summary>
        private string GetLibVersionImpl()
        {
            StringBuilder result = new StringBuilder();
            IVersion version = this.GetValue("Version") as IVersion;
            if (version != null)
            {
                result.AppendFormat("GetLibVersion.uiMajor := {0};\n", ((ushort)version.Major).ToString(CultureInfo.InvariantCulture));
                result.AppendFormat("GetLibVersion.uiMinor := {0};\n", ((ushort)version.Minor).ToString(CultureInfo.InvariantCulture));
                result.AppendFormat("GetLibVersion.uiServicePack := {0};\n", ((ushort)version.Build).ToString(CultureInfo.InvariantCulture));
                result.AppendFormat("GetLibVersion.uiPatch := {0};\n", ((ushort)version.Revision).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                result.Append("GetLibVersion.uiMajor := 0;\n");
                result.Append("GetLibVersion.uiMinor := 0;\n");
                result.Append("GetLibVersion.uiServicePack := 0;\n");
                result.Append("GetLibVersion.uiPatch := 0;\n");
            }
            return result.ToString();
        }

        private string GetLibVersionNumberImpl()
        {
            var version = this.GetValue("Version") as IVersion;
            uint v = 0;
            if (version != null)
            {
                v = (((uint)(byte)version.Major) << 24) +
                    (((uint)(byte)version.Minor) << 16) +
                    (((uint)(byte)version.Build) << 8) +
                    (((uint)(byte)version.Revision));
            }

            return "GetLibVersionNumber := " + v.ToString(CultureInfo.InvariantCulture) + ";\n";
        }

        /// <summary>
        /// Only a stored boolean counts; a missing "Released" or any other type gives FALSE.
        /// </summary>
        private string IsLibReleasedImpl()
        {
            var released = this.GetValue("Released");
            bool isReleased = released is bool ? (bool)released : false;

            return "IsLibReleased := " + (isReleased ? "TRUE" : "FALSE") + ";\n";
        }

        /// <summary>
        /// Deletes the eight project POUs, collecting the first failure as Regenerate does; if any
        /// failed, the exception is thrown before the folder cleanup runs.
        /// </summary>
        private void RemoveProjectInfoFunctions()
        {
            Exception exception = null;
            RemoveInfoFunction(ref _getCompanyGuid, ref exception);
            RemoveInfoFunction(ref _getTitleGuid, ref exception);
            RemoveInfoFunction(ref _getVersionGuid, ref exception);
            RemoveInfoFunction(ref _getTextPropertyGuid, ref exception);
            RemoveInfoFunction(ref _getTextProperty2Guid, ref exception);
            RemoveInfoFunction(ref _getNumberPropertyGuid, ref exception);
            RemoveInfoFunction(ref _getBooleanPropertyGuid, ref exception);
            RemoveInfoFunction(ref _getVersionPropertyGuid, ref exception);

            if (exception != null)
                throw exception;

            // remove parent folder as well (if it is empty)
            IProjectStructure projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(ProjectHandle);
            IPSNode nodeFolder = projectStructure.FindNode(GUID_PROJECTINFOFOLDEROBJECT, false);
            // The folder goes only when it exists and reports zero children, so nodes placed there
            // by users keep it in place.
            if (nodeFolder != null)
            {
                IPSNode[] children = nodeFolder.GetNodes();
                if (children != null && children.Length == 0)
                {
                    projectStructure.RemoveNodes(new IPSNode[] { nodeFolder });
                }
            }
        }

        /// <summary>
        /// Library counterpart of RemoveProjectInfoFunctions, cleaning up the library folder.
        /// </summary>
        private void RemoveLibraryInfoFunctions()
        {
            Exception exception = null;
            RemoveInfoFunction(ref _getLibVersionGuid, ref exception);
            RemoveInfoFunction(ref _getLibVersionNumberGuid, ref exception);
            RemoveInfoFunction(ref _isLibReleasedGuid, ref exception);

            if (exception != null)
                throw exception;

            // remove parent folder as well (if it is empty)
            IProjectStructure projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(ProjectHandle);
            IPSNode nodeFolder = projectStructure.FindNode(GUID_LIBRARYINFOFOLDEROBJECT, false);
            if (nodeFolder != null)
            {
                IPSNode[] children = nodeFolder.GetNodes();
                if (children != null && children.Length == 0)
                {
                    projectStructure.RemoveNodes(new IPSNode[] { nodeFolder });
                }
            }
        }

        /// <summary>
        /// Deletes one POU with the flag set so OnObjectRemoving does not cancel it. The GUID is
        /// cleared only when the object existed; otherwise the field keeps its value.
        /// </summary>
        private void RemoveInfoFunction(ref Guid guid, ref Exception exception)
        {
            try
            {
                s_bDuringImplicitModification = true;

                int nProjectHandle = MetaObject.ProjectHandle;
                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
                {
                    APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, guid);
                    guid = Guid.Empty;
                }
            }
            catch (Exception ex)
            {
                if (exception == null)
                    exception = ex;
            }
            finally
            {
                // Clears the flag rather than restoring an earlier value.
                s_bDuringImplicitModification = false;
            }
        }

        /// <summary>
        /// String-field wrapper with the same conversion as the Regenerate overload; after a
        /// successful delete the field becomes null.
        /// </summary>
        private void RemoveInfoFunction(ref string guidString, ref Exception exception)
        {
            Guid guid;
            if (guidString == null || !Guid.TryParse(guidString, out guid))
            {
                guid = Guid.Empty;
            }

            this.RemoveInfoFunction(ref guid, ref exception);

            if (guid != Guid.Empty)
            {
                guidString = guid.ToString();
            }
            else
            {
                guidString = null;
            }
        }

        /// <summary>
        /// Static check used by the event handlers, which know only a project handle and an object
        /// GUID: it finds the project's info object and tests the GUID against its stored function
        /// GUIDs.
        /// </summary>
        internal static bool IsInfoFunction(int nProjectHandle, Guid objectGuid)
        {
            IObjectManager objectManager = APEnvironment.ObjectMgr;
            Guid projectInfoObjectGuid = GetProjectInfoObject(nProjectHandle);
            // Also guards a cached GUID whose object no longer exists.
            if (projectInfoObjectGuid == Guid.Empty || !objectManager.ExistsObject(nProjectHandle, projectInfoObjectGuid))
            {
                return false;
            }

            IMetaObject metaObject = objectManager.GetObjectToRead(nProjectHandle, projectInfoObjectGuid);
            ProjectInfoObject pio = metaObject.Object as ProjectInfoObject;
            if (pio == null)
            {
                return false;
            }

            return pio.RetrieveInfoFunctionGuids().Any(g => g == objectGuid);
        }

        /// <summary>
        /// Maps project handle to the GUID of that project's info object; only hits are cached, so
        /// a project without one is scanned again on each call.
        /// </summary>
        private static Dictionary<int, Guid> s_projectInfoObjects = new Dictionary<int, Guid>();
        private static Guid GetProjectInfoObject(int nProjectHandle)
        {
            if (s_projectInfoObjects.ContainsKey(nProjectHandle))
            {
                return s_projectInfoObjects[nProjectHandle];
            }

            IObjectManager objectManager = APEnvironment.ObjectMgr;

            // Linear scan over all objects in the project; the first whose stub type is
            // ProjectInfoObject or a subclass wins.
            foreach (Guid childObjectGuid in objectManager.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub objectStub = objectManager.GetMetaObjectStub(nProjectHandle, childObjectGuid);
                if (typeof(ProjectInfoObject).IsAssignableFrom(objectStub.ObjectType))
                {
                    s_projectInfoObjects[nProjectHandle] = childObjectGuid;
                    return childObjectGuid;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Escapes for a quoted WSTRING literal: "$" becomes "$$", then a double quote becomes "$"
        /// followed by the quote. Dollars must go first, or the "$" added before each quote would
        /// be doubled too; a"b$ becomes a$"b$$.
        /// </summary>
        private static string EscapeWString(string st)
        {
            System.Diagnostics.Debug.Assert(st != null);

            // escape dollar sign
            st = st.Replace("$", "$$");

            // escape double quote
            return st.Replace("\"", "$\"");
        }
        #endregion

        #region IGenericObject2 Member

        /// <summary>
        /// Returns -1 when a parent is given, 1 when any child is given, and 0 for neither.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (parentObject != null)
            {
                return -1;
            }
            if (childObjects != null && childObjects.Length > 0)
            {
                return 1;
            }
            return 0;
        }

        public bool CanRename
        {
            get
            {
                return false;
            }
        }

        public bool AcceptsChildObject(System.Type childObjectType)
        {
            return false;
        }

        public System.Guid Namespace
        {
            get
            {
                return Guid.Empty;
            }
        }

        public void HandleRenamed()
        {
        }

        public string GetPositionText(System.Int64 nPosition)
        {
            return null;
        }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject
        {
            get
            {
                return _metaObject;
            }
            set
            {
                _metaObject = value;
            }
        }

        public bool CheckName(string stName)
        {
            return false;
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        public System.String GetContentString(ref Int64 nPosition, ref Int32 nLength, bool bWord)
        {
            return null;
        }

        #endregion

        #region IObject2 Member

        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject == null;
        }

        #endregion

        private IMetaObject _metaObject;

        #region project info specific event handlers
        static private bool s_bDuringImplicitModification = false;
        /// <summary>
        /// Runs once, on first use of the type, and hooks the object manager events for every
        /// project. If a primary project is already open, its PathChanged is hooked at once, since
        /// PrimaryProjectSwitched will not fire for it.
        /// </summary>
        static ProjectInfoObject()
        {
            APEnvironment.ObjectMgr.ObjectRemoving += OnObjectRemoving;
            APEnvironment.ObjectMgr.ObjectRenaming += OnObjectRenaming;
            APEnvironment.ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;

            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                OnPrimaryProjectSwitched(null, APEnvironment.Engine.Projects.PrimaryProject);
            }
        }

        /// <summary>
        /// Guards removals: the info object itself can never be removed, and a generated POU only
        /// while the flag is set.
        /// </summary>
        private static void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            if (e == null) { throw new System.ArgumentNullException("e"); }

            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            System.Diagnostics.Debug.Assert(stub != null);
            if (typeof(ProjectInfoObject).IsAssignableFrom(stub.ObjectType))
            {
                e.Cancel(new CannotRemoveProjectInfoObjectException());
                return;
            }
            

            // Non-POU objects are let through before the costlier info-function lookup.
            if (!typeof(IPOUObject).IsAssignableFrom(stub.ObjectType))
            {
                return;
            }

            if (!s_bDuringImplicitModification && IsInfoFunction(e.ProjectHandle, e.ObjectGuid))
            {
                e.Cancel(new CannotRemovePropertyAccessorFunctionException());
            }
        }

        /// <summary>
        /// Renaming a generated POU is refused with no flag check, so even regeneration cannot
        /// rename one.
        /// </summary>
        private static void OnObjectRenaming(object sender, ObjectRenamingEventArgs e)
        {
            if (e == null) { throw new System.ArgumentNullException("e"); }

            if (IsInfoFunction(e.ProjectHandle, e.ObjectGuid))
            {
                e.Cancel(new CannotRenamePropertyAccessorFunctionException());
            }
        }

        /// <summary>
        /// Refuses edits to generated POUs unless the edit comes from regeneration (flag set);
        /// non-POU objects and IGenerateableObject types are let through first.
        /// </summary>
        private static void OnObjectModificationRequested(object sender, ObjectCancelEventArgs e)
        {
            if (e == null) { throw new System.ArgumentNullException("e"); }

            if (s_bDuringImplicitModification) { return; }

            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (!typeof(IPOUObject).IsAssignableFrom(stub.ObjectType))
            {
                return;
            }

            if (typeof(IGenerateableObject).IsAssignableFrom(stub.ObjectType))
            {
                return;
            }

            if (IsInfoFunction(e.ProjectHandle, e.ObjectGuid))
            {
                e.Cancel(new CannotModifyPropertyAccessorFunctionException());
            }
        }

        /// <summary>
        /// After any change to an info object, the enabled sets are regenerated so the generated
        /// POU bodies follow the new values.
        /// </summary>
        private static void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (e == null) { throw new System.ArgumentNullException("e"); }

            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (!typeof(IProjectInfoObject).IsAssignableFrom(stub.ObjectType))
            {
                return;
            }

            // The object is read fresh from the object manager, so regeneration sees the values
            // just stored.
            ProjectInfoObject projectInfoObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as ProjectInfoObject;
            if (projectInfoObject == null)
            {
                return;
            }

            SafeRegenerateInfoFunctions(projectInfoObject);
        }

        /// <summary>
        /// Moves the PathChanged subscription from the old primary project to the new one, so at
        /// most the current primary project is watched.
        /// </summary>
        private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (oldProject != null)
            {
                oldProject.PathChanged -= OnPrimaryProjectPathChanged;
            }
            if (newProject != null)
            {
                newProject.PathChanged += OnPrimaryProjectPathChanged;
            }
        }

        /// <summary>
        /// The "Project" value comes from the project file name, so a path change regenerates the
        /// functions of every info object in that project.
        /// </summary>
        private static void OnPrimaryProjectPathChanged(IProject project)
        {
            foreach (Guid childGuid in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, childGuid);
                if (!typeof(IProjectInfoObject).IsAssignableFrom(stub.ObjectType))
                {
                    continue;
                }

                ProjectInfoObject projectInfoObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, childGuid).Object as ProjectInfoObject;
                if (projectInfoObject == null)
                {
                    continue;
                }

                try
                {
                    SafeRegenerateInfoFunctions(projectInfoObject);
                }
                catch (Exception e)
                {
                    // Reported through the message service rather than thrown, so the path change
                    // itself is not disturbed.
                    APEnvironment.MessageService.Error(
                        "Regeneration of project info pous failed: " + e.Message, "RegenProjectInfoPOUsFailed");
                }
            }
        }
        #endregion

        #region IGenericObject implementation
        public string LocalizedDisplayName
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectInfoObject_Name"); }
        }

        /// <summary>
        /// False as soon as any info object is found, which keeps a project to a single one added
        /// at top level.
        /// </summary>
        public bool AcceptsTopLevel(int nProjectHandle)
        {
            foreach (Guid childGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, childGuid);
                if (typeof(IProjectInfoObject).IsAssignableFrom(stub.ObjectType))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Regenerates only the sets already switched on, library first, and swallows every
        /// exception so event handlers never fail on regeneration.
        /// </summary>
        private static void SafeRegenerateInfoFunctions(ProjectInfoObject pio)
        {
            if (pio == null)
                return;

            if (pio.GenerateLibraryInfoFunctions)
            {
                try
                {
                    pio.RegenerateLibraryInfoFunctions();
                }
                catch { }
            }
            if (pio.GenerateProjectInfoFunctions)
            {
                try
                {
                    pio.RegenerateProjectInfoFunctions();
                }
                catch { }
            }
        }

        private int ProjectHandle
        {
            get
            {
                IMetaObject metaObject = _metaObject;
                // Meta object's handle when attached; otherwise the primary project's handle, or
                // -1 when no primary project is open.
                return metaObject != null ? metaObject.ProjectHandle : APEnvironment.Engine.Projects.PrimaryProject?.Handle ?? -1;
            }
        }

        public override string[] GetSerializableValueNames(IArchiveVersionInfo info, IArchiveReporter reporter)
        {
            var result = base.GetSerializableValueNames(info, reporter);

            if (info.GetTargetVersion(this) < new Version(3, 5, 9, 0))
            {
                result = result.Except(new[] { "GetTextProperty2GUID" }).ToArray();
            }

            return result;
        }
    }
}
