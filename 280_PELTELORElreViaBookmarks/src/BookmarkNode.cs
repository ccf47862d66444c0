using System;

using System.Windows.Forms;
using System.Drawing.Imaging;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Bookmarks
{
	#region declarations
	/// <summary>
	/// Provides the bookmark node..
	/// </summary>
	class BookmarkNode : ITreeTableNode2
	{
		#region fields

		/// <summary>
		/// The bookmark.
		/// </summary>
		IBookmark2 _bm;
		/// <summary>
		/// the name of the model
		/// </summary>
		string _stPOU;
		/// <summary>
		/// line number and position inside the line
		/// </summary>
		string _stLocation;
		/// <summary>
		/// The model.
		/// </summary>
		BookmarkModel _model;

		#endregion
		
		#region constants
		internal const int COLIDX_NAME  = 0;
		internal const int COLIDX_OBJECT = 1;
		internal const int COLIDX_POSITION = 2;
		#endregion

		#region constructors/destructor

		/// <summary>
		/// Creates an instance.
		/// </summary>
		/// <param name="bm">The bookmark.</param>
		/// <param name="model">The bm model.</param>
		/// <exception cref="System.ArgumentNullException">First parameter!</exception>
		public BookmarkNode(IBookmark2 bm, BookmarkModel model)
		{
			if (bm == null)
				throw new System.ArgumentNullException("bm");

			_model = model;
			_bm = bm;

			Update();
		}
		#endregion

		#region methods

		/// <summary>
		/// Reads live data of the bookmark again.
		/// </summary>
		public void Update()
		{
			_stPOU = BookmarkModel.GetObjectName(_bm);
			_stLocation = Common.GetLocationText(_bm);
		}
		#endregion
		#region properties

		/// <summary>
		/// Gets the bookmark.
		/// </summary>
		/// <value>The bookmark.</value>
		public IBookmark2 Bookmark
		{
			get
			{
				return _bm;
			}
		}
		#endregion
		#region ITreeTableNode Members

		/// <summary>
		/// Gets a value indicating whether this instance has children.
		/// </summary>
		/// <value><c>true</c> if this instance has children; otherwise, <c>false</c>.</value>
		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the child count.
		/// </summary>
		/// <value>The child count.</value>
		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// <see cref="ITreeTableNode.GetValue(int)"/>
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">Column in bookmark-table does not exist!</exception>
		/// <param name="nColumnIndex">Column for which the object was asked.</param>
		/// <returns></returns>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_NAME :
					return new IconLabelTreeTableViewCellData(
						APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Bookmarks.Resources.BookmarkSmall.ico").ToBitmap(),
						_bm.Name);

				case COLIDX_OBJECT :
					return _stPOU;

				case COLIDX_POSITION :
					return this._stLocation;

				default :
					throw new System.ArgumentOutOfRangeException("nColumnIndex");

			}
		}

		/// <summary>
		/// <see cref="ITreeTableNode.SetValue"/>
		/// </summary>
		/// <exception cref="System.ArgumentNullException">The first parameter"/></exception>
		/// <param name="nColumnIndex">Index of the n.</param>
		/// <param name="value">The value.</param>
		public void SetValue(int nColumnIndex, object value)
		{
			if (value == null)
				throw new System.ArgumentNullException("value");

			// only name editing is allowed
			if (nColumnIndex == COLIDX_NAME)
			{
				IconLabelTreeTableViewCellData ct = value as IconLabelTreeTableViewCellData;
				string stValue = ct != null ? ct.Label.ToString() : string.Empty;

				_bm.Name = stValue;
				_model.UpdateNode(this);
			}
		}

		/// <summary>
		/// <see cref="ITreeTableNode.GetIndex"/>
		/// </summary>
		/// <param name="node"><see cref="ITreeTableNode"/></param>
		/// <returns></returns>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// <see cref="ITreeTableNode.SwapChildren"/>
		/// </summary>
		/// <param name="nIndex1"><see cref="ITreeTableNode"/></param>
		/// <param name="nIndex2"><see cref="ITreeTableNode"/></param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		/// <summary>
		/// <see cref="ITreeTableNode.GetChild"/>
		/// </summary>
		/// <param name="nIndex"></param>
		/// <returns></returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}


		/// <summary>
		/// <see cref="ITreeTableNode.IsEditable"/>
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">Colum in bookmark-table does not exist!</exception>
		/// <param name="nColumnIndex"><see cref="ITreeTableNode"/></param>
		/// <returns></returns>
		public bool IsEditable(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_NAME :			return true;
				case COLIDX_OBJECT :		return false;
				case COLIDX_POSITION :		return false;
				default :					throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// Gets the parent of this node.
		/// </summary>
		/// <value>The parent.</value>
		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the tool tip text.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column.</param>
		/// <returns>
		/// The tool tip text to show.
		/// </returns>
		public string GetToolTipText(int nColumnIndex)
		{
			return string.Format("At {0}, {1}", BookmarkModel.GetObjectName(_bm), Common.GetLocationText(_bm));
		}
		#endregion

		#region public helpers

		/// <summary>
		/// Gotoes the source position.
		/// </summary>
		/// <returns></returns>
		public bool GotoSourcePosition()
		{
			bool bReturn = false;

			// is a corresponding object for given GUID available
			if (APEnvironment.ObjectMgr.ExistsObject(_bm.ProjectHandle, _bm.ObjectGuid))
			{
				IMetaObjectStub ms = APEnvironment.ObjectMgr.GetMetaObjectStub(_bm.ProjectHandle, _bm.ObjectGuid);

				if (ms != null)
				{
					try
					{
						// find a editor view factory for this object
						Type type = ms.ObjectType;
						Type[] embObjTypes = ms.EmbeddedObjectTypes;

						Guid viewGuid =
							APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, embObjTypes);

						// open a editor and sellect the corresponding linenumber
						IEditorView iev = APEnvironment.Engine.Frame.OpenEditorView(ms, viewGuid, null);
						if (iev != null)
							iev.Select(_bm.Position, 0);

						bReturn = true;
					}
					catch
					{
						// none
					}
				}
			}
			return bReturn;
		}
		#endregion
	}
	#endregion
}
