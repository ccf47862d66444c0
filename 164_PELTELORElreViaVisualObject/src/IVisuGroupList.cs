using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>Schnittstelle für die Klasse VisualGroupList</summary> 
    [ReleasedInterface("VisualObject", null, null)]
    public interface IVisuGroupList : IEnumerable
    {
	    /// <summary>
	    /// Creates a group with the given name.
	    /// </summary>
	    IVisuGroup Create(string stName);
	    IVisuGroup Create(string stName, bool bAutoLogOff, int iLogOffTime, TimeUnit eTimeUnit, bool bRightChangeUser, string stDescription);
        /// <summary>
	    /// Property for object IVisuGroupList
	    /// </summary>
	    IVisuGroup this[int id] { get; }
        /// <summary>
	    /// Property for object IVisuGroupList
	    /// </summary>
	    IVisuGroup this[string stName] { get; }

	    /// <summary>
	    /// RemoveGroupById works by group id and RemoveGroupByIndex by list position.
	    /// </summary>
	    void RemoveGroupById(int id);

        void RemoveGroupByIndex(int index);
	    
        #region methods for group handling

        /// <summary>
        /// Adds a new IVisuGroup-entry to this list and to the object
        /// </summary>
        /// <param name="group">New IVisuGroup-entry to add to the visu group list</param>
        /// <param name="Index">Index position where the new group should be added</param>
        void AddGroupToObject(IVisuGroup group, int Index, IVisuUserManagement userMgmt);

        /// <summary>
        /// Adds a new IVisuGroup to this list
        /// </summary>
        /// <param name="searchingObject">GUID of the object which searches the visu light container and want to get the text</param>
        /// <param name="name">The new name of the group</param>
        /// <returns>Name o the new added group.</returns>
        string AddGroupNameToGlobalTextList(Guid searchingObject, string name);

        /// <summary> Moves a group in the internal list of all groups
        /// </summary>
        /// <param name="iOldIndex">Old position</param>
        /// <param name="iNewIndex">New position</param>
        void MoveGroup(int iOldIndex, int iNewIndex);


        /// <summary>Get all groups
        /// </summary>
        IVisuGroup[] GetAll();

        /// <summary>Deletes all entrys from this list
        /// </summary>
        void ClearGroupList();
        #endregion
    }

    /// <summary>
    /// Creates a group from an existing IVisuGroup2.
    /// </summary>
    [ReleasedInterface("VisualObject", "3.5.5.0", "3.5.5.10")]
    public interface IVisuGroupList2 : IVisuGroupList
    {
        IVisuGroup2 Create(IVisuGroup2 group);
    }
}
