/*
 * Holds the host-supplied service providers that APEnvironment reads. The constructor hands the
 * instance and its runtime type to the component model's InjectDependencies. The properties have
 * private setters that nothing in this class assigns, which leaves their values to that call.
 * InjectionComplete is the interface hook for work after injection and does nothing here. Each
 * property's attribute selects how it is filled: a shared single instance, a specific instance
 * chosen by identifier, the frame form, or a plain single instance.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.ScriptEngine;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin
{
	internal class DependencyBag : IDependencyInjectable
	{
        public DependencyBag()
        {
            // Runs inside the constructor, so injection has finished before APEnvironment's Lazy
            // hands the bag to any caller.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
            // nop
        }

        /// <summary>
        /// The three Lanrovel providers and EngineeringSystemProvider are the only ones marked
        /// Optional. The engine, object manager, script engine, object manager utilities and
        /// message storage providers are not.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelLesAdapter> LanrovelLesAdapter { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelParameter> LanrovelParameter { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IScriptEngine> ScriptEngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilities { get; private set; }

		[InjectSpecificInstance("{c8a8dddb-a7e9-45e9-8bbf-512970c98725}")]
		public ISingleInstanceProvider<INativeXmlImportService2> NativeXmlImportServiceProvider { get; private set; }

		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectSingleInstance()]
		public ISingleInstanceProvider<IPLCopenXMLImportService> PLCopenXMLImportServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEngineeringSystemProvider> EngineeringSystemProvider { get; private set; }
    }
}
