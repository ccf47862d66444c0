namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	using PELTELOR.ElreVia.Safety.NWLObject;

	/// <summary>
	/// Updates that can bypass the normal master or view refresh, plus undo copies.
	/// </summary>
	public interface IAdapterUpdate
	{
		/// <summary>
		/// Saves a copy of the given group with all its current implementation object data in an undo operation.
		/// </summary>
		/// <param name="implObj">The implementation object to be copied and saved into an undo operation.</param>
		void SaveObjectCopy(INWLImplementationObject implObj);

		/// <summary>
		/// Triggers the update of an implementation object 'manually'
		/// in master or view.
		/// </summary>
		/// <param name="implObj">The object to be updated.</param>
		void TriggerUpdate(INWLImplementationObject implObj);

		/// <summary>
		/// Append network without triggering an update in master or view.
		/// </summary>
		void AppendNetworkWithoutUpdate(INWLImplementationObject implObj, INetwork inw);

		/// <summary>
		/// Insert network without triggering an update in master or view.
		/// </summary>
		void InsertNetworkWithoutUpdate(INWLImplementationObject implObj, Int32 nIndex, INetwork inw);

		/// <summary>
		/// Remove network without triggering an update in master or view.
		/// </summary>
		void RemoveNetworkWithoutUpdate(INWLImplementationObject implObj, Int32 nIndex);

		/// <summary>
		/// Marks the FBD view of a network as stale; InvalidateIL does the same for its IL view.
		/// </summary>
		void InvalidateFBD(INetworkWithIL inwil);

		void InvalidateIL(INetworkWithIL inwil);

		void SaveItself(Boolean bCommit);
	}
}
