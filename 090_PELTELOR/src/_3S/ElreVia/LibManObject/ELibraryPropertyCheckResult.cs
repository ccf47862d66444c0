using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	#region PublicEnums
	/// <summary>
	/// Result value of IAssemblyReference.CheckLibraryProperty(String)
	/// </summary>
	public enum ELibraryPropertyCheckResult
	{
		/// <summary>
		/// Property is formally okay
		/// </summary>
        [ReleasedEnumMember]
		Success,
		/// <summary>
		/// Property is not okay since there are Blanks at the beginning or end
		/// </summary>
        [ReleasedEnumMember]
		BlanksAtBeginningOrEnd,
		/// <summary>
		/// Property is not okay since there are illegal characters
		/// </summary>
        [ReleasedEnumMember]
		IllegalCharacters,
	}
	#endregion
}
