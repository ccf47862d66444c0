using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// Visualisierungseinstellungen, die benötigt werden um den Compilercode zu erzeugen.
	/// </summary>
	internal class VisuSettingsHelper_Before351 : VisuSettingsHelper
	{
		#region Attribute

		/// <summary>
		/// bool-Eigenschaften
		/// </summary>
		Hashtable _htBoolSettings = new Hashtable();

		/// <summary>
		/// string-Eigenschaften
		/// </summary>
		Hashtable _htStringSettings = new Hashtable();

		/// <summary>
		/// dint-Eigenschaften
		/// </summary>
		Hashtable _htDintSettings = new Hashtable();

		#endregion

		#region Implementierung

		/// <summary>
		/// Liefert die definierten bool-Einstellungen
		/// </summary>
		protected override IEnumerable<KeyValuePair<string, VisuSettingsHelper.StringEntry>> BoolSettingsEnumeration
		{
			// The enumeration order follows the hashtable and is not the order in which settings
			// were added.
			get { return HashtableToEnum(_htBoolSettings); }
		}

		/// <summary>
		/// Liefert die definierten dint-Einstellungen
		/// </summary>
		protected override IEnumerable<KeyValuePair<string, VisuSettingsHelper.StringEntry>> DintSettingsEnumeration
		{
			get { return HashtableToEnum(_htDintSettings); }
		}

		/// <summary>
		/// Liefert die definierten string-Einstellungen
		/// </summary>
		protected override IEnumerable<KeyValuePair<string, VisuSettingsHelper.StringEntry>> StringSettingsEnumeration
		{
			get { return HashtableToEnum(_htStringSettings); }
		}

		/// <summary>
		/// Setzt eine bool-Einstellung
		/// </summary>
		protected override void DoAddBoolSetting(string key, VisuSettingsHelper.StringEntry entry)
		{
			// The indexer replaces an existing entry with the same key, so the last call for a key
			// wins. A null key throws.
			_htBoolSettings[key] = entry;
		}

		/// <summary>
		/// Setzt eine Dint-Einstellung
		/// </summary>
		protected override void DoAddDintSetting(string key, VisuSettingsHelper.StringEntry entry)
		{
			_htDintSettings[key] = entry;
		}

		/// <summary>
		/// Setzt eine String-Einstellung
		/// </summary>
		protected override void DoAddStringSetting(string key, VisuSettingsHelper.StringEntry entry)
		{
			_htStringSettings[key] = entry;
		}

		/// <summary>
		/// Wandelt eine Hashtable in eine Aufzählung von Schlüssel-Wert-Paaren um.
		/// </summary>
		protected IEnumerable<KeyValuePair<string, VisuSettingsHelper.StringEntry>> HashtableToEnum(Hashtable ht)
		{
			// Every key must be a string and every value a StringEntry, or the casts throw. The
			// Do-methods only ever store those types.
			foreach (DictionaryEntry de in ht)
			{
				yield return new KeyValuePair<string, VisuSettingsHelper.StringEntry>((string)de.Key, (VisuSettingsHelper.StringEntry)de.Value);
			}
		}

		#endregion
	}
}
