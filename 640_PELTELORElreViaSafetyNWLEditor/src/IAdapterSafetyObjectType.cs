/*
 * Declares three read-only flags that tell which kind of safety POU object is being edited.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	public interface IAdapterSafetyObjectType {
		Boolean IsSafetyBasicPOUObject { get; }
		Boolean IsSafetyExtendedPOUObject { get; }
		Boolean IsSafetyExternalPOUObject { get; }
	}
}
