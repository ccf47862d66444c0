/*
 * Gives plugin code static access to platform and Lanrovel services through one lazily created
 * DependencyBag. The first read of any APEnvironment property builds the bag, and the bag's
 * constructor asks the component model to fill its attributed properties; every later read reuses
 * that same bag. Most properties return the Value of an injected shared single-instance provider,
 * read anew on each call, while FrameForm comes from an injected frame form proxy instead. Nothing
 * here caches a service object itself, only its provider.
 */
using System;

namespace Lanrovel.PlcDesigner.Parameter.Plugin
{
	public static class APEnvironment
	{
		public static PELTELOR.ElreVia.Core.Objects.IObjectManager13 ObjectMgr
		{
			get
			{
				// Reading s_bag.Value is what triggers injection for the whole bag on first use,
				// so touching any one property fills every provider slot at once.
				return s_bag.Value.ObjectMgrProvider.Value;
			}
		}

		public static PELTELOR.ElreVia.Core.IEngine5 Engine
		{
			get
			{
				return s_bag.Value.EngineProvider.Value;
			}
		}
		
		public static PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm
		{
			get
			{
				// Unlike the other getters, this goes through the proxy's FrameForm member rather
				// than a provider Value, matching the InjectFrameForm attribute on FrameFormProxy.
				return s_bag.Value.FrameFormProxy.FrameForm;
			}
		}
		
		public static Lanrovel.PlcDesigner.Utilities.Contracts.ILanrovelUtilities LanrovelUtilities
		{
			get
			{
				// LanrovelUtilities, LanrovelLesAdapter and LanrovelEssential read providers whose
				// injection attributes carry Optional = true, unlike every other provider read
				// here.
				return s_bag.Value.LanrovelUtilities.Value;
			}
		}
		
		public static Lanrovel.PlcDesigner.LESAdapter.Contracts.ILanrovelLesAdapter LanrovelLesAdapter
		{
			get
			{
				return s_bag.Value.LanrovelLesAdapter.Value;
			}
		}
		
		public static Lanrovel.PlcDesigner.Essential.Contracts.ILanrovelEssential LanrovelEssential
		{
			get
			{
				return s_bag.Value.LanrovelEssential.Value;
			}
		}
		
		public static Lanrovel.PlcDesigner.Parameter.Contracts.ILanrovelParameter LanrovelParameter
		{
			get
			{
				return s_bag.Value.LanrovelParameter.Value;
			}
		}

		public static PELTELOR.ElreVia.Core.Messages.IMessageStorage2 MessageStorage {
			get {
				return s_bag.Value.MessageStorageProvider.Value;
			}
		}

		public static PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities ObjectManagerUtilities {
			get {
				return s_bag.Value.ObjectManagerUtilities.Value;
			}
		}

		public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager12 LanguageModelMgr {
			get {
				return s_bag.Value.LanguageModelMgrProvider.Value;
			}
		}

		public static PELTELOR.ElreVia.Core.Online.IOnlineManager OnlineMgr {
			get {
				return s_bag.Value.OnlineMgrProvider.Value;
			}
		}

		public static Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts.IEngineeringSystemProvider EngineeringSystemProvider {
			get {
				return s_bag.Value.EngineeringSystemProvider.Value;
			}
		}
		
		/// <summary>
		/// A Lazy&lt;T&gt; built from a factory uses its default thread-safe mode, so the
		/// DependencyBag constructor runs at most once even if several threads reach it first
		/// together; if that constructor throws, the exception is cached and rethrown on every
		/// later read.
		/// </summary>
		static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>
	/// Holds the injected providers; every slot has a private setter, and the class itself fills
	/// them only through the InjectDependencies call in its constructor.
	/// </summary>
	class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
	{
		public DependencyBag() {
			// Passing GetType() lets the component model scan this object's runtime type for the
			// injection attributes on the properties below.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}
		
		/// <summary>
		/// Required by IDependencyInjectable; left empty, so no extra work follows injection.
		/// </summary>
		public void InjectionComplete() {
			
		}
		
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine5> EngineProvider
		{
			get;
			private set;
		}
		
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager13> ObjectMgrProvider
		{
			get;
			private set;
		}

		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage2> MessageStorageProvider
		{
			get;
			private set;
		}
		
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager12> LanguageModelMgrProvider
		{
			get;
			private set;
		}

		/// <summary>
		/// Optional = true marks this slot and the next two as not required, unlike the rest.
		/// </summary>
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<Lanrovel.PlcDesigner.Utilities.Contracts.ILanrovelUtilities> LanrovelUtilities
		{
			get;
			private set;
		}

		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<Lanrovel.PlcDesigner.LESAdapter.Contracts.ILanrovelLesAdapter> LanrovelLesAdapter
		{
			get;
			private set;
		}

		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<Lanrovel.PlcDesigner.Essential.Contracts.ILanrovelEssential> LanrovelEssential
		{
			get;
			private set;
		}

		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<Lanrovel.PlcDesigner.Parameter.Contracts.ILanrovelParameter> LanrovelParameter
		{
			get;
			private set;
		}

		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities> ObjectManagerUtilities
		{
			get;
			private set;
		}

		[PELTELOR.ElreVia.Core.ComponentModel.InjectFrameForm]
		public PELTELOR.ElreVia.Core.ComponentModel.IWinFormWrapperProxy FrameFormProxy
		{
			get;
			private set;
		}

		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager> OnlineMgrProvider
		{
			get;
			private set;
		}

		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts.IEngineeringSystemProvider> EngineeringSystemProvider
		{
			get;
			private set;
		}
	}
}
