using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Repräsentiert ein Dictionary von Guids auf Guids
	/// </summary>
	[TypeGuid("{fa2ee218-a39b-4b6d-b249-49dbddbd168a}")]
	[StorageVersion("3.3.0.0")]
	public class GuidToGuidDictionary : DictionaryBase
	{
		/// <summary>
		/// Rollenbasierter Typzugriff.
		/// </summary>
		public Guid this[Guid key]
		{
			get {return (Guid) Dictionary[key];}
			set {Dictionary[key] = value;}
		}

		/// <summary>
		/// Fügt den gegebenen Wert unter den gegebenen Schlüssel in das Dictionary hinein
		/// </summary>
		/// <param name="key">Der Schlüssel</param>
		/// <param name="value">Der hinzuzufügende Wert</param>
		public void Add(Guid key, Guid value)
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
	}
}
