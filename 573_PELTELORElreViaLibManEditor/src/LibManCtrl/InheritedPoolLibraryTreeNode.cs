#region Using directives

using PELTELOR.ElreVia.LibManObject;

#endregion

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
	/// <summary>
	/// A library tree node that is created by Inherited Library Manager actions. Those actions transform a reference
	/// defined in a device's library manager into an inherited library which should be used by an application. This
	/// changes the behavior in certain methods. These items are not created by traversing a library tree (except if you
	/// inherit again). The structure is fixed. So there is no lazy insert or anything alike.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{_poolLibManItem}")]
	internal class InheritedPoolLibraryTreeNode : LibraryTreeNode
	{
		private readonly ILibManItem _poolLibManItem;
		private readonly LibraryInfoTable _libraryInfoTable;

		/// <summary>
		/// Wraps an item that is held directly rather than looked up by id, with its own info
		/// table.
		/// </summary>
		internal InheritedPoolLibraryTreeNode(ILibManItem poolLibManItem, LibraryInfoTable libraryInfoTable, LibraryTreeModel model, LibraryTreeNode parentNode)
			: base(model, parentNode)
		{
			_poolLibManItem = poolLibManItem;
			_libraryInfoTable = libraryInfoTable;
		}

		/// <inheritdoc />
		public override long ItemId => _poolLibManItem.Id;

		/// <inheritdoc />
		public override ILibManItem Item => _poolLibManItem;

		/// <inheritdoc />
		public override LibraryInfo GetLibraryInfoSafe()
		{
			var info = _libraryInfoTable.GetLibraryInfoOfItem(_poolLibManItem);

			// Falls back to the model's info table and then to a dummy when this table has no
			// entry.
			return info ?? base.GetLibraryInfoSafe();
		}

		/// <inheritdoc />
		protected override object GetCreationData(ILibManItem item)
		{
			// Children pass the item itself, because pool items need not be found through the
			// model by id.
			return item;
		}

		/// <inheritdoc />
		protected override LibraryTreeNode CreateNewInstance(object creationData)
		{
			if (creationData is ILibManItem subItem)
			{
				return new InheritedPoolLibraryTreeNode(subItem, _libraryInfoTable, _model, this);
			}

			System.Diagnostics.Debug.Assert(false, string.Format("Invalid usage of CreateNewInstance(object creationData) with data <{0}>", creationData));
			return null;
		}

		/// <summary>
		/// Inherited pool entries cannot be deleted; subclasses inherit this unless they override
		/// it.
		/// </summary>
		internal override bool SupportsDelete
		{
			get
			{
				return false;
			}
		}
	}
}
