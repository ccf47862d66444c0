namespace PELTELOR.ElreVia.DataSourcesEditor
{
	/// <summary>
	/// Simple data class to restore <see cref="IMappingNode"/> objects.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class hold all data that is necessary for an undo action to relocat an <see cref="IMappingNode"/> object 
	/// in the tree view.
	/// </para>
	/// </remarks>
	internal class MappingIdentificationAndLocation
	{
		long _id;
		/// <summary>
		/// MappingIndex is the position in the model and MappingId the identity of the mapping.
		/// Both are kept so an undo action can put the node back at its former place.
		/// </summary>
		int _iMappingIndex;
		IMappingNode _node;

		internal MappingIdentificationAndLocation(long id, int iMappingIndex, IMappingNode node)
		{
			this._id = id;
			this._iMappingIndex = iMappingIndex;
			this._node = node;
		}

		public long MappingId
		{
			get { return this._id; }
		}

		/// <summary>
		/// index in the model
		/// </summary>
		public int MappingIndex
		{
			get { return this._iMappingIndex; }
		}

		public IMappingNode MappingNode
		{
			get { return this._node; }
		}
	}
}
