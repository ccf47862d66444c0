using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
    /// This is a service-singleton component. 
    /// It searches for a text in the global text lists of a given project
    /// </summary>
    [TypeGuid("{3FD0BDD1-F4C3-4E69-B5F6-1C9DE5476845}")]
    public class GlobalTextListSearcher : IGlobalTextListSearcher2, IGlobalTextListSearcher
	{
        private int _iSearchingProjectHandle = 0;
        private IMetaObjectStub _mosSearchingObject = null;
        private bool _bApplicationGuid = false;
		private Guid _appGuid = Guid.Empty;
		private static readonly Guid GUID_GLOBALTEXTLISTOBJECT = new Guid("{B5430773-3042-47d6-A6D3-28650A6CE532}");

        public GlobalTextListSearcher()
		{
        }

		public GlobalTextListSearcher(int iSearchingProject, Guid gdSearchingObject, bool bApplicationGuid)
		{
            Initialize(iSearchingProject, gdSearchingObject, bApplicationGuid);
		}

        #region IGlobalTextListSearcher Members

        public void Initialize(int iSearchingProject, Guid gdSearchingObject, bool bApplicationGuid)
        {
            _iSearchingProjectHandle = iSearchingProject;
            _bApplicationGuid = bApplicationGuid;
            _appGuid = Guid.Empty;
            _mosSearchingObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_iSearchingProjectHandle, gdSearchingObject);

            // When the given object is not an application itself, its direct parent is taken as
            // the application if it is one; only one level is checked.
            if (!_bApplicationGuid && _mosSearchingObject.ParentObjectGuid != Guid.Empty)
            {
                IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(_iSearchingProjectHandle, _mosSearchingObject.ParentObjectGuid);
                if (typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
                {
                    _bApplicationGuid = true;
                    _appGuid = mosParent.ObjectGuid;
                }
            }
            else if (_bApplicationGuid)
                _appGuid = _mosSearchingObject.ObjectGuid;
        }

        public IMetaObjectStub FindPoolGlobalTextList(List<IMetaObjectStub> allGlobalTextLists)
        {
            foreach (IMetaObjectStub textList in allGlobalTextLists)
            {
                // A list with no parent sits at project level and is the pool list.
                if (textList.ParentObjectGuid == Guid.Empty)
                {
                    return textList;
                }
            }
            // Creates a new list when none qualifies, so callers always get a list back.
            return CreateGlobalTextList();
        }
        public IMetaObjectStub FindAppGlobalTextList(List<IMetaObjectStub> allGlobalTextLists)
        {
            foreach (IMetaObjectStub textList in allGlobalTextLists)
            {
                if (textList.ParentObjectGuid != Guid.Empty)
                {
                    return textList;
                }
            }
            // With no application list found, a new one is created even if a pool list exists.
            return CreateGlobalTextList();
        }


	    /// <summary>
		/// This method searches in all global text lists for the given entry. If the entry does not exist the project's globaltextlist is returned.
		/// </summary>
		/// <param name="stText">The new entry which will be searched for</param>
		/// <returns>The global text list in which the new entry can be inserted</returns>
		public IMetaObjectStub SearchForTextList(string stText, out bool bExists, out string stId)
		{
            // The search order is the order in which the object manager returns all objects.
            List<IMetaObjectStub> allGlobalTextLists = FindAllGlobalTextListsInSearchOrder();
            foreach (IMetaObjectStub textList in allGlobalTextLists)
            {
                // The first list holding the text wins; later lists with the same text are not
                // consulted.
                if (CheckTextListForEntry(textList, stText, out stId))
                {
                    bExists = true;
                    return textList;
                }
            }
            bExists = false;
            stId = string.Empty;

            // Without pool objects and with a known application, new entries go into the
            // application's list.
            if(_appGuid != Guid.Empty && Utilities.GetNoPoolObjectsProjectSpecific(_iSearchingProjectHandle, true))
                return FindAppGlobalTextList(allGlobalTextLists);
            else
                return FindPoolGlobalTextList(allGlobalTextLists);
		}

        public void CreateGlobalTextlist()
        {
            // Does nothing if any reachable global text list exists, so calling it again creates
            // no duplicates.
            if (FindAllGlobalTextListsInSearchOrder().Count > 0)
                return;

            IObject objGlobalTextLIst = new GlobalTextListObject();
            Guid objectGuid = Guid.NewGuid();

            Guid parentGuid = _appGuid;

            // Without an application or with pool objects the global text list is placed in the project
            if (_appGuid == Guid.Empty || !Utilities.GetNoPoolObjectsProjectSpecific(_iSearchingProjectHandle, true))
            {
                parentGuid = Guid.Empty;
                // The project-level list always gets the fixed guid, so a second project-level
                // list added this way would clash.
                objectGuid = GUID_GLOBALTEXTLISTOBJECT;
            }

            APEnvironment.ObjectMgr.AddObject(_iSearchingProjectHandle, parentGuid, objectGuid, objGlobalTextLIst, "GlobalTextList", -1);
        }

        private List<IMetaObjectStub> FindAllGlobalTextListsInSearchOrder()
        {
            List<IMetaObjectStub> allGlobalTextLists = new List<IMetaObjectStub>();
            foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(_iSearchingProjectHandle))
            {
                IMetaObjectStub mosCheck = APEnvironment.ObjectMgr.GetMetaObjectStub(_iSearchingProjectHandle, objGuid);
                if (typeof(IGlobalTextListObject).IsAssignableFrom(mosCheck.ObjectType))
                {
                    // Without pool objects only lists directly below the searching application are
                    // found; with pool objects every global text list in the project counts.
                    if (Utilities.GetNoPoolObjectsProjectSpecific(_iSearchingProjectHandle, true))
                    {
                        if (_appGuid != Guid.Empty && mosCheck.ParentObjectGuid == _appGuid)
                            allGlobalTextLists.Add(mosCheck);
                    }
                    else
                        allGlobalTextLists.Add(mosCheck);
                }
            }
            return allGlobalTextLists;
        }

		private IMetaObjectStub CreateGlobalTextList()
		{
            IObject objGlobalTextLIst = new GlobalTextListObject();
		    Guid objectGuid = Guid.NewGuid();

            Guid parentGuid = _appGuid;

            // Without an application or with pool objects the global text list is placed in the project
            if (_appGuid == Guid.Empty || !Utilities.GetNoPoolObjectsProjectSpecific(_iSearchingProjectHandle, true))
            {
                parentGuid = Guid.Empty;
                objectGuid = GUID_GLOBALTEXTLISTOBJECT;
            }
           
            // AddObject may return a guid different from the one passed, so the stub is read from
            // the returned guid.
            Guid addedObjectGuid = APEnvironment.ObjectMgr.AddObject(_iSearchingProjectHandle, parentGuid, objectGuid, objGlobalTextLIst, "GlobalTextList", -1);

	        // Check textlists for duplicate IDs
            ICommand command = APEnvironment.Engine.CommandManager.GetBatchCommand(new string[] { "textlist", "updatetextids" });
		    if (command != null)
                command.ExecuteBatch(new string[] { _iSearchingProjectHandle.ToString(), parentGuid.ToString() });

	        return APEnvironment.ObjectMgr.GetMetaObjectStub(_iSearchingProjectHandle, addedObjectGuid);
		}

		/// <summary>
		/// This method checks if the given new entry is in the text list
		/// </summary>
		/// <param name="mosTextList">The text list to search in</param>
		/// <param name="stSearchedEntry">The entry which is searched for</param>
		/// <returns>True if the entry was found in the text list</returns>
		private bool CheckTextListForEntry(IMetaObjectStub mosTextList, string stSearchedEntry, out string stId)
		{
            ITextListObject tlObj = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(mosTextList.ProjectHandle, mosTextList.ObjectGuid).Object;
			
			int i = 0;
			// Column 1 is the default text, so matching is by default text, not by id.
			if (tlObj.ContainsText(stSearchedEntry, 1, out i))
			{	
				ITextListRow tlRow = tlObj.GetTextListRowAt(i);
				stId = tlRow.ID;
				return true;
			}
			stId = string.Empty;
			return false;
		}
		#endregion
	}
}
