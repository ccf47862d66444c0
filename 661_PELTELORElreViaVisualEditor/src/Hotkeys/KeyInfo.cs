using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// Represents a key and potential modifiers.
	/// </summary>
	public class KeyInfo
	{		
		/// <summary>
		/// Constructs an empty key info.
		/// </summary>
		public KeyInfo()
		{
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public KeyInfo(string stCanonicalKeyName, bool bReactToDown, HotkeyModifiers modifiers)
		{
			// A null name is rejected, but an empty string is accepted and gives an empty key.
			if (stCanonicalKeyName == null)
				throw new ArgumentNullException("Null is not allowed for stCanonicalKeyName", "stCanonicalKeyName");
			_bReactToDown = bReactToDown;
			_stCanonicalKeyName = stCanonicalKeyName;
			_Modifiers = modifiers;
		}

		/// <summary>
		/// Indicates whether the key is "empty".
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// Both null, from the parameterless constructor, and an empty name count as empty.
				return String.IsNullOrEmpty(_stCanonicalKeyName);
			}
		}
		
		/// <summary>
		/// Gets the canonical name of this key.
		/// </summary>
		public string CanonicalKeyName
		{
			get
			{
				return _stCanonicalKeyName;
			}
		}

		/// <summary>
		/// Gets or sets whether this key reacts on key down (true) or
		/// on key up (false).
		/// </summary>
		public bool ReactToDown
		{
			get
			{
				return _bReactToDown;
			}
			set
			{
				_bReactToDown = value;
			}
		}

		/// <summary>
		/// Gets whether this key has the given modifier.
		/// </summary>
		public bool HasModifier(HotkeyModifiers mod)
		{
			return (_Modifiers & mod) != 0;
		}
		
		/// <summary>
		/// Sets the given modifier.
		/// </summary>
		public void SetModifier(HotkeyModifiers mod, bool bValue)
		{
			// Modifiers are flags, so several may be set at once; clearing one leaves the others.
			if (bValue)
				_Modifiers |= mod;
			else
				_Modifiers &= ~mod;
		}

		/// <summary>
		/// Gets the modifiers.
		/// </summary>
		public HotkeyModifiers Modifiers
		{
			get
			{
				return _Modifiers;
			}
		}

		//=== Fields ========================================================================

		private string				_stCanonicalKeyName;	// Name of the key without additional modifiers
		private HotkeyModifiers	_Modifiers;				// The modifier keys
		private bool				_bReactToDown;			// Whether to react on up or down
	}
}
