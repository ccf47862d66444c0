/*
 * Holds one user group's access right for a hotkey: the group's name and id, and whether members
 * may operate it. Each field is serialized under its own name with storage version 3.5.3.0. Each
 * field is cloned when the object is duplicated. A new instance defaults to an empty name, id -1
 * and not operable.
 */
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    [StorageVersion("3.5.3.0")]
    [TypeGuid("{A3B6B8FE-0798-47B4-87EC-1B2AF444EB76}")]
    public class VisuAccessRightHotkeyInfo : GenericObject2, IVisuAccessRightHotkeyInfo   
    {
        [DefaultDuplication(DuplicationMethod.Clone)]
        [DefaultSerialization("OperableAccess")]
        [StorageVersion("3.5.3.0")]
        private bool _bOperable;

        [DefaultDuplication(DuplicationMethod.Clone)]
        [DefaultSerialization("GroupName")]
        [StorageVersion("3.5.3.0")]
        private string _groupName = string.Empty;

        [DefaultDuplication(DuplicationMethod.Clone)]
        [DefaultSerialization("GroupId")]
        [StorageVersion("3.5.3.0")]
        private int _groupId = -1;

        #region ctor/dtor
        
        public VisuAccessRightHotkeyInfo()
        { }

        /// <summary>
        /// Stores the values exactly as passed. Unlike the GroupName setter, it does not filter out
        /// null.
        /// </summary>
        public VisuAccessRightHotkeyInfo(string stGroupName, int iId, bool bAccessRight)
        {
            _groupName = stGroupName;
            _groupId = iId;
            _bOperable = bAccessRight;
        }
        #endregion

        #region IVisuAccessRightHotkeyInfo Members

        public string GroupName
        {
            get
            {
                return _groupName;
            }
            set 
            {
                // Ignores a null assignment, so the setter never replaces a name with null.
                if (value != null)
                {
                    _groupName = value;
                }
            }
        }

        public int GroupId
        {
            get
            {
                return _groupId;
            }
            set
            {
                _groupId = value;
            }
        }

        public bool IsOperable
        {
            get
            {
                return _bOperable;
            }
            set
            {
                _bOperable = value;
            }
        }

        #endregion

        #region methods
        public override string ToString()
        {
            string stInfo = string.Empty;

            // An empty group name gives "Defaultsettings". Otherwise the result is, for example,
            // "Operators is operable: True", because bool.ToString yields "True" or "False".
            if (_groupName == string.Empty)
            {
                stInfo = "Defaultsettings";
            }
            else
            {
                stInfo = _groupName;
                stInfo += " is operable: ";
                stInfo += _bOperable.ToString();
            }
            return stInfo;
        }
        #endregion       
    }
}
