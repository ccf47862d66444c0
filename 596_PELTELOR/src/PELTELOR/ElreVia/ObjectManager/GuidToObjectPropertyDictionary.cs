using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Repräsentiert ein Dictionary von Guids auf IObjectProperty-Objekt-Referenzen
	/// </summary>
	[TypeGuid("{2C41FA04-1834-41c1-816E-303C7AA2C05B}")]
	[StorageVersion("3.3.0.0")]
	public class GuidToObjectPropertyDictionary : DictionaryBase, ICloneable
	{
		/// <summary>
		/// Rollenbasierter Typzugriff.
		/// </summary>
		public IObjectProperty this[Guid key]
		{
			get {return ((IObjectProperty)(Dictionary[key]));}
			set {Dictionary[key] = value;}
		}

		/// <summary>
		/// Fügt den gegebenen Wert unter den gegebenen Schlüssel in das Dictionary hinein
		/// </summary>
		/// <param name="key">Der Schlüssel</param>
		/// <param name="value">Der hinzuzufügende Wert</param>
		public void Add(Guid key, IObjectProperty value)
		{
			Dictionary.Add(key, value);
		}

		/// <summary>
		/// Ermittelt, ob das Dictionary den gegebenen Schlüssel enthält. Wird der Schlüssel enthalten ist, liefert der Aufruf true.
		/// </summary>
		/// <param name="key">Der Schlüssel</param>
		/// <returns>True, wenn der gegebene Schlüssel im Dictionary enthalten ist, andernfalls false</returns>
		public bool Contains(Guid key)
		{
			return Dictionary.Contains(key);
		}

		/// <summary>
		/// Entfernt den gegebenen Schlüssel aus dem Dictionary.
		/// </summary>
		/// <param name="key">Der Schlüssel</param>
		public void Remove(Guid key)
		{
			Dictionary.Remove(key);
		}

        /// <summary>
        /// Clone eines GuidToObjectPropertyDictionary-Objekts
        /// </summary>
        /// <returns>Clone des GuidToObjectPropertyDictionary-Objekts</returns>
		public object Clone()
		{
			GuidToObjectPropertyDictionary clone = new GuidToObjectPropertyDictionary();
			foreach (DictionaryEntry kv in this)
			{
				Guid key = (Guid) kv.Key;
				IObjectProperty props = (IObjectProperty)kv.Value;
				clone[key] = (IObjectProperty) props.Clone();
			}
			return clone;
		}
	}
}
