/*
 * Gives static access to the host's engine, object manager, target-settings manager and provider,
 * language-model manager and code generators, so callers need no injected fields of their own.
 * Every member reads through one lazily built DependencyBag. The first access constructs it, and
 * its constructor asks the component model to fill the attributed provider properties. Several
 * members cast to a numbered interface version with "as", so a host object that lacks that version
 * yields null rather than an exception.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace ELREVIA.TraceOnlineCommunication
{
	//This class contains a static reference aus replacement for Autopatenting,
	// so you can write: APEnvironment.Engine
	internal static class APEnvironment
	{
		public static IEngine3 Engine
		{
			get { return s_bag.Value.EngineProvider.Value as IEngine3; }
		}
		
		public static IObjectManager14 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value as IObjectManager14; }
		}

		public static ITargetSettingsManager TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}

		public static ILanguageModelManager14 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value as ILanguageModelManager14; }
		}
		
		/// <summary>
		/// Goes through a non-shared single-instance provider, unlike the shared managers above.
		/// </summary>
		public static ICodegenerator CreateCode386()
		{
			return s_bag.Value.Code386Provider.Create();
		}

		/// <summary>
		/// The any-instance provider picks the code generator implementation registered under
		/// typeGuid.
		/// </summary>
		public static ICodegenerator CreateCodegenerator(Guid typeGuid)
		{
			return s_bag.Value.AnyCodegeneratorProvider.Create(typeGuid);
		}

		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		//Real dependency injection is only done at Lazy creation of DependencyBag.
	    private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>
	/// The private setters are written by the component model during the InjectDependencies call in
	/// the constructor; nothing in this class assigns them itself.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager14> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager14> LanguageModelMgrProvider { get; private set; }

		/// <summary>
		/// Unlike the single-instance providers, this one creates an instance for a type guid given
		/// at call time, which is how a device-specific generator is chosen.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<ICodegenerator> AnyCodegeneratorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ICodegenerator> Code386Provider { get; private set; }
		
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		public DependencyBag()
		{
			// try to inject into this object
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		/// <summary>
		/// Callback of IDependencyInjectable; the empty body means no setup runs after the
		/// providers are filled.
		/// </summary>
		public void InjectionComplete()
		{
		}
	}
}
