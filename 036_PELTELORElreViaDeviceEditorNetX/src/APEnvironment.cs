/*
 * Gives the editor static access to shared platform services. Every accessor goes through one
 * lazily built DependencyBag. The first access of any member constructs the bag, and its
 * constructor has the component model fill the provider properties, so later accesses reuse the
 * same bag. Shared providers hand back their instance through Value, while the task configuration
 * provider is asked to Create one on each call.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using System;

namespace PELTELOR.ElreVia.DeviceEditorNetX
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy with the default thread-safety mode runs the factory at most once, even under
        /// concurrent first access, so injection happens once for this class.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });

        public static IDeviceManager DeviceMgr
        {
            get
            {
                return s_bag.Value.DeviceMgrProvider.Value;
            }
        }
        public static NetxInstances NetxInstances
        {
            get
            {
                return s_bag.Value.NetxInstancesProvider.Value;
            }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }
        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get
            {
                return s_bag.Value.CompilerVersionMgrProvider.Value;
            }
        }

        /// <summary>
        /// Unlike the properties, each call goes to the non-shared provider's Create rather than to
        /// a cached Value.
        /// </summary>
        public static ITaskConfigObject CreateTaskConfigObject()
        {
            return s_bag.Value.TaskConfigObjectProvider.Create();
        }

        public static IObjectManager8 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IEngine3 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the provider properties are already set
            // when the Lazy hands the bag out; the attribute on each property selects what is
            // injected into it.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete() { }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<NetxInstances> NetxInstancesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// This is the one provider without the Shared flag, and it is used only through Create.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITaskConfigObject5> TaskConfigObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
    }
}
