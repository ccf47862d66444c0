using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Access right of a visu element.
	/// </summary>
	[TypeGuid("{9B75D857-9B00-480D-869D-45426A67BC56}")]
	[StorageVersion("3.5.2.0")]
	public enum VisuAccessRightType : int
	{
		/// <summary>
		/// The numeric values are persisted under the type's storage version, so existing numbers
		/// must not be reordered.
		/// </summary>
		[ReleasedEnumMember]
		Operable = 0,
		[ReleasedEnumMember]
		OnlyVisible = 1,
		[ReleasedEnumMember]
		Invisible = 2,
	}
}
