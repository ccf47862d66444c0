using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject.Hotkeys
{

   /// <summary>
   /// Base class for joinable hotkey providers. The provider itself can be joined with other provider.
   /// </summary>
   public abstract class BaseJoinableHotkeysProvider : IAvailableHotkeysProvider, IJoinableHotkeysProvider, IAvailableTargetProvider
   {

       ///<summary>Computed in the joined with the another provider</summary> 
       protected HotkeyModifiers _modifiers;

        /// <summary>Joins the provider with another provider</summary>
        /// <param name="provider">Another provider</param>
        public abstract void Join(IAvailableHotkeysProvider provider);

        #region [IAvailableHotkeysProvider Members]

        /// <summary>The available modifiers</summary>
        public HotkeyModifiers AvailableModifiers
        {
            // Starts as no modifiers until Join sets it.
            get { return _modifiers; }
        }
        /// <summary>Collection of the available keys</summary>
        public string[] AvailableKeys
        {
            get
            {
                // Order follows the dictionary and is not sorted.
                string[] retKeys = new string[_dictKeys.Count];
                _dictKeys.Keys.CopyTo(retKeys, 0);
                return retKeys;
            }
        }
        /// <summary>Returns a numerical key code (in the terms of Windows Forms)</summary>
        /// <param name="stCanonicalKeyName">Canonical key name</param>
        public int GetKeyCodeByCanonicalKeyName(string stCanonicalKeyName)
        {
            // Throws ArgumentNullException on a null name, via FindKeyEntry.
            KeyEntry entry = FindKeyEntry(stCanonicalKeyName);
            if (entry == null)
                return -1;
            else
                return entry.KeyCode;
        }
        /// <summary>Localized name of the key for displaying to user</summary>
        /// <param name="stCanonicalKeyName">Canonical key name</param>
        /// <returns>Localized name of the key</returns>
        public string GetLocalizedKeyName(string stCanonicalKeyName)
        {
            KeyEntry entry = FindKeyEntry(stCanonicalKeyName);
            if (entry == null)
                return stCanonicalKeyName;
            else
                return entry.LocalizedName;
        }

        #endregion

        private KeyEntry FindKeyEntry(string stCanonicalKeyName)
        {
            if (stCanonicalKeyName == null)
                throw new ArgumentNullException(nameof(stCanonicalKeyName));
            KeyEntry entry;
            _dictKeys.TryGetValue(stCanonicalKeyName, out entry);
            return entry;
        }

        ///<summary>Computed in the joined with the another provider</summary> 
        protected Dictionary<string, KeyEntry> _dictKeys = new Dictionary<string, KeyEntry>();

    }

    /// <summary>This hotkey provider joins all available keys to a collection</summary>
    [TypeGuid("{4D21CE94-AFA2-4089-9EEB-9CE07E70B889}")]
    public class UnifiingHotkeysProvider : BaseJoinableHotkeysProvider
    {

        #region [BaseJoinableHotkeysProvider Overrides]

        /// <summary>Joins the provider with another provider</summary>
        /// <param name="provider">Another provider</param>
        public override void Join(IAvailableHotkeysProvider provider)
        {
            // A union: each joined provider can only add modifiers.
            _modifiers |= provider.AvailableModifiers;
            foreach (string stKey in provider.AvailableKeys)
            {
                // The first provider that supplies a key decides its code and localized name;
                // later providers cannot override it.
                if (!_dictKeys.ContainsKey(stKey))
                    _dictKeys.Add(stKey, new KeyEntry(stKey, provider.GetKeyCodeByCanonicalKeyName(stKey), provider.GetLocalizedKeyName(stKey)));
            }
        }

        #endregion

    }

    /// <summary>This hotkey provider joins only the same keys to a collection</summary>
	[TypeGuid("{ECF4D8D9-6A53-486a-86F1-9294CB3C70B8}")]
	public class IntersectedHotkeysProvider : BaseJoinableHotkeysProvider
    {

        /// <summary>
        /// True until the first Join, so the first provider is copied rather than intersected with
        /// an empty set.
        /// </summary>
        private bool _bEmpty;

		/// <summary>Default constructor</summary>
        public IntersectedHotkeysProvider()
        {
            _bEmpty = true;
        }

        #region [BaseJoinableHotkeysProvider Overrides]

        /// <summary>Joins the provider with another provider</summary>
        /// <param name="provider">Another provider</param>
        public override void Join(IAvailableHotkeysProvider provider)
        {
            if (provider == null)
                throw new ArgumentNullException(nameof(provider));
            // Without this, intersecting with the initial empty state would always give an empty
            // set.
            if (_bEmpty)
            {
                AssignFromProvider(provider);
                return;
            }
            IntersectWith(provider);
        }

        #endregion

        #region [Private]

        private void IntersectWith(IAvailableHotkeysProvider provider)
        {
            if (provider == null)
                throw new ArgumentNullException(nameof(provider));
            Debug.Assert(!_bEmpty);
            List<string> lstKeys = new List<string>();
        
            // Key codes of the other provider, used to drop keys whose names match but whose codes
            // differ.
            Dictionary<string, int> prvKeys = new Dictionary<string, int>();
            foreach (string stKey in provider.AvailableKeys)
            {
                prvKeys[stKey] = provider.GetKeyCodeByCanonicalKeyName(stKey);
                // Keys only the other provider has are queued too; their removal does nothing
                // because they are not in the dictionary.
                if (!_dictKeys.ContainsKey(stKey))
                    lstKeys.Add(stKey);
            }
            foreach (KeyValuePair<string, KeyEntry> entry in _dictKeys)
            {
                int iKeyCode;
                if (!prvKeys.TryGetValue(entry.Key, out iKeyCode))
                {
                    lstKeys.Add(entry.Key);
                    continue;
                }
                // The same name with a different code counts as a different key; for example,
                // "A"=65 and "A"=66 leaves no "A".
                if (entry.Value.KeyCode != iKeyCode)
                    lstKeys.Add(entry.Key);
            }
            // Removal is done after enumerating, because changing a Dictionary while iterating it
            // throws.
            foreach (string key in lstKeys)
                _dictKeys.Remove(key);
            // Modifiers shrink to those both providers allow.
            _modifiers &= provider.AvailableModifiers;
        }

        private void AssignFromProvider(IAvailableHotkeysProvider provider)
        {
            if (provider == null)
                throw new ArgumentNullException(nameof(provider));
            _dictKeys.Clear();
            // Cleared before copying, so a fresh copy replaces any earlier contents.
            _bEmpty = false;
            foreach (string stKey in provider.AvailableKeys)
                _dictKeys[stKey] = new KeyEntry(stKey, provider.GetKeyCodeByCanonicalKeyName(stKey), provider.GetLocalizedKeyName(stKey));
            _modifiers = provider.AvailableModifiers;
        }

        #endregion

    }

    /// <summary>Entry of the key</summary>
    public class KeyEntry
    {

        private string _stCanonicalName;
        private int _iKeyCode;
        private string _stLocalization;

        /// <summary>Constructor</summary>
        /// <param name="stCanonicalName">The canonical name</param>
        /// <param name="iKeyCode">The key code</param>
        /// <param name="stOptLocalization">The optional localization</param>
        public KeyEntry(string stCanonicalName, int iKeyCode, string stOptLocalization)
        {
            if (stCanonicalName == null)
                throw new ArgumentNullException(nameof(stCanonicalName));
            _stCanonicalName = stCanonicalName;
            _iKeyCode = iKeyCode;
            if (stOptLocalization == null)
            {
                // A null localization falls back to the canonical name, so LocalizedName is never
                // null.
                _stLocalization = stCanonicalName;
                return;
            }
            _stLocalization = stOptLocalization;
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

        /// <summary>The localized name of the key for via GUI</summary>
        public string LocalizedName
        {
            get { return _stLocalization; }
        }

    }

}
