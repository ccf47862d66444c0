using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ComponentModel;
using ELREVIA.Engine;

namespace PELTELOR.ElreVia.OptionStorage
{
    internal static class APEnvironment
    {
        #region Public
        /// <summary>
        /// Shared provider: every caller gets the same engine instance, unlike the Create methods,
        /// which ask the provider on each call.
        /// </summary>
        public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;
        /// <summary>
        /// Optional multi-instance injection, so an empty set of editors is an expected case.
        /// </summary>
        public static IEnumerable<IOptionEditor> CreateOptionEditors() => s_bag.Value.OptionEditorsProvider.Create();
        public static IArchiveReader CreateXmlArchiveReader() => s_bag.Value.XmlArchiveReaderProvider.Create();
        public static IArchiveWriter CreateXmlArchiveWriter() => s_bag.Value.XmlArchiveWriterProvider.Create();
        public static IEnumerable<IExportableOption> CreateExportableOptions() => s_bag.Value.ExportableOptionsProvider.Create();
        public static ISandboxService SandboxService => s_bag.Value.SandboxServiceProvider.Value;
        #endregion

        #region Non-Public
        /// <summary>
        /// Lazy&lt;T&gt; with a factory defaults to thread-safe execution and publication, so
        /// concurrent first callers share one DependencyBag and injection runs once per process; a
        /// factory exception is cached and rethrown on later access.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
        #endregion
    }

    internal class DependencyBag: IDependencyInjectable
    {
        public DependencyBag()
        {
            // Properties have private setters, so they are filled only by this injection call;
            // everything must be resolved before the bag is published.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        public void InjectionComplete(){}

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectMultipleInstances(Optional=true)]
        public IMultipleInstancesProvider<IOptionEditor> OptionEditorsProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> XmlArchiveReaderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveWriter> XmlArchiveWriterProvider { get; private set; }

        [InjectMultipleInstances(Optional=true)]
        public IMultipleInstancesProvider<IExportableOption> ExportableOptionsProvider { get; private set; }
        
        [InjectSingleInstance(Shared=true,Optional=false)]
        public ISharedSingleInstanceProvider<ISandboxService> SandboxServiceProvider {get;private set;}
    }
}
