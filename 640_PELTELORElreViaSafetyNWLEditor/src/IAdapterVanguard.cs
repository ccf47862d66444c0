/*
 * Declares checks and flag access for box tree boxes and flags: type checks, plus a getter and
 * setter each for extensible inputs and for the extensible flag.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Safety.NWLObject;

	public interface IAdapterVanguard {
		/// <summary>
		/// Each Is check sits next to the getter and setter for one flag on the same parameter
		/// type.
		/// </summary>
		Boolean IsIBoxTreeBox8(IBoxTreeBox ibtb);

		Boolean ContainsExtensibleInputs(IBoxTreeBox ibtb);
		void SetContainsExtensibleInputs(IBoxTreeBox ibtb, Boolean bValue);

		Boolean IsIFlags3(IFlags flags);

		Boolean FlagExtensible(IFlags flags);
		void SetFlagExtensible(IFlags flags, Boolean bValue);

	}
}
