using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.Core.UserManagement;
using PELTELOR.ElreVia.CompilerInterfaces;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Object holding all multilingual texts in the device.
	/// </summary>
	[TypeGuid("{63784CBB-9BA0-45e6-9D69-BABF3F040511}")]
	[StorageVersion("3.3.0.0")]
	public class GlobalTextListObject : TextListObject, IGlobalTextListObject2, IGlobalTextListObject
	{
		#region disposable pattern

		private bool _bDisposed;

		/// <summary>
		/// Standard constructor.
		/// </summary>
		public GlobalTextListObject()
		{
			// Starts from an empty list of texts.
			this._textList.Clear();
			APEnvironment.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(this.OnObjectRemoving);
		}

		#region ~GlobalTextListObject
		/// <summary>
		/// Destructor.
		/// </summary>
		~GlobalTextListObject()
		{
			// The finalizer passes false, so it never touches the object manager.
			Dispose(false);
		} // ~GlobalTextListObject
		#endregion

		#endregion

		#region IMergeableObject Members

		/// <summary>
		/// Creates a merger for global text list objects.
		/// </summary>
		/// <param name="obj">Object to merge</param>
		/// <returns>The merger, or null if the object is no global text list.</returns>
		public IObjectMerger CreateMerger(IObject obj)
		{
			// Only global text lists get a merger. Any other object gets null.
			if (obj is IGlobalTextListObject)
				return new GlobalTextListObjectMerger();

			return null;
		}

		#endregion

		#region global texts management

		#region SetUsedFlag
		/// <summary>
		/// Sets the used flag.
		/// </summary>
		/// <param name="stTextID">Text ID of the row</param>
		/// <param name="bUsed">Value for Used attribute</param>
		/// <remarks>To change the used flags simultaneously use <see cref="SetAllUsedFlags"/>.</remarks>
		internal void SetUsedFlag(string stTextID, bool bUsed)
		{
			TextListRow row = null;
			int nIndex = 0;
			bool bFound = false;
			// Linear search that stops at the first row with a matching ID. An unknown ID changes
			// nothing.
			while (nIndex < _textList.Count && !bFound)
			{
				row = (TextListRow)_textList[nIndex];
				bFound = row.ID.Equals(stTextID);
				if (!bFound)
					nIndex++;
			}
			if (bFound)
				row.Used = bUsed;
		} // SetUsedFlag
		#endregion

		/// <summary>
		/// Sets the used flag for all rows.
		/// </summary>
		/// <param name="bUsed">Value for Used attribute</param>
		public void SetAllUsedFlags(bool bUsed)
		{
			// Visits every row, so after a call all flags hold the same value.
			for (int i = 0; i < Count; i++)
			{
				TextListRow row = (TextListRow)(object)GetTextListRowAt(i);
				row.Used = bUsed;
			}
		} // SetAllUsedFlags

		/// <summary>
		/// Removes all unused items.
		/// </summary>
		public void RemoveAllUnusedItems()
		{
			// Count is reread on every pass because rows are removed while looping.
			for (int i = 0; i < _textList.Count; i++)
			{
				TextListRow row = (TextListRow)(object)GetTextListRowAt(i);
				if (!row.Used)
				{
					RemoveRow(i);
					// After a removal the next row shifts into index i, so i is stepped back to
					// check that row too. Example: if rows 1 and 2 are both unused, both get
					// removed.
					i--;
				}
			}
		} // RemoveAllUnusedItems
		#endregion

		#region AddText
		/// <summary>
		/// Adds new text to the global text list.
		/// </summary>
		/// <param name="stText">New text</param>
		/// <returns>ID of added text</returns>
		public string AddText(string stText)
		{
			// No ID proposal is passed, so GetUniqueIDString alone decides the ID.
			return AddText(stText, null);
		} // AddText

		/// <summary>
		/// Adds new text to the global text list. Uses given ID proposal like GUID.NewGuid().
		/// </summary>
		/// <param name="stText">New text.</param>
		/// <param name="stIdProposal">ID proposal</param>
		/// <returns>ID of added text.</returns>
		public string AddText(string stText, string stIdProposal)
		{
			string stId = string.Empty;

			int nRow = -1;
			// An existing text is not added twice. Its row is reused and marked used, and nRow
			// receives its index.
			if (!ContainsText(stText, 1, out nRow))
			{
				stId = GetUniqueIDString(stIdProposal);

				TextListRow row = new TextListRow();
				row.ID = stId;
				row.Default = stText;
				System.Collections.ArrayList colLangTexts = row.LanguageTexts;
				// Adds one empty language entry per configured language, so that LanguageTexts
				// stays index-aligned with _languages.
				for (int i = 0; i < _languages.Count; i++)
				{
					colLangTexts.Add("");
				}

				bool bInserted = false;
				// The list stays sorted by default text, case-insensitive ordinal. The new row
				// goes before the first row whose text compares greater, so a text equal to an
				// existing one except in case lands after it. Example: with "Alpha" and "Gamma",
				// adding "beta" inserts at index 1.
				for (int i = 0; i < _textList.Count; i++)
				{
					// find first entry, where 'stText' is smaller than default text
					TextListRow rowInserted = (TextListRow)_textList[i];
					if (string.Compare(stText, rowInserted.Default, StringComparison.OrdinalIgnoreCase) < 0)
					{
						// insert row
						_textList.Insert(i, row);
						bInserted = true;
						break;
					}
				}
				if (!bInserted)
					_textList.Add(row);
			
				// New rows start as used, so a purge run straight after adding keeps them.
				row.Used = true;
				return stId;
			}
			else
			{
				// string already added: change status to Used=true!
	            TextListRow rowTextListRow = (TextListRow)(object)GetTextListRowAt(nRow);
				rowTextListRow.Used = true;
				return rowTextListRow.ID;
			}
		} // AddText
		#endregion

		#region IHierarchicalObject members

		#region CanRename
		/// <summary>
		/// Can this object be renamed?
		/// </summary>
		public bool CanRename
		{
			// The global text list can never be renamed.
			get { return false; }
		} // CanRename
		#endregion

		#region AcceptsTopLevel
		/// <summary>
		/// True if this object is accepted in the object organizer as top level object.
		/// </summary>
		public bool AcceptsTopLevel(int nProjectHandle)
		{
			// Accepted as a top-level object only while the project holds no global text list,
			// pool objects included. This keeps it to one per project.
			return GetGlobalTextListCount(nProjectHandle, true) == 0;
		} // AcceptsTopLevel

		/// <summary>
		/// Counts all objects in primary project that implment TextList.IGlobalTextListObject
		/// </summary>
		/// <param name="bAll">True if objects in pool should be counted - otherwise project specific objects</param>
		/// <returns></returns>
		private static int GetGlobalTextListCount(bool bAll)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return 0;

			return GetGlobalTextListCount(APEnvironment.Engine.Projects.PrimaryProject.Handle, bAll);
		} // GetGlobalTextListCount

		/// <summary>
		/// Counts all objects in nProjectHandle that implment TextList.IGlobalTextListObject
		/// </summary>
		/// <param name="bAll">True if objects in pool should be counted - otherwise project specific objects</param>
		/// <param name="nProjectHandle">Handle to project to ask</param>
		/// <returns></returns>
		private static int GetGlobalTextListCount(int nProjectHandle, bool bAll)
		{
			// Returns 0 whenever no primary project is open, even if nProjectHandle names another
			// project.
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return 0;

			Guid[] aObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			int nCount = 0;

			if (aObjects != null)
			{
				foreach (Guid guidObject in aObjects)
				{
					IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
					// With bAll every object is counted. Otherwise only objects without a parent
					// are counted.
					if (bAll || meta.ParentObjectGuid == Guid.Empty)
					{
						// Matches by implemented interface, so any type implementing
						// IGlobalTextListObject counts, not only this class.
						if (ReflectionHelper.CheckImplementsInterface(meta.ObjectType,typeof(IGlobalTextListObject).FullName))
							nCount++;
					}
				}
			}

			return nCount;
		} // GetGlobalTextListCount

		/// <summary>
		/// Is this object allowed to be a child of parentObject?
		/// </summary>
		public override bool AcceptsParentObject(IObject parentObject)
		{
			// The base rule applies when there is no parent, or when the parent has a GUID and
			// pool objects are project-specific. Every other parent is rejected.
			if (parentObject == null || (parentObject.MetaObject.ObjectGuid != Guid.Empty && Utilities.GetNoPoolObjectsProjectSpecific(parentObject.MetaObject.ProjectHandle, true)))
				return base.AcceptsParentObject(parentObject);

			// else not allowed
			return parentObject == null;
		} // AcceptsParentObject
		#endregion

		#endregion

		#region IHierarchicalMetaObject Members

		/// <summary>
		/// Gets the guid of the top level namespace of this object.
		/// </summary>
		public Guid Namespace
		{
			get { return TextListObject.NamespaceGuid; }
		} // Namespace

		#endregion

		#region IObjectCheck Members

		/// <summary>
		/// Check Name
		/// </summary>
		/// <since>2.3.4.1</since>
		public bool CheckName(string stName)
		{
			// Always false, whatever name is passed.
			return false;
		} // CheckName
		#endregion

		#region IObjectNamespaces Members

		/// <summary>
		/// Gets the unique ID generator for this object.
		/// </summary>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			// No unique ID generator is provided. Callers get null.
			get { return null; }
		} // UniqueIdGenerator

		#endregion

		#region handling object removing
		private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			// Cancels the removal of this very object in its own project and lets every other
			// removal through. This is what makes the list impossible to delete.
			if (_metaObject != null &&
				e.ProjectHandle == _metaObject.ProjectHandle &&
				e.ObjectGuid == _metaObject.ObjectGuid)
			{
				// The removal is refused through the event args rather than by throwing from the
				// handler.
				e.Cancel(new CannotRemoveGlobalTextListObjectException());
			}
		} // OnObjectRemoving
		#endregion

		#region Disposable pattern

		/// <summary>
		/// Releases the object and unhooks it from the object manager.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		} // Dispose
		private void Dispose(bool bDisposing)
		{
			if (!_bDisposed)
			{
				if (bDisposing)
				{
					try
					{
						// Exceptions while unhooking are swallowed, so Dispose never throws from
						// here.
						APEnvironment.ObjectMgr.ObjectRemoving -= new ObjectCancelEventHandler(this.OnObjectRemoving);
					}
					catch // if we hook ourself to this event we are a source for exceptions, that must be caught inside IObjectMan
					{
						//ignore, if we are disposed by GC-call we have no or no valid object-mager
					}
				} // if
			}
			// Set on every path, so later calls to Dispose do nothing.
			_bDisposed = true;
		} // Dispose

		#endregion //Disposable pattern

		#region IHasAssociatedOnlineHelpTopic Members

		/// <summary>
		/// Return a unique keyword to the corresponding online help topic.
		/// </summary>
		/// <returns>A keyword.</returns>
		public override string GetOnlineHelpKeyword()
		{
			return null;
		} // GetOnlineHelpKeyword

		/// <summary>
		/// Return a qualified URL to the corresponding online help topic.
		/// </summary>
		/// <returns>An URL.</returns>
		public override string GetOnlineHelpUrl()
		{
			return "elrevia.chm::/_fenvavel_obj_global_text_list.htm";
		} // GetOnlineHelpUrl

		#endregion
	} // GlobalTextListObject

	#region class GlobalTextListObjectFactory
	/// <summary>
	/// Global text list object factory.
	/// </summary>
	[TypeGuid("{029F2DBF-8D08-438c-92FB-D470B1A6A13D}")]
	public class GlobalTextListObjectFactory : IObjectFactory
	{
        #region IObjectFactory Members

        /// <summary>
        /// Gets the control to set the name of the object.
        /// </summary>
        public Control ObjectNameControl
        {
            // No name control, so the user cannot enter a name at creation.
            get { return null; }
        } // ObjectNameControl

        /// <summary>
        /// Gets an icon for the object type.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
			// The same icon serves both sizes.
			get { return SmallIcon; }
        } // LargeIcon

        /// <summary>
        /// Gets a textual description of the object.
        /// </summary>
        public string Description
        {
            get { return Strings.GlobalTextListObject_Description; }
        } // Description

        /// <summary>
        /// Gets the unique namespace id of this object type.
        /// </summary>
        public Guid Namespace
        {
            // This factory's namespace is the empty GUID, unlike the object's own Namespace.
            get { return Guid.Empty; }
        } // Namespace

        /// <summary>
        /// Create a new object of the supported type.
        /// </summary>
        public IObject Create(string [] stBatchArguments)
        {
            return Create();
		} // Create

        /// <summary>
        /// Create a new object of the supported type.
        /// </summary>
        public IObject Create()
        {
            return new GlobalTextListObject();
        } // Create

        /// <summary>
        /// Notifies the object factory that the corresponding object has been created.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            // nothing to do
        } // ObjectCreated

        /// <summary>
        /// Gets the default base name of the object that is used by the
        /// object manager to create the name of the object if the user
        /// did not explicitly name the object; must not be null.
        /// </summary>
        public string ObjectBaseName
        {
            get { return "GlobalTextList"; }
        } // ObjectBaseName

        /// <summary>
        /// Type that creates this type.
        /// </summary>
        public Type ObjectType
        {
			get { return typeof(GlobalTextListObject); }
        } // ObjectType

        /// <summary>
        /// Gets the name of the object type.
        /// </summary>
        public string Name
		{
			get { return Strings.GlobalTextListObject_Name; }
        } // Name

        /// <summary>
        /// Gets the embedded object types.
        /// </summary>
        /// <remarks>Return null if no object types could be embedded.</remarks>
        public Type[] EmbeddedObjectTypes
        {
			get { return null; }
        } // EmbeddedObjectTypes

		/// <summary>
		/// Gets an icon with a size of about 12x12 pixels.
		/// </summary>
		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(base.GetType(), "PELTELOR.ElreVia.TextList.Resources.GlobalTextListSmall.ico"); }
		} // SmallIcon

		/// <summary>
		/// Gets the control to set object creation data in a wizard page. May return null.
		/// </summary>
		public Control WizardPage
		{
			get { return null; }
		} // WizardPage

        /// <summary>
        /// Is this object allowed to be a child of parentObject?
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
			// The factory refuses every parent, so creation only happens at top level.
			return false;
        } // AcceptsParentObject

        /// <summary>
        /// Standard constructor.
        /// </summary>
      	public GlobalTextListObjectFactory()
        {
        } // GlobalTextListObjectFactory

        #endregion
	} // GlobalTextListObjectFactory
	#endregion GlobalTextListObjectFactory

	/// <summary>
	/// Exception if user tries to remove the GlobalTextList.
	/// </summary>
	class CannotRemoveGlobalTextListObjectException : ApplicationException
	{
		#region Message
		/// <summary>
		/// Gets the message of the exception.
		/// </summary>
		public override string Message
		{
			get { return Strings.CannotRemoveGlobalTextListObject; }
		} // Message
		#endregion
	} // CannotRemoveGlobalTextListObjectException

}
