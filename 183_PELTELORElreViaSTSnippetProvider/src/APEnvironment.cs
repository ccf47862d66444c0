using System;

using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.STSnippetProvider
{
	/// <summary>
	/// Processes__Dependencies
	/// </summary>
	internal static class APEnvironment
	{
		#region [Operations]
		/// <summary>
		/// Creates a line scanner.
		/// </summary>
		public static ILineScanner CreateLineScanner()
		{
			// Each call asks the provider for a scanner, and the first call creates the dependency
			// bag and resolves its properties.
			return s_bag.Value.LineScannerProvider.Create();
		}
		#endregion //[Operations]

		#region [Properties]
		/// <summary>
		/// Read from the shared provider's Value on every access rather than kept in a field.
		/// </summary>
		public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;
		#endregion //[Properties]

		#region [Fields]
		/// <summary>
		/// The instance of the dependency bag.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
		#endregion //[Fields]
	}


	/// <summary>
	/// Bag of Dependencies
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		#region [Construction]
		/// <summary>
		/// Initializes a new instance of <see cref="DependencyBag"/> class.
		/// </summary>
		public DependencyBag()
		{
			// Resolve Dependencies (For all Instance and Static @InjectSingleInstanceAttribute in this class)
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}
		/// <summary>
		/// Called after Object initialization
		/// </summary>
		public void InjectionComplete() { }
		#endregion //[Construction]

		#region [Properties]
		/// <summary>
		/// Left null until the bag's constructor has injected dependencies, and only the injector
		/// sets it.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<ILineScanner> LineScannerProvider { get; private set; }

		/// <summary>
		/// Shared = true asks for the shared single-instance provider, so other components that
		/// inject the same manager see the same one.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
		#endregion //[Properties]
	}
}
