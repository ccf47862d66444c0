namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Interface extends IPropertyViewNode2. Interface is required for sorting nodes.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewNode3 : PELTELOR.ElreVia.PropertyView.IPropertyViewNode2
	{
		/// <summary>
		/// Used by the sort; GetId and SetId give the node the identifier used to persist expanded
		/// nodes.
		/// </summary>
		int SortFlag{get;set;}
		string GetId();
		void SetId(string stId);
	}

	/// <summary>
	/// Bit flags for IPropertyViewNode4.AdditionalFlag; the values are powers of two so they can be
	/// combined, for example 1 | 2 = 3.
	/// </summary>
	public enum PropertyViewNodeAdditionalFlag
	{
		/// <summary>
		/// no additional flag.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		NoAdditionalFlags = 0,
			
		/// <summary>
		/// Call PropertyChanged only if value has actually changed.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		CallPropertyChangedOnlyIfValueHasChanged = 1,

		/// <summary>
		///  Allow the change of type in IPropertyViewNode3.Item
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		AllowNodeValueTypeChange = 2,

		/// <summary>
		/// IsFrameReferenceListParentNode.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		IsFrameReferenceListParentNode = 4,

		/// <summary>
		/// The sentinel node of the objects added to a diff view (the element model's property tree).
		/// </summary>
		SentinelForAddedObjects = 8,

		/// <summary>
		/// The node's first column is drawn bold (the element model's input event rows).
		/// </summary>
		ShowFirstColumnBold = 16
	}
}
