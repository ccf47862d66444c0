/*
 * Collects the host component providers that APEnvironment exposes. The constructor asks the
 * component model singleton to fill the attributed properties. Because APEnvironment builds the
 * bag lazily, this happens the first time any service is needed. Most properties are shared
 * single-instance providers. Three are marked Optional, and the main frame form arrives through a
 * separate proxy attribute.
 */
using System.ComponentModel.Design;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using PELTELOR.ElreVia.ScriptEngine;

namespace Lanrovel.PlcDesigner.Essential.Plugin
{
    /// <summary>
    /// Implements IDependencyInjectable so the component model can hand this object its
    /// dependencies. The class has no logic of its own beyond that.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // GetType() names the type whose attributes the injector scans. The setters are
            // private, and nothing else in the class assigns them, so this call is the only way
            // the properties get values.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #region IDependencyInjectable
        /// <summary>
        /// Required by IDependencyInjectable and left empty: no validation or follow-up work runs
        /// after injection.
        /// </summary>
        public void InjectionComplete()
        {
        }
        #endregion

        /// <summary>
        /// Shared = true appears on every single-instance injection here, so the plugin receives
        /// providers for shared host instances.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager30> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IProjectInfoServices> ProjectInfoServices { get; private set; }

        /// <summary>
        /// Optional, like ScriptEngineProvider and LanrovelLesAdapter. The plugin's Init checks the
        /// matching APEnvironment property for null before wiring up any handlers.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanrovelEssential> LanrovelEssential { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager11> DeviceMgrProvider { get; private set; }

        /// <summary>
        /// Uses its own attribute and a proxy type. APEnvironment.FrameForm reads the proxy's
        /// FrameForm each time it is asked.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilities { get; private set; }

        /// <summary>
        /// Optional, and not read anywhere in this code apart from APEnvironment.ScriptEngine.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IScriptEngine> ScriptEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelLesAdapter> LanrovelLesAdapter { get; private set; }

    }
}
