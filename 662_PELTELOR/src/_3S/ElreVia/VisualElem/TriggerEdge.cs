using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Trigger edge of a variable.
	/// </summary>
	[TypeGuid("{D3DD5030-58DD-48B3-9062-526CDE2565B8}")]
	public enum TriggerEdge : byte
	{
		/// <summary>
		/// Both equals Positive | Negative (1 | 2 = 3), although the enum is not marked Flags.
		/// </summary>
		[ReleasedEnumMember]
		None = 0,
		[ReleasedEnumMember]
		Positive = 1,
		[ReleasedEnumMember]
		Negative = 2,
		[ReleasedEnumMember]
		Both = 3,
		// The trace configuration dialog's names (663).
		NoEdge = None,
		RisingEdge = Positive,
	}
}
