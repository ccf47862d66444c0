using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject.Hotkeys
{
	/// <summary>A key provided by a device based
	/// <see cref="IAvailableHotkeysProvider">hotkey provider</see></summary>
	[TypeGuid("{11A86981-4B02-4f98-B432-96E385CB41B7}")]
	[StorageVersion("3.3.1.0")]
    public class DeviceBasedHotkeyItem : GenericObject2
	{
        /// <summary>
        /// Tells DeviceBasedHotkeysProvider to localize this key through the base provider rather
        /// than the device string table.
        /// </summary>
        [DefaultSerialization("FromBase")]
		[DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.3.1.0")]
        bool _bFromBaseProvider;
        [DefaultSerialization("KeyCode")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageVersion("3.3.1.0")]
		int _iKeyCode;
        [DefaultSerialization("CanonicalName")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageVersion("3.3.1.0")]
		string _stCanonicalName;

        /// <summary>Default constructor</summary>
        public DeviceBasedHotkeyItem() { }

		/// <summary>Constructor</summary>
		/// <param name="bFromBaseProvider">If the key is from the base hotkey provider</param>
		/// <param name="iKeyCode">The key code</param>
		/// <param name="stCanonicalName">The canonical key name</param>
        /// <exception cref="ArgumentNullException">Passed string stCanonicalName is null.</exception>
		public DeviceBasedHotkeyItem(bool bFromBaseProvider, int iKeyCode, string stCanonicalName)
		{
            // A null name is rejected because lookups compare by canonical name.
            if (stCanonicalName == null)
            {
                throw new ArgumentNullException(nameof(stCanonicalName));
            }
            _bFromBaseProvider = bFromBaseProvider;
            _iKeyCode = iKeyCode;
            _stCanonicalName = stCanonicalName;
		}

		/// <summary>If the key is from the base hotkey provider</summary>
		public bool FromBaseProvider
		{
			// Set only at construction; there are no setters, so an item never changes after it is
			// built.
			get { return _bFromBaseProvider; }
		}
		/// <summary>The canonical key name</summary>
		public string CanonicalKeyName
		{
			get { return _stCanonicalName; }
		}
		/// <summary>The key code (see System.Windows.Forms.Keys)</summary>
		public int KeyCode
		{
			get { return _iKeyCode; }
		}
	}
}
