/*
 * Represents one visualisation user as a persistable object with a name, full name, password text,
 * description, deactivation flag, id and group assignments. Group membership can be held two ways:
 * as a single name in Group, or as a list in Groups. Assigning a comma-separated string to Group
 * moves its parts into the list and blanks the single name. Password is stored exactly as handed
 * over, so any hashing must happen before the constructor or setter is called, as
 * VisuUserList.Create does. Every string setter except Groups rejects null with
 * ArgumentNullException.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject.VisualUserManagement
{
	[	TypeGuid("{050E44ED-396F-4DE1-93AF-4790D44C8A3C}"),
	StorageVersion("3.5.2.0")]
    public class VisuUser : GenericObject2, IVisuUser2
    {
        /// <summary>
        /// Starts as null rather than empty, so a user from the parameterless constructor reports
        /// IsEmpty and has a null Name until one is set.
        /// </summary>
        [	DefaultSerialization("Name"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
        private string _stName = null;
        [	DefaultSerialization("IsDeactivated"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
        private bool _bDeactivated = false;
        /// <summary>
        /// Null means the user has no group list; Group may still hold a single name.
        /// </summary>
        [	DefaultSerialization("Groups"),
	StorageVersion("3.5.6.0"),
	StorageDefaultValue(null),
	DefaultDuplication(DuplicationMethod.Make)]
        private List<string> _groups = null;

        public VisuUser()
        {

        }

        /// <summary>
        /// All other fields keep their defaults: empty full name, group and description, null
        /// Groups and id -1.
        /// </summary>
        public VisuUser(string stName, string stPassword)
        {
            Name = stName;
            Password = stPassword;
        }

        /// <summary>
        /// Each string goes through its setter, so any null argument throws ArgumentNullException.
        /// </summary>
        public VisuUser(string stName, string stFullName, string stPassword, string stGroup, string stDescription, bool bDeactive)
        {
            Name = stName;
            FullName = stFullName;
            Password = stPassword;
            Group = stGroup;
            Groups = null;
            Description = stDescription;
            IsDeactivated = bDeactive;
        }

        /// <summary>
        /// Group is set to the empty string, which splits into one part and so leaves _groups
        /// alone. The following Groups assignment then copies stGroups, or sets the list to null
        /// when stGroups is null.
        /// </summary>
        public VisuUser(string stName, string stFullName, string stPassword, IEnumerable<string> stGroups, string stDescription, bool bDeactive)
        {
            Name = stName;
            FullName = stFullName;
            Password = stPassword;
            Group = string.Empty;
            Groups = stGroups;
            Description = stDescription;
            IsDeactivated = bDeactive;
        }

        [	DefaultSerialization("Id"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
        private int _id = -1;

        /// <summary>
        /// Assigning -1 is ignored, so an assigned id can't be reset to the unassigned marker
        /// through this setter. Any other value, including other negatives, is stored.
        /// </summary>
        public int Id
        {
            get { return _id; }
            set
            {
                if (value != -1)
                {
                    _id = value;
                }
            }
        }

        public string Name
        {
            get { return _stName; }
            set
            {
                if (value != null)
                {
                    if (value != _stName)
                    {
                        _stName = value;
                    }
                }
                else
                {
                    throw new System.ArgumentNullException();
                }
            }
        }
        [	DefaultSerialization("FullName"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
        private string _stFullName = string.Empty;
        public string FullName
        {
            get { return _stFullName; }
            set
            {
                if (value != null)
                {
                    if (value != _stFullName)
                    {
                        _stFullName = value;
                    }
                }
                else
                {
                    throw new System.ArgumentNullException();
                }
            }
        }
        [	DefaultSerialization("Password"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
        private string _stPassword = string.Empty;
        public string Password
        {
            get { return _stPassword; }
            set
            {
                if (value != null)
                {
                    if (value != _stPassword)
                    {
                        _stPassword = value;
                    }
                }
                else
                {
                    throw new System.ArgumentNullException();
                }
            }
        }
        [	DefaultSerialization("Group"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
        private string _stGroup = string.Empty;
        public string Group
        {
            get { return _stGroup; }
            set
            {
                if (value != null)
                {
                    // Splits on commas without trimming. A value with no comma is stored as the
                    // group name and the list is left as it is. Two or more parts replace the
                    // contents of _groups, creating the list if it is null. For example,
                    // "Op,Admin" gives Groups [Op, Admin] and Group "", while "Op, Admin" keeps
                    // the leading space in " Admin".
                    var arGroup = value.Split(new char[] { ',' });
                    if (arGroup.Length > 1)
                    {
                        if (_groups == null)
                            _groups = new List<string>();
                        else
                            _groups.Clear();

                        foreach (var group in arGroup)
                            _groups.Add(group);
                    }

                    if (value != _stGroup)
                    {
                        _stGroup = value;
                    }

                    // Runs after the assignment above, so a multi-part value never stays in
                    // _stGroup.
                    if (arGroup.Length > 1)
                        _stGroup = "";
                }
                else
                {
                    throw new System.ArgumentNullException();
                }
            }
        }
        [	DefaultSerialization("Description"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
        private string _stDescription = string.Empty;
        public string Description
        {
            get { return _stDescription; }
            set
            {
                if (value != null)
                {
                    if (value != _stDescription)
                    {
                        _stDescription = value;
                    }
                }
                else
                {
                    throw new System.ArgumentNullException();
                }
            }
        }
        public bool IsDeactivated
        {
            get { return _bDeactivated; }
            set { _bDeactivated = value; }
        }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(_stName); }
        }

        public IEnumerable<string> Groups
        {
            // Hands out the internal list itself rather than a copy.
            get { return _groups; }
            set
            {
                if (value == null)
                {
                    _groups = null;
                    return;
                }

                // Copies the incoming sequence before clearing, so assigning the current Groups
                // value, or a query over it, still works. Clearing first would empty the source in
                // the middle of the copy.
                var newGroups = new List<string>();
                foreach (var group in value)
                    newGroups.Add(group);

                // The existing list instance is reused when present, so a reference obtained
                // earlier from the getter sees the new contents.
                if (_groups == null)
                    _groups = new List<string>();
                _groups.Clear();

                foreach (var group in newGroups)
                    _groups.Add(group);
            }
        }
    }
}
