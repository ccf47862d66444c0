using PELTELOR.ElreVia.Core.ComponentModel;


namespace PELTELOR.ElreVia.UndoManager
{
	/// <summary>
	/// Holds object dependencies for the UndoManager assembly.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Construction itself triggers injection, so a new instance is ready once the constructor
		/// returns.
		/// </summary>
		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}
		
		public void InjectionComplete()
		{
		}
	}
}
