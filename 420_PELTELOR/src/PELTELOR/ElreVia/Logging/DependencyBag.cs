/*
 * Holds the providers that APEnvironment reads, filled in by the component model when the bag is
 * constructed. Properties marked Shared = true get shared-instance providers read through Value,
 * while the archive reader and writer get plain providers read through Create.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.Logging
{
	class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, so every provider property is set before the
			// bag reaches APEnvironment; the private setters leave no later way to replace a
			// provider from outside.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		/// <summary>
		/// Required by IDependencyInjectable; nothing has to happen after the providers are set.
		/// </summary>
		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager> ObjectMgrProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance()]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveWriter> BinaryArchiveWriterProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance()]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveReader> BinaryArchiveReaderProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.UserManagement.IUserManagement> UserManagementProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> EngineProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys> MessageServiceProvider
		{
			get;
			private set;
		}
	}
}
