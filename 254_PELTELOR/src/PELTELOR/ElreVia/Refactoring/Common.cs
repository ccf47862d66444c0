/*
 * Gathers shared helpers for the refactoring code. It holds lazily created singletons for
 * operation factories, configuration and helpers, and typed accessors that cast environment
 * services to newer interfaces. It also finds and caches, by type, the external supporter for a
 * refactoring operation or for line-number mapping on an object. Line-number lookup asks the
 * object itself, then the cache, then the external supporters, and last resolves each embedded
 * object separately, bundling the results into an EmbeddedObjectSupporter. Other helpers resolve
 * object paths and application GUIDs from signatures, check online state, open an editor at an
 * unresolved cross-reference and read the current identifier selection. All state is static, and
 * the type caches are plain dictionaries that are filled on first use and never cleared here.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectCompare;
using System.Collections.ObjectModel;
using System.Linq;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring.Properties;
using PELTELOR.ElreVia.UserManagement;
using System.Windows.Forms;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Static holder, so every cache below is shared by all callers for the lifetime of the
    /// application domain.
    /// </summary>
    internal static class Common
    {
        #region RefactoringPlugIn

        /// <summary>
        /// Each Lazy builds its value on the first read of its property and returns that same
        /// instance afterwards; the default Lazy constructor calls the type's parameterless
        /// constructor and is thread-safe by default.
        /// </summary>
        private static readonly Lazy<OperationFactories> s_LazyOperationFactories = new Lazy<OperationFactories>();
        private static readonly Lazy<RefactoringConfiguration> s_LazyRefactoringConfiguration = new Lazy<RefactoringConfiguration>();
        private static readonly Lazy<RefactoringHelper> s_LazyRefactoringHelper = new Lazy<RefactoringHelper>();
        private static readonly Lazy<AutomaticRefactoringHelper> s_LazyAutomaticRefactoringHelper = new Lazy<AutomaticRefactoringHelper>();
        /// <summary>
        /// The cast uses as, so the value is null when PreCompileUtils does not implement
        /// IPreCompileUtilities7, and Lazy keeps returning that null.
        /// </summary>
        private static readonly Lazy<IPreCompileUtilities7> s_precompileUtilities7 = new Lazy<IPreCompileUtilities7>(() => (APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities7));

        internal const string ERROR_MARKER = "_REFACTOR_";

        /// <summary>
        /// Factories, Helper, AutomaticRefactoringHelper and Configuration expose the lazy
        /// instances only through their interfaces.
        /// </summary>
        internal static IRefactoringFactories5 Factories { get { return s_LazyOperationFactories.Value; } }

        internal static IRefactoringHelper3 Helper { get { return s_LazyRefactoringHelper.Value; } }

        internal static IAutomaticRefactoringHelper3 AutomaticRefactoringHelper { get { return s_LazyAutomaticRefactoringHelper.Value; } }

        internal static IRefactoringConfiguration Configuration { get { return s_LazyRefactoringConfiguration.Value; } }
        #endregion

        /// <summary>
        /// Gets the projects.
        /// </summary>
        internal static IProjects5 Projects
        {
            // Direct cast, so a project collection without IProjects5 throws InvalidCastException
            // instead of yielding null.
            get { return ((IProjects5)APEnvironment.Engine.Projects); }
        }

        /// <summary>
        /// Provides the PrecompileUtilities7 for the application context
        /// </summary>
        internal static IPreCompileUtilities7 PreCompileUtilities7
        {
            get
            {
                return s_precompileUtilities7.Value;
            }
        }

        /// <summary>
        /// Provides the project structure for a project represented by the given handle.
        /// </summary>
        /// <param name="nHandle">The handle.</param>
        /// <returns></returns>
        internal static IProjectStructure6 GetProjectStructure(int nHandle)
        {
            // Like GetUndoManager, this casts directly, so a result from the object manager that
            // lacks the newer interface throws.
            return (IProjectStructure6)(APEnvironment.ObjectMgr.GetProjectStructure(nHandle));
        }

        /// <summary>
        /// Provides the undo manager for a project represented by the given handle.
        /// </summary>
        /// <param name="nHandle">The handle.</param>
        /// <returns></returns>
        internal static IUndoManager5 GetUndoManager(int nHandle)
        {
            return (IUndoManager5)(APEnvironment.ObjectMgr.GetUndoManager(nHandle));
        }

        #region ProjectDifference

        /// <summary>
        /// Creates a new tree diff view.
        /// </summary>
        internal static ITreeDiffView CreateTreeDiffView()
        {
            return (ITreeDiffView)APEnvironment.TreeDiffViewFactory.Create();
        }

        #endregion

        /// <summary>
        /// Gets all available ImplementationObjectFactories, which are not IRequireState.
        /// Singleton to improve performance.
        /// </summary>
        /// <returns>Read-only collection of IImplementationObjectFactory without IRequireState.</returns>
        internal static readonly Lazy<ReadOnlyCollection<IImplementationObjectFactory>> SuitableImplementationObjectFactories =
            new Lazy<ReadOnlyCollection<IImplementationObjectFactory>>(FilterFactories);

        /// <summary>
        /// Keeps factories that don't implement IRequiresState; of those implementing
        /// IImplementationObjectFactory2, only ones reporting IsAvailable survive, while plain
        /// factories pass. ToArray takes a snapshot, and since the Lazy runs this once,
        /// availability that changes later is not seen.
        /// </summary>
        private static ReadOnlyCollection<IImplementationObjectFactory> FilterFactories()
        {
            return new ReadOnlyCollection<IImplementationObjectFactory>(
                APEnvironment.ImplementationObjectFactories.Where(factory => !(factory is IRequiresState)
                        && (!(factory is IImplementationObjectFactory2) || ((factory as IImplementationObjectFactory2).IsAvailable))).ToArray());
        }

        /// <summary>
        /// Checks the identifier, if it is a valid IEC identifier.
        /// </summary>
        /// <param name="stName">Name to be checked to be identifier with scanner.</param>
        /// <returns>Boolean value true meaning the name is an valid IEC identifier.</returns>
        /// <see cref="IScanner.Match(TokenType, bool, out IToken)"/>
        internal static bool IsValidIecIdentifier(string stName)
        {
            // Null, empty and whitespace-only names are rejected before a scanner is created. For
            // "Motor1" a match of 6 characters equals the length and passes; if the scanner
            // stopped after 5, the name would be rejected.
            if (string.IsNullOrWhiteSpace(stName)) return false;

            IToken token = null;

            // The name counts as valid when the scanner matches an identifier token covering the
            // whole name; the return value is the length matched.
            return APEnvironment.LanguageModelMgr.CreateScanner(stName, true, true, true, true)
                .Match(TokenType.Identifier, true, out token) == stName.Length;
        }

        /// <summary>
        /// Displays the difference between project and its snapshot in the diff view.
        /// </summary>
        /// <param name="diffView">The diff view.</param>
        /// <param name="nPrimaryProject">The primary project's shandle.</param>
        /// <param name="nSnapshotProject">The snapshot project's shandle.</param>
        /// <param name="assumeEqualCallback">The delegate to assume equal.</param>
        /// <param name="markAsFailureCallback">The delegate to mark as failure.</param>
        internal static void DisplayTwoProjects(this ITreeDiffView diffView, int nPrimaryProject, int nSnapshotProject, AssumeEqualDelegate assumeEqualCallback, AssumeFailureDelegate markAsFailureCallback)
        {
            // The primary project fills the column titled as original and the snapshot fills the
            // one titled as refactored, so refactoring results appear as changes against the
            // original.
            var primaryProject = diffView.CreateCompareProject(nPrimaryProject, Resources.ColumnTitle_Original, false, false);
            var snapshotProject = diffView.CreateCompareProject(nSnapshotProject, Resources.ColumnTitle_Refactored, false, false);

            var projectDiffOptions = diffView.CreateProjectDiffOptions();
            // Both callbacks are handed through unchanged; the diff view decides when to invoke
            // them.
            projectDiffOptions.AssumeEqualCallback = assumeEqualCallback;
            projectDiffOptions.MarkAsFailureCallback = markAsFailureCallback;
            projectDiffOptions.CollapseRenames = true;

            diffView.DisplayTwoProjects(primaryProject, snapshotProject, projectDiffOptions);
        }

        /// <summary>
        /// Convenience overload: reads the object type and embedded types from the stub and uses
        /// the cached lookup below.
        /// </summary>
        internal static bool FindExternalRefactoringSupporterFor(Type operation, IMetaObjectStub mos, out ISupportExternalRefactoring supporter)
        {
            Type objectType = mos.ObjectType;
            Type[] embeddedTypes = mos.EmbeddedObjectTypes;
            return FindExternalRefactoringSupporterFor(operation, objectType, embeddedTypes, out supporter);
        }

        /// <summary>
        /// Caches only successful lookups, keyed by operation, object type and embedded types; a
        /// combination with no supporter is rescanned on every call.
        /// </summary>
        private static readonly Dictionary<ElreviaObjectComparerKey<CompareableType>, ISupportExternalRefactoring>
            s_ExternalRefactoringSupportersByTypes =
                new Dictionary<ElreviaObjectComparerKey<CompareableType>, ISupportExternalRefactoring>();

        internal static bool FindExternalRefactoringSupporterFor(Type operation, Type objectType, Type[] embeddedTypes, out ISupportExternalRefactoring supporter)
        {
            var key = new ElreviaObjectComparerKey<CompareableType>((PELTELOR.ElreVia.Utilities.CompareableType)operation, objectType, embeddedTypes);
            if (s_ExternalRefactoringSupportersByTypes.TryGetValue(key, out supporter))
            {
                return true;
            }

            // Supporters are asked in the environment's order and the first that accepts wins, so
            // later supporters are never consulted for that key.
            foreach (var extSupporter in APEnvironment.SupportExternalRefactorings)
            {
                if (!extSupporter.Supports(operation, objectType, embeddedTypes))
                {
                    continue;
                }

                supporter = extSupporter;
                s_ExternalRefactoringSupportersByTypes.Add(key, supporter);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike the refactoring cache, this one also stores null for type combinations with no
        /// mapper, so a negative result skips the scan on later calls.
        /// </summary>
        private static readonly Dictionary<ElreviaObjectComparerKey, ISupportExternalLineNumberMapping> s_ExternalLineNumberMappersByType = new Dictionary<ElreviaObjectComparerKey, ISupportExternalLineNumberMapping>();

        /// <summary>
        /// Resolution order: the object's own ISupportLineNumberMapping, then the type cache, then
        /// external supporters, then per-embedded-object mapping, and finally a cached null. The
        /// out supporter is null when the object maps itself or nothing was found.
        /// </summary>
        public static LineNumberMapper FindLineNumberMapper(IMetaObject mo, out ISupportExternalLineNumberMapping supporter)
        {
            IObject o = mo.Object;
            ISupportLineNumberMapping supportLineNumberMapping = o as ISupportLineNumberMapping;
            if (supportLineNumberMapping != null)
            {
                LineNumberMapper lineNumberMapper = supportLineNumberMapping.LineNumberMapper;
                supporter = null;
                return lineNumberMapper;
            }

            // Embedded types stay null for an object without embedded objects, so the key then
            // holds only the object type.
            Type[] embeddedObjectsTypes = null;
            if (o.EmbeddedObjects != null && o.EmbeddedObjects.Length > 0)
            {
                embeddedObjectsTypes = new Type[mo.Object.EmbeddedObjects.Length];
                for (int i = 0; i < o.EmbeddedObjects.Length; i++)
                {
                    embeddedObjectsTypes[i] = o.EmbeddedObjects[i].GetType();
                }
            }

            ElreviaObjectComparerKey key = new ElreviaObjectComparerKey(o.GetType(), embeddedObjectsTypes);

            // A cached null entry means an earlier scan found nothing, so null is returned without
            // rescanning.
            if (s_ExternalLineNumberMappersByType.TryGetValue(key, out supporter))
            {
                if (supporter == null)
                {
                    return null;
                }

                LineNumberMapper lineNumberMapper;
                // The Boolean result is ignored; the caller gets whatever the supporter wrote to
                // its out parameter, which may be null.
                supporter.TryGetLineNumberMapper(mo, out lineNumberMapper);
                return lineNumberMapper;
            }

            // Only entries of SupportExternalRefactorings that also implement the mapping
            // interface are tried; the first that returns true is cached for this key.
            foreach (ISupportExternalLineNumberMapping ieslnm in APEnvironment.SupportExternalRefactorings.OfType<ISupportExternalLineNumberMapping>())
            {
                LineNumberMapper lnm;
                if (ieslnm.TryGetLineNumberMapper(mo, out lnm))
                {
                    s_ExternalLineNumberMappersByType[key] = ieslnm;
                    supporter = ieslnm;
                    return lnm;
                }
            }

            // Fallback for composite objects: each embedded object is resolved on its own, and a
            // slot is added for every embedded object even when its supporter is null, so
            // EmbeddedObjectSupporter can later match slots to embedded objects by index.
            if (o.EmbeddedObjects != null && o.EmbeddedObjects.Length > 0)
            {
                List<ISupportEmbeddedExternalLineNumberMapping> embSupporter = new List<ISupportEmbeddedExternalLineNumberMapping>(o.EmbeddedObjects.Length);
                List<LineNumberMapper> embMapper = new List<LineNumberMapper>(o.EmbeddedObjects.Length);

                foreach (var embeddedObject in o.EmbeddedObjects)
                {
                    ISupportEmbeddedExternalLineNumberMapping emb;
                    LineNumberMapper map = FindLineNumberMapper(mo, embeddedObject, out emb);
                    embSupporter.Add(emb);
                    // Only non-null mappers are combined, so this list can be shorter than the
                    // embedded object array.
                    if (map != null)
                    {
                        embMapper.Add(map);
                    }
                }
                // The bundle is cached so later calls for the same type combination go through
                // EmbeddedObjectSupporter.TryGetLineNumberMapper; on this first call the out
                // supporter stays null from the failed TryGetValue.
                s_ExternalLineNumberMappersByType[key] = new EmbeddedObjectSupporter(embSupporter);
                return Helper.Combine(embMapper);
            }

            s_ExternalLineNumberMappersByType[key] = null;

            return null;
        }

        /// <summary>
        /// Embedded-object counterpart of the refactoring supporter cache, keyed by operation and
        /// embedded object type; like that cache, it stores only hits.
        /// </summary>
        private static readonly Dictionary<OperationEmbeddedTypeKey, ISupportEmbeddedExternalRefactoring>
            s_ExternalEmbeddedRefactoringSupportersByTypes =
                new Dictionary<OperationEmbeddedTypeKey, ISupportEmbeddedExternalRefactoring>();

        internal static bool FindExternalRefactoringSupporterFor(Type operation, Type embeddedObjectType, out ISupportEmbeddedExternalRefactoring supporter)
        {
            var key = new OperationEmbeddedTypeKey(operation, embeddedObjectType);
            if (s_ExternalEmbeddedRefactoringSupportersByTypes.TryGetValue(key, out supporter))
            {
                return true;
            }
            // The first supporter in environment order that accepts the pair is cached and
            // returned; when none accepts, supporter keeps the null set by the failed TryGetValue.
            foreach (var extSupporter in APEnvironment.SupportEmbeddedExternalRefactorings)
            {
                if (!extSupporter.Supports(operation, embeddedObjectType))
                {
                    continue;
                }

                supporter = extSupporter;
                s_ExternalEmbeddedRefactoringSupportersByTypes.Add(key, supporter);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keyed by the embedded object's runtime type alone; a null value records that no
        /// supporter handles that type.
        /// </summary>
        private static readonly Dictionary<Type, ISupportEmbeddedExternalLineNumberMapping> s_ExternalEmbeddedLineNumberMappersByType = new Dictionary<Type, ISupportEmbeddedExternalLineNumberMapping>();

        /// <summary>
        /// Same order as the object-level overload without the composite step: the embedded
        /// object's own mapper, then the cache, then external embedded supporters, with a null
        /// cached when all fail.
        /// </summary>
        internal static LineNumberMapper FindLineNumberMapper(IMetaObject mo, IEmbeddedObject embeddedObject, out ISupportEmbeddedExternalLineNumberMapping supporter)
        {
            ISupportLineNumberMapping supportLineNumberMapping = embeddedObject as ISupportLineNumberMapping;
            if (supportLineNumberMapping != null)
            {
                supporter = null;
                return supportLineNumberMapping.LineNumberMapper;
            }

            Type objectType = embeddedObject.GetType();

            if (s_ExternalEmbeddedLineNumberMappersByType.TryGetValue(objectType, out supporter))
            {
                if (supporter == null)
                {
                    return null;
                }

                LineNumberMapper lineNumberMapper;
                // As in the object-level overload, the Boolean result is ignored and the out
                // mapper may be null.
                supporter.TryGetLineNumberMapper(mo, embeddedObject, out lineNumberMapper);
                return lineNumberMapper;
            }

            foreach (ISupportEmbeddedExternalLineNumberMapping ieslnm in APEnvironment.SupportEmbeddedExternalRefactorings.OfType<ISupportEmbeddedExternalLineNumberMapping>())
            {
                LineNumberMapper lnm;
                if (ieslnm.TryGetLineNumberMapper(mo, embeddedObject, out lnm))
                {
                    s_ExternalEmbeddedLineNumberMappersByType[objectType] = ieslnm;
                    supporter = ieslnm;
                    return lnm;
                }
            }

            s_ExternalEmbeddedLineNumberMappersByType[objectType] = null;
            return null;
        }

        /// <summary>
        /// The snapshot's session is promoted right after creation; TryPromote swallows failures,
        /// so the snapshot is returned even if promotion fails.
        /// </summary>
        internal static ISnapshotProjectSource CreateSnapShotProject(int nSourceHandle)
        {
            var snapShotHandle = APEnvironment.ProjectSnapShotService.CreateSnapshotProjectSource(nSourceHandle, false, 0);
            TryPromote(snapShotHandle.SnapshotHandle);
            return snapShotHandle;
        }

        /// <summary>
        /// Gets the object path from <see cref="ISignature"/>. It depends on whether it is a library
        /// object or an object inside the project.
        /// </summary>
        /// <param name="signature">The signature of the object.</param>
        /// <returns>The object path. In case of project object the returned value does not depend on the precompiled context,
        /// so it can be consumed afterwards.</returns>
        public static string GetObjectPath(ISignature signature)
        {
            // The GUID falls back from message to object to parent object, taking the first that
            // isn't Guid.Empty; it matters only for project objects.
            var guid = signature.MessageGuid;
            if (guid == Guid.Empty) guid = signature.ObjectGuid;
            if (guid == Guid.Empty) guid = signature.ParentObjectGuid;
            // A non-blank LibraryPath is returned as is, and the project is not consulted.
            if (String.IsNullOrWhiteSpace(signature.LibraryPath))
            {
                // It is object inside project.
                if (Projects.PrimaryProject != null)
                {
                    var handle = Projects.PrimaryProject.Handle;
                    if (APEnvironment.ObjectMgr.ExistsObject(handle, guid))
                    {
                        return APEnvironment.ObjectMgr.GetFullName(handle, guid);
                    }
                }
                // Without a primary project, or when the GUID isn't found there, the signature's
                // original name is the fallback.
                return signature.OrgName;
            }
            else
            {
                // It is Library object.
                return signature.LibraryPath;
            }
        }

        /// <summary>
        /// Is any online application of the primary project online?
        /// </summary>
        /// <returns>True if any application is online</returns>
        public static bool IsAnyApplicationInPrimaryProjectOnline()
        {
            // Any exception counts as online, so a state that can't be read is reported the same
            // as an online one.
            try
            {
                var onlineApps = APEnvironment.OnlineMgr.GetLoggedInApplications(false);
                // A null array and an empty array both mean no logged-in application.
                if (onlineApps == null || onlineApps.Length < 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch { return true; }
        }

        /// <summary>
        /// Is any device of the primary project online?
        /// </summary>
        /// <returns>True if any device is online</returns>
        public static bool IsAnyDeviceInPrimaryProjectOnline()
        {
            // No primary project yields false; as with applications, any exception during the scan
            // yields true.
            try
            {
                if (APEnvironment.Engine.Projects.PrimaryProject == null) return false;
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                var allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                foreach (var obj in allObjects)
                {
                    var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, obj);
                    // The && chain orders the work: the object is loaded only for device types,
                    // and the online device is queried only for devices that allow direct
                    // communication. The first connected device ends the scan with true.
                    if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) &&
                        ((IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, obj).Object).AllowsDirectCommunication &&
                        APEnvironment.OnlineMgr.GetOnlineDevice(obj).IsConnected) return true;
                }
                return false;
            }
            catch { return true; }
        }

        /// <summary>
        /// Finds the application GUID. It is either the GUID of the given signature, if the reference is inside the application,
        /// or the GUID of its parent.
        /// </summary>
        /// <param name="signature">The signature of the current object.</param>
        /// <returns>The Guid of the application, or <see cref="Guid.Empty" />, if the reference is not inside an application.</returns>
        internal static Guid GetApplicationGuid(ISignature signature)
        {
            var guidApplication = Guid.Empty;
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null) return Guid.Empty;
            // The message GUID is preferred over the object GUID; unlike GetObjectPath, the parent
            // GUID is not tried, and when neither GUID exists in the primary project the result is
            // Guid.Empty.
            if (APEnvironment.ObjectMgr.ExistsObject(primaryProject.Handle, signature.MessageGuid))
            {
                return ApplicationGuid(signature.MessageGuid, primaryProject);
            }
            else if (APEnvironment.ObjectMgr.ExistsObject(primaryProject.Handle, signature.ObjectGuid))
            {
                return ApplicationGuid(signature.ObjectGuid, primaryProject);
            }
            return guidApplication; 
        }

        /// <summary>
        /// Walks parent links from guidWalk until it reaches an object whose type implements
        /// IApplicationObject; an empty parent GUID ends the walk with Guid.Empty. Example: for
        /// object X whose parent is application A, X's stub is not an application, so guidWalk
        /// becomes A, which matches, and A's GUID is returned.
        /// </summary>
        internal static Guid ApplicationGuid(Guid guidWalk, IProject primaryProject)
        {
            while (guidWalk!=Guid.Empty)
            {
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, guidWalk);
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                {
                    return guidWalk;
                }
                else
                {
                    guidWalk = mos.ParentObjectGuid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Opens the default editor for the object holding an unresolved cross-reference and
        /// selects its position. A missing ICrossReferenceNode2, access info, project, object or
        /// stub returns silently, and exceptions are swallowed, so the call never throws.
        /// </summary>
        internal static void TryToOpenNodeEditor(ICrossReferenceNode unresolvable)
        {
            try
            {
                ICrossReferenceNode2 unresolvable2 = unresolvable as ICrossReferenceNode2;
                if (unresolvable2 == null)
                {
                    return;
                }

                IAccessInfo accessInfo = unresolvable2.AccessInfo;
                if (accessInfo == null)
                {
                    return;
                }

                if (APEnvironment.Engine.Projects.GetProjectByHandle(unresolvable2.ProjectHandle) == null)
                {
                    return;
                }

                Guid guidBuggyUnit = unresolvable2.PositionGuid;
                if (!APEnvironment.ObjectMgr.ExistsObject(unresolvable2.ProjectHandle, guidBuggyUnit))
                {
                    return;
                }

                IMetaObjectStub mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(unresolvable2.ProjectHandle, guidBuggyUnit);
                if (mostub == null)
                {
                    return;
                }

                // The editor factory is chosen from the stub's object and embedded types, so the
                // object opens in its default editor.
                Guid fac = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(mostub.ObjectType, mostub.EmbeddedObjectTypes);
                IEditorView view = APEnvironment.Engine.Frame.OpenEditorView(mostub, fac, null);
                if (view != null)
                {
                    APEnvironment.Engine.Frame.EditorViewInFront = view;
                    // The view is brought to the front before the selection is set; the position
                    // length is narrowed to int for Select.
                    view.Select(accessInfo.Position.PositionCombination, (int)accessInfo.Position.Length);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Best effort: sessions without ISession4 are skipped and exceptions are swallowed.
        /// </summary>
        internal static void TryPromote(int projectHandle)
        {
            try
            {
                var session = APEnvironment.UserManagement.GetSession(projectHandle) as ISession4;
                if (session != null) session.Promote(null);
            }
            catch { }
        }

        /// <summary>
        /// Delegates to the precompile utilities, which derive the scope text from the variable
        /// itself.
        /// </summary>
        internal static string GetScopeType(IVariable variable)
        {
            return PreCompileUtilities7.GetScopeDeclarationIdentifier(variable);
        }

        internal static string GetScopeType(IVarDeclaration variableDeclaration)
        {
            // Uses the text form of the declaration's Scope value.
            return variableDeclaration.Scope.ToString();
        }

        /// <summary>
        /// Extension on Guid. It prefers the ILMPreCompileService2 lookup in the generic precompile
        /// set and otherwise falls back to the language model manager, which fills precom directly.
        /// </summary>
        internal static ISignature FindSignature(this Guid guidObject, out IPreCompileContext precom)
        {
            ILMPreCompileService2 preCompileService = APEnvironment.LMServiceProvider.PreCompileService as ILMPreCompileService2;
            if (preCompileService != null)
            {
                ILMPreCompileSet precompset = null;
                var result = preCompileService.FindSignature(ELMPreCompileSetType.lmpstGeneric, guidObject, out precompset);
                // precom is null when the found set doesn't implement IPreCompileContext, even if
                // a signature is returned.
                precom = precompset as IPreCompileContext;
                return result;
            }
            return APEnvironment.LanguageModelMgr.FindSignature(guidObject, out precom);
        }

        /// <summary>
        /// Returns the identifier under the current selection when it can be refactored, or null.
        /// It needs a primary project, a frame and an active view.
        /// </summary>
        internal static IIdentifierInfo BrowseRefactorableIdentifierInfo()
        {
            IIdentifierInfo refactorableIdentifier = null;
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.ActiveView != null)
            {
                string name;
                Guid currSelectedGuid;
                IPreCompileContext precom;
                IExpression6 nodeSelected_;
                // Only identifiers are requested; the name, the GUID and the precompile context
                // must all be set before any lookup is made.
                APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.W2F_IdentifierOnly, out nodeSelected_, out name, out currSelectedGuid, out precom);
                IExpression6 nodeSelected = nodeSelected_ as IExpression6;
                if (!String.IsNullOrEmpty(name) && currSelectedGuid != Guid.Empty && precom != null)
                {
                    refactorableIdentifier = (nodeSelected != null) ? nodeSelected.IdentifierInfo : null;
                    // There is no identifier info for the selected node - retrieve it from the precompile context
                    if (refactorableIdentifier == null)
                    {
                        IIdentifierInfo[] identifierInfos = precom.GetIdentifierInfo(currSelectedGuid, name);
                        // Takes the first of possibly several matches.
                        refactorableIdentifier = (identifierInfos != null) ? identifierInfos.FirstOrDefault() : null;
                    }
                    // Browse not used for library types
                    if (refactorableIdentifier != null && refactorableIdentifier.Signature != null && !String.IsNullOrEmpty(refactorableIdentifier.Signature.LibraryPath))
                        refactorableIdentifier = null;
                }
            }
            return refactorableIdentifier;
        }
    }
}
