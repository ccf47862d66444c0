namespace PELTELOR.ElreVia.ScriptDriverVisuRelated
{
    using System;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ImagePool;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.TextList;

    /// <summary>
    /// Holds the providers the component model fills in; every APEnvironment member goes through
    /// one lazily built instance.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IScriptDriverProjects> ScriptDriverProjectsProvider { get; private set; }

        /// <summary>
        /// The image pool is a host piece: where it is not installed, there is no property to create.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IImagePoolObjectProperty3> ImagePoolObjectPropertyProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITextListRow> TextListRowProvider { get; private set; }
    }

    /// <summary>
    /// The platform services the image pool and text list script drivers use.
    /// </summary>
    internal static class APEnvironment
    {
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// The first registered projects driver, which turns objects of a project into script objects.
        /// </summary>
        public static IScriptDriverProjects ScriptDriverProjects
        {
            get { return s_bag.Value.ScriptDriverProjectsProvider.Value.First(); }
        }

        public static IImagePoolObjectProperty3 CreateImagePoolObjectProperty()
        {
            return s_bag.Value.ImagePoolObjectPropertyProvider.Create();
        }

        public static ITextListRow CreateTextListRow()
        {
            return s_bag.Value.TextListRowProvider.Create();
        }
    }
}
