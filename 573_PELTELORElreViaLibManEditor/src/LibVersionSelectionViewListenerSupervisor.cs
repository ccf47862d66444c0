using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Supervises the library version selection control instances.
	/// </summary>
	internal class LibVersionSelectionViewListenerSupervisor
	{
		/// <summary>
		/// One instance per process, holding at most one listener per use case.
		/// </summary>
		internal static LibVersionSelectionViewListenerSupervisor Instance { get; } = new LibVersionSelectionViewListenerSupervisor();

		private readonly Dictionary<ELibVersionSelectionUsecase, ILibVersionSelectionViewListener> _htInstances;

		private LibVersionSelectionViewListenerSupervisor()
		{
			_htInstances = new Dictionary<ELibVersionSelectionUsecase, ILibVersionSelectionViewListener>();
		}

		/// <summary>
		/// Registers the listener instance.
		/// </summary>
		/// <param name="inst">The listener instance.</param>
		internal void Register(ILibVersionSelectionViewListener inst)
		{
			// Registering replaces any earlier listener for the same use case.
			_htInstances[inst.Usecase] = inst;
		}

		/// <summary>
		/// Unregisters the instance.
		/// </summary>
		/// <param name="inst">The listener instance.</param>
		internal void UnRegister(ILibVersionSelectionViewListener inst)
		{
			// Removal is by use case, not by instance, so it also removes a newer listener
			// registered for that use case.
			_htInstances.Remove(inst.Usecase);
		}

		/// <summary>
		/// Tries to get the instance for a specific update use case.
		/// </summary>
		/// <param name="eUsecase">The update use case.</param>
		/// <param name="inst">The view listener.</param>
		/// <returns>A <see cref="bool"/> value indicating, if the value was a member of the hash table.</returns>
		internal bool TryGetInstance(ELibVersionSelectionUsecase eUsecase, out ILibVersionSelectionViewListener inst)
		{
			return _htInstances.TryGetValue(eUsecase, out inst);
		}
	}
}
