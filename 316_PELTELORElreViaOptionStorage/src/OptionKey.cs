using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OptionStorage
{
    /// <summary>
    /// A node in the option tree: a name, child keys and named values. When shared, reads and
    /// writes go to the storage's live option handling rather than to the local tables.
    /// </summary>
    [TypeGuid("{54DD0EAC-A6D8-46f2-8C27-2F43C7E49861}")]
    [StorageVersion("3.3.0.0")]
    public class OptionKey : GenericObject2, IOptionKey2
    {
        #region Members

        [DefaultSerialization("Name"), StorageVersion("3.3.0.0")]
        private readonly string _stName;
        private bool _isLiveOptionKey = false;

        //Needed for OptionKey specific tracking - otherwise we are not able to clean up a tree of OptionKeys!
        private OptionStorage _storage = null;
        private OptionKey _parentKey = null;

        [DefaultSerialization("SubKeys"), StorageVersion("3.3.0.0")]
        private readonly Hashtable _subKeys = new Hashtable();

        [DefaultSerialization("Values"), StorageVersion("3.3.0.0")]
        private readonly Hashtable _values = new Hashtable();

        /// <summary>
        /// Customization support stuff:
        /// Only query the OEM customization once at an option key!
        /// </summary>
        private bool _bInQueryCustomizedValue = false;
        private string _stPath = null;

        internal bool _useLiveAccess = true;
        #endregion

        #region Constructors

        public OptionKey()
        {
        }

        /// <summary>
        /// This constructor leaves _storage null, so changes made through this key raise no storage
        /// events until SetStorageAndParent is called.
        /// </summary>
        internal OptionKey(OptionKey parentKey, string stName, bool bShared = false)
        {
            if (stName == null) throw new ArgumentNullException(nameof(stName));
            _stName = stName;
            _isLiveOptionKey = bShared;

            SetParent(parentKey);
        }

        internal OptionKey(OptionStorage storage, OptionKey parentKey, string stName, bool bShared = false)
        {
            if (storage == null) throw new ArgumentNullException(nameof(storage));
            if (stName == null) throw new ArgumentNullException(nameof(stName));
            _stName = stName;
            _isLiveOptionKey = bShared;

            SetStorageAndParent(storage, parentKey);
        }

        /// <summary>
        /// Attaching a storage walks the whole subtree, so every value that existed before
        /// attachment is announced as created and then changed.
        /// </summary>
        public void SetStorageAndParent(OptionStorage storage, OptionKey parentKey)
        {
            if (storage == null) throw new ArgumentNullException(nameof(storage));

            _storage = storage;
            _parentKey = parentKey;

            //Force notification of storage about all already existing values!
            if (_storage != null)
            {
                // Created is raised before Changed for each value, which is the same order the
                // indexer setter uses for a new value.
                foreach (DictionaryEntry stValue in _values)
                {
                    _storage.RaiseCreated(this, (string) stValue.Key);
                    _storage.RaiseChanged(this, (string) stValue.Key);
                }
            }

            //Force notification of storage about all subkeys!
            foreach (DictionaryEntry subKey in _subKeys)
            {
                ((OptionKey)subKey.Value).SetStorageAndParent(storage, this);
            }
        }

        /// <summary>
        /// Re-parenting only raises Changed, never Created, because the values are already known to
        /// any attached storage.
        /// </summary>
        public void SetParent(OptionKey parentKey)
        {
            _parentKey = parentKey;

            //Force notification of storage about all already existing values!
            if (_storage != null)
            {
                foreach (DictionaryEntry stValue in _values)
                {
                    _storage.RaiseChanged(this, (string) stValue.Key);
                }
            }

            //Force notification of storage about all subkeys!
            foreach (DictionaryEntry subKey in _subKeys)
            {
                ((OptionKey) subKey.Value).SetParent(this);
            }
        }

        #endregion

        #region IOptionKey Members

        public string Name
        {
            get { return _stName; }
        }

        public IOptionKey ParentKey
        {
            get { return _parentKey; }
        }

        /// <summary>
        /// A live key takes its child names from the storage by its own Name, not by its full path,
        /// so two live keys with the same name report the same children.
        /// </summary>
        public string[] SubKeyNames
        {
            get
            {
                if (IsLiveOptionKey && _storage != null)
                {
                    return _storage.GetLiveSubkeyNamesForParent(Name);
                }

                //Return only names. The names are in a separate collection so we just return it!
                var subKeyNames = _subKeys.Keys;
                // The result is a copy, so callers may delete subkeys while iterating over it.
                var result = new string[subKeyNames.Count];
                subKeyNames.CopyTo(result, 0);
                return result;
            }
        }

        public string[] ValueNames
        {
            get
            {
                //Return only names. The names are in a separate collection so we just return it!
                var valueNames = _values.Keys;
                // This is a copy, which DeleteSubKey relies on when it deletes values in a loop.
                var result = new string[valueNames.Count];

                valueNames.CopyTo(result, 0);
                return result;
            }
        }

        /// <summary>
        /// This flag indicates if the OptionKey is a shared instance
        /// determined at CreateSubKey() method calls when the bShared parameter is true.
        /// This flag is used in LiveOption processing in case of a shared Live OptionKey
        /// </summary>
        internal bool IsLiveOptionKey
        {
            // Live handling needs both flags, so clearing UseLiveAccess switches a shared key back
            // to its local tables.
            get { return _isLiveOptionKey && UseLiveAccess; }
            set { _isLiveOptionKey = value; }
        }

        /// <summary>
        /// The runtime flag to use ELREVIA LiveOption read/write access of the optionsystem for this OptionKey instance tree.
        /// The default is TRUE
        /// </summary>
        internal bool UseLiveAccess
        {
            get { return _useLiveAccess; }
            set { _useLiveAccess = value; }
        }

        /// <summary>
        /// This method implements ELREVIA LiveOption access functionality.
        /// It enforces that the option system creates only a single subkey,
        /// we prevent the creation of multiple duplicate sub-keys.
        /// </summary>
        public IOptionKey CreateSubKey(string stSubKey)
        {
            return CreateSubKey(stSubKey, false);
        }

        public IOptionKey CreateSubKey(string stSubKey, bool bShared)
        {
            if (bShared && Name == "<ProjectRoot>")
            {
                throw new NotSupportedException("LiveOptions are not allowed for the project root!");
            }

            // A shared subkey makes this key live; a plain call leaves its live flag as it is.
            if (bShared)
            {
                IsLiveOptionKey = true;
            }

            // An existing name returns the existing key, and bShared is ignored for it.
            if (HasSubKey(stSubKey))
            {
                return OpenSubKey(stSubKey);
            }

            //Create new subkey!
            IOptionKey result;
            if (_storage != null)
            {
                result = new OptionKey(_storage, this, stSubKey, bShared);
            }
            else
            {
                result = new OptionKey(this, stSubKey);
            }

            //Store it!
            if (bShared)
            {
                // Shared subkeys are kept only in the storage. They never enter _subKeys, so they
                // are not serialized with this key.
                _storage?.RegisterLiveSubKey(this, result, stSubKey);
            }
            else
            {
                _subKeys[stSubKey] = result;
            }

            return result;
        }

        public IOptionKey OpenSubKey(string stSubKey)
        {
            if (IsLiveOptionKey)
            {
                //read access to ELREVIA LiveOptions:
                if (HasSubKey(stSubKey))
                {
                    return _storage.OpenLiveSubKey(this, stSubKey);
                }
                return null;
            }

            //Normal access to subkeys:
            if (HasSubKey(stSubKey))
            {
                return (IOptionKey) _subKeys[stSubKey];
            }

            return null;
        }

        public void DeleteSubKey(string stSubKey)
        {
            if (IsLiveOptionKey)
            {
                _storage.DeleteLiveOptionSubKey(this, stSubKey);
                return;
            }

            // The key is opened before the live flag can change. For a missing name, key is null
            // and only the Begin/EndUpdate pair runs.
            var key = OpenSubKey(stSubKey);

            try
            {
                //Mark the storage!
                if (_storage != null)
                {
                    // The update bracket wraps the whole recursive delete, and the finally block
                    // keeps BeginUpdate and EndUpdate balanced even if a nested delete throws.
                    _storage.BeginUpdate();
                }

                //Delete the HashTable entry
                if (key != null)
                {
                    //Delete all subsubkeys and values to get all pieces of the storage updated (important for option storage serialization!)
                    string[] subkeyNames = key.SubKeyNames;
                    string[] valueNames = key.ValueNames;

                    // Children are emptied first so that each value raises its own Deleted event.
                    // The subkey is then removed without an event of its own.
                    foreach (string name in subkeyNames)
                        key.DeleteSubKey(name);
                    foreach (string name in valueNames)
                        key.DeleteValue(name);

                    _subKeys.Remove(stSubKey);
                }
            }
            finally
            {
                //Release the storage!
                if (_storage != null)
                {
                    _storage.EndUpdate();
                }
            }
        }

        public bool HasSubKey(string stSubKey)
        {
            if (IsLiveOptionKey)
            {
                return _storage.HasLiveSubKey(this, stSubKey);
            }
            // A null name is caught here because Hashtable.ContainsKey throws on a null key.
            return stSubKey != null && _subKeys.ContainsKey(stSubKey);
        }

        public object this[string stValue]
        {
            get
            {
                if (IsLiveOptionKey)
                {
                    return _storage.ReadLiveOptionValue(this, stValue);
                }

                object value;
                // A customization override takes priority over a locally stored value, even when
                // that stored value exists.
                if (QueryCustomizedValue(stValue, out value))
                {
                    //The customization provides a value overwrite: return it!
                    return value;
                }

                //Return the normal option value if we have it:
                if (stValue != null && _values.ContainsKey(stValue))
                {
                    return _values[stValue];
                }

                //We haven't found an option value!
                throw new ArgumentException("There is no value with the specified name associated with this subkey.");
            }
            set
            {
                if (IsLiveOptionKey)
                {
                    _storage.SaveLiveOption(this, stValue, value);
                    return;
                }

                // Writing to a null name is silently ignored instead of throwing.
                if (stValue == null)
                    return;

                //Announce a new value to the storage: (updates tables and did mark the storage as "dirty")
                if (!_values.ContainsKey(stValue) && _storage != null)
                {
                    _storage.RaiseCreated(this, stValue);
                }
                _values[stValue] = value;
                _storage?.RaiseChanged(this, stValue);
            }
        }

        public void DeleteValue(string stValue)
        {
            if (IsLiveOptionKey)
            {
                _storage.DeleteLiveOptionValue(this, stValue);
                return;
            }      

            if (stValue != null && _values.ContainsKey(stValue))
            {
                //Announce the deletion to the storage: (updates tables and did mark the storage as "dirty")
                _values.Remove(stValue);
                // Deleted is raised only after removal, and only for a value that existed.
                _storage?.RaiseDeleted(this, stValue);
            }
        }

        public bool HasValue(string stValue, Type type)
        {
            if (IsLiveOptionKey)
            {
                if (_storage == null) return false;
                return _storage.HasLiveValue(this, stValue, type);
            }

            //Is there a customized value?
            object value;
            if (QueryCustomizedValue(stValue, out value))
            {
                // A null value or a null type counts as a match.
                return value == null || type == null || type.IsInstanceOfType(value);
            }

            //Search in the option values:
            if (stValue != null && _values.ContainsKey(stValue))
            {
                value = _values[stValue];
                return value == null || type == null || type.IsInstanceOfType(value);
            }

            return false;
        }

        #endregion

        #region Customization support

        /// <summary>
        /// The re-entry flag makes a nested query on the same key report no override. This stops
        /// recursion if the customization lookup reads this key again.
        /// </summary>
        private bool QueryCustomizedValue(string stValue, out object value)
        {
            if (_bInQueryCustomizedValue)
            {
                value = null;
                return false;
            }

            try
            {
                _bInQueryCustomizedValue = true;
                if (APEnvironment.Engine.OEMCustomization.HasValue("OptionStorage",
                    GetCustomizationKey(stValue)))
                {
                    value = APEnvironment.Engine.OEMCustomization.GetValue("OptionStorage", GetCustomizationKey(stValue));
                    return true;
                }

                value = null;
                return false;
            }
            finally
            {
                _bInQueryCustomizedValue = false;
            }
        }

        private string GetCustomizationKey(string stValue)
        {
            // The path is cached on first use. Re-parenting does not clear it, so a later move
            // keeps the old path. For example, key "B" under "A" under root "R" gives "R/A/B", and
            // value "x" becomes "R/A/B/x".
            if (_stPath == null)
            {
                LStringBuilder sb = new LStringBuilder(_stName);
                IOptionKey parent = this;
                while ((parent = parent.ParentKey) != null)
                {
                    sb.Insert(0, parent.Name + "/");
                }
                _stPath = sb.ToString();
            }
            
            Debug.Assert(_stPath != null);
            return $"{_stPath}/{stValue}";
        }

        #endregion

        #region Merge

        /// <summary>
        /// A key with a different name is skipped. Matching values are copied only if onMerging
        /// leaves Cancel unset. Missing subkeys are created locally, and the merge then recurses
        /// into them. Both callbacks must be non-null.
        /// </summary>
        public void Merge(IOptionKey rightKey, Action<OptionMergingEventArgs> onMerging, Action<OptionEventArgs> onMerged)
        {
            if (Name != rightKey.Name)
            {
                return;
            }

            foreach (string valueName in rightKey.ValueNames)
            {
                // Reading through the right key's indexer means a customization override on that
                // side is what gets merged.
                object value = rightKey[valueName];

                OptionMergingEventArgs args = new OptionMergingEventArgs(this, valueName, value);
                onMerging(args);
                if (!args.Cancel)
                {
                    this[valueName] = value;
                    onMerged(new OptionEventArgs(this, valueName));
                }
            }

            foreach (string subKeyName in rightKey.SubKeyNames)
            {
                IOptionKey rightSubKey = rightKey.OpenSubKey(subKeyName);
                if (rightSubKey == null)
                {
                    continue;
                }

                OptionKey leftSubKey = this.CreateSubKey(subKeyName) as OptionKey;
                leftSubKey.Merge(rightSubKey, onMerging, onMerged);
            }
        }

        #endregion
    }
}
