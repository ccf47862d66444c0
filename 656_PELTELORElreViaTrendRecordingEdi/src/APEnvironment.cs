/*
 * Gives the trend recording editors static access to the services and factories they need, all
 * read from one DependencyBag. The bag is built on the first access to any APEnvironment member,
 * and later accesses reuse it. Properties such as Engine, ObjectMgr and OnlineMgr read Value from
 * shared providers. The Create methods call Create() on a non-shared provider on every call and
 * keep nothing. The editor controller and the view factory go through this class rather than
 * through the bag itself.
 */
using System;
using PELTELOR.ElreVia.Controls;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;

using PELTELOR.ElreVia.ObjectManagerUtilities; //objectmanager
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.VisualElem.GuidedDialog;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TrendRecordingObjects;

namespace PELTELOR.ElreVia.TrendRecordingEditors
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; built with only a factory is thread-safe by default, so concurrent first
        /// callers still get a single DependencyBag, and the injection in its constructor runs only
        /// once.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Each of these four properties reads Value from the provider on every call instead of
        /// storing the service in a field. A caller therefore sees whatever instance the shared
        /// provider hands out at that moment.
        /// </summary>
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }


        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// From here on, each factory method calls Create() on its provider every time it is
        /// invoked. APEnvironment keeps no reference to the result, so the returned object stays
        /// with the caller.
        /// </summary>
        public static IDiffGenericModificationsTable CreateDiffModificationsTable()
        {
            return s_bag.Value.DiffModificationsTableProvider.Create();
        }

        /// <summary>
        /// The three snippet-provider factories return the same interface type but draw on three
        /// separate providers. The caller picks one by what is being compared: packets, variables
        /// or file limits.
        /// </summary>
        public static IDiffGenericSnippetProvider CreateTraceMgrPacketDiffContentProvider()
        {
            return s_bag.Value.TraceMgrPacketDiffContentProviderProvider.Create();
        }

        public static IDiffGenericSnippetProvider CreateTraceMgrVariableDiffContentProvider()
        {
            return s_bag.Value.TraceMgrVariableDiffContentProviderProvider.Create();
        }

        public static IDiffGenericSnippetProvider CreateFileLimitDiffContentProvider()
        {
              return s_bag.Value.FileLimitDiffContentProviderProvider.Create();
        }

        /// <summary>
        /// These contexts come from their own providers, separate from the snippet providers above,
        /// so each needs its own Create call.
        /// </summary>
        public static ITraceMgrPacketDiffGenericSnippetContext CreateTraceMgrPacketDiffGenericSnippetContext()
        {
            return s_bag.Value.TraceMgrPacketDiffGenericSnippetContextProvider.Create();
        }

        public static ITraceMgrVariableDiffGenericSnippetContext CreateTraceMgrVariableDiffGenericSnippetContext()
        {
            return s_bag.Value.TraceMgrVariableDiffGenericSnippetContextProvider.Create();
        }

        public static IFileLimitDiffGenericSnippetContext CreateFileLimitDiffGenericSnippetContext()
        {
            return s_bag.Value.FileLimitDiffGenericSnippetContextProvider.Create();
        }

        public static IDiffGenericViewer CreateGenericDiffView()
        {
            return s_bag.Value.GenericDiffViewProvider.Create();
        }

        //ObjectmanagerUtilities
        public static IObjectManagerUtilities ObjectMgrUtilities
        {
            // The editor controller uses this to find the application and device objects that own
            // the edited object.
            get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
        }

        //TraceConfigEditor
        public static ITraceConfigEditor CreateTraceConfigEditor()
        {
            return s_bag.Value.TraceConfigEditorProvider.Create();
        }

        //TrendRecordingObject
        public static ITrendRecordingObject2 CreateTrendRecordingObject()
        {
            // The result is typed as ITrendRecordingObject2. This is the same interface that the
            // view factory accepts and that the controller reads its packet from.
            return s_bag.Value.TrendRecordingObjectProvider.Create();
        }

        //Limits
        /// <summary>
        /// Creates a new NoLimit record.
        /// </summary>
        /// <returns>IFileLimit implementation.</returns>
        public static IFileLimit CreateNoLimit()
        {
            // NoLimit is returned as plain IFileLimit, while the other two limit factories return
            // their more specific interfaces.
            return s_bag.Value.NoLimitProvider.Create();
        }

        /// <summary>
        /// Creates a new CountRecordsLimit record.
        /// </summary>
        /// <returns>IFileLimit implementation.</returns>
        public static ICountRecordsLimit CreateCountRecordsLimit()
        {
            return s_bag.Value.CountRecordsLimitProvider.Create();
        }

        /// <summary>
        /// Creates a new StorageSizeLimit record.
        /// </summary>
        /// <returns>IFileLimit implementation.</returns>
        public static IStorageSizeLimit CreateStorageSizeLimit()
        {
            return s_bag.Value.StorageSizeLimitProvider.Create();
        }
    }

    /// <summary>
    /// Holds every provider that APEnvironment reads. All properties have private setters, so
    /// nothing outside this class, except the injection started in the constructor, can assign
    /// them.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // GetType() passes the runtime type of this instance to the injector, together with
            // the instance itself.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// IDependencyInjectable requires this callback, but the bag needs no work after injection.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Every property here marked Shared = true has an ISharedSingleInstanceProvider type and
        /// is read through Value. Every property without it has an ISingleInstanceProvider type and
        /// is used through Create().
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

        /// <summary>
        /// Three properties share the provider type
        /// ISingleInstanceProvider&lt;IDiffGenericSnippetProvider&gt;. They are kept apart by
        /// property name, one for each kind of diff content.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IDiffGenericSnippetProvider> TraceMgrPacketDiffContentProviderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDiffGenericSnippetProvider> TraceMgrVariableDiffContentProviderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDiffGenericSnippetProvider> FileLimitDiffContentProviderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITraceMgrPacketDiffGenericSnippetContext> TraceMgrPacketDiffGenericSnippetContextProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITraceMgrVariableDiffGenericSnippetContext> TraceMgrVariableDiffGenericSnippetContextProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IFileLimitDiffGenericSnippetContext> FileLimitDiffGenericSnippetContextProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDiffGenericViewer> GenericDiffViewProvider { get; private set; }

        //ObjectmanagerUtilities
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        //TraceConfigEditor
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITraceConfigEditor> TraceConfigEditorProvider { get; private set; }
        //TrendRecordingObject
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITrendRecordingObject2> TrendRecordingObjectProvider { get; private set; }

        //Limits
        /// <summary>
        /// NoLimit provider.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IFileLimit> NoLimitProvider { get; private set; }

        /// <summary>
        /// CountRecordsLimit provider.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ICountRecordsLimit> CountRecordsLimitProvider { get; private set; }

        /// <summary>
        /// StorageSizeLimit provider.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IStorageSizeLimit> StorageSizeLimitProvider { get; private set; }
    }

    internal class ITrendRecordingObject
    {        
    }
}
