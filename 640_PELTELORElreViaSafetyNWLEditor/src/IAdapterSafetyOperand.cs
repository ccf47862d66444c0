/*
 * Declares operand and item calls: setting one operand's empty-pin flag, checking the empty pins
 * of a whole item, and setting or reading an item's safe flag.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Safety.NWLObject;

	public interface IAdapterSafetyOperand
	{
		void SetOperandEmptyPin(IOperand iop, Boolean value);
		void CheckOperandEmptyPins(INWLItem item);
		/// <summary>
		/// SetItemSafe and GetItemSafe form a setter and getter pair for the same Boolean on an
		/// item.
		/// </summary>
		void SetItemSafe(INWLItem item, Boolean bSafe);
		Boolean GetItemSafe(INWLItem item);
	}
}
