using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// This extended installation context adds a method to attach a 
	/// finalization delegate.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageInstallationContext2 : IPackageInstallationContext
	{
		/// <summary>
		/// Enqueues the finalization.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="finalizationDelegate">The finalization delegate.</param>
		/// <param name="finalizationData">The finalization data.</param>
		void EnqueueFinalization(
			IItem item, 
			PELTELOR.ElreVia.PackageManagement.FinalizationDelegate finalizationDelegate, 
			object finalizationData);
	}
}
