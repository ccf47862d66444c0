namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude/>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface IAvailableHotkeysProvider {
		/// <exclude/>
		HotkeyModifiers AvailableModifiers {
			// Modifiers are flags of HotkeyModifiers, so one value can combine Shift, Alt and
			// Control.
			get;
		}
		
		/// <exclude />
		string[] AvailableKeys {
			// Key names here are the canonical names that the two lookup methods below accept.
			get;
		}
		
		/// <summary>
		/// Gets the key code by canonical key name.
		/// </summary>
		/// <param name="stCanonicalKeyName">Name of the canonical key.</param>
		/// <returns></returns>
		int GetKeyCodeByCanonicalKeyName(string stCanonicalKeyName);
		
		/// <summary>
		/// Gets the name of the localized key.
		/// </summary>
		/// <param name="stCanonicalKeyName">Name of the canonical key.</param>
		/// <returns></returns>
		string GetLocalizedKeyName(string stCanonicalKeyName);
	}
}
