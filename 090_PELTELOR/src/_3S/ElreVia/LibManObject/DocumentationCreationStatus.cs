using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	#region PublicEnums
	/// <summary>
	/// Reports in which mode the <see cref="LibraryDocumentationEventHandler"/> handler is called.
	/// </summary>
	public enum DocumentationCreationStatus
	{
		/// <summary>
		/// No specific mode.
		/// </summary>
        [ReleasedEnumMember]
		None = 0,
		/// <summary>
		/// Called before the creation of the host document.
		/// </summary>
        [ReleasedEnumMember]
		Creating,
		/// <summary>
		/// Called after the creation of the host document. 
		/// </summary>
        [ReleasedEnumMember]
		Created,
		/// <summary>
		/// The creation process was cancelled.
		/// </summary>
        [ReleasedEnumMember]
		Cancelled,
		/// <summary>
		/// The host document could not be created.
		/// </summary>
        [ReleasedEnumMember]
		Failed,
		/// <summary>
		/// The name the library manager editor (573) reads for Failed.
		/// </summary>
		CreationError = Failed,
	}
	#endregion
}
