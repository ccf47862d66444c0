/*
 * Wraps a text list object as an ITextListAdapter2 so callers can look up, add, remove, rename and
 * set texts by ID. Reads go through _textList. Each write first gets a modifiable object through
 * TextListToModify, points _textList at it, and then stores it with Save, unless a
 * BeginModify/EndModify bracket is open, in which case storing waits for EndModify. Save always
 * clears the modify handle, so the next write outside a bracket requests a new one. For lists that
 * are not copies, the adapter listens to object manager changes and rebinds _textList when a text
 * list in the same project with the same GUID or name changes.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Online;
using System.Diagnostics;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{	
	internal sealed class DefaultTextListAdapter : ITextListAdapter2
	{
		#region private fields
		private ITextListObject 	_textList;
		/// <summary>
		/// Non-null only between acquiring a modifiable object and the next Save.
		/// </summary>
		private IMetaObject 		_textListObjectModify = null;
		/// <summary>
		/// True between BeginModify and EndModify; while set, write methods skip their own Save.
		/// </summary>
		private bool 				_bInModification;
        private int                 _iProjectHandle;
        private Guid                _objectGuid;
        private string              _stTextlistName;
		#endregion

		#region ctors
		internal DefaultTextListAdapter(ITextListObject textList) : this(textList, false) { }


		/// <summary>
		/// For a copied object, the project handle, GUID and name stay unset and no change
		/// subscription is made, so _textList is never rebound.
		/// </summary>
		internal DefaultTextListAdapter(ITextListObject textList, bool bTextListIsCopiedObject)
		{
			Debug.Assert(textList != null, "DefaultTextListAdapter needs a valid ITextListObject instance");

			_textList = textList;
            if (bTextListIsCopiedObject == false)
            {
                _iProjectHandle = textList.MetaObject.ProjectHandle;
                _objectGuid     = textList.MetaObject.ObjectGuid;
                _stTextlistName = textList.MetaObject.Name;

                APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectMgr_ObjectModified);
            }
		}
		#endregion

        #region event listeners
        void OnObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Every modified object is inspected; only text list objects go further.
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                // A match on either GUID or name rebinds the reference, so a different text list
                // object with the same name in the same project also replaces _textList.
                if (e.ProjectHandle == _iProjectHandle)
                {
                    // if the same guid or same name -> refresh our textlist object reference
                    bool bRefresh = false;
                    if (bRefresh == false)
                    {
                        bRefresh = _objectGuid.Equals(e.ObjectGuid);
                    }
                    if (bRefresh == false)
                    {
                        bRefresh = _stTextlistName.Equals(mo.Name);
                    }
                    if (bRefresh == true)
                    {
                        _textList = (ITextListObject)mo.Object;
                    }
                }
            }
        }
		#endregion

		#region internal functions
		/// <summary>
		/// Linear scan using ordinal, case-sensitive string.Equals; stID must not be null. E.g. IDs
		/// "A","B" with stID "B" give index 1; when nothing matches, the row is null and the index
		/// is -1.
		/// </summary>
		private bool Find(string stID, out ITextListRow textListRow, out int iIndex)
		{
			textListRow = null;
			iIndex = 0;

			int iCount = _textList.Count;
			bool bFound = false;

			while (bFound == false && iIndex < iCount)
			{
				textListRow = _textList.GetTextListRowAt(iIndex);

				if (stID.Equals(textListRow.ID))
				{
					bFound = true;
				}
				else
				{
					++iIndex;
				}
			}

			if (bFound == false)
			{
				textListRow = null;
				iIndex = -1;
			}

			return bFound;
		}

		// the textlist must be the object to modify
		private void AddId(string stID, string stText)
		{
			Debug.Assert(_textListObjectModify != null, "Need modifiable textlist to add an ID");
			// Switches _textList to the modifiable object so the new row goes into the object that
			// Save will store.
			_textList = (ITextListObject)_textListObjectModify.Object;

			ITextListObject2 textListObject2 = _textList as ITextListObject2;
			Debug.Assert(textListObject2 != null, "DefaultTextListAdapter needs an instance of ITextListObject2");

			ITextListRow textListRow = APEnvironment.CreateTextListRow();
			textListRow.ID		= stID;
			textListRow.Default = stText;
			
			// Inserts at index 0, so new IDs come before existing rows.
			textListObject2.InsertRow(textListRow, 0);
		}

		/// <summary>
		/// Fetches the modifiable object once and caches it until Save clears the field.
		/// </summary>
		private IMetaObject TextListToModify
		{
			get
			{
				if (_textListObjectModify == null)
				{
					_textListObjectModify = APEnvironment.ObjectMgr.GetObjectToModify(_textList.MetaObject.ProjectHandle, _textList.MetaObject.ObjectGuid);
				}
				return _textListObjectModify;
			}
		}
		#endregion
		
		#region ITextListAdapter Members

		public string Name
		{
			get { return (_textList.MetaObject.Name); }
		}

        public string TechnicalName
        {
            get
            {
                return this.Name;
            }
        }

        public bool Available
		{
			get { return true; }
		}

		public bool ContainsId(string stID)
		{
			ITextListRow row;
			int iIndex;

			return Find(stID, out row, out iIndex);
		}
		
		/// <summary>
		/// Returns false for an ID that is already present, without touching the list; Save in the
		/// finally runs even if inserting throws.
		/// </summary>
		public bool AddId(string stID)
		{
			bool bAdded = false;

            if (ContainsId(stID) == false)	// textlist will not check on existing IDs
            {
                if (TextListToModify != null)
                {
                    try
                    {
                        AddId(stID, string.Empty);
                        bAdded = true;
                    }
                    finally
                    {
                        if (IsTextListModifiying == false)
                        {
                            Save();
                        }
                    }
                }
            }
			return bAdded;
		}
		
		/// <summary>
		/// Gets and, outside a bracket, saves the modifiable object even when the ID is not found;
		/// returns false in that case.
		/// </summary>
		public bool RemoveId(string stID)
		{
			bool bRemoved = false;

			if (TextListToModify != null)
			{
				_textList = (ITextListObject)TextListToModify.Object;
				
				try
				{
					ITextListRow row;
					int iIndex;

					if (Find(stID, out row, out iIndex))
					{
						_textList.RemoveRow(iIndex);
						bRemoved = true;
					}
				}
				finally
				{
					if (IsTextListModifiying == false)
					{
						Save();
					}
				}
			}

			return bRemoved;
		}
		
		/// <summary>
		/// Changes the row's ID in place, keeping its position and text.
		/// </summary>
		public bool RenameId(string stOldID, string stNewID)
		{
			bool bRenamed = false;

			if (TextListToModify != null)
			{
				_textList = (ITextListObject)TextListToModify.Object;

				try
				{
					ITextListRow row;
					int iIndex;

					if (Find(stOldID, out row, out iIndex))
					{
						row.ID = stNewID;
						bRenamed = true;
					}
				}
				finally
				{
					if (IsTextListModifiying == false)
					{
						Save();
					}
				}
			}
		
			return bRenamed;
		}

		/// <summary>
		/// Updates the text of an existing row, or adds a row with that text when the ID is
		/// missing.
		/// </summary>
		public void SetText(string stID, string stText)
		{
			if (TextListToModify != null)
			{
				_textList = (ITextListObject)TextListToModify.Object;

				try
				{
					ITextListRow row;
					int iIndex;

					if (Find(stID, out row, out iIndex))
					{
						row.Default = stText;
					}
					else
					{
						AddId(stID, stText);
						if (Find(stID, out row, out iIndex))
						{
							row.Default = stText;
						}
					}
				}
				finally
				{
					if (IsTextListModifiying == false)
					{
						Save();
					}
				}
			}
		}
		
		/// <summary>
		/// Never returns null; a missing ID yields a NonExistingTextListRow carrying that ID.
		/// </summary>
		public ITextListRowAdapter GetText(string stID)
		{
			ITextListRow textListRow;
			int iIndex;
			
			if (Find(stID, out textListRow, out iIndex))
			{
				return new DefaultTextListRowAdapter(textListRow);
			}
			
			return new NonExistingTextListRow(stID);
		}

		#endregion

		#region ITextListAdapter2 Members

		private bool IsTextListModifiying
		{
			get { return (_bInModification); }
		}

		/// <summary>
		/// Valid only when no bracket is open and no modifiable object is pending; otherwise it
		/// throws. Getting TextListToModify here makes the following writes share one object.
		/// </summary>
		public void BeginModify()
		{
			if (_bInModification == false && _textListObjectModify == null)
			{
                this._bInModification       = true;
                this._textListObjectModify  = TextListToModify;
				return;
			}

			throw new InvalidOperationException("non matching calls to begin/end modify calls");
		}
		
		/// <summary>
		/// Clears the flag before saving; without a prior BeginModify or a pending write, Save
		/// throws because no modifiable object exists.
		/// </summary>
		public void EndModify(bool bCommit = true)
		{
			_bInModification = false;
			Save(bCommit);
		}

		#endregion
		
		#region Public Properties
        public PELTELOR.ElreVia.TextList.ITextListObject TextListObject
        {
            get { return (_textList); }
        }
        #endregion

		#region Private Functions
        /// <summary>
        /// The finally clears the handle even when SetObject throws, so the next write starts from
        /// a newly fetched modifiable object.
        /// </summary>
        private void Save(bool commit = true)
        {
            try
            {
                if (_textListObjectModify == null)
                {
                    throw new InvalidOperationException("missing call to BeginModify()");
                }

                APEnvironment.ObjectMgr.SetObject(_textListObjectModify, commit, null);
            }
            finally
            {
                _textListObjectModify = null;
            }
        }
        #endregion
	}
}
