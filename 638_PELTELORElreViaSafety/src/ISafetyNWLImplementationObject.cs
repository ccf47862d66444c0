namespace PELTELOR.ElreVia.Safety
{
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ImplementationObject;
	using PELTELOR.ElreVia.Safety.NWLObject;

	/// <summary>
	/// ISafetyNWLImplementationObject member interface
	/// </summary>
	[ReleasedInterface()]
	public interface ISafetyNWLImplementationObject : ISafetyImplementationObject, INWLImplementationObject2
	{
		/// <summary>
		/// Saves a deep copy of the object. Used for modification tracking
		/// </summary>
		void SaveObjectCopy();

		/// <summary>
		/// Appends network without triggering the update event.
		/// </summary>
		/// <param name="inw">The network to append.</param>
		void AppendNetworkWithoutUpdate(INetwork inw);

		/// <summary>
		/// Inserts the network without triggering update event.
		/// </summary>
		/// <param name="i">The index at which to insert.</param>
		/// <param name="inw">The network to insert.</param>
		void InsertNetworkWithoutUpdate(int i, INetwork inw);

		/// <summary>
		/// Removes the network without triggering update event.
		/// </summary>
		/// <param name="i">The index at which to remove.</param>
		void RemoveNetworkWithoutUpdate(int i);

		/// <summary>
		/// Triggers an update.
		/// </summary>
		/// <remarks>Workaround because the BoxTrees are not properly added to the model when changed, and only when the network gets added to the implementation object</remarks>
		void TriggerUpdate();

		/// <summary>
		/// Finds the safety application object.
		/// </summary>
		/// <returns>The safety application object.</returns>
		ISafetyApplicationObject FindParentSafetyAppObject();

		/// <summary>
		/// Determines constants.
		/// </summary>
		/// <param name="stValue">The value of the constant.</param>
		/// <param name="nValue">The numeric value of the constant.</param>
		/// <param name="stType">The type of the constant.</param>
		/// <param name="nValueInfo">Additional information about the value.</param>
		/// <param name="nLayoutInfo">Additional information about the layout.</param>
		void DetermineConstant(string stValue, out int nValue, out string stType, out int nValueInfo, out int nLayoutInfo);

		/// <summary>
		/// Creates the safety AutoDeclareService.
		/// </summary>
		ISafetyAutoDeclareService CreateSafetyAutoDeclareService();

		/// <summary>
		/// Gets the safety monitoring manager.
		/// </summary>
		ISafetyMonitoringManager GetMonitoringManager();

		/// <summary>
		/// Gets the monitoring place holder.
		/// </summary>
		string MonitoringPlaceHolder { get; }

		/// <summary>
		/// Checks whether the parent object is a SafetyPOUObject or a SafetyBasicSubMachineObject.
		/// </summary>
		bool IsOwnerSafetyBasicPOUObject();

		/// <summary>
		/// Checks whether the parent object is a SafetyExtendedPOUObject or a SafetyExtendedSubMachineObject.
		/// </summary>
		bool IsOwnerSafetyExtendedPOUObject();

		/// <summary>
		/// Checks whether the parent object is a SafetyExternalPOUObject or a SafetyExternalGVLObject.
		/// </summary>
		bool IsOwnerSafetyExternalPOUObject();

		/// <summary>
		/// Gets the type of a given variable if the network lists auxiliary table entries. Used for finding out why a variable could not be found, or to leverage the information available in this table
		/// </summary>
		/// <param name="varName">Name of the variable to find the declaration for</param>
		/// <param name="type">The type of the given variable, if found and null if not found</param>
		/// <param name="comment">The comment of the given variable, if found and null if not found</param>
		/// <returns>True if a corresponding illegal type was obtained</returns>
		bool FindVarExternalDeclaration(string varName, out string type, out string comment);

		/// <summary>
		/// Gets all local variable names safety program object
		/// </summary>
		/// <param name="returnEmptyIfFB">return an empty list if parent is a Safety basic FB Object or not</param>
		/// <returns>list of local variable names</returns>
		List<string> GetLocalVariableNames(bool returnEmptyIfFB);

		/// <summary>
		/// Initiates the actual consistency checking that is normally done when closing/committing the editor
		/// </summary>
		/// <returns>true, if editor is consistent, false otherwise</returns>
		bool ConductPresentationBaseConsistencyCheck();
	}
}
