/*
 * Gives the archive code static access to the engine, to type lookup by GUID and to creating
 * archivable objects by GUID. The lazy bag is built on first use of any member. Its constructor
 * asks the component model singleton to inject the three attributed properties, so every accessor
 * reads through the same injected instance.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components; 
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.ComponentModel;


namespace PELTELOR.ElreVia.XmlArchive
{
	internal static class APEnvironment
	{
		public static IEngine Engine
		{
			get
			{
				return s_bag.Value.EngineProvider.Value;
			}
		}

		public static IArchivable CreateArchivable(Guid typeGuid)
		{
			return s_bag.Value.AnyArchivableProvider.Create(typeGuid);
		}

		public static Type GetType(Guid typeGuid)
		{
			return s_bag.Value.AnyTypeInformation.GetType(typeGuid);
		}

		public static TypeInformation TryGetTypeInformation(Guid typeGuid)
		{
			return s_bag.Value.AnyTypeInformation.TryGetTypeInformation(typeGuid);
		}

		/// <summary>
		/// Lazy&lt;T&gt; built from a factory alone is thread-safe by default, so concurrent first
		/// calls create just one bag and inject into it once.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
			new DependencyBag()
		);
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectAnyTypeInformation]
		public IAnyTypeInformation AnyTypeInformation { get; private set; }

		[InjectAnyInstance]
		public IAnyInstanceProvider<IArchivable> AnyArchivableProvider { get; private set; }
	}
}
