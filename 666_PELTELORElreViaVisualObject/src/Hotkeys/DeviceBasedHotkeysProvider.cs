using System;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualObject.Hotkeys
{
	/// <summary>Provides hotkeys according to a devidce</summary>
	[TypeGuid("{C91FC5AA-1E38-43b2-9A05-C52CC5D7F5B6}")]
	[StorageVersion("3.3.1.0")]
	public class DeviceBasedHotkeysProvider : GenericObject2, IAvailableHotkeysProvider, IAvailableTargetProvider
	{
		#region [public] 

		/// <summary>Default constructor</summary>
		public DeviceBasedHotkeysProvider() { }

		/// <summary>Constructor</summary>
		/// <param name="providingDevice">Providing device</param>
		public DeviceBasedHotkeysProvider(IDeviceIdentification providingDevice)
		{
            // Device type, id and version are copied here because IsValidForDeviceIdentification
            // compares against them later.
            if (providingDevice == null)
            {
                throw new ArgumentNullException(nameof(providingDevice));
            }
            _iDeviceType = providingDevice.Type;
            _stDeviceId = providingDevice.Id;
            _stDeviceVersion = providingDevice.Version;
		}

        /// <summary>Checks whether this hotkey provider is valid for the specified device.</summary>
        /// <param name="devIdent">Device identification of the device which should be checked</param>
        /// <returns>true if this hotkey provider is valid for the specified device, false if not</returns>
        public bool IsValidForDeviceIdentification(IDeviceIdentification devIdent)
        {
            System.Diagnostics.Debug.Assert(devIdent != null, "devIdent != null");
            // All three parts must match exactly, so a different device version makes this
            // provider invalid.
            return devIdent.Id == _stDeviceId && devIdent.Type == _iDeviceType && devIdent.Version == _stDeviceVersion;
        }

        /// <summary>Adds a key</summary>
        /// <param name="iKeyCode">The key code</param>
        /// <param name="stCanonicalName">The canonical key name</param>
        public void AddKey(int iKeyCode, string stCanonicalName)
		{
            AddKey(iKeyCode, stCanonicalName, false);
        }

        /// <summary>Removes the key with the specified canonical name</summary>
        /// <param name="stCanonicalName">The canonical name of the key which should be removed</param>
        public void RemoveKey(string stCanonicalName)
        {
            // Null or empty names are ignored rather than rejected.
            if (string.IsNullOrEmpty(stCanonicalName))
                return;
            // Every matching entry is removed, because AddKey allows duplicate names.
            for (int i = 0; i < _lstKeys.Count; i++)
            {
                DeviceBasedHotkeyItem item = (DeviceBasedHotkeyItem)_lstKeys[i];
                if (item.CanonicalKeyName == stCanonicalName)
                {
                    _lstKeys.RemoveAt(i);
                    // Steps back so the item that moved into slot i is checked too.
                    i--;
                }
            }
        }

        /// <summary>Sets the basic hotkey provider</summary>
        /// <remarks>The actual available hotkey modifiers and keys will be defined by the 
        /// base hotkey provider</remarks>
        /// <param name="gdHotkeyProvider">Guid of the base hotkey provider</param>
        public void AddKeys(Guid gdHotkeyProvider)
        {
            // Any failure while creating or reading the base provider is swallowed, leaving keys
            // already added in place and the base Guid unchanged.
            try
            {
                IAvailableHotkeysProvider basicProvider = APEnvironment.CreateAvailableHotkeysProvider(gdHotkeyProvider);
                foreach(string stKey in basicProvider.AvailableKeys)
                    AddKey(basicProvider.GetKeyCodeByCanonicalKeyName(stKey), stKey, true);
                // Set only after every key was added, so a failure part way leaves the previous
                // base Guid.
                _gdBaseProvider = gdHotkeyProvider;
            }
            catch
            {
            }
        }

        #region [IAvailableHotkeysProvider Members]

        /// <summary>The available modifiers</summary>
        public HotkeyModifiers AvailableModifiers
        {
            get { return _availableModifiers; }
            set { _availableModifiers = value; }
        }
        /// <summary>Collection of the available keys</summary>
        public string[] AvailableKeys
        {
            get
            {
                // Returns a new array in insertion order; duplicates added through AddKey appear
                // more than once.
                string[] retKeys = new string[_lstKeys.Count];
                for (int i = 0; i < _lstKeys.Count; i++)
                    retKeys[i] = ((DeviceBasedHotkeyItem)_lstKeys[i]).CanonicalKeyName;
                return retKeys;
            }
        }
        /// <summary>Returns a numerical key code (in the terms of Windows Forms)</summary>
        /// <param name="stCanonicalKeyName">Canonical key name</param>
        public int GetKeyCodeByCanonicalKeyName(string stCanonicalKeyName)
        {
            if (stCanonicalKeyName == null)
                throw new ArgumentNullException(nameof(stCanonicalKeyName));
            // The first matching entry wins when a name occurs more than once.
            DeviceBasedHotkeyItem item = FindItemByCanonicalName(stCanonicalKeyName);
            if (item == null)
                return -1;
            return item.KeyCode;
        }

        /// <summary>Localized name of the key for displaying to user</summary>
        /// <param name="stCanonicalKeyName">Canonical key name</param>
        /// <returns>Localized name of the key</returns>
        public string GetLocalizedKeyName(string stCanonicalKeyName)
        {
            if (stCanonicalKeyName == null)
                throw new ArgumentNullException(nameof(stCanonicalKeyName));
            DeviceBasedHotkeyItem item = FindItemByCanonicalName(stCanonicalKeyName);
            if (item == null)
                return stCanonicalKeyName;
            try
            {
                // Base keys are localized by recreating the base provider from its stored Guid.
                if (item.FromBaseProvider)
                    return APEnvironment.CreateAvailableHotkeysProvider(_gdBaseProvider).GetLocalizedKeyName(stCanonicalKeyName);
                // Device-specific keys are looked up in the device's string table under the
                // "keyboardusage" context.
                IDeviceIdentification devIdent = APEnvironment.DeviceRepository.CreateDeviceIdentification(_iDeviceType, _stDeviceId, _stDeviceVersion);
                IDeviceDescription2 deviceDescription = APEnvironment.DeviceRepository.GetDevice(devIdent) as IDeviceDescription2;
                if (deviceDescription != null)
                {
                    string localizedString;
                    if(deviceDescription.StringTable.ResolveString("keyboardusage", item.CanonicalKeyName, item.CanonicalKeyName, out localizedString))
                        return localizedString;
                    return item.CanonicalKeyName;
                }
            }
            catch { }
            // Reached when the device is not found, is not an IDeviceDescription2, or a lookup
            // throws.
            return item.CanonicalKeyName;
        }

        #endregion

        #endregion [public]

        #region [private]

        /// <summary>Adds a key and specifies whether the key is from the base
        /// hotkey provder</summary>
        /// <param name="iKeyCode">The key code in the terms of Windows Forms</param>
        /// <param name="stCanonicalName">The canonical key name</param>
        /// <param name="bFromBase">Determines whether the key is from the base
        /// hotkey provider</param>
        private void AddKey(int iKeyCode, string stCanonicalName, bool bFromBase)
        {
            _lstKeys.Add(new DeviceBasedHotkeyItem(bFromBase, iKeyCode, stCanonicalName));
        }

        /// <summary>Searches the item by the canonical name</summary>
        /// <param name="stCanonicalName">The canonical name of the item</param>
        /// <returns>The <see cref="DeviceBasedHotkeyItem">item</see>, or null if not found</returns>
        private DeviceBasedHotkeyItem FindItemByCanonicalName(string stCanonicalName)
        {
            foreach (DeviceBasedHotkeyItem item in _lstKeys)
            {
                if (item.CanonicalKeyName == stCanonicalName)
                    return item;
            }
            return null;
        }

        #region [private][Serialization]

        [DefaultSerialization("DevType")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.3.1.0")]
        private int _iDeviceType;

        [DefaultSerialization("DevId")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.3.1.0")]
        private string _stDeviceId;

        [DefaultSerialization("DevVersion")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.3.1.0")]
        private string _stDeviceVersion;

        [DefaultSerialization("BaseProvider")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.3.1.0")]
        private Guid _gdBaseProvider;

        /// <summary>
        /// Modifiers are stored as an int so the flags enum can be serialized.
        /// </summary>
        [DefaultSerialization("Modifiers")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.3.1.0")]
        private int AvailableModifiersToSerialize
        {
            get
            {
                return (int)_availableModifiers;
            }
            set
            {
                _availableModifiers = (HotkeyModifiers)value;
            }
        }

        /// <summary>
        /// Untyped list whose elements are always DeviceBasedHotkeyItem, since only AddKey adds to
        /// it.
        /// </summary>
        [DefaultSerialization("Keys")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.3.1.0")]
        private ArrayList _lstKeys = new ArrayList();

        #endregion

        /// <summary>The available modifiers</summary>
        private HotkeyModifiers _availableModifiers = HotkeyModifiers.Alt | HotkeyModifiers.Ctrl | HotkeyModifiers.Shift;
        #endregion [private]

    }
}
